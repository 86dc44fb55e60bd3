/*
 * Defines value units for a vector, a quaternion, a long and a double, plus two containers built
 * from such units. Each unit reports a type id and a fixed byte size, reads and writes its payload
 * in a binary stream, stores itself as XML attributes, and blends with another unit of the same
 * type. CDataArray keeps an ordered list of units and streams it as a short count followed by a
 * type byte and payload for each unit; Flush hands the list either to the PVE simulator or to the
 * network control. CDataProperty keeps units by name, notifies before and after listeners around
 * each Add, round-trips through XML child nodes, and interpolates two maps key by key.
 * CreateUnitByType is the factory that both the stream parser and the XML loaders depend on, so a
 * type id must resolve there to load at all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using UnityEngine;
using ZaldaDor.Net;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.XML;
using ZaldaDor.Logic;

namespace ZaldaDor
{
    /// <summary>
    /// 转向量 
    /// </summary>
    public class CDataVector : IDataUnit
    {
        // data
        private Vector3 _Value;

        /// <summary>
        /// Starts at the zero vector, so a unit that is never assigned streams and serialises as
        /// 0,0,0.
        /// </summary>
        public CDataVector()
        {
            _Value = new Vector3(0f, 0f, 0f);
        }
        /// <summary>
        /// Blends each component with Mathf.Lerp at t = 1 - fOtherRate, so fOtherRate is the weight
        /// kept by this vector. Mathf.Lerp clamps t to 0..1. Example: this.x 0, other.x 10,
        /// fOtherRate 0.25 gives t 0.75 and x 7.5. The method returns null when other is null or is
        /// not a vector unit, and callers such as CDataProperty.Lerp drop the entry in that case.
        /// </summary>
        public override IDataUnit Lerp(IDataUnit other, float fOtherRate)
        {
            if (null == other || other.GetUnitType() != GetUnitType())
            {
                return null;
            }

            CDataVector unit = new CDataVector();
            unit.Data = new Vector3(Mathf.Lerp(this.Data.x, ((CDataVector)other).Data.x, 1.0f - fOtherRate), Mathf.Lerp(this.Data.y, ((CDataVector)other).Data.y, 1.0f - fOtherRate), Mathf.Lerp(this.Data.z, ((CDataVector)other).Data.z, 1.0f - fOtherRate));
            return unit;
        }
        /// <summary>
        /// Writes the components as x, y and z attributes on an element the caller has already
        /// created. The ref parameter is never reassigned here.
        /// </summary>
        public override void SerialToXml(ref XmlElement element)
        {
            element.SetAttribute("x", Data.x.ToString());
            element.SetAttribute("y", Data.y.ToString());
            element.SetAttribute("z", Data.z.ToString());
        }
        /// <summary>
        /// Reads back the three attributes that SerialToXml writes, passing 0 to the helper as the
        /// fallback for each. It assigns Data once, after all three components have been read.
        /// </summary>
        public override void DeserialFromXml(XmlElement element)
        {
            Vector3 tempVal = new Vector3();
            tempVal.x = CMiscHelp.GetXmlElemFloat(element, "x", 0);
            tempVal.y = CMiscHelp.GetXmlElemFloat(element, "y", 0);
            tempVal.z = CMiscHelp.GetXmlElemFloat(element, "z", 0);

            Data = tempVal;
        }
        /// <summary>
        /// Mirrors the XmlElement overload for DMXmlNode input, which
        /// CDataProperty.DeserialFromXml(DMXmlNode) passes in.
        /// </summary>
        public override void DeserialFromXml(DMXmlNode element)
        {
            Vector3 tempVal = new Vector3();
            tempVal.x = CMiscHelp.GetXmlElemFloat(element, "x", 0);
            tempVal.y = CMiscHelp.GetXmlElemFloat(element, "y", 0);
            tempVal.z = CMiscHelp.GetXmlElemFloat(element, "z", 0);

            Data = tempVal;
        }

        /// <summary>
        /// Vector3 is a struct, so the getter hands out a copy. To change a component, assign a
        /// whole new vector.
        /// </summary>
        public Vector3 Data
        {
            get { return _Value; }
            set { _Value = value; }
        }
        /// <summary>
        /// CDataArray.ToStream narrows this id to one byte and CreateUnitByType maps it back, so
        /// the value must survive that round trip.
        /// </summary>
        public override int GetUnitType() { return (int)emUnitType.UNIT_TYPE_VECTOR; }
        /// <summary>
        /// Three 4-byte floats, 12 bytes in all. FromStream checks for this many bytes before it
        /// reads anything.
        /// </summary>
        public override int GetBytesSize() { return sizeof(float) * 3; }
        /// <summary>
        /// If the buffer is null, the start is negative or fewer than 12 bytes remain, the method
        /// returns false and leaves nStartIndex unchanged. Otherwise it reads x, y and z in
        /// BitConverter's machine byte order and advances the index by 12. Example: start 5 in a
        /// 20-byte buffer leaves 15 bytes, so it reads bytes 5 to 16 and nStartIndex becomes 17.
        /// </summary>
        public override bool FromStream(byte[] buffer, ref int nStartIndex)
        {
            if (null == buffer || 0 > nStartIndex || buffer.Length - nStartIndex < GetBytesSize())
            {
                return false;
            }

            _Value.x = BitConverter.ToSingle(buffer, nStartIndex); nStartIndex += 4;
            _Value.y = BitConverter.ToSingle(buffer, nStartIndex); nStartIndex += 4;
            _Value.z = BitConverter.ToSingle(buffer, nStartIndex); nStartIndex += 4;

            return true;
        }
        /// <summary>
        /// Appends x, y and z as 4 bytes each, in the order FromStream reads them. It returns true
        /// whatever happens, and buffer must already be a list.
        /// </summary>
        public override bool ToStream(ref BetterList<byte> buffer)
        {
            byte[] buffTemp;

            buffTemp = BitConverter.GetBytes(Data.x);
            for (int i = 0; i < buffTemp.Length; ++i)
            {
                buffer.Add(buffTemp[i]);
            }
            buffTemp = BitConverter.GetBytes(Data.y);
            for (int i = 0; i < buffTemp.Length; ++i)
            {
                buffer.Add(buffTemp[i]);
            }
            buffTemp = BitConverter.GetBytes(Data.z);
            for (int i = 0; i < buffTemp.Length; ++i)
            {
                buffer.Add(buffTemp[i]);
            }

            return true;
        }
        /// <summary>
        /// Text for logs and debugging only; nothing parses it back.
        /// </summary>
        public override string ToWString()
        {
            return "[Vector]:" + "x:" + Data.x + ",y:" + Data.y + ",z:" + Data.z;
        }
    }
    /// <summary>
    /// 四元素
    /// </summary>
    public class CDataQuaternion : IDataUnit
    {
        // data
        private Quaternion _Value;

        /// <summary>
        /// Defaults to identity, so an unassigned unit still holds a valid rotation.
        /// </summary>
        public CDataQuaternion()
        {
            _Value = Quaternion.identity;
        }
        /// <summary>
        /// Uses Quaternion.Lerp at t = 1 - fOtherRate. Unity clamps t and normalises the result, so
        /// fOtherRate 1 returns this rotation and 0 returns other's. A null or non-quaternion other
        /// yields null.
        /// </summary>
        public override IDataUnit Lerp(IDataUnit other, float fOtherRate)
        {
            if (null == other || other.GetUnitType() != GetUnitType())
            {
                return null;
            }

            CDataQuaternion unit = new CDataQuaternion();

            Quaternion qtResult = Quaternion.Lerp(this.Data, ((CDataQuaternion)other).Data, 1.0f - fOtherRate);
            unit.Data = qtResult;
            return unit;
        }
        /// <summary>
        /// Writes all four components, including w, as separate attributes.
        /// </summary>
        public override void SerialToXml(ref XmlElement element)
        {
            element.SetAttribute("x", Data.x.ToString());
            element.SetAttribute("y", Data.y.ToString());
            element.SetAttribute("z", Data.z.ToString());
            element.SetAttribute("w", Data.w.ToString());
        }
        /// <summary>
        /// Starts from new Quaternion(), which is all zeros and not identity, so every component
        /// comes from the element or from the 0 fallback.
        /// </summary>
        public override void DeserialFromXml(XmlElement element)
        {
            Quaternion tempVal = new Quaternion();
            tempVal.x = CMiscHelp.GetXmlElemFloat(element, "x", 0);
            tempVal.y = CMiscHelp.GetXmlElemFloat(element, "y", 0);
            tempVal.z = CMiscHelp.GetXmlElemFloat(element, "z", 0);
            tempVal.w = CMiscHelp.GetXmlElemFloat(element, "w", 0);

            Data = tempVal;
        }
        /// <summary>
        /// Same reading rules as the XmlElement overload, applied to a DMXmlNode.
        /// </summary>
        public override void DeserialFromXml(DMXmlNode element)
        {
            Quaternion tempVal = new Quaternion();
            tempVal.x = CMiscHelp.GetXmlElemFloat(element, "x", 0);
            tempVal.y = CMiscHelp.GetXmlElemFloat(element, "y", 0);
            tempVal.z = CMiscHelp.GetXmlElemFloat(element, "z", 0);
            tempVal.w = CMiscHelp.GetXmlElemFloat(element, "w", 0);

            Data = tempVal;
        }

        public Quaternion Data
        {
            get { return _Value; }
            set { _Value = value; }
        }
        public override int GetUnitType() { return (int)emUnitType.UNIT_TYPE_QUATERNION; }
        /// <summary>
        /// Four 4-byte floats, 16 bytes.
        /// </summary>
        public override int GetBytesSize() { return sizeof(float) * 4; }
        /// <summary>
        /// Uses the same guard as the vector unit; on success it reads x, y, z and w and advances
        /// nStartIndex by 16.
        /// </summary>
        public override bool FromStream(byte[] buffer, ref int nStartIndex)
        {
            if (null == buffer || 0 > nStartIndex || buffer.Length - nStartIndex < GetBytesSize())
            {
                return false;
            }

            _Value.x = BitConverter.ToSingle(buffer, nStartIndex); nStartIndex += 4;
            _Value.y = BitConverter.ToSingle(buffer, nStartIndex); nStartIndex += 4;
            _Value.z = BitConverter.ToSingle(buffer, nStartIndex); nStartIndex += 4;
            _Value.w = BitConverter.ToSingle(buffer, nStartIndex); nStartIndex += 4;

            return true;
        }
        /// <summary>
        /// The byte order x, y, z, w matches FromStream. The method always returns true.
        /// </summary>
        public override bool ToStream(ref BetterList<byte> buffer)
        {
            byte[] buffTemp;

            buffTemp = BitConverter.GetBytes(Data.x);
            for (int i = 0; i < buffTemp.Length; ++i)
            {
                buffer.Add(buffTemp[i]);
            }
            buffTemp = BitConverter.GetBytes(Data.y);
            for (int i = 0; i < buffTemp.Length; ++i)
            {
                buffer.Add(buffTemp[i]);
            }
            buffTemp = BitConverter.GetBytes(Data.z);
            for (int i = 0; i < buffTemp.Length; ++i)
            {
                buffer.Add(buffTemp[i]);
            }
            buffTemp = BitConverter.GetBytes(Data.w);
            for (int i = 0; i < buffTemp.Length; ++i)
            {
                buffer.Add(buffTemp[i]);
            }
            return true;
        }
        public override string ToWString()
        {
            return "Quaternion:" + Data.x + "," + Data.y + "," + Data.z + "," + Data.w;
        }
    }

    /// <summary>
    /// 长整型
    /// </summary>
    public class CDataLong : IDataUnit
    {
        // data
        public long Data { get; set; }

        /// <summary>
        /// Mathf.Lerp works on floats, so both longs are converted to float, the blend is clamped,
        /// and the cast back truncates toward zero. Example: 0 and 10 with fOtherRate 0.25 give t
        /// 0.75, then 7.5, then 7. A null or non-long other yields null.
        /// </summary>
        public override IDataUnit Lerp(IDataUnit other, float fOtherRate)
        {
            if (null == other || other.GetUnitType() != GetUnitType())
            {
                return null;
            }

            return new CDataLong() { Data = (long) Mathf.Lerp(this.Data, ((CDataLong)other).Data, 1.0f - fOtherRate) };
        }
        /// <summary>
        /// A long is stored as a single decimal "value" attribute.
        /// </summary>
        public override void SerialToXml(ref XmlElement element)
        {
            element.SetAttribute("value", Data.ToString());
        }
        /// <summary>
        /// Reads the "value" attribute through the helper, with 0 passed as the fallback.
        /// </summary>
        public override void DeserialFromXml(XmlElement element)
        {
            Data = CMiscHelp.GetXmlElemLong(element, "value", 0);
        }
        public override void DeserialFromXml(DMXmlNode element)
        {
            Data = CMiscHelp.GetXmlElemLong(element, "value", 0);
        }

        public override int GetUnitType() { return (int)emUnitType.UNIT_TYPE_LONG; }
        /// <summary>
        /// Eight bytes on the stream.
        /// </summary>
        public override int GetBytesSize() { return sizeof(long); }
        /// <summary>
        /// Needs 8 bytes from nStartIndex. It reads an Int64 in machine byte order and advances the
        /// index by 8, or returns false and leaves the index unchanged.
        /// </summary>
        public override bool FromStream(byte[] buffer, ref int nStartIndex)
        {
            if (null == buffer || 0 > nStartIndex || buffer.Length - nStartIndex < GetBytesSize())
            {
                return false;
            }
            Data = BitConverter.ToInt64(buffer, nStartIndex);

            nStartIndex += sizeof(long);
            return true;
        }

        /// <summary>
        /// Appends the 8 bytes that FromStream expects; the method always returns true.
        /// </summary>
        public override bool ToStream(ref BetterList<byte> buffer)
        {
            long valTemp = Data;

            byte[] buffTemp = BitConverter.GetBytes(valTemp);
            foreach (byte val in buffTemp)
            {
                buffer.Add(val);
            }

            return true;
        }

        public override string ToWString()
        {
            return "[Long]:" + Data.ToString();
        }

        // data
        public override string GetStringData()
        {
            // The plain decimal value, without the "[Long]:" prefix that ToWString adds.
            return Data.ToString();
        }
    }

    /// <summary>
    /// Holds one double: 8 bytes on the stream, one "value" attribute in XML, and a linear blend
    /// that does not clamp.
    /// </summary>
    public class CDataDouble : IDataUnit
    {
        // property
        public double Data { get; set; }

        public override IDataUnit Lerp(IDataUnit other, float fOtherRate)
        {
            if (null == other || other.GetUnitType() != GetUnitType())
            {
                return null;
            }

            // Like the other units, the double blend weights the other value by 1 - fOtherRate,
            // but it does not clamp: fOtherRate 0.25 with 0 and 10 gives 7.5, and rates
            // outside 0..1 extrapolate.
            return new CDataDouble() { Data = Data * (fOtherRate) + ((CDataDouble)other).Data * (1.0f - fOtherRate) };
        }
        /// <summary>
        /// Written with double.ToString and read back through GetXmlElemDouble.
        /// </summary>
        public override void SerialToXml(ref XmlElement element)
        {
            element.SetAttribute("value", Data.ToString());
        }
        public override void DeserialFromXml(XmlElement element)
        {
            Data = CMiscHelp.GetXmlElemDouble(element, "value", 0);
        }
        public override void DeserialFromXml(DMXmlNode element)
        {
            Data = CMiscHelp.GetXmlElemDouble(element, "value", 0);
        }

        public override int GetUnitType() { return (int)emUnitType.UNIT_TYPE_DOUBLE; }
        public override int GetBytesSize() { return sizeof(double); }
        /// <summary>
        /// Requires 8 remaining bytes, then reads a double in machine byte order and advances the
        /// index by 8; otherwise it returns false with the index untouched.
        /// </summary>
        public override bool FromStream(byte[] buffer, ref int nStartIndex)
        {
            if (null == buffer || 0 > nStartIndex || buffer.Length - nStartIndex < GetBytesSize())
            {
                return false;
            }
            Data = BitConverter.ToDouble(buffer, nStartIndex);

            nStartIndex += sizeof(double);
            return true;
        }

        /// <summary>
        /// Appends the 8 bytes of the double; the method always returns true.
        /// </summary>
        public override bool ToStream(ref BetterList<byte> buffer)
        {
            double valTemp = Data;

            byte[] buffTemp = BitConverter.GetBytes(valTemp);
            foreach (byte val in buffTemp)
            {
                buffer.Add(val);
            }

            return true;
        }

        public override string ToWString()
        {
            return "[double]:" + Data.ToString();
        }

        // data
        public override string GetStringData()
        {
            // The plain value text, without the "[double]:" prefix.
            return Data.ToString();
        }
    }

    /// <summary>
    /// 属性数组
    /// </summary>
    public class CDataArray
    {
        /// <summary>
        /// An untyped ArrayList. Every getter and ToStream cast its items to IDataUnit, so only
        /// units may be added. The index of an item is its position in push or parse order.
        /// </summary>
        ArrayList m_dataList = new ArrayList();

        public int GetCount()
        {
            return m_dataList.Count;
        }
        /// <summary>
        /// Nulls each slot before clearing the list, then leaves it empty and reusable.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < m_dataList.Count; ++i )
            {
                m_dataList[i] = null;
            }

            m_dataList.Clear();
        }

        /// <summary>
        /// Returns UNIT_TYPE_MAX for an out-of-range index, so callers can tell it apart from any
        /// real unit type.
        /// </summary>
        public int GetUnitType(int nIndex)
        {
            if (0 > nIndex || GetCount() <= nIndex)
            {
                return (int)emUnitType.UNIT_TYPE_MAX;
            }
            return ((IDataUnit)m_dataList[nIndex]).GetUnitType();
        }
        /// <summary>
        /// Returns null when the index is outside 0..GetCount()-1.
        /// </summary>
        public IDataUnit GetItem(int nIndex)
        {
            if (0 > nIndex || GetCount() <= nIndex)
            {
                return null;
            }

            return (IDataUnit)m_dataList[nIndex];
        }

        /// <summary>
        /// Maps a type id to a new, default-valued unit, or returns null for an unknown id. The
        /// byte, short, int, float and string ids come from DataTypes, and the long, double, vector
        /// and quaternion ids come from emUnitType. ParseFromStream feeds it the type byte and the
        /// CDataProperty loaders feed it the "type" attribute, so a unit type missing here cannot
        /// be loaded by either.
        /// </summary>
        static public IDataUnit CreateUnitByType(int unitType)
        {
            IDataUnit dataReturn = null;

            if ((int)DataTypes.DATA_BYTE == unitType)
            {
                dataReturn = new CDataByte();
            }
            else if ((int)DataTypes.DATA_SHORT == unitType)
            {
                dataReturn = new CDataShort();
            }
            else if ((int)DataTypes.DATA_INT == unitType)
            {
                dataReturn = new CDataInt();
            }
            else if ((int)DataTypes.DATA_FLOAT == unitType)
            {
                dataReturn = new CDataFloat();
            }
            else if ((int)DataTypes.DATA_WIDESTR == unitType)
            {
                // A wide string maps to CDataWideStr; this is the unit that Push(string) creates.
                dataReturn = new CDataWideStr();
            }
            else if ((int)emUnitType.UNIT_TYPE_LONG == unitType)
            {
                dataReturn = new CDataLong();
            }
            else if ((int)emUnitType.UNIT_TYPE_DOUBLE == unitType)
            {
                dataReturn = new CDataDouble();
            }
            else if ((int)DataTypes.DATA_CSTRING == unitType)
            {
                // A byte-array string maps to CDataString; this is the unit that Push(byte[])
                // creates.
                dataReturn = new CDataString();
            }
            else if ((int)emUnitType.UNIT_TYPE_VECTOR == unitType)
            {
                dataReturn = new CDataVector();
            }
            else if ((int)emUnitType.UNIT_TYPE_QUATERNION == unitType)
            {
                dataReturn = new CDataQuaternion();
            }

            return dataReturn;
        }
        /// <summary>
        /// Appends the units it parses to the existing list and does not clear it first.
        /// nStartIndex must leave at least 2 bytes for the leading count.
        /// </summary>
        public bool ParseFromStream(byte[] bytesIn, int nStartIndex, int nParseLen)
        {
            if (null == bytesIn || 0 > nStartIndex || bytesIn.Length - nStartIndex < sizeof(short))
            {
                return false;
            }

            int ptPos = nStartIndex;
            short sLenValid = 0;
            // Reads the short count that ToStream writes first; ptPos moves past it. The loop
            // below stops by byte position, not by this count.
            Help.Pop(bytesIn, ref ptPos, ref sLenValid);

            // nParseLen is compared with absolute positions in bytesIn and capped at the array
            // length. Example: start 0 and nParseLen 15 cover 2 count bytes, 1 type byte and 12
            // vector bytes, so one vector is parsed and ptPos ends at 15.
            int nEndPos = Math.Min(nParseLen, bytesIn.Length);
            while (ptPos < nEndPos)
            {
                // The type byte is read as 0..255, and ptPos moves past it before the unit reads
                // its payload.
                int nTempType = bytesIn[ptPos++];

                IDataUnit dataUnit = CreateUnitByType(nTempType);
                // Units have different sizes, so an unknown type stops parsing; the remaining
                // bytes cannot be skipped.
                if (null == dataUnit)
                {
                    return false;
                }
                // A truncated payload returns false. Units added earlier in this call stay in the
                // list.
                if (!dataUnit.FromStream(bytesIn, ref ptPos))
                {
                    return false;
                }
                m_dataList.Add(dataUnit);
            }

            return true;
        }

        /// <summary>
        /// Writes the item count as a short, so more than 32767 items wrap; for example, 40000
        /// becomes -25536. Each unit then writes its type narrowed to one byte, followed by its own
        /// payload. The return values of the units' ToStream calls are ignored, and this method
        /// always returns true.
        /// </summary>
        public bool ToStream(ref BetterList<byte> buffOut)
        {
            Help.Push(ref buffOut, (short)GetCount());

            byte btTemp;
            foreach (IDataUnit unitData in m_dataList)
            {
                btTemp = (byte)(unitData.GetUnitType());
                Help.Push(ref buffOut, btTemp);
                unitData.ToStream(ref buffOut);
            }

            return true;
        }


        // Push 操作
        public void Push(byte val)
        {
            // Each Push wraps the value in the matching unit and appends it, so its index is the
            // count before the push. C# overload resolution picks the unit type: Push(5) stores an
            // int, Push(5L) a long and Push((short)5) a short.
            CDataByte temp = new CDataByte();
            temp.Data = val;
            m_dataList.Add(temp);
        }
        public void Push(short val)
        {
            CDataShort temp = new CDataShort();
            temp.Data = val;
            m_dataList.Add(temp);
        }
        public void Push(int val)
        {
            CDataInt temp = new CDataInt();
            temp.Data = val;
            m_dataList.Add(temp);
        }
        public void Push(float val)
        {
            CDataFloat temp = new CDataFloat();
            temp.Data = val;
            m_dataList.Add(temp);
        }
        public void Push(byte[] val)
        {
            // A byte array becomes a CDataString and is read back with GetString, not GetWideStr.
            CDataString temp = new CDataString();
            temp.Data = val;
            m_dataList.Add(temp);
        }
        public void Push(string val)
        {
            // A string becomes a CDataWideStr and is read back with GetWideStr.
            CDataWideStr temp = new CDataWideStr();
            temp.Data = val;
            m_dataList.Add(temp);
        }
        public void Push(long val)
        {
            CDataLong temp = new CDataLong();
            temp.Data = val;
            m_dataList.Add(temp);
        }
        public void Push(double val)
        {
            CDataDouble temp = new CDataDouble();
            temp.Data = val;
            m_dataList.Add(temp);
        }
        public void Push(Vector3 val)
        {
            CDataVector temp = new CDataVector();
            temp.Data = val;
            m_dataList.Add(temp);
        }
        public void Push(Quaternion val)
        {
            CDataQuaternion temp = new CDataQuaternion();
            temp.Data = val;
            m_dataList.Add(temp);
        }

        // GetItem 操作
        public byte GetByte(int nIndex, byte defaultVal = 0) { if (0 > nIndex || GetCount() <= nIndex || ((IDataUnit)m_dataList[nIndex]).GetUnitType() != (int)DataTypes.DATA_BYTE) { return defaultVal; } return ((CDataByte)m_dataList[nIndex]).Data; }
        /// <summary>
        /// Each getter returns its default when the index is out of range or the unit there is a
        /// different type; it never converts between types. Example: after Push((short)5),
        /// GetInt(0) returns 0 while GetShort(0) returns 5.
        /// </summary>
        public short GetShort(int nIndex, short defaultVal = 0) { if (0 > nIndex || GetCount() <= nIndex || ((IDataUnit)m_dataList[nIndex]).GetUnitType() != (int)DataTypes.DATA_SHORT) { return defaultVal; } return ((CDataShort)m_dataList[nIndex]).Data; }
        public int GetInt(int nIndex, int defaultVal = 0) { if (0 > nIndex || GetCount() <= nIndex || ((IDataUnit)m_dataList[nIndex]).GetUnitType() != (int)DataTypes.DATA_INT) { return defaultVal; } return ((CDataInt)m_dataList[nIndex]).Data; }
        public float GetFloat(int nIndex, float defaultVal = 0f) { if (0 > nIndex || GetCount() <= nIndex || ((IDataUnit)m_dataList[nIndex]).GetUnitType() != (int)DataTypes.DATA_FLOAT) { return defaultVal; } return ((CDataFloat)m_dataList[nIndex]).Data; }
        public long GetLong(int nIndex, long defaultVal = 0) { if (0 > nIndex || GetCount() <= nIndex || ((IDataUnit)m_dataList[nIndex]).GetUnitType() != (int)emUnitType.UNIT_TYPE_LONG) { return defaultVal; } return ((CDataLong)m_dataList[nIndex]).Data; }
        /// <summary>
        /// Unlike most getters, the byte-array default must be passed explicitly.
        /// </summary>
        public byte[] GetString(int nIndex, byte[] defaultVal) { if (0 > nIndex || GetCount() <= nIndex || ((IDataUnit)m_dataList[nIndex]).GetUnitType() != (int)DataTypes.DATA_CSTRING) { return defaultVal; } return ((CDataString)m_dataList[nIndex]).Data; }
        public string GetWideStr(int nIndex, string defaultVal = "") { if (0 > nIndex || GetCount() <= nIndex || ((IDataUnit)m_dataList[nIndex]).GetUnitType() != (int)DataTypes.DATA_WIDESTR) { return defaultVal; } return ((CDataWideStr)m_dataList[nIndex]).Data; }
        public double GetDouble(int nIndex, double dDefault) { if (0 > nIndex || GetCount() <= nIndex || ((IDataUnit)m_dataList[nIndex]).GetUnitType() != (int)emUnitType.UNIT_TYPE_DOUBLE) { return dDefault; } return ((CDataDouble)m_dataList[nIndex]).Data; }
        public Vector3 GetVector(int nIndex, Vector3 defaultVal) { if (0 > nIndex || GetCount() <= nIndex || ((IDataUnit)m_dataList[nIndex]).GetUnitType() != (int)emUnitType.UNIT_TYPE_VECTOR) { return defaultVal; } return ((CDataVector)m_dataList[nIndex]).Data; }
        public Quaternion GetQuaternion(int nIndex, Quaternion defaultVal) { if (0 > nIndex || GetCount() <= nIndex || ((IDataUnit)m_dataList[nIndex]).GetUnitType() != (int)emUnitType.UNIT_TYPE_QUATERNION) { return defaultVal; } return ((CDataQuaternion)m_dataList[nIndex]).Data; }

        // 对象属性版本 Flush 操作
        public void Flush()
        {
            // Outside PVE mode, the array goes straight to the network control and AsSimulatorMsg
            // is never called. In PVE mode it is offered to the simulator first, and it is sent
            // over the network only if AsSimulatorMsg returns false.
            if (!CPveManager.GetInstance().IsPveMode() || !CPveManager.GetInstance().AsSimulatorMsg(this))
            {
                CRoot.GetInstance().GetNetControl().SendCustomMsg(this);
            }
        }
    }

    /// <summary>
    /// 索引化数组
    /// </summary>
    public class CDataProperty
    {
        /// <summary>
        /// One unit per key. Storing under an existing key replaces that entry whatever its type.
        /// </summary>
        private Dictionary<string, IDataUnit> m_mapData;
        /// <summary>
        /// Both listener sets stay null until the first registration; BeforeChange and EndChange
        /// check for that.
        /// </summary>
        private CBetterSet<BeforePropChanged> m_delegateBefore;
        private CBetterSet<EndChanged> m_delegateEnd;
        /// <summary>
        /// A before listener receives the incoming unit while the map still holds the old entry.
        /// </summary>
        public delegate void BeforePropChanged(string strName, IDataUnit newData);
        public delegate void EndChanged(string strName);

        public CDataProperty()
        {
            m_delegateBefore = null;
            m_delegateEnd = null;
            m_mapData = new Dictionary<string, IDataUnit>();
        }

        /// <summary>
        /// Either argument may be null and is then skipped, so a caller can register only one kind
        /// of listener.
        /// </summary>
        public void RegisterListener(BeforePropChanged before, EndChanged end)
        {
            if (null != before)
            {
                if (null == m_delegateBefore)
                {
                    m_delegateBefore = new CBetterSet<BeforePropChanged>();
                }
                m_delegateBefore.Add(before);
            }

            if (null != end)
            {
                if (null == m_delegateEnd)
                {
                    m_delegateEnd = new CBetterSet<EndChanged>();
                }
                m_delegateEnd.Add(end);
            }
        }
        /// <summary>
        /// Does nothing for a set that was never created.
        /// </summary>
        public void UnRegisterListener(BeforePropChanged before, EndChanged end)
        {
            if (null != before && null != m_delegateBefore)
            {
                m_delegateBefore.Remove(before);
            }

            if (null != end && null != m_delegateEnd)
            {
                m_delegateEnd.Remove(end);
            }
        }

        public int GetCount()
        {
            return m_mapData.Count;
        }
        /// <summary>
        /// Removes every entry without notifying any listener.
        /// </summary>
        public void Clear()
        {
            m_mapData.Clear();
        }
        /// <summary>
        /// Copies each entry through AddOrg, so listeners fire once per key, and entries from other
        /// overwrite entries here with the same name. The unit objects are shared by both maps, not
        /// duplicated. A null or empty other changes nothing.
        /// </summary>
        public void Append(CDataProperty other)
        {
            if (null == other || 0 >= other.GetCount())
            {
                return;
            }

            Dictionary<string, IDataUnit>.Enumerator iterData = other.m_mapData.GetEnumerator();
            while (iterData.MoveNext())
            {
                AddOrg(iterData.Current.Key, iterData.Current.Value);
            }
        }

        /// <summary>
        /// Walks the enumerator nIndex + 1 times, so the index follows Dictionary enumeration
        /// order. Trace: for nIndex 0, the test 0 &lt;= 0 passes, MoveNext runs once, nIndex
        /// becomes -1 and the loop ends on the first entry.
        /// </summary>
        public string GetItemKey(int nIndex)
        {
            if (0 > nIndex || GetCount() <= nIndex)
            {
                return null;
            }

            Dictionary<string, IDataUnit>.Enumerator iterData = m_mapData.GetEnumerator();
            while (0 <= nIndex--)
            {
                iterData.MoveNext();
            }
            return iterData.Current.Key;
        }
        /// <summary>
        /// Dictionary.ContainsKey throws ArgumentNullException for a null key, and the same applies
        /// to GetItem.
        /// </summary>
        public bool Exist(string key)
        {
            return m_mapData.ContainsKey(key);
        }
        /// <summary>
        /// Returns the stored unit itself. Changing it, for example by setting a CDataVector's
        /// Data, alters the entry without firing any listener.
        /// </summary>
        public IDataUnit GetItem(string key)
        {
            if (!m_mapData.ContainsKey(key))
            {
                return null;
            }
            else
            {
                return m_mapData[key];
            }
        }

        /// <summary>
        /// Walks only the keys of lhs. A key that rhs lacks, or that holds a different type there
        /// (the unit Lerp returns null), is left out. Passing 1 - fStep as fOtherRate makes the
        /// units blend at t = fStep, so fStep 0 yields lhs and 1 yields rhs. Example: vector x 0
        /// and 10 with fStep 0.25 give 2.5. Both maps must be non-null.
        /// </summary>
        static public CDataProperty Lerp(CDataProperty lhs, CDataProperty rhs, float fStep)
        {
            CDataProperty rt = new CDataProperty();

            Dictionary<string, IDataUnit>.Enumerator iterData = lhs.m_mapData.GetEnumerator();
            while (iterData.MoveNext())
            {
                string key = iterData.Current.Key;
                IDataUnit lhsUnit = iterData.Current.Value;
                IDataUnit rhsUnit = rhs.GetItem(key);

                IDataUnit _lterpUnit = null == rhsUnit ? null : lhsUnit.Lerp(rhsUnit, 1.0f - fStep);
                if (null != _lterpUnit)
                {
                    // Writes the map directly, so the new property fires no listeners and has none
                    // registered.
                    rt.m_mapData[key] = _lterpUnit;
                }
            }

            return rt;
        }

        /// <summary>
        /// Adds one "node" child per entry, holding "name" and "type" attributes plus the unit's
        /// own attributes. document must own element, because XmlNode.AppendChild rejects a node
        /// created by a different document.
        /// </summary>
        public void SerialToXml(XmlDocument document, ref XmlElement element)
        {
            Dictionary<string, IDataUnit>.Enumerator iterData = m_mapData.GetEnumerator();
            while (iterData.MoveNext())
            {
                string key = iterData.Current.Key;
                IDataUnit unitData = iterData.Current.Value;

                XmlElement nodeData = document.CreateElement("node");
                element.AppendChild(nodeData);
                nodeData.SetAttribute("name", key);
                nodeData.SetAttribute("type", unitData.GetUnitType().ToString());
                unitData.SerialToXml(ref nodeData);
            }
        }

        /// <summary>
        /// Clears first, so the result holds only this element's children; a null element or one
        /// with no children leaves the map empty. A missing type reads as -1 and is skipped, as is
        /// an unknown type, and a later node with the same name overwrites an earlier one. No
        /// listeners fire.
        /// </summary>
        public void DeserialFromXml(DMXmlNode element)
        {
            Clear();
            DMXmlNodeList nodes = element != null ? element.ChildNodes : null;
            if (null == nodes || 0 == nodes.Count)
            {
                return;
            }
            for (int i = 0; i < nodes.Count; ++i)
            {
                DMXmlNode nodeData = nodes[i];
                int nType = CMiscHelp.GetXmlElemInt(nodeData, "type", -1);
                string strName = nodeData.GetAttribute("name");
                if (-1 != nType && null != strName)
                {
                    IDataUnit unitInst = CDataArray.CreateUnitByType(nType);
                    if (null != unitInst)
                    {
                        unitInst.DeserialFromXml(nodeData);
                        m_mapData[strName] = unitInst;
                    }
                }
            }
        }
        /// <summary>
        /// Casts each child to XmlElement, so every child must be an element; a comment or text
        /// child throws InvalidCastException. Otherwise it follows the same rules as the DMXmlNode
        /// overload.
        /// </summary>
        public void DeserialFromXml(XmlElement element)
        {
            Clear();
            XmlNodeList nodes = element != null ? element.ChildNodes : null;
            if (null == nodes || 0 == nodes.Count)
            {
                return;
            }
            for (int i = 0; i < nodes.Count; ++i)
            {
                XmlElement nodeData = (XmlElement)nodes[i];
                int nType = CMiscHelp.GetXmlElemInt(nodeData, "type", -1);
                string strName = nodeData.GetAttribute("name");
                if (-1 != nType && null != strName)
                {
                    IDataUnit unitInst = CDataArray.CreateUnitByType(nType);
                    if (null != unitInst)
                    {
                        unitInst.DeserialFromXml(nodeData);
                        m_mapData[strName] = unitInst;
                    }
                }
            }
        }
        /// <summary>
        /// Reads a single entry from the element itself rather than from its children, and does not
        /// clear the map, so repeated calls accumulate entries. Invalid input returns early and
        /// leaves the map unchanged.
        /// </summary>
        public void DeserialFromXmlRoot(XmlElement rootElement)
        {
            if (null == rootElement)
            {
                return;
            }
            int nType = CMiscHelp.GetXmlElemInt(rootElement, "type", -1);
            string strName = rootElement.GetAttribute("name");
            if (-1 == nType || null == strName)
            {
                return;
            }

            IDataUnit unitInst = CDataArray.CreateUnitByType(nType);
            if (null == unitInst)
            {
                return;
            }
            unitInst.DeserialFromXml(rootElement);
            m_mapData[strName] = unitInst;
        }

        // Add 操作
        public void AddOrg(string key, IDataUnit var)
        {
            // Runs in a fixed order: before listeners first, while GetItem(key) still returns the
            // old unit or null, then the store, then the end listeners. The unit is stored as
            // given.
            BeforeChange(key, var);
            m_mapData[key] = var;
            EndChange(key);
        }
        public void Add(string key, int value)
        {
            // Each typed Add wraps the value in a new unit and uses the same before, store, end
            // sequence. It does not compare with the old value, so listeners fire even when
            // nothing changes.
            CDataInt var = new CDataInt();
            var.Data = value;
            BeforeChange(key, var);
            m_mapData[key] = var;
            EndChange(key);
        }
        public void Add(string key, float value)
        {
            CDataFloat var = new CDataFloat();
            var.Data = value;
            BeforeChange(key, var);
            m_mapData[key] = var;
            EndChange(key);
        }
        public void Add(string key, string value)
        {
            CDataWideStr var = new CDataWideStr();
            var.Data = value;
            BeforeChange(key, var);
            m_mapData[key] = var;
            EndChange(key);
        }
        public void Add(string key, short value)
        {
            CDataShort var = new CDataShort();
            var.Data = value;
            BeforeChange(key, var);
            m_mapData[key] = var;
            EndChange(key);
        }
        public void Add(string key, Vector3 value)
        {
            CDataVector var = new CDataVector();
            var.Data = value;
            BeforeChange(key, var);
            m_mapData[key] = var;
            EndChange(key);
        }
        public void Add(string key, Quaternion value)
        {
            CDataQuaternion var = new CDataQuaternion();
            var.Data = value;
            BeforeChange(key, var);
            m_mapData[key] = var;
            EndChange(key);
        }
        public void Add(string key, long value)
        {
            CDataLong var = new CDataLong();
            var.Data = value;
            BeforeChange(key, var);
            m_mapData[key] = var;
            EndChange(key);
        }
        public void Add(string key, double value)
        {
            CDataDouble var = new CDataDouble();
            var.Data = value;
            BeforeChange(key, var);
            m_mapData[key] = var;
            EndChange(key);
        }

        // GetItem 操作
        public int GetInt(string key, int nDefault = 0) { IDataUnit var = GetItem(key); if (null == var || var.GetUnitType() != (int)DataTypes.DATA_INT) { return nDefault; } return ((CDataInt)var).Data; }
        /// <summary>
        /// Like the array getters, these return the given default for a missing key or a different
        /// unit type. Example: after Add("hp", (short)5), GetInt("hp") returns the default.
        /// </summary>
        public long GetLong(string key, long lDefault) { IDataUnit var = GetItem(key); if (null == var || var.GetUnitType() != (int)emUnitType.UNIT_TYPE_LONG) { return lDefault; } return ((CDataLong)var).Data; }
        public double GetDouble(string key, double dDefault) { IDataUnit var = GetItem(key); if (null == var || var.GetUnitType() != (int)emUnitType.UNIT_TYPE_DOUBLE) { return dDefault; } return ((CDataDouble)var).Data; }
        public float GetFloat(string key, float fDefault) { IDataUnit var = GetItem(key); if (null == var || var.GetUnitType() != (int)DataTypes.DATA_FLOAT) { return fDefault; } return ((CDataFloat)var).Data; }
        public string GetWideStr(string key, string strDefault) { IDataUnit var = GetItem(key); if (null == var || var.GetUnitType() != (int)DataTypes.DATA_WIDESTR) { return strDefault; } return ((CDataWideStr)var).Data; }
        public Vector3 GetVector(string key, Vector3 v3Default) { IDataUnit var = GetItem(key); if (null == var || var.GetUnitType() != (int)emUnitType.UNIT_TYPE_VECTOR) { return v3Default; } return ((CDataVector)var).Data; }
        public Quaternion GetQuaternion(string key, Quaternion qtDefault) { IDataUnit var = GetItem(key); if (null == var || var.GetUnitType() != (int)emUnitType.UNIT_TYPE_QUATERNION) { return qtDefault; } return ((CDataQuaternion)var).Data; }

        /// <summary>
        /// Calls every registered before listener with the key and the incoming unit, in whatever
        /// order CBetterSet.Foreach visits them.
        /// </summary>
        private void BeforeChange(string key, IDataUnit newData)
        {
            if (null != m_delegateBefore)
            {
                m_delegateBefore.Foreach(ptr => {
                    ptr(key, newData);
                });
            }
        }
        /// <summary>
        /// Runs after the map is updated, so an end listener reading GetItem(key) sees the new
        /// unit.
        /// </summary>
        private void EndChange(string key)
        {
            if (null != m_delegateEnd)
            {
                m_delegateEnd.Foreach(ptr => {
                    ptr(key);
                });
            }
        }
    }
}
