/*
 * Reads device and app details from a single Java helper object through JNI. The AndroidInfoHelper
 * property creates that helper on first use and keeps it in a static field for the rest of the
 * process. Every public property makes a fresh Java call on each read and caches nothing. The
 * generic type in each Call must match the Java method's return type, for example long for the
 * memory sizes and int for the CPU frequency.
 */
using UnityEngine;

public class SMInfoHelperAndroid
{
    private static readonly string sm_androidHelperobject = "com.sm.helpers.InfoHelper";

    private static AndroidJavaObject m_androidInfoHelper;
    private static AndroidJavaObject AndroidInfoHelper
    {
        get
        {
            // The Java object is built on the first read of any property and reused by all later
            // reads, so the constructor runs at most once while the field stays set.
            if (m_androidInfoHelper == null)
            {
                m_androidInfoHelper = new AndroidJavaObject(sm_androidHelperobject);
            }
            return m_androidInfoHelper;
        }
    }

    public static long FreeSystemMemorySize
    {
        get
        {
            // Each read crosses into Java, so a caller that needs the value repeatedly should keep
            // it in a local variable instead of reading the property again.
            return AndroidInfoHelper.Call<long>("GetFreeSystemMemorySize");
        }
    }

    public static long FreeInternalMemory
    {
        get
        {
            return AndroidInfoHelper.Call<long>("GetFreeInternalMemorySize");
        }
    }

    public static string CPU
    {
        get
        {
            return AndroidInfoHelper.Call<string>("GetCPUABI");
        }
    }

    public static int CPUFrequency
    {
        get
        {
            return AndroidInfoHelper.Call<int>("GetCPUMaxFrequence");
        }
    }

    public static string BundleVersion
    {
        get
        {
            return AndroidInfoHelper.Call<string>("GetGameVersion");
        }
    }

    /// <summary>Only android</summary>
    public static string AdvertisingIdentifier {
        get
        {
            return AndroidInfoHelper.Call<string>("GetAdvertisingID");
        }
    }

	public static string Imei {
		get
		{
			// Passes on whatever string the Java method returns, which is null when the Java side
			// returns null.
			return AndroidInfoHelper.Call<string>("GetIMEI");
		}
	}

    public static string WifiMAC
    {
        get
        {
            return AndroidInfoHelper.Call<string>("GetWifiMacAddress");
        }
    }

    public static string BluetoothMAC {
        get {
            return AndroidInfoHelper.Call<string>("GetBluetoothMacAddress");
        }
    }

    /// <summary>Only android</summary>
    public static string DeviceID {
      get
      {
          return AndroidInfoHelper.Call<string>("GetDeviceID");
      }
    }
    /// <summary>Only android</summary>
    public static string AndroidID {
        get
        {
            return AndroidInfoHelper.Call<string>("GetAndroidID");
        }
    }

	/// <summary>Android 2.3 и выше</summary>
	public static string DeviceSerialNumber {
		get
		{
			return AndroidInfoHelper.Call<string>("GetSerialNumber");
		}
	}

	/// <summary>The manufacturer of the product/hardware.</summary>
	public static string DeviceManufacturer
	{
		get
		{
			return AndroidInfoHelper.Call<string>("GetDeviceManufacturer");
		}
	}

	/// <summary>The end-user-visible name for the end product.</summary>
	public static string DeviceModel
	{
		get
		{
			return AndroidInfoHelper.Call<string>("GetDeviceModel");
		}
	}
}
