/*
 * Holds one typed property value as raw bytes, with an int type code that decides how the buffer
 * is read. Constructors and type-checked setters fill the buffer with BitConverter bytes, and
 * strings take two bytes per UTF-16 char. Typed getters read the value back from offset 0.
 * GetValue turns the value into text by its type, Compare matches type and bytes, and Copy writes
 * a deep copy into another instance. ForceUgly loads bytes from a larger buffer and leaves the
 * type unchanged, so the type set by the constructor stays fixed.
 */
using System;
namespace ZaldaDor.Framework.Scene
{
    public class CPropData
    {
        /// <summary>
        /// Value bytes in BitConverter order; null after the default constructor and for a null or
        /// empty string.
        /// </summary>
        private byte[] m_buffer;

        /// <summary>
        /// An emUnitType value stored as int; every setter checks against it and GetValue switches
        /// on it.
        /// </summary>
        private int m_nType;

        public emUnitType GetUnitType()
        {
            return (emUnitType)m_nType;
        }

        public string  GetValue()
        {
            // Picks the typed getter for the stored type; any other type code yields an empty
            // string. The getters read from offset 0, so the buffer must be long enough for the
            // type.
            emUnitType unitType = (emUnitType)m_nType;
            switch (unitType) {
                case ZaldaDor.emUnitType.UNIT_TYPE_BYTE:
                    return GetByte().ToString();
                case ZaldaDor.emUnitType.UNIT_TYPE_WORD:
                    return GetShort().ToString();
                case ZaldaDor.emUnitType.UNIT_TYPE_DWORD:
                    return GetInt().ToString();
                case ZaldaDor.emUnitType.UNIT_TYPE_FLOAT:
                    return GetFloat().ToString();
                case ZaldaDor.emUnitType.UNIT_TYPE_DOUBLE:
                    return GetDouble().ToString();
                case ZaldaDor.emUnitType.UNIT_TYPE_LONG:
                    return GetLong().ToString();
                case ZaldaDor.emUnitType.UNIT_TYPE_WIDESTR:
                    return GetWideStr();
            }
            return string.Empty;
        }

        /// <summary>
        /// Equal only with the same type code and identical bytes; a null buffer and an empty one
        /// both count as length 0 and compare equal.
        /// </summary>
        public bool Compare(CPropData other)
        {
            if (other == null) {
                return false;
            }
            if (m_nType != other.m_nType) {
                return false;
            }
            int length = (m_buffer != null) ? m_buffer.Length : 0;
            int otherLength = (other.m_buffer != null) ? other.m_buffer.Length : 0;
            if (length != otherLength) {
                return false;
            }
            if (length == 0) {
                return true;
            }
            for (int i = 0; i < length; i++) {
                if (m_buffer[i] != other.m_buffer[i]) {
                    return false;
                }
            }
            return true;
        }

        public CPropData()
        {
        }

        /// <summary>
        /// A byte is stored as the two bytes of a short, so the final buffer has length 2; on
        /// little-endian platforms 7 gives {7, 0}, which is why GetByte can read element 0.
        /// </summary>
        public CPropData(int type, byte val)
        {
            m_buffer = new byte[1];
            m_nType = type;
            m_buffer = BitConverter.GetBytes((short)val);
        }

        public CPropData(int type, short val)
        {
            m_buffer = new byte[2];
            m_nType = type;
            m_buffer = BitConverter.GetBytes(val);
        }

        public CPropData(int type, int val)
        {
            m_buffer = new byte[4];
            m_nType = type;
            m_buffer = BitConverter.GetBytes(val);
        }

        public CPropData(int type, float val)
        {
            m_buffer = new byte[4];
            m_nType = type;
            m_buffer = BitConverter.GetBytes(val);
        }

        public CPropData(int type, long val)
        {
            m_buffer = new byte[8];
            m_nType = type;
            m_buffer = BitConverter.GetBytes(val);
        }

        public CPropData(int type, double val)
        {
            m_buffer = new byte[8];
            m_nType = type;
            m_buffer = BitConverter.GetBytes(val);
        }

        /// <summary>
        /// A null or empty string leaves the buffer null, which GetWideStr reads back as an empty
        /// string; otherwise each char becomes two bytes, so "ab" gives four bytes.
        /// </summary>
        public CPropData(int type, string val)
        {
            if (val == null || val.Length == 0) {
                m_buffer = null;
            } else {
                m_buffer = new byte[val.Length * 2];
                char[] chars = val.ToCharArray();
                for (int i = 0; i < chars.Length; i++) {
                    byte[] bytes = BitConverter.GetBytes(chars[i]);
                    m_buffer[2 * i] = bytes[0];
                    m_buffer[2 * i + 1] = bytes[1];
                }
            }
            m_nType = type;
        }

        /// <summary>
        /// Each setter logs and returns false without touching the buffer when the stored type code
        /// does not match its type.
        /// </summary>
        public bool SetByte(byte val)
        {
            if (m_nType != (int)emUnitType.UNIT_TYPE_BYTE) {
                UnityEngine.Debug.Log("SetByte type error!");
                ZaldaDor.CRoot.GetInstance().GetLogService().LogFile("SetByte type error!");
                return false;
            }
            // Same two-byte layout as the byte constructor.
            m_buffer = BitConverter.GetBytes((short)val);
            return true;
        }

