/*
 * Keeps a value only as bytes encrypted with a random per-instance key. Set converts the value
 * with FormatFromData and encrypts it, and Get decrypts and converts back with FormatToData.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using ZaldaDor.Net;

namespace ZaldaDor.Framework.Misc
{
    public abstract class CEncrptHelp<T>
    {
        protected abstract T FormatToData(BetterList<byte> val);           //转数据
        protected abstract BetterList<byte> FormatFromData(T val);          //转字节流

        private BetterList<byte> m_result;
        private byte[] m_keyVal;
        public CEncrptHelp()
        {
            m_result = new BetterList<byte>();
            byte[] seed = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) rng.GetBytes(seed);
            // The modulo keeps the key integer in [0x01FE2307, 0x0723EEBC).
            int nInit = 0x01FE2307 + (int)(BitConverter.ToUInt32(seed, 0) % (uint)(0x0723EEBC - 0x01FE2307));
            m_keyVal = BitConverter.GetBytes(nInit);
        }
        public T Get()
        {
            BetterList<byte> tmp = new BetterList<byte>();
            NetEncrypt.Decrypt(ref tmp, m_result, m_keyVal);
            return FormatToData(tmp);
        }
        public void Set(T val)
        {
            BetterList<byte> tmp = FormatFromData(val);
            // If encryption fails, the stored bytes are cleared.
            if (false == NetEncrypt.Encrypt(ref m_result, tmp, m_keyVal)) m_result.Clear();
        }
    }
}
