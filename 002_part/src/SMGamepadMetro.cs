/// <summary>
/// Offers vibration overloads that each fill in the missing arguments and pass down to the
/// three-argument SetVibrate, whose body is empty here, so no call has an effect. The defaults are
/// user index 0 and VibrateStrength for both motors, and StopVibrate passes a strength of 0.
/// </summary>
public static class SMGamepadMetro
{
	/// <summary>
	/// Сила вибрации при базовом вызове 'SMGamepadMetro.SetVibrate(...)', для установки значения используйте, см. так же 'SMGamepadMetro.VibrateStrength'.
	/// <value>Значение по умоланию: 10922</value>
	/// </summary>
	public static ushort VibrateStrength { get; set; }

	static SMGamepadMetro()
	{
		// ushort.MaxValue / 6 is integer division, so 10922.5 is truncated to 10922, about a sixth
		// of the ushort range.
		VibrateStrength = ushort.MaxValue / 6;
	}

	public static void SetVibrate()
	{
		SetVibrate(0);
	}

	public static void SetVibrate(int userIndex)
	{
		SetVibrate(userIndex, VibrateStrength);
	}

	public static void SetVibrate(int userIndex, ushort vibrateStrength)
	{
		// Uses one strength for both the left and right motor.
		SetVibrate(userIndex, vibrateStrength, vibrateStrength);
	}

	public static void SetVibrate(int userIndex, ushort leftVibrateStrength, ushort rightVibrateStrength)
	{
	}

	public static void StopVibrate()
	{
		// The literal 0 converts to ushort, so this resolves to SetVibrate(int, ushort) and sets
		// both motors to 0 for user 0.
		SetVibrate(0, 0);
	}

	public static void StopVibrate(int userIndex)
	{
		SetVibrate(userIndex, 0);
	}
}
