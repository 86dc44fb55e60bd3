namespace ZaldaDor.Net
{
    /// <summary>
    /// The wire protocol's own byte encoding: each byte is xor-ed with the key byte at its position
    /// and with the previous plain byte, so the same call order undoes it. Length is kept.
    /// </summary>
    public static class NetEncrypt
    {
        public static bool Encrypt(ref BetterList<byte> outVar, BetterList<byte> inVar, byte[] key)
        {
            if (null == outVar || null == inVar || null == key || 0 == key.Length)
            {
                return false;
            }
            outVar.Clear();
            byte last = 0;
            for (int i = 0; i < inVar.size; ++i)
            {
                byte v = inVar[i];
                outVar.Add((byte)(v ^ key[i % key.Length] ^ last));
                last = v;
            }
            return true;
        }

        public static bool Decrypt(ref BetterList<byte> outVar, BetterList<byte> inVar, byte[] key)
        {
            return Decrypt(ref outVar, inVar, null == inVar ? 0 : inVar.size, key);
        }

        /// <summary>
        /// Decrypts the first nLen bytes of inVar.
        /// </summary>
        public static bool Decrypt(ref BetterList<byte> outVar, BetterList<byte> inVar, int nLen, byte[] key)
        {
            if (null == outVar || null == inVar || null == key || 0 == key.Length || inVar.size < nLen)
            {
                return false;
            }
            outVar.Clear();
            byte last = 0;
            for (int i = 0; i < nLen; ++i)
            {
                last = (byte)(inVar[i] ^ key[i % key.Length] ^ last);
                outVar.Add(last);
            }
            return true;
        }
    }
}
