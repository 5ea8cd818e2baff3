/*
 * StartHost raises NetworkConnectionError through HostErrorExeption when hosting fails.
 */
namespace FenteFen
{
    public enum HostError
    {
        NetworkConnectionError,
    }
}
