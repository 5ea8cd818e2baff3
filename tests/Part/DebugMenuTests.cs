/*
 * Drives a DebugMenu subclass frame by frame through EngineHost. Clicks are queued by button
 * caption, and each RunFrame draws the GUI into Drawn, which the test reads back. The menu starts
 * collapsed to a "D" button and opens on Alt+D. The test then checks that buttons run, that
 * dynamic captions refresh, that a submenu can be entered and left, that the menu closes, and that
 * Exit requests a quit.
 */
using UnityEngine;
using Xunit;

namespace Tests.Part
{
	using Assert = Xunit.Assert;

	public class DebugMenuTests
	{
		public class TestMenu : DebugMenu<TestMenu>
		{
			public int Presses;

			protected override void Init()
			{
				base.Init();
				m_root.Add("Press", () => Presses++);
				m_root.Add(() => "Presses: " + Presses);
				// The caption is read on each draw. After one Press it shows "Dynamic 1", and
				// clicking it adds 10, giving 11.
				m_root.Add(() => "Dynamic " + Presses, () => Presses += 10);
				var sub = new DebugSubMenu(this, "More");
				sub.Add("Inner", () => Presses += 100);
				m_root.Add(sub);
				BuildExit();
			}
		}

		private static void Frame(params string[] clicks)
		{
			foreach (var click in clicks) EngineHost.Click(click);
			EngineHost.RunFrame();
		}

		[Fact]
		public void MenuTogglesRunsButtonsAndNavigatesSubMenus()
		{
			TestMenu.InitInstance();
			var menu = TestMenu.Instance;
			Frame();
			Assert.Contains("Button: D", EngineHost.Drawn);
			Assert.DoesNotContain("Box: Debug Menu", EngineHost.Drawn);

			EngineHost.SetKey(KeyCode.LeftAlt, true);
			EngineHost.SetKey(KeyCode.D, true);
			Frame();
			Frame();
			EngineHost.SetKey(KeyCode.D, false);
			EngineHost.SetKey(KeyCode.LeftAlt, false);
			Assert.Contains("Box: Debug Menu", EngineHost.Drawn);

			Frame("Press");
			Frame("Dynamic 1");
			// An empty frame redraws, so Drawn shows the state after the clicks: 1 + 10 = 11.
			Frame();
			Assert.Equal(11, menu.Presses);
			Assert.Contains("Label: Presses: 11", EngineHost.Drawn);
			Assert.Contains("Button: Dynamic 11", EngineHost.Drawn);

			Frame("More");
			Frame("Inner");
			// 11 + 100 = 111. Inside the submenu, only its items and Back are drawn.
			Assert.Equal(111, menu.Presses);
			Assert.Contains("Button: Back", EngineHost.Drawn);
			Assert.DoesNotContain("Button: Press", EngineHost.Drawn);
			Frame("Back");
			Frame();
			Assert.Contains("Button: Press", EngineHost.Drawn);

			Frame("D");
			Frame();
			Assert.DoesNotContain("Box: Debug Menu", EngineHost.Drawn);

			// Reopens the menu so that the Exit button added by BuildExit can be clicked.
			Frame("D");
			Assert.False(EngineHost.QuitRequested);
			Frame("Exit");
			Assert.True(EngineHost.QuitRequested);
			Object.Destroy(menu.gameObject);
		}
	}
}
