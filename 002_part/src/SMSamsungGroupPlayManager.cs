/*
 * Gives a singleton access to an Android Group Play plugin object. Init creates the Java object
 * and attaches handlers to the static connection events, and DeInit detaches them. Every query is
 * a direct, synchronous Java call, so Init must have run first. Integers returned by the plugin
 * are checked against the C# enums, and an unknown value is logged and reported as Error.
 */
using UnityEngine;
using System.Diagnostics;

public class SMSamsungGroupPlayManager : Singleton<SMSamsungGroupPlayManager>
{
    private static readonly string sm_SMSamsungGroupPlayJavaObjectName = "com.sm.plugin.SamsungGroupPlay.SMSamsungGroupPlay";

    
    /// <summary>
    /// Static events, so the handlers added in Init stay attached until DeInit removes them.
    /// </summary>
    public static System.Action EventDisconnected;
    public static System.Action EventConnected; 

    private AndroidJavaObject m_SMSamsungGroupPlayJavaObject;

    /// <summary>
    /// Because of Conditional, calls to Log are dropped, along with building their string
    /// arguments, unless DEBUG_SAMSUNG_GROUP_PLAY_MANAGER is defined.
    /// </summary>
    [Conditional("DEBUG_SAMSUNG_GROUP_PLAY_MANAGER")]
    private void Log(string message)
    {
    }

    protected override void Init()
    {
        m_SMSamsungGroupPlayJavaObject = new AndroidJavaObject(sm_SMSamsungGroupPlayJavaObjectName);
        EventConnected += OnConnected;
        EventDisconnected += OnDisconnected;
    }

    protected override void DeInit()
    {
        EventConnected -= OnConnected;
        EventDisconnected -= OnDisconnected;
    }

    public void OnConnected()
    {
        // Only a device that already has a session announces itself as available; otherwise
        // connecting has no effect here.
        if (IsGroupPlayHasSession())
        {
            SendParticipantInfo(true);
        }
    }

    public void OnDisconnected()
    {
    }


    /// <summary>
    /// Check that the device supports group play solutions
    /// </summary>
    public bool IsGroupPlaySupported()
    {
        // Support is read from the return value of the plugin's Initialize call, so each check
        // calls Initialize again.
        bool isSupported = m_SMSamsungGroupPlayJavaObject.Call<bool>("Initialize");
        Log("GROUP PLAY isSupported= " + isSupported); 
        return isSupported;
    }

    public bool IsGroupPlayHasSession()
    {
        bool hasSession = m_SMSamsungGroupPlayJavaObject.Call<bool>("IsGroupPlayHasSession");
        return hasSession;
    }

    public void InitializeSgpGroupPlay()
    {
        m_SMSamsungGroupPlayJavaObject.Call("StartSgpGroupPlay");
    }

    /// <summary>
    /// Send notification about participant available 
    /// </summary>
    public void SendParticipantInfo(bool isAvaliable)
    {
        m_SMSamsungGroupPlayJavaObject.Call("SendParticipantInfo", isAvaliable);
    }

    public GroupPlaySdkLaunchResult RunGroupPlay()
    {
        int result = m_SMSamsungGroupPlayJavaObject.Call<int>("RunGroupPlay");
        GroupPlaySdkLaunchResult trueResult;
        // IsDefined guards the cast. For example, 1 maps to SuccessLaunchig, while 5 is logged and
        // reported as Error, the same value as the plugin's own -1.
        if (System.Enum.IsDefined(typeof(GroupPlaySdkLaunchResult), result))
        {
            trueResult = (GroupPlaySdkLaunchResult)result;
        }
        else
        {
            UnityEngine.Debug.LogError("Udefined GroupPlay launch result");
            trueResult = GroupPlaySdkLaunchResult.Error;
        }
        Log("RESULT= " + trueResult.ToString());
        return trueResult;
    }

    public int GetVersionCode()
    {
        int versionCode = m_SMSamsungGroupPlayJavaObject.Call<int>("GetVersionCode");
        Log("GetVersionCode: " + versionCode);
        return versionCode;
    }

    public string GetVersionName()
    {
        string versionName = m_SMSamsungGroupPlayJavaObject.Call<string>("GetVersionName");
        Log("GetVersionName: " + versionName);
        return versionName;
    }

    public GroupPlaySdkStatus GetGroupStatus()
    {

        int result = m_SMSamsungGroupPlayJavaObject.Call<int>("GetGroupStatus");
        GroupPlaySdkStatus trueResult;
        // Same guard as in RunGroupPlay: 2 becomes HasSessionAsHost, and an unknown value such as
        // 7 becomes Error.
        if (System.Enum.IsDefined(typeof(GroupPlaySdkStatus), result))
        {
            trueResult = (GroupPlaySdkStatus)result;
        }
        else
        {
            UnityEngine.Debug.LogError("Undefined GroupPlay Sdk status!");
            trueResult = GroupPlaySdkStatus.Error;
        }
        Log("GroupStatus= " + trueResult.ToString());
        return trueResult;
    }

    /// <summary>
    /// Values are the integers returned by the plugin's RunGroupPlay; only codes listed here pass
    /// the IsDefined check.
    /// </summary>
    public enum GroupPlaySdkLaunchResult
    {
        Error = -1,
        SessionAlreadyRunned = 0,
        SuccessLaunchig = 1,
        UnsuccessLaunching = 2,
    }

    //short version(see in official implementation)
    public enum GroupPlaySdkStatus
    {
        Error = -1,
        Unknown = 0,
        NoSession = 1,
        HasSessionAsHost = 2,
        HasSessionAsClient = 3,
    }
}
