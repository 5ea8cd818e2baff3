/*
 * Callback for a whole message: code, buffer and valid length.
 */
namespace FenteFen
{
    public delegate void ConnectionReadMessage(ClientInfo ci, uint code, byte[] bytes, int len);
}
