/*
 * Stand-ins for the Java side the Android bridges call through AndroidJavaObject: Unity's player
 * activity and the game's Java plug-ins (China Telecom billing, the Zirconia licence check, Samsung
 * in-app purchases, device info, Samsung Group Play). There is no store, licence server or Group
 * Play here: purchases are answered unpaid, the licence is refused, there is no Group Play session,
 * and device figures are this machine's own where .NET has one. Answers to the game arrive as
 * Unity messages on the next frame, as the plug-ins' callbacks do.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static readonly object currentActivity = new object();

		/// <summary>Delivers a message to the named game object on the next frame.</summary>
		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			EngineHost.Post(() =>
			{
				var target = GameObject.Find(gameObjectName);
				if (target == null)
				{
					Debug.LogError("UnitySendMessage: object " + gameObjectName + " not found");
					return;
				}
				target.SendMessage(methodName, message);
			});
		}
	}
}

namespace com.sm
{
	using com.unity3d.player;

	public class ChinaTelecomBillingBridge
	{
		/// <summary>The error code of a payment that was not made.</summary>
		public const string NotPaidErrorCode = "1";

		private readonly string m_listenerName;

		public ChinaTelecomBillingBridge(object activity, string listenerName)
		{
			m_listenerName = listenerName;
		}

		public void Pay(int cost, string serialNo)
		{
			UnityPlayer.UnitySendMessage(m_listenerName, "PurchaseFail", NotPaidErrorCode);
		}

		public void PayBySMS(int cost, string serialNo, bool allowOtherPaymentMethods)
		{
			UnityPlayer.UnitySendMessage(m_listenerName, "PurchaseFail", NotPaidErrorCode);
		}
	}
}

namespace com.velririo
{
	using com.unity3d.player;

	public class ZirconiaClass
	{
		/// <summary>EZIRCONIA_NOT_PURCHASED: the licence server refuses every copy.</summary>
		private const int NotPurchased = 11;

		private readonly string m_listenerName;

		public ZirconiaClass(object activity, string listenerName)
		{
			m_listenerName = listenerName;
		}

		public void CheckLicense(bool showDialog, bool useCache)
		{
			UnityPlayer.UnitySendMessage(m_listenerName, "OnLicenseChecked", "0");
		}

		public int GetError()
		{
			return NotPurchased;
		}

		public bool DeleteLicense()
		{
			return false;
		}
	}

	public class SamsungInApp
	{
		/// <summary>The items the store sells, each as the fields of the store's item JSON (mItemId, mType...); the host fills it.</summary>
		public static readonly List<Dictionary<string, string>> Catalogue = new List<Dictionary<string, string>>();

		private readonly string m_listenerName;
		private int m_developerFlag;

		public SamsungInApp(string listenerName)
		{
			m_listenerName = listenerName;
		}

		public void InstallIapPackage(string title, string message)
		{
		}

		public bool IsInstalledIapPackage()
		{
			return true;
		}

		public bool IsValidIapPackage()
		{
			return true;
		}

		public void StartIapService()
		{
			UnityPlayer.UnitySendMessage(m_listenerName, "OnServiceConnected", string.Empty);
		}

		public void StartAccountActivity()
		{
			UnityPlayer.UnitySendMessage(m_listenerName, "OnAuthenticated", string.Empty);
		}

		public void LoadItems(string itemsGroupID, int count)
		{
			var items = Catalogue.Take(count).Select((item, i) => new { i, item }).ToDictionary(p => p.i.ToString(), p => JsonSerializer.Serialize(p.item));
			UnityPlayer.UnitySendMessage(m_listenerName, "OnItemsLoaded", JsonSerializer.Serialize(items));
		}

		/// <summary>Nothing was bought, so nothing is restored.</summary>
		public void RestoreItems(string itemsGroupID, int count)
		{
			UnityPlayer.UnitySendMessage(m_listenerName, "OnItemsRestored", "{}");
		}

		public void StartPurchase(string itemsGroupID, string productID)
		{
			UnityPlayer.UnitySendMessage(m_listenerName, "OnItemPurchaseFail", "Payment not made for " + productID);
		}

		public int GetDeveloperFlag()
		{
			return m_developerFlag;
		}

		public void SetDeveloperFlag(int flag)
		{
			m_developerFlag = flag;
		}
	}
}

namespace com.sm.helpers
{
	public class InfoHelper
	{
		private const string Unknown = "unknown";

		/// <summary>MemAvailable of /proc/meminfo where the system has it; else the last garbage collection's figures.</summary>
		public long GetFreeSystemMemorySize()
		{
			var available = File.Exists("/proc/meminfo") ? File.ReadLines("/proc/meminfo").FirstOrDefault(l => l.StartsWith("MemAvailable:")) : null;
			if (available != null)
			{
				return long.Parse(available.Split(' ', StringSplitOptions.RemoveEmptyEntries)[1]) * 1024;
			}
			var memory = GC.GetGCMemoryInfo();
			return memory.TotalAvailableMemoryBytes - memory.MemoryLoadBytes;
		}

		public long GetFreeInternalMemorySize()
		{
			return new DriveInfo(Path.GetPathRoot(AppContext.BaseDirectory)).AvailableFreeSpace;
		}

		public string GetCPUABI()
		{
			switch (RuntimeInformation.ProcessArchitecture)
			{
				case Architecture.X64: return "x86_64";
				case Architecture.X86: return "x86";
				case Architecture.Arm64: return "arm64-v8a";
				case Architecture.Arm: return "armeabi-v7a";
				default: return RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant();
			}
		}

		/// <summary>.NET has no figure for it.</summary>
		public int GetCPUMaxFrequence()
		{
			return 0;
		}

		public string GetGameVersion()
		{
			var entry = Assembly.GetEntryAssembly();
			return entry == null ? "1.0" : entry.GetName().Version.ToString();
		}

		public string GetAdvertisingID()
		{
			return Guid.Empty.ToString();
		}

		public string GetIMEI()
		{
			return "000000000000000";
		}

		public string GetWifiMacAddress()
		{
			var adapter = NetworkInterface.GetAllNetworkInterfaces()
				.FirstOrDefault(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Up && n.GetPhysicalAddress().GetAddressBytes().Length == 6);
			return adapter == null
				? "02:00:00:00:00:00"
				: string.Join(":", adapter.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("x2")));
		}

		public string GetBluetoothMacAddress()
		{
			return "02:00:00:00:00:00";
		}

		public string GetDeviceID()
		{
			return GetIMEI();
		}

		public string GetAndroidID()
		{
			return "0000000000000000";
		}

		public string GetSerialNumber()
		{
			return Unknown;
		}

		public string GetDeviceManufacturer()
		{
			return Unknown;
		}

		public string GetDeviceModel()
		{
			return Unknown;
		}
	}
}

namespace com.sm.plugin.SamsungGroupPlay
{
	public class SMSamsungGroupPlay
	{
		private const int UnsuccessLaunching = 2;
		private const int NoSession = 1;

		/// <summary>Group Play is not supported on this machine.</summary>
		public bool Initialize()
		{
			return false;
		}

		public bool IsGroupPlayHasSession()
		{
			return false;
		}

		public void StartSgpGroupPlay()
		{
		}

		public void SendParticipantInfo(bool isAvailable)
		{
		}

		public int RunGroupPlay()
		{
			return UnsuccessLaunching;
		}

		public int GetVersionCode()
		{
			return 0;
		}

		public string GetVersionName()
		{
			return string.Empty;
		}

		public int GetGroupStatus()
		{
			return NoSession;
		}
	}
}
