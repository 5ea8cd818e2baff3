/*
 * Exercises the JSON and conversion extensions. A Hashtable/ArrayList round trip keeps whole
 * numbers as int unless they exceed int's range. Typed getters on a parsed dictionary convert
 * strings, truncate doubles or refuse. Small helpers cover hex, Base64, UTF-8, null-tolerant
 * delegate calls, list casting, and mapping a fractional rect to screen pixels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.Part
{
	using Assert = Xunit.Assert;

	public class HelperTests
	{
		private enum Mode { Fast, Slow }

		[Fact]
		public void JsonRoundTripsThroughHashtablesAndLists()
		{
			var data = new Hashtable { { "name", "hero" }, { "level", 3 }, { "big", 3000000000L }, { "ratio", 1.5 }, { "tags", new ArrayList { "a", true, null } } };
			IDictionary back = data.ToJson().DictionaryFromJson();
			Assert.Equal("hero", back["name"]);
			// 3 fits in an int, but 3000000000 exceeds int.MaxValue (2147483647), so it comes back
			// as a long.
			Assert.IsType<int>(back["level"]);
			Assert.IsType<long>(back["big"]);
			Assert.Equal(1.5, back["ratio"]);
			Assert.Equal(new object[] { "a", true, null }, back["tags"]);
			Assert.Equal(new object[] { 1, "x" }, "[1,\"x\"]".ListFromJson());
			Assert.Equal("[1,{\"k\":\"v\"}]", new ArrayList { 1, new Hashtable { { "k", "v" } } }.ToJson());
		}

		[Fact]
		public void DictionaryGettersConvertOrRefuse()
		{
			IDictionary d = "{\"i\":2.9,\"n\":-2.9,\"s\":\"7\",\"b\":\"TRUE\",\"big\":3000000000,\"e\":\"Slow\",\"bytes\":\"AQI=\",\"list\":[1],\"obj\":{}}".DictionaryFromJson();
			// GetInt truncates toward zero rather than rounding: 2.9 gives 2 and -2.9 gives -2.
			Assert.Equal(2, d.GetInt("i"));
			Assert.Equal(-2, d.GetInt("n"));
			Assert.Equal(7, d.GetInt("s"));
			Assert.True(d.GetBool("b"));
			// 3000000000 does not fit an int, so GetIntTry fails while GetLong succeeds.
			Assert.False(d.GetIntTry("big", out _));
			Assert.Equal(3000000000L, d.GetLong("big"));
			Assert.Equal(Mode.Slow, d.GetEnum<Mode>("e"));
			Assert.Equal(new byte[] { 1, 2 }, d.GetBytes("bytes"));
			Assert.Single(d.GetList("list"));
			Assert.NotNull(d.GetDictionary("obj"));
			// GetStringTry refuses a number rather than formatting it, and GetString on a missing
			// key throws InvalidCastException.
			Assert.False(d.GetStringTry("i", out _));
			Assert.Equal("7", d.GetString("s"));
			Assert.Throws<InvalidCastException>(() => d.GetString("missing"));
			Assert.False(d.GetEnumTry<Mode>("b", out _));
		}

		[Fact]
		public void ConversionAndSmallExtensions()
		{
			Assert.Equal("0aff", new byte[] { 10, 255 }.ToHexString());
			Assert.Equal(new byte[] { 10, 255 }, "0AfF".ToBytesFromHex());
			// An odd-length string and non-hex digits both give null instead of throwing.
			Assert.Null("abc".ToBytesFromHex());
			Assert.Null("zz".ToBytesFromHex());
			Assert.Equal("AQI=", new byte[] { 1, 2 }.ToBase64String());
			Assert.Equal("héllo ✓", "héllo ✓".ToBytesFromUTF8().ToUTF8String());

			int sum = 0;
			((Action<int, int>)((a, b) => sum = a + b)).SafeInvoke(2, 3);
			((Action)null).SafeInvoke();
			Assert.Equal(5, sum);

			Assert.Equal(new List<int> { 1, 2 }, new ArrayList { 1, 2 }.ToList<int>());
			Assert.Throws<InvalidCastException>(() => new ArrayList { 1, "a" }.ToList<int>());

			Screen.width = 1920;
			Screen.height = 1080;
			var rect = new Rect(0.5f, 0.25f, 0.5f, 0.5f).ConvertToScreenRect();
			// The rect is a fraction of the screen: 0.5×1920 = 960, 0.25×1080 = 270, 0.5×1920 =
			// 960 and 0.5×1080 = 540.
			Assert.Equal(new[] { 960f, 270f, 960f, 540f }, new[] { rect.xMin, rect.yMin, rect.width, rect.height });
		}
	}
}
