/*
 * Callback for part of a message, tracking sofar against totallength.
 */
namespace FenteFen
{
    public delegate void ConnectionReadPartialMessage(ClientInfo ci, uint code, byte[] bytes, int start, int read, int sofar, int totallength);
}
