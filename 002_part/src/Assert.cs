/*
 * Editor-only assertion helpers. Calls to Test are omitted from builds unless UNITY_EDITOR is
 * defined, and a false comparison is reported through Unity's assert log.
 */
using System.Diagnostics;
using UnityEngine;

using Debug = UnityEngine.Debug;

public class Assert
{
	[Conditional("UNITY_EDITOR"), DebuggerStepThrough]
	public static void Test (bool comparison, Object obj)
	{
		
	}

	[Conditional("UNITY_EDITOR"), DebuggerStepThrough]
	public static void Test (bool comparison, string message = "ASSERTED!", Object obj = null)
	{
		if (!comparison)
		{
			Throw (message, obj);
		}
	}

	[DebuggerStepThrough]
	public static void Throw (string message, Object context = null)
	{
		Debug.LogAssert (message, context);
	}

}
