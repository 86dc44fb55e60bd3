/*
 * Wraps a 32-bit int as an IDataUnit, using four BitConverter bytes in the binary stream and
 * decimal text in a "value" attribute in XML. The bytes ToStream appends match GetBytesSize and
 * are exactly what FromStream consumes, advancing the caller's index by four.
 */
using System;
using System.Collections.Generic;
using System.Text;
using StringDictionary = System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, int>>;
using System.Xml;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor
{
	public class CDataInt : IDataUnit
	{

		public int Data { get; set; }
		public override IDataUnit Lerp( IDataUnit other, float fOtherRate )
		{
			if ( other == null || other.GetUnitType() != GetUnitType() )
			{
				return null;
			}
			// Interpolation runs in float and is cast back to int, which truncates toward zero.
			// For example, Data 0, other -3 and fOtherRate 0.5 give -1.5, which becomes -1, and
			// Data 0, other 3 give 1.5, which becomes 1.
			return new CDataInt() { Data = (int)UnityEngine.Mathf.Lerp( Data, ((CDataInt)other).Data, 1f-fOtherRate ) };
		}

        public override void SerialToXml(ref System.Xml.XmlElement element)
        {
            element.SetAttribute("value", Data.ToString());
        }

        public override void DeserialFromXml(System.Xml.XmlElement element)
        {
            Data = CMiscHelp.GetXmlElemInt(element, "value", 0);
        }

        public override void DeserialFromXml(ZaldaDor.Framework.XML.DMXmlNode element)
        {
            Data = CMiscHelp.GetXmlElemInt(element, "value", 0);
        }

		public override int GetUnitType()
		{
			return (int)DataTypes.DATA_INT;
		}
		public override int GetBytesSize()
		{
			int nSize = sizeof(int);
			return nSize;
		}
		public override bool FromStream(byte[] buffer, ref int nStartIndex)
		{
            if (buffer == null) return false;
			Data = BitConverter.ToInt32(buffer, nStartIndex);
			nStartIndex += sizeof(int);
			return true;
		}
		public override bool ToStream(ref BetterList<byte> buffer)
		{
			int a = Data;
			byte[] b = BitConverter.GetBytes(a);
			foreach (byte m in b)
			{
				buffer.Add(m);
			}
			return true;
		}
		public override string ToWString()
		{
			return "[Int]:" + Data.ToString();
		}
		public override string GetStringData()
		{
			return Data.ToString();
		}
	}
}
