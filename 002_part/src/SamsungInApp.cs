/*
 * Bridges an Android in-app purchase plugin to Unity code. Once awake, SamsungInApps creates a
 * Java plugin object and passes it its GameObject's name. Static methods forward requests to that
 * object on Android and elsewhere do nothing or return defaults. One-string calls to the private
 * handlers raise static events; item lists are first parsed into SamsungInAppItem or
 * SamsungInAppRestoredItem. Item parsing reads fields from a JSON dictionary and yields null for
 * unknown types or any parse error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SamsungInAppItem
{
	/// <summary>
	/// Consumable through All map from two-digit mType strings; Number marks an unrecognised code
	/// and makes parsing fail.
	/// </summary>
	public enum ItemType
	{
		Consumable,
		NonConsumable,
		Subscription,
		All,
		Number
	}

	/// <summary>
	/// Raw JSON the item was built from, set before parsing begins.
	/// </summary>
	public string JsonText { get;  private set; }

	public ItemType Type { get;  private set; } 

	public string ItemId { get;  private set; }

	public string ItemName { get;  private set; }

	public int Price { get;  private set; } 

	public string Description { get;  private set; }
	
	public string CurrencyUnit { get;  private set; }

	public string ItemPriceString { get;  private set; }

	public string ItemImageUrl { get;  private set; }

	/// <summary>
	/// Fills properties from JSON and returns false if the type code is unknown or any lookup or
	/// conversion throws; callers then discard the item.
	/// </summary>
	protected virtual bool GetFields(string json)
	{
		try
		{
			JsonText = json;

			var in_attr = json.DictionaryFromJson();

			string type = in_attr.GetString("mType");
			Type = GetType(type);

			// Stops before reading other fields, so an unknown type leaves them unset.
			if (Type == ItemType.Number)
				return false;

			Description = in_attr.GetString("mItemDesc");
			Price = in_attr.GetInt("mItemPrice");

			CurrencyUnit = in_attr.GetString("mCurrencyUnit");

			ItemImageUrl = in_attr.GetString("mItemImageUrl");
			ItemName = in_attr.GetString("mItemName");
			ItemId = in_attr.GetString("mItemId");

			ItemPriceString = in_attr.GetString("mItemPriceString");
		}
		catch
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Maps the mType code: "01" gives NonConsumable and "10" gives All, while any other string,
	/// including null, gives Number.
	/// </summary>
	private static ItemType GetType(string type)
	{
		if (type == "00")
			return ItemType.Consumable;

		if (type == "01")
			return ItemType.NonConsumable;

		if (type == "02")
			return ItemType.Subscription;

		if (type == "10")
			return ItemType.All;

		return ItemType.Number;
	}

	/// <summary>
	/// Returns null rather than a half-filled item when GetFields fails.
	/// </summary>
	public static SamsungInAppItem CreateSamsungInAppItem (string json)
	{
		var item = new SamsungInAppItem();
		if (item.GetFields(json))
			return item;

		return null;
	}
}

/// <summary>
/// Item carrying payment and purchase ids in addition to the base fields; OnItemsRestored builds
/// these.
/// </summary>
public class SamsungInAppRestoredItem : SamsungInAppItem
{
    public string PaymentId { get; private set; }

    public string PurchaseId { get; private set; }

    protected override bool GetFields(string json)
    {
        // Base fields are parsed first, so an item with an unknown type code is rejected before
        // its ids are read.
        if (!base.GetFields(json))
        {
            return false;
        }

        try
        {
            // Parses the same JSON a second time, since the base method keeps only the raw text.
            var in_attr = json.DictionaryFromJson();
            
            PaymentId = in_attr.GetString("mPaymentId");
            PurchaseId = in_attr.GetString("mPurchaseId");

        }
        catch
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Hides the base factory, so the object created, and the GetFields it dispatches to, is the
    /// restored type.
    /// </summary>
    public new static SamsungInAppRestoredItem CreateSamsungInAppItem(string json)
    {
        var item = new SamsungInAppRestoredItem();
        if (!item.GetFields(json))
        {
            return null;
        }
        return item;
    }
}

/// <summary>
/// Static events are the public output; they outlive any instance, and each handler raises its
/// event only if it has subscribers.
/// </summary>
public class SamsungInApps : MonoBehaviour
{
    public static Action EventOnConnected = null;

    /// <summary>
    /// Connection success carries no data, so the string argument is ignored.
    /// </summary>
    void OnServiceConnected(string empty)
	{
        if (EventOnConnected != null)
        {
            EventOnConnected();
        }
	}

    public static Action<string> EventOnConnectFail;
	void OnServiceConnectFail(string error)
	{
        if (EventOnConnectFail != null)
        {
            EventOnConnectFail(error);
        }
	}

    public static Action<string> EventOnDisconnected;
    void OnServiceDisconnected (string error)
	{
        if (EventOnDisconnected != null)
        {
            EventOnDisconnected(error);
        }
    }

    public static Action EventOnAuthenticated;
    void OnAuthenticated(string empty)
	{
        if (EventOnAuthenticated != null)
        {
            EventOnAuthenticated();
        }
	}

    public static Action<string> EventOnAuthenticationFail;
    void OnAuthenticationFail(string error)
	{
        if (EventOnAuthenticationFail != null)
        {
            EventOnAuthenticationFail(error);
        }
    }

    public static Action<List<SamsungInAppItem>> EventOnItemsLoaded;
    void OnItemsLoaded(string jsonList)
    {
        // A null or empty payload goes to the load-failure event instead of producing an empty
        // list.
        if (string.IsNullOrEmpty(jsonList))
        {
            OnItemsLoadFail("Items list is null or empty");
            return;
        }

        // The payload must decode to a dictionary; its keys are ignored and each value's string
        // form is parsed as one item.
        var items = jsonList.DictionaryFromJson() as IDictionary;
        if (items == null)
        {
            OnItemsLoadFail("Items list is invalid response");
            return;
        }

        var parsedItems = new List<SamsungInAppItem>();
        foreach (DictionaryEntry entry in items)
        {
            if (entry.Value == null)
            {
                continue;
            }

            // Items that fail to parse are dropped silently, so the event can carry fewer items
            // than there were entries, or none.
            var item = SamsungInAppItem.CreateSamsungInAppItem(entry.Value.ToString());
            if (item != null)
            {
                parsedItems.Add(item);
            }
        }

        if (EventOnItemsLoaded != null)
        {
            EventOnItemsLoaded(parsedItems);
        }
    }

    public static Action<string> EventOnItemsLoadFailed;
	void OnItemsLoadFail(string error)
	{
        if (EventOnItemsLoadFailed != null)
        {
            EventOnItemsLoadFailed(error);
        }
	}

    public static Action<string> EventOnItemPurchased;
    void OnItemPurchased(string itemJson)
	{
        if (EventOnItemPurchased != null)
        {
            EventOnItemPurchased(itemJson);
        }
	}

    public static Action<string> EventOnItemPurchaseCanceled;
	void OnItemPurchaseCanceled(string itemId)
	{
        if (EventOnItemPurchaseCanceled != null)
        {
            EventOnItemPurchaseCanceled(itemId);
        }
	}

    public static Action<string> EventOnItemPurchaseFail;
	void OnItemPurchaseFail(string error)
	{
        if (EventOnItemPurchaseFail != null)
        {
            EventOnItemPurchaseFail(error);
        }
    }

    public static Action<List<SamsungInAppRestoredItem>> EventOnItemsRestored;
    void OnItemsRestored(string jsonList)
    {
        // Same flow as OnItemsLoaded, but failures go to the restore-failure event and values are
        // parsed as restored items.
        if (string.IsNullOrEmpty(jsonList))
        {
            OnItemsRestoreFail("Items list is null or empty");
            return;
        }

        var items = jsonList.DictionaryFromJson() as IDictionary;
        if (items == null)
        {
            OnItemsRestoreFail("Items list is invalid response");
            return;
        }

        var parsedItems = new List<SamsungInAppRestoredItem>();
        foreach (DictionaryEntry entry in items)
        {
            if (entry.Value == null)
            {
                continue;
            }

            var item = SamsungInAppRestoredItem.CreateSamsungInAppItem(entry.Value.ToString());
            if (item != null)
            {
                parsedItems.Add(item);
            }
        }

        if (EventOnItemsRestored != null)
        {
            EventOnItemsRestored(parsedItems);
        }
    }

    public static Action<string> EventOnItemsRestoreFail;
    void OnItemsRestoreFail(string error)
    {
        if (EventOnItemsRestoreFail != null)
        {
            EventOnItemsRestoreFail(error);
        }
    }

    public static Action<string> EventOnPurchasedData;

    void OnPurchasedData(string purchaseDataJason)
    {
        if (EventOnPurchasedData != null) {
            EventOnPurchasedData(purchaseDataJason);
        }
    }

    void Awake()
	{
		// Keeps this component alive across scene loads; Init then creates the plugin object.
		DontDestroyOnLoad(this);
		Init();
	}
	
	void Init()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Passes this GameObject's name to the Java constructor. Other platforms never create
            // the object, and every static member checks the platform before using it.
            m_samsungInAppObject = new AndroidJavaObject("com.velririo.SamsungInApp", name);
        }
	}
	
	/// <summary>
	/// Static, so all instances share it and a second instance that wakes replaces it. On Android,
	/// a static call made before any instance has woken finds it null and throws.
	/// </summary>
	static AndroidJavaObject m_samsungInAppObject = null;
	
	public static void InstallIapPackage(string title, string msg)
	{
        if (Application.platform == RuntimePlatform.Android)
        {
            m_samsungInAppObject.Call("InstallIapPackage", title, msg);
        }
	}
	
	public static void RestoreItems(string itemsGroupID, int count)
	{
        if (Application.platform == RuntimePlatform.Android)
        {
            m_samsungInAppObject.Call("RestoreItems", itemsGroupID, count);
        }
	}

	public static void LoadItems(string itemsGroupID, int count)
	{
        if (Application.platform == RuntimePlatform.Android)
        {
            m_samsungInAppObject.Call("LoadItems", itemsGroupID, count);
        }
	}

	public static void StartSamsungService()
	{
        if (Application.platform == RuntimePlatform.Android)
        {
            m_samsungInAppObject.Call("StartIapService");
        }
	}

    public static void StartAccountActivity()
	{
        if (Application.platform == RuntimePlatform.Android)
        {
            m_samsungInAppObject.Call("StartAccountActivity");
        }
	}	

	public static void StartPurchase(string itemsGroupID, string productID)
	{
        if (Application.platform == RuntimePlatform.Android)
        {
            m_samsungInAppObject.Call("StartPurchase", itemsGroupID, productID);
        }
	}

	public static bool IsInstalledIapPackage
	{
        get
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return m_samsungInAppObject.Call<bool>("IsInstalledIapPackage");
            }
            // Off Android, both package checks report false.
            return false;
        }
	}

	public static bool IsValidIapPackage
	{
        get {
            if (Application.platform == RuntimePlatform.Android)
            {
                return m_samsungInAppObject.Call<bool>("IsValidIapPackage");
            }
            return false;
        }
	}

	public static int DeveloperFlag
	{
        get
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return m_samsungInAppObject.Call<int>("GetDeveloperFlag");
            }
            // Off Android, the flag reads as -1 and setting it does nothing.
            return -1;
        }
        set
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                m_samsungInAppObject.Call("SetDeveloperFlag", value);
            }
        }
    }
}
