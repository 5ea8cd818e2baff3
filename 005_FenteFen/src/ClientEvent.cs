/*
 * Server client callback. OnClientConnect returns false for a server that is not current.
 */
namespace FenteFen
{
    public delegate bool ClientEvent(Server server, ClientInfo client);
}
