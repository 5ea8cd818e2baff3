/*
 * Keeps this component alive across scene loads. It starts the licence binding with its own game
 * object name as the callback target and turns the string reply into a bool event.
 */
using UnityEngine;

public class SM_ZirconiaManager : MonoBehaviour {

	// Use this for initialization
	void Awake()
	{
		DontDestroyOnLoad(this);
		SM_ZirconiaBinding.Init(gameObject.name);
	}

	
	//on licensed callback
	public void OnLicenseChecked(string isValid)
	{
		if(OnLicenseCheckedEvent != null)
		{
			// Only the exact string "1" counts as valid; any other reply raises false.
			OnLicenseCheckedEvent(isValid == "1" ? true : false);
		}
	}

	public static System.Action<bool> OnLicenseCheckedEvent;
}
