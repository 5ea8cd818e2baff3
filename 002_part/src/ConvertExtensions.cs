using System;
using System.Text;

/// <summary>
/// Extensions for bytes[] convertation.
/// </summary>
public static class ConvertExtensions
{
	/// <summary>
	/// Convert a Base64 string to bytes[].
	/// </summary>
	public static byte[] ToBytesFromBase64(this string _this)
	{
		return Convert.FromBase64String(_this);
	}

	/// <summary>
	/// Convert a HEX string to bytes[].
	/// </summary>
	public static byte[] ToBytesFromHex(this string _this)
	{
		if (_this.Length == 0) return new byte[0];

	    const string hexSymbols = "0123456789abcdef";

		if (_this.Length % 2 != 0)
		{
            Assert.Throw("Wrong format of HEX string '" + _this + "'");
			return null;
		}

		byte[] result = new byte[_this.Length / 2];
		int state = 0;
		int resIndex = 0;
		int index = 0;
		foreach (char c in _this)
		{
			switch (state)
			{
				case 0:
					index = hexSymbols.IndexOf(Char.ToLowerInvariant(c));
					if (index == -1)
					{
                        Assert.Throw("Wrong format of HEX string '" + _this + "'");
						return null;
					}
					index = index << 4;
					state = 1;
					break;
				case 1:
					int index1 = hexSymbols.IndexOf(Char.ToLowerInvariant(c));
					if (index1 == -1)
					{
                        Assert.Throw("Wrong format of HEX string '" + _this + "'");
						return null;
					}
					result[resIndex] = (byte)(index + index1);
					resIndex++;
					state = 0;
					break;
			}
		}

		return result;
	}

	/// <summary>
	/// Convert a UTF8 string to bytes[].
	/// </summary>
	public static byte[] ToBytesFromUTF8(this string _this)
	{
		return Encoding.UTF8.GetBytes(_this);
	}

	/// <summary>
	/// Convert bytes[] to Base64 string.
	/// </summary>
	public static string ToBase64String(this byte[] _this)
	{
		return Convert.ToBase64String(_this);
	}

	/// <summary>
	/// Convert bytes[] to HEX string.
	/// </summary>
	public static string ToHexString(this byte[] _this)
	{
		return BitConverter.ToString(_this).Replace("-", String.Empty).ToLower();
	}

	/// <summary>
	/// Convert bytes[] to UTF8 string.
	/// </summary>
	public static string ToUTF8String(this byte[] _this)
	{
		return Encoding.UTF8.GetString(_this);
	}
}
