/*
 * Callback given the ClientInfo whose connection has closed.
 */
namespace FenteFen
{
    public delegate void ConnectionClosed(ClientInfo ci);
}
