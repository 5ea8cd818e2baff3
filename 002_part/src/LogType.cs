namespace SM_Core
{
	/// <summary>
	/// Level of a Logger message; DebugLog is the default.
	/// </summary>
	public enum LogType
	{
		DebugLog,
		Warning,
		Error
	}
}
