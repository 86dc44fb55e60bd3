/*
 * Provides the wire format used by the network code. The Push overloads append values and
 * length-prefixed strings to a byte list in BitConverter byte order, and the Pop overloads read
 * them back while always advancing the read index by the field width. FormatSendNetStream wraps an
 * outgoing payload in a 4-byte header, optionally encrypts it with the current key, escapes every
 * end-mark byte and closes the frame with two end marks. FormatReceiveNetStream undoes this and
 * stores any key it receives for later sends. CPropDictionary is a static registry that maps
 * property names to positions and unit types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;


namespace ZaldaDor.Net
{

    public class SerialDef
    {
        //协议标记;
        public static byte SOCKET_ZERO = 0;                  // 用于特殊情况
        /// <summary>
        /// Every payload byte equal to this mark is followed by a zero, so two marks in a row only
        /// occur at the end of a frame.
        /// </summary>
        public static byte SOCKED_END_MARK = 0xEE;             //协议结束标志位，用于协议结尾2个一样当作协议分隔符
    }

    /// <summary>
    /// 辅助
    /// </summary>
    public class Help
    {
        //需要发送的网络字节流
        private static BetterList<byte> s_sendBuffer = new BetterList<byte>();
        //需要接收的网络字节流
        private static BetterList<byte> s_receiveBuffer = new BetterList<byte>();
        /// <summary>
        /// Key received from the server and used for later sends; it is only read and written under
        /// s_LockKey.
        /// </summary>
        private static byte[] s_curEncryptKey;

        /// <summary>
        /// Mixed into the header by XOR, and used as the key when encrypting or decrypting the key
        /// carried in the frame.
        /// </summary>
        private static uint s_staticEncrptLabor = 0xEEBCEEBC;
        private static Framework.Thread.CThreadLock s_LockKey = new Framework.Thread.CThreadLock();

        static public void Push(ref BetterList<byte> buffer, byte value)
        {
            buffer.Add(value);
        }

        /// <summary>
        /// The multi-byte overloads append BitConverter's bytes, whose order follows the machine's
        /// endianness; Pop reads them back with the same converter.
        /// </summary>
        static public void Push(ref BetterList<byte> buffer, short value)
        {
            byte[] sBits = System.BitConverter.GetBytes(value);
            foreach (byte bit in sBits)
            {
                buffer.Add(bit);
            }
        }

        static public void Push(ref BetterList<byte> buffer, Int32 value)
        {
            byte[] sBits = System.BitConverter.GetBytes(value);
            foreach (byte bit in sBits)
            {
                buffer.Add(bit);
            }
        }

        static public void Push(ref BetterList<byte> buffer, Int64 value)
        {
            byte[] sBits = System.BitConverter.GetBytes(value);
            foreach (byte bit in sBits)
            {
                buffer.Add(bit);
            }
        }
        static public void Push(ref BetterList<byte> buffer, char value)
        {
            byte[] sBits = System.BitConverter.GetBytes(value);
            foreach (byte bit in sBits)
            {
                buffer.Add(bit);
            }
        }
        /// <summary>
        /// value must not be null. Writes a 2-byte length, then the chars truncated to maxChar,
        /// then a 2-byte zero. For "ab" the length is 6, followed by four char bytes and two zero
        /// bytes, eight bytes in all.
        /// </summary>
        static public void Push(ref BetterList<byte> buffer, string value, int maxChar)
        {
            char[] chars = value.ToCharArray();
            int len = UnityEngine.Mathf.Min(maxChar, chars.Length);
            // 把长度存储进差分段中
            Push(ref buffer, (short)(len * sizeof(char) + 2));
            for (int i = 0; i < len; ++i)
            {
                char c = chars[i];
                Push(ref buffer, c);
            }

            short NullEnd = 0;
            Push(ref buffer, NullEnd);
        }

        static public bool Pop(Byte[] buffer, ref int nIndex, ref Byte val)
        {
            // An index outside the buffer still advances nIndex by one and returns false, leaving
            // val unchanged.
            if (buffer.Length <= nIndex || 0 > nIndex)
            {
                ++nIndex;
                return false;
            }

            val = buffer[nIndex];

            ++nIndex;
            return true;
        }

        static public bool Pop(Byte[] buffer, ref int nIndex, ref Int16 val)
        {
            bool bSucc = true;
            // BitConverter throws when fewer than two bytes remain. The failure is returned, but
            // val is left unchanged and nIndex still moves by 2.
            try
            {
                val = System.BitConverter.ToInt16(buffer, nIndex);

            }
            catch
            {
                bSucc = false;
            }
            nIndex += 2;
            return bSucc;
        }

        static public bool Pop(Byte[] buffer, ref int nIndex, ref Int32 val)
        {
            bool bSucc = true;
            // As with Int16, a failed read leaves val unchanged and still advances nIndex by four.
            try
            {
                val = System.BitConverter.ToInt32(buffer, nIndex);
            }
            catch
            {
                bSucc = false;
            }
            nIndex += 4;
            return bSucc;
        }

        static public bool Pop(Byte[] buffer, ref int nIndex, ref float val)
        {
            bool bSucc = true;
            try
            {
                val = System.BitConverter.ToSingle(buffer, nIndex);
            }
            catch
            {
                bSucc = false;
            }
            nIndex += 4;
            return bSucc;
        }
        static public bool Pop(Byte[] buffer, ref int nIndex, ref Int64 val)
        {
            bool bSucc = true;
            // A failed read leaves val unchanged and still advances nIndex by eight.
            try
            {
                val = System.BitConverter.ToInt64(buffer, nIndex);
            }
            catch
            {
                bSucc = false;
            }
            nIndex += 8;
            return bSucc;
        }
        /// <summary>
        /// Reads a fixed-width field of FixedCharLen chars, stopping at a two-byte zero, and
        /// appends the chars to val rather than replacing it. nIndex always moves by
        /// 2*FixedCharLen, for example 64 bytes for 32 chars, however many chars were actually
        /// read.
        /// </summary>
        static public bool Pop(Byte[] buffer, ref int nIndex, ref String val, int FixedCharLen)
        {
            if (null == val)
            {
                val = string.Empty;
            }
            bool bSucc = true;

            int index = nIndex;

            for (int i = 0; i < FixedCharLen; ++i)
            {
                try
                {
                    // 空字符串结束
                    if (0 == buffer[index] && 0 == buffer[index+1])
                    {
                        break;
                    }
                    char oneChar = System.BitConverter.ToChar(buffer, index);
                    index += 2;

                    val += oneChar;
                }
                catch
                {
                    bSucc = false;
                    break;
                }
            }

            nIndex += 2 * FixedCharLen;
            return bSucc;
        }

        /// <summary>
        /// Reads the form written by Push(string): a 2-byte byte count, then chars up to a zero
        /// terminator. For a count of 6 it reads at most 3 chars, stopping at the zero, and moves
        /// nIndex 6 bytes past the count. If the count cannot be read, it returns false with val
        /// empty and nIndex already advanced by 2.
        /// </summary>
        static public bool Pop(Byte[] buffer, ref int nIndex, ref String val)
        {
            val = "";
            bool bSucc = true;

            Int16 iTrueLen = 0;

            if(!Pop(buffer,ref nIndex,ref iTrueLen))
            {
                return false;
            }

            int index = nIndex;

            int nRealNum = iTrueLen /2;

            for (int i = 0; i < nRealNum; ++i)
            {
                try
                {
                    // 空字符串结束
                    if (0 == buffer[index] && 0 == buffer[index + 1])
                    {
                        break;
                    }
                    char oneChar = System.BitConverter.ToChar(buffer, index);
                    index += 2;

                    val += oneChar;
                }
                catch
                {
                    bSucc = false;
                    break;
                }
            }

            nIndex += iTrueLen;
            return bSucc;
        }

        /// <summary>
        /// 判断是否为结尾
        /// </summary>
        public static bool IsEndFlag(byte cValue)
        {
            if (SerialDef.SOCKED_END_MARK != cValue)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a frame into outVar after clearing it; null lists or a length of zero or less
        /// leave outVar untouched.
        /// </summary>
        public static void FormatSendNetStream(ref BetterList<byte> outVar, BetterList<byte> inVar, int nStartIndex, int nLen)
        {
            if (null == inVar
                || null == outVar
                || 0 >= nLen)
            {
                return;
            }

            outVar.Clear();

            byte[] encryptKey = GetCurEncryptKey();

            // Without a key, the header is the checksum of a zero key length (~0 XOR the
            // constant), so the receiver reads the payload as plain.
            if (null == encryptKey || 0 == encryptKey.Length)
            {
                // 前4个字节 checksum
                uint param = 0;
                param = ~param;
                param ^= s_staticEncrptLabor;

                byte[] iParam = System.BitConverter.GetBytes(param);

                // The frame body is four header bytes followed by the nLen payload bytes copied
                // from nStartIndex.
                s_sendBuffer.Resize(4 + nLen);
                System.Array.Copy(iParam, s_sendBuffer.buffer, 4);
                System.Array.Copy(inVar.buffer, nStartIndex, s_sendBuffer.buffer, 4, nLen);

                for (int it = 0; it < s_sendBuffer.size; ++it)
                {
                    byte v = s_sendBuffer[it];

                    // Each end-mark byte in the header or payload is followed by a zero. For
                    // example, payload EE 01 goes out as EE 00 01, and then EE EE closes the
                    // frame.
                    outVar.Add(v);
                    if (IsEndFlag(v))
                    {
                        outVar.Add(SerialDef.SOCKET_ZERO);
                    }
                }

            }
            else
            {
                // The encrypted form is a header built from the encrypted key's length, then the
                // key encrypted with the constant, then the payload encrypted with the key.
                s_sendBuffer.Clear();
                //  加密数据
                NetEncrypt.Encrypt(ref s_sendBuffer, inVar, encryptKey);

                //加密长度
                BetterList<byte> encryptKeyLen = new BetterList<byte>();
                NetEncrypt.Encrypt(ref encryptKeyLen, BetterList<byte>.Create(encryptKey), System.BitConverter.GetBytes(s_staticEncrptLabor));

                // The length is inverted and XORed with the constant; FormatReceiveNetStream XORs
                // and inverts again to get it back.
                uint checksum = (uint)(encryptKeyLen.size);
                checksum = ~checksum;
                checksum ^= s_staticEncrptLabor;

                byte[] iChecksum = System.BitConverter.GetBytes(checksum);

                // Inserting the key and then the checksum at index 0 leaves the order checksum,
                // key, data.
                s_sendBuffer.Insert(encryptKeyLen, 0);
                s_sendBuffer.Insert(BetterList<byte>.Create(iChecksum), 0);

                for(int it = 0; it < s_sendBuffer.size;++it)
                {
                    byte v = s_sendBuffer[it];

                    outVar.Add(v);
                    if (IsEndFlag(v))
                    {
                        outVar.Add(SerialDef.SOCKET_ZERO);
                    }
                }
            }


            // 添加结尾符号
            outVar.Add(SerialDef.SOCKED_END_MARK);
            outVar.Add(SerialDef.SOCKED_END_MARK);

        }


        /// <summary>
        /// Unescapes and unframes one received frame into outVar after clearing it; null lists or a
        /// length of zero or less leave it untouched.
        /// </summary>
        public static void FormatReceiveNetStream(ref BetterList<byte> outVar, BetterList<byte> inVar, int nStartIndex, int nLen)
        {
            if (null == outVar ||
                null == inVar ||
                0 >= nLen)
            {
                return;
            }

            outVar.Clear();
            s_receiveBuffer.Clear();

            // 数据解析出来
            for (int i = 0; i < nLen - 2; ++i)
            {
                // Stopping two bytes early drops the closing end marks. After an end-mark byte,
                // the escape zero that follows is skipped, so EE 00 01 EE EE yields EE 01.
                byte value = inVar[nStartIndex + i];
                if (IsEndFlag(value))
                {
                    ++i;
                }
                s_receiveBuffer.Add(value);
            }

            // A frame of four bytes or fewer is passed through unchanged, header included.
            if (4 < s_receiveBuffer.size)
            {
                // checksum
                uint checksum = System.BitConverter.ToUInt32(s_receiveBuffer.buffer, 0);
                checksum ^= s_staticEncrptLabor;
                checksum = ~checksum;

                // Reverses the send-side XOR and inversion. A header built from length 0 gives 0
                // here, and the payload is then returned as it is.
                int EcryptKeyLen = (int)checksum;
                s_receiveBuffer.RemoveRange(0, 4);

                // 不需要解密
                if (0 == EcryptKeyLen)
                {
                    outVar.Append(s_receiveBuffer);
                    return;
                }
                else
                {

                    // A stated key length longer than the rest of the frame is logged, and outVar
                    // is left empty.
                    if (s_receiveBuffer.size < EcryptKeyLen)
                    {
                        IHelp.GetLogManager().LogError("Encrypt Len Over Length!!!");
                        return;
                    }

                    // 解密出密钥
                    BetterList<byte> encryptKeyBytes = new BetterList<byte>();
                    NetEncrypt.Decrypt(ref encryptKeyBytes, s_receiveBuffer, EcryptKeyLen, System.BitConverter.GetBytes(s_staticEncrptLabor));

                    byte[] encryptKey = encryptKeyBytes.ToArray();

                    // The received key replaces the current one, so later FormatSendNetStream
                    // calls encrypt with it.
                    SetCurEncryptKey(encryptKey);

                    s_receiveBuffer.RemoveRange(0, EcryptKeyLen);

                    // 解密数据
                    NetEncrypt.Decrypt(ref outVar, s_receiveBuffer, encryptKey);

                }
            }
            else
            {
                outVar.Append(s_receiveBuffer);
            }

        }

        /// <summary>
        /// Returns a copy of the key taken under the lock, or null when no key is set, so callers
        /// never share the stored array.
        /// </summary>
        static byte[] GetCurEncryptKey()
        {
            byte[] iValue = null;
            s_LockKey.Lock();
            if (null != s_curEncryptKey && s_curEncryptKey.Length > 0)
            {
                iValue = new byte[s_curEncryptKey.Length];
                System.Array.Copy(s_curEncryptKey, iValue, s_curEncryptKey.Length);
            }
            s_LockKey.UnLock();

            return iValue;
        }

        /// <summary>
        /// Null or empty input clears the key. Otherwise the key is copied in, reusing the stored
        /// array when the length matches.
        /// </summary>
        static void SetCurEncryptKey(byte[] buffer)
        {
            s_LockKey.Lock();
            if (null == buffer || 0 == buffer.Length)
            {
                s_curEncryptKey = null;
            }
            else
            {
                if (null == s_curEncryptKey || s_curEncryptKey.Length != buffer.Length)
                {
                    s_curEncryptKey = new byte[buffer.Length];
                }
                System.Array.Copy(buffer, s_curEncryptKey, buffer.Length);
            }

            s_LockKey.UnLock();
        }


    };

    /// <summary>
    /// 网络属性字典
    /// </summary>
    public static class CPropDictionary
    {
        /// <summary>
        /// 属性信息
        /// </summary>
        private class PropInfo
        {
            public emUnitType type;
            public string propName;
            public PropInfo()
            {
                // UNIT_TYPE_MAX and an empty name mark an entry that has not been filled in;
                // GetType also returns UNIT_TYPE_MAX for a bad index.
                type = emUnitType.UNIT_TYPE_MAX;
                propName = "";
            }
        };

        //静态变量
        static List<PropInfo> propAll = new List<PropInfo>();
        //属性索引
        static Dictionary<string, int> propDic = new Dictionary<string, int>();

        /// <summary>
        /// 添加一个属性
        /// </summary>
        public static void Push(emUnitType unitType, string name)
        {
           // Entries are only ever appended, so an entry's index is its registration order. A
           // repeated name points the lookup at the latest entry while the older one stays in the
           // list. A null name is stored but cannot be found by name.
           PropInfo pInfo = new PropInfo();
            pInfo.type = unitType;
            pInfo.propName = name;

            propAll.Add(pInfo);

            if(null != name)
            {
                propDic[name] = propAll.Count - 1;
            }
        }

        /// <summary>
        /// 清除全部
        /// </summary>
        public static void ClearAll()
        {
            propAll.Clear();
            propDic.Clear();
        }

        /// <summary>
        /// 得到一个属性信息
        /// </summary>
        public static emUnitType GetType(int nIndex)
        {
            // An index outside the list returns UNIT_TYPE_MAX instead of throwing.
            if ( propAll.Count <= nIndex || 0 > nIndex)
            {
                return emUnitType.UNIT_TYPE_MAX;
            }

            return propAll[nIndex].type;
        }
        /// <summary>
        /// 得到名称
        /// </summary>
        public static string GetName(int nIndex)
        {
            // An index outside the list returns null.
            if ( propAll.Count <= nIndex || 0 > nIndex)
            {
                return null;
            }

            return propAll[nIndex].propName;
        }

        /// <summary>
        /// 得到个数
        /// </summary>
        public static int GetCount()
        {
            return propAll.Count;
        }

        /// <summary>
        /// 得到一个索引
        /// </summary>
        public static int FindIndex(string name)
        {
            // A null or unknown name gives -1.
            if(null == name)
            {
                return -1;
            }


            int nIndex = -1;
            if(!propDic.TryGetValue(name,out nIndex))
            {
                return -1;
            }
            return nIndex;
        }

        /// <summary>
        /// 得到一个索引
        /// </summary>
        public static bool FindIndex(string name,ref int nIndex)
        {
            // nIndex is only written when the name is found; otherwise it keeps its old value.
            int findIndex = FindIndex(name);
            if(-1 == findIndex)
            {
                return false;
            }

            nIndex = findIndex;

            return true;
        }

       
    }

}
