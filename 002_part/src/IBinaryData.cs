using System.IO;
using System.Text;

namespace SM_Core
{
	/// <summary>
	/// Data that writes itself to a BinaryWriter, reads itself back in the same order, and describes
	/// itself into a StringBuilder.
	/// </summary>
	public interface IBinaryData
	{
		void WriteTo(BinaryWriter writer);
		void ReadFrom(BinaryReader reader);
		StringBuilder ToString(StringBuilder sb);
	}
}
