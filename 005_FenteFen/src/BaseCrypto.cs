namespace FenteFen
{
    /// <summary>
    /// Byte stream cipher whose running key changes with every byte. Bytes are multiplied modulo
    /// 257, with 0 standing for 256, so every byte has an inverse (Complement257).
    /// </summary>
    public abstract class BaseCrypto
    {
        protected byte currentKey;

        protected BaseCrypto(byte[] key)
        {
            foreach (byte b in key)
            {
                currentKey = Multiply257((byte)(currentKey + b), b);
            }
        }

        /// <summary>
        /// Runs the cipher over the data, in order, and gives the result.
        /// </summary>
        public byte[] DoBytes(byte[] data)
        {
            var result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                result[i] = DoByte(data[i]);
            }
            return result;
        }

        protected abstract byte DoByte(byte b);

        protected static byte Multiply257(byte a, byte b)
        {
            int product = (a == 0 ? 256 : a) * (b == 0 ? 256 : b) % 257;
            return (byte)product;
        }

        /// <summary>
        /// Inverse of b for Multiply257: b to the power 255, as every non-zero value modulo 257 has order dividing 256.
        /// </summary>
        protected static byte Complement257(byte b)
        {
            byte result = 1;
            for (int i = 0; i < 255; i++)
            {
                result = Multiply257(result, b);
            }
            return result;
        }
    }
}
