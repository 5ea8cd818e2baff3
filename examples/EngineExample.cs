/*
 * The host's part of a scene: creates the singletons the game starts and a small debug menu, runs
 * frames, holds Alt+D, clicks a button, prints what the menu draws, a translation and a storage
 * round trip, a licence check and a purchase, then clicks Exit and ends when Application.Quit is
 * called.
 */
using System;
using UnityEngine;

namespace Examples
{
	public class ExampleMenu : DebugMenu<ExampleMenu>
	{
		private int m_presses;

		protected override void Init()
		{
			base.Init();
			m_root.Add("Press me", () => m_presses++);
			m_root.Add(() => "Pressed " + m_presses + " time(s)");
			BuildExit();
		}
	}

	public static class EngineExample
	{
		public static void Run()
		{
			TickableManager.InitInstance();
			TextManager.InitInstance();
			ExampleMenu.InitInstance();

			EngineHost.SetKey(KeyCode.LeftAlt, true);
			EngineHost.SetKey(KeyCode.D, true);
			EngineHost.RunFrame();
			EngineHost.SetKey(KeyCode.D, false);
			EngineHost.SetKey(KeyCode.LeftAlt, false);
			EngineHost.Click("Press me");
			EngineHost.RunFrame();
			EngineHost.RunFrame();
			Console.WriteLine("Debug menu draws:");
			EngineHost.Drawn.ForEach(item => Console.WriteLine("  " + item));

			Console.WriteLine("Translate(\"exit\") in " + TextManager.Instance.CurrentLanguage + ": " + "exit".Translate());

			var storage = new BinaryStorageFile();
			storage.SetString("player", "hero");
			storage.SetInt("level", 3);
			storage.Save();
			var loaded = new BinaryStorageFile();
			loaded.Load();
			Console.WriteLine("Storage round trip: player=" + loaded.GetString("player") + ", level=" + loaded.GetInt("level"));
			loaded.Clear();

			new GameObject("Licence").AddComponent<SM_ZirconiaManager>();
			SM_ZirconiaManager.OnLicenseCheckedEvent = valid => Console.WriteLine("Licence check: " + (valid ? "licensed" : "refused (" + SM_ZirconiaBinding.GetError() + ")"));
			SM_ZirconiaBinding.CheckLicense();
			ChinaTelecomRealManager.Instance.PurchaseProduct(600, "gold_pack", "order-1",
				(paid, productId, serialNo) => Console.WriteLine("Purchase of " + productId + ": " + (paid ? "paid" : "unpaid")));
			EngineHost.RunFrame();

			EngineHost.Click("Exit");
			while (!EngineHost.QuitRequested)
			{
				EngineHost.RunFrame();
			}
			Console.WriteLine("Application.Quit called: the host stops.");
		}
	}
}
