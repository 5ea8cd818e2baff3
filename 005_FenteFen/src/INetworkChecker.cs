/*
 * Lets callers ask whether the connection runs as client or server.
 */
namespace FenteFen
{
    public interface INetworkChecker
    {
        bool IsClient();
        bool IsServer();
    }
}
