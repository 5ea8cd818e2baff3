/*
 * Send targets. Client sends log Server and broadcasts log All.
 */
namespace FenteFen
{
    public enum CmdSendMode
    {
        Server,
        Others,
        OthersLoaded,
        All,
        AllLoaded,
        Optional
    }
}
