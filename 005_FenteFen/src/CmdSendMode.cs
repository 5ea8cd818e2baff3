/*
 * Send targets. A client's send is logged as Server, a send to all clients as All.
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
