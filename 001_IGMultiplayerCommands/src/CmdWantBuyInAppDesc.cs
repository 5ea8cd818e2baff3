/*
 * Command with no fields of its own: it keeps the inherited serialization, and its ToString
 * appends nothing.
 */
using System.Text;

namespace IG.MultiplayerCommands
{
    public class CmdWantBuyInAppDesc : FenteFen.CmdDesc
    {
        public CmdWantBuyInAppDesc()
        {
        }

        public override StringBuilder ToString(StringBuilder sb)
        {
            return sb;
        }
    }
}
