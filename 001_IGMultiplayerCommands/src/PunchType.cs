/*
 * Byte-sized punch kind enum; Undefined, 0, is its only value.
 */
namespace IG.MultiplayerCommands
{
    public enum PunchType : byte
    {
        Undefined
    }
}
