/*
 * The extension methods come in write/read pairs over the same layout, so each Read must mirror
 * its Write in type and order.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SM_Core
{
	/// <summary>
	/// BinaryWriter/BinaryReader for Unity vectors and rotations (their float components in order)
	/// and byte lists (count, then the bytes).
	/// </summary>
	public static class BinaryExtensions
	{
		public static void Write(this BinaryWriter writer, Vector3 value)
		{
			writer.Write(value.x);
			writer.Write(value.y);
			writer.Write(value.z);
		}

		public static Vector3 ReadVector3(this BinaryReader reader)
		{
			// C# evaluates arguments left to right, so the three floats fill x, y and z in the
			// order they were written.
			return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
		}

		public static void Write(this BinaryWriter writer, Quaternion value)
		{
			writer.Write(value.x);
			writer.Write(value.y);
			writer.Write(value.z);
			writer.Write(value.w);
		}

		public static Quaternion ReadQuaternion(this BinaryReader reader)
		{
			return new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
		}

		public static void Write(this BinaryWriter writer, List<byte> value)
		{
			// The count goes out as a four-byte little-endian int, so the list [7, 9] becomes 02
			// 00 00 00 07 09.
			writer.Write(value.Count);
			writer.Write(value.ToArray());
		}

		public static List<byte> ReadByteList(this BinaryReader reader)
		{
			return new List<byte>(reader.ReadBytes(reader.ReadInt32()));
		}
	}
}
