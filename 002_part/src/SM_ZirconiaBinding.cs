/*
 * Static bridge, through Unity's Java interop, to an Android licence checker. Init must run first.
 * It builds the Java object from the current Unity activity and the name of the game object that
 * will receive callbacks. Before Init, CheckLicense does nothing, GetError returns the
 * null-pointer code and DeleteLicense returns false.
 */
using UnityEngine;

public class SM_ZirconiaBinding
{
	public enum Error
	{
		EZIRCONIA_NULL_POINTER = -1,
		EZIRCONIA_SUCCESS = 0,
		EZIRCONIA_NOT_PURCHASED = 11,
		EZIRCONIA_CLIENT_MISMATCH = 21,
		EZIRCONIA_VERSION_MISMATCH = 22,
		EZIRCONIA_INVALID_VALUE = 23,
		EZIRCONIA_CANNOT_CHECK = 31,
		EZIRCONIA_LICENSE_MISMATCH = 50,
		EZIRCONIA_RECEIVE_FAILED = 61,
		EZIRCONIA_SEND_FAILED = 62,
		EZIRCONIA_SERVER_MISMATCH = 71,
		EZIRCONIA_KEY_CREATION_FAILED = 81,
		EZIRCONIA_APPLICATION_MODIFIED = 82
	};

	public SM_ZirconiaBinding()
	{

	}
	/// <summary>
	/// Shared by every static call; null until Init has run.
	/// </summary>
	static AndroidJavaObject m_zirconiaObject = null;
	
	public static void Init(string listenerName)
	{
		//get the top level activity
		AndroidJavaClass unityObject = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityObject.GetStatic<AndroidJavaObject>("currentActivity");
		
		// make the constructor of the first java class or its essiantly creating an instance of an object
		// Constructor = Main Java Class , top level activity 
		m_zirconiaObject = new AndroidJavaObject("com.velririo.ZirconiaClass", currentActivity, listenerName);
	}

	public static void CheckLicense()
	{
		if(m_zirconiaObject != null)
		{
			// Nothing is returned here; the outcome arrives as a message to the game object named
			// in Init.
			m_zirconiaObject.Call("CheckLicense", false, false);
		}
	}

	public static Error GetError()
	{
		if(m_zirconiaObject != null)
		{
			return (Error)m_zirconiaObject.Call<int>("GetError");
		}
		return Error.EZIRCONIA_NULL_POINTER;
	}

	public static bool DeleteLicense()
	{
		if(m_zirconiaObject != null)
		{
			return m_zirconiaObject.Call<bool>("DeleteLicense");
		}

		return false;
	}

}
