/*
 * Byte-at-a-time stream transforms that extend BaseCrypto. Each DoByte mixes the byte with the
 * running currentKey, then advances that key from the sum of the plain and cipher bytes, so each
 * output depends on every earlier byte.
 */
namespace FenteFen
{   
    public class SimpleEncryptor : BaseCrypto
    {
        public SimpleEncryptor(byte[] key) : base(key)
        {
        }

        protected override byte DoByte(byte b)
        {
            byte encoded = BaseCrypto.Multiply257((byte)(b + currentKey), currentKey);

            currentKey = BaseCrypto.Multiply257((byte)(b + encoded), currentKey);

            return encoded;
        }
    }

    public class SimpleDecryptor : BaseCrypto
    {
        public SimpleDecryptor(byte[] key) : base(key)
        {
        }

        protected override byte DoByte(byte b)
        {
            byte dec = (byte)(BaseCrypto.Multiply257(b, BaseCrypto.Complement257(currentKey)) - currentKey);

            // Same key update as the encryptor: here b is the cipher byte and dec the plain byte,
            // and byte addition ignores order, so both sides advance currentKey identically.
            currentKey = BaseCrypto.Multiply257((byte)(b + dec), currentKey);

            return dec;
        }
    }
}
