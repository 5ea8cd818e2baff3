/*
 * State of a NetworkConnection: idle, hosting, connecting to a host, or connected as a client.
 */
namespace FenteFen
{
    public enum NetworkState
    {
        None,
        ServerActive,
        ClientConnectingToHost,
        ClientActive
    }
}
