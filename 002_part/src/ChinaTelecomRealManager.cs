/*
 * Runs one carrier billing purchase at a time through a Java object created in Init, and turns
 * each result into a caller callback plus public events. PurchaseProduct or PurchaseProductBySMS
 * stores a wrapped callback and then asks the Java object to pay. One of PurchaseComplete,
 * PurchaseFail or PurchaseCancel must then run to clear that callback and report the result. The
 * stored callback is the shared state: while it is set, any further purchase request is refused.
 * Init must run before any purchase, because both purchase methods call into the Java object it
 * creates.
 */
using System;
using UnityEngine;

public class ChinaTelecomRealManager : SingletonGameObject<ChinaTelecomRealManager>
{
	#region Events

	[NonSerialized]
	public Action<string> EventOnPurchaseSended;
	[NonSerialized]
	public Action EventOnItemPurchaseCanceled;
	[NonSerialized]
	public Action<int> EventOnItemPurchaseFail;

	#endregion

	#region Fields

	Action<bool> m_callback;
	AndroidJavaObject m_inAppObject;

	#endregion

	#region Logging

	/// <summary>
	/// Conditional strips every call to Log from builds that do not define the symbol named in the
	/// attribute, so the arguments of those calls are not even evaluated there.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_CHINA_TELECOM_MANAGER")]
	[System.Diagnostics.DebuggerStepThrough]
	void Log(string msg) {
	}

	void LogError(string msg) {
		Debug.LogError("ChinaTelecomManager. " + msg);
	}

	#endregion

	#region Initialization

	protected override void Init() {
		base.Init();

		// create JAVA classes and objects
		AndroidJavaClass unityObject = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityObject.GetStatic<AndroidJavaObject>("currentActivity");

		// Both purchase methods call through this field without checking it, so calling them
		// before Init raises NullReferenceException.
		m_inAppObject = new AndroidJavaObject("com.sm.ChinaTelecomBillingBridge", currentActivity, name);
		if(m_inAppObject == null) {
			LogError("com.sm.ChinaTelecomBillingBridge null created");
		}
	}

	#endregion

	#region Purchase product

	/// <summary>
	/// Покупка товара. Попытка платежа по longCode, если не выйдет - по SMS
	/// </summary>
	/// <param name="cost">Цена покупки в копейках (1руб = 100)</param>
	/// <param name="productId">ID товара</param>
	/// <param name="serialNo">ID покупки</param>
	/// <param name="callback">Событие результата покупки (isSucess, productId, serialNo)</param>
	public void PurchaseProduct(int cost, string productId, string serialNo, Action<bool, string, string> callback) {
		// Pay is sent only when no other purchase is pending. Otherwise the request is dropped and
		// the callback passed here is never called.
		if(SaveCallback(callback, productId, serialNo)) {
			m_inAppObject.Call("Pay", cost, serialNo);
		}
	}

	/// <summary>
	/// Покупка товара через передачу сообщения. Если другие методы платежа не доступны и если <see cref="allowOtherPaymentMethods"/> равна <c>true</c>
	/// </summary>
	/// <param name="cost">Цена покупки в копейках (1руб = 100)</param>
	/// <param name="productId">ID товара</param>
	/// <param name="serialNo">ID покупки</param>
	/// <param name="allowOtherPaymentMethods">Если <c>true</c>, то будут использованны другие методы платежа при неопределенной ошибке</param>
	/// <param name="callback">Событие результата покупки (isSucess, productId, serialNo)</param>
	public void PurchaseProductBySMS(int cost, string productId, string serialNo, bool allowOtherPaymentMethods, Action<bool, string, string> callback) {
		if(SaveCallback(callback, productId, serialNo)) {
			m_inAppObject.Call("PayBySMS", cost, serialNo, allowOtherPaymentMethods);
		}
	}

	void PurchaseComplete(string json) {
		CallCallback(true);

		EventOnPurchaseSended.SafeInvoke(json);
	}

	void PurchaseFail(string errorCode) {
		CallCallback(false);

		// Convert.ToInt32 parses the code: "3" becomes 3, a null string becomes 0, and non-numeric
		// text throws FormatException. The callback has already run by then, so it still gets
		// false.
		EventOnItemPurchaseFail.SafeInvoke(Convert.ToInt32(errorCode));
	}

	void PurchaseCancel() {
		CallCallback(false);

		EventOnItemPurchaseCanceled.SafeInvoke();
	}

	#endregion
	
	#region Callback manager

	bool SaveCallback(Action<bool, string, string> callback, string productId, string serialNo) {
		if(m_callback != null) {
			LogError("Try PurchaseProduct while callback not empty");
			return false;
		}

		// The lambda captures productId and serialNo, so the result handlers can report which item
		// and purchase the result belongs to even though they only pass success or failure.
		m_callback = isSuccess => callback.SafeInvoke(isSuccess, productId, serialNo);

		return true;
	}

	void CallCallback(bool success) {
		// The field is cleared before the callback runs, so the callback may start a new purchase.
		// If nothing is pending, the local is null and invoking it throws NullReferenceException.
		var callback = m_callback;
		m_callback = null;
		callback(success);
	}

	#endregion
}
