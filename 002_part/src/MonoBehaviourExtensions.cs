/*
 * Editor-only checks that a component's reference field has been assigned, naming the field and
 * the component's hierarchy path when it has not. Because of Conditional("UNITY_EDITOR"), the
 * compiler removes calls to them, including evaluation of their arguments, when that symbol is
 * undefined.
 */
using System;
using System.Diagnostics;

using UnityEngine;

public static class MonoBehaviourExtensions
{
	[Conditional("UNITY_EDITOR")]
	public static void CheckRef (this MonoBehaviour monoBehaviour, object obj, string fieldName)
	{
		if (obj == null)
		{
			Assert.Throw(String.Format("<color=red><b>Check refs: field - '{0}' is missed on gameObject - '{1}' </b></color>"
			                           , fieldName
			                           , monoBehaviour.GetFullName ())
			             , monoBehaviour);
		}
	}

	/// <summary>
	/// With a UnityEngine.Object operand, == uses Unity's overloaded comparison, so a destroyed
	/// object counts as missing as well as an unassigned one.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	public static void CheckRef (this MonoBehaviour monoBehaviour, UnityEngine.Object obj, string fieldName)
	{
		if (obj == null)
		{
			Assert.Throw(String.Format("<color=red><b>Check refs: field - '{0}' is missed on gameObject - '{1}' </b></color>"
			                           , fieldName
			                           , monoBehaviour.GetFullName ())
						 , monoBehaviour);
		}
	}

	/// <summary>
	/// Prepends each parent's name while walking up, e.g. "Root/Panel/Ok (ButtonView)" for a
	/// ButtonView on Ok under Panel under Root.
	/// </summary>
	private static string GetFullName(this MonoBehaviour monoBehaviour)
	{
		string name = monoBehaviour.name;
		var par = monoBehaviour.gameObject.transform.parent;
		while (par != null)
		{
			name = par.name + "/" + name;
			par = par.parent;
		}
	
		return name + " (" + monoBehaviour.GetType ().ToString () + ")";
	}


}
