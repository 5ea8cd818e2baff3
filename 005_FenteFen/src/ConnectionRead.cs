/*
 * Callback for text read from a connection, with its sender.
 */
namespace FenteFen
{
    public delegate void ConnectionRead(ClientInfo ci, string text);
}
