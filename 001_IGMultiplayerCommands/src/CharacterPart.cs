/*
 * Byte-sized enum of character parts; None, 0, is its only value.
 */
namespace IG.MultiplayerCommands
{
    public enum CharacterPart : byte
    {
        None
    }
}