        public bool SetShort(short val)
        {
            if (m_nType != (int)emUnitType.UNIT_TYPE_WORD) {
                UnityEngine.Debug.Log("SetShort type error!");
                ZaldaDor.CRoot.GetInstance().GetLogService().LogFile("SetShort type error!");
                return false;
            }
            m_buffer = BitConverter.GetBytes(val);
            return true;
        }

        public bool SetInt(int val)
        {
            if (m_nType != (int)emUnitType.UNIT_TYPE_DWORD) {
                UnityEngine.Debug.Log("SetInt type error!");
                ZaldaDor.CRoot.GetInstance().GetLogService().LogFile("SetInt type error!");
                return false;
            }
            m_buffer = BitConverter.GetBytes(val);
            return true;
        }

        public bool SetFloat(float val)
        {
            if (m_nType != (int)emUnitType.UNIT_TYPE_FLOAT) {
                UnityEngine.Debug.Log("SetFloat type error!");
                ZaldaDor.CRoot.GetInstance().GetLogService().LogFile("SetFloat type error!");
                return false;
            }
            m_buffer = BitConverter.GetBytes(val);
            return true;
        }

        public bool SetLong(long val)
        {
            if (m_nType != (int)emUnitType.UNIT_TYPE_LONG) {
                ZaldaDor.CRoot.GetInstance().GetLogService().LogFile("SetLong type error!");
                return false;
            }
            m_buffer = BitConverter.GetBytes(val);
            return true;
        }

        public bool SetWideStr(string val)
        {
            if (m_nType != (int)emUnitType.UNIT_TYPE_WIDESTR) {
                UnityEngine.Debug.Log("SetWideStr type error!");
                ZaldaDor.CRoot.GetInstance().GetLogService().LogFile("SetWideStr type error!");
                return false;
            }
            // Unlike the constructor, a null string throws here on Length; an empty string gives a
            // zero-length buffer, which also reads back as empty.
            m_buffer = new byte[val.Length * 2];
            char[] chars = val.ToCharArray();
            for (int i = 0; i < chars.Length; i++) {
                byte[] bytes = BitConverter.GetBytes(chars[i]);
                m_buffer[2 * i] = bytes[0];
                m_buffer[2 * i + 1] = bytes[1];
            }
            return true;
        }

        public bool SetDouble(double val)
        {
            if (m_nType != (int)emUnitType.UNIT_TYPE_DOUBLE) {
                UnityEngine.Debug.Log("SetDouble type error!");
                ZaldaDor.CRoot.GetInstance().GetLogService().LogFile("SetDouble type error!");
                return false;
            }
            m_buffer = BitConverter.GetBytes(val);
            return true;
        }

        /// <summary>
        /// Getters do no type check; a null buffer, or one shorter than the type's size, makes them
        /// throw.
        /// </summary>
        public byte GetByte()
        {
            return m_buffer[0];
        }

        public short GetShort()
        {
            return BitConverter.ToInt16(m_buffer, 0);
        }

        public int GetInt()
        {
            return BitConverter.ToInt32(m_buffer, 0);
        }

        public float GetFloat()
        {
            return BitConverter.ToSingle(m_buffer, 0);
        }

        public long GetLong()
        {
            return BitConverter.ToInt64(m_buffer, 0);
        }

        public double GetDouble()
        {
            return BitConverter.ToDouble(m_buffer, 0);
        }

        /// <summary>
        /// Decodes two bytes per char, so the buffer length must be even: a lone last byte makes
        /// BitConverter.ToChar throw.
        /// </summary>
        public string GetWideStr()
        {
            if (m_buffer == null || m_buffer.Length == 0) {
                return "";
            }
            string result = "";
            for (int i = 0; i < m_buffer.Length; i += 2) {
                char c = BitConverter.ToChar(m_buffer, i);
                result += c;
            }
            return result;
        }

        /// <summary>
        /// Writes the type and a fresh copy of the bytes into other, which must not be null, so
        /// later changes to either buffer leave the other alone.
        /// </summary>
        public void Copy(ref CPropData other)
        {
            other.m_nType = m_nType;
            if (m_buffer == null) {
                other.m_buffer = null;
                return;
            }
            other.m_buffer = new byte[m_buffer.Length];
            Buffer.BlockCopy(m_buffer, 0, other.m_buffer, 0, m_buffer.Length);
        }

        /// <summary>
        /// Replaces the buffer with nLen bytes taken from buffer at nStart; the type code is kept,
        /// so the bytes must already fit it, for example four bytes for a DWORD type.
        /// </summary>
        public void ForceUgly(byte[] buffer, int nStart, int nLen)
        {
            m_buffer = new byte[nLen];
            Buffer.BlockCopy(buffer, nStart, m_buffer, 0, nLen);
        }
    }
}
