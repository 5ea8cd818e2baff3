/*
 * Subclass of CmdBoosterDesc that adds no members, so it serializes exactly as its base does.
 */
namespace IG.MultiplayerCommands
{
    public class CmdWantActivateBoosterDesc : CmdBoosterDesc
    {
        public CmdWantActivateBoosterDesc()
        {
        }
    }
}
