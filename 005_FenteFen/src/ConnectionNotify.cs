/*
 * Callback that receives a ClientInfo when a connection is reported.
 */
namespace FenteFen
{
    public delegate void ConnectionNotify(ClientInfo ci);
}
