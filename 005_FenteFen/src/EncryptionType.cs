/*
 * Encryption choices: none, a server key, or server RSA with a client key.
 */
namespace FenteFen
{
    public enum EncryptionType
    {
        None,
        ServerKey,
        ServerRSAClientKey
    }
}
