/*
 * Produces cryptographically random bytes, optionally prefixed with one byte that holds the random
 * length.
 */
using System;

namespace FenteFen
{
    public class EncryptionUtils
    {
        public static byte[] GetRandomBytes(int length, bool addByte)
        {
            // The prefix must fit in one byte, so the length can be at most 255. For example,
            // length 16 with a prefix returns 17 bytes, with res[0] = 16.
            if (addByte && length > byte.MaxValue) throw new ArgumentException("Length must be 1 byte <256");
            var res = new byte[length + (addByte ? 1 : 0)];
            if (addByte) res[0] = (byte)length;
            System.Security.Cryptography.RandomNumberGenerator.Fill(new Span<byte>(res, addByte ? 1 : 0, length));
            return res;
        }
    }
}
