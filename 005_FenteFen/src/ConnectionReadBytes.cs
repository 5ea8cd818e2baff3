/*
 * Signature of OnClientReadData: bytes holds len valid bytes starting at index 0.
 */
namespace FenteFen
{
    public delegate void ConnectionReadBytes(ClientInfo ci, byte[] bytes, int len);
}
