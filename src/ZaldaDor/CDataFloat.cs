/*
 * Wraps a float as an IDataUnit. Its binary form is the four bytes from BitConverter, in the
 * platform's byte order, and its XML form is the float's text in a "value" attribute. FromStream
 * and ToStream use the same BitConverter order, so a round trip on one machine restores the same
 * bits.
 */
using System;
using System.Collections.Generic;
using System.Text;
using StringDictionary = System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, int>>;
using System.Xml;
using ZaldaDor.Framework.XML;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor
{
	public class CDataFloat : IDataUnit
	{
		public float Data { get; set; }
		public override IDataUnit Lerp( IDataUnit other, float fOtherRate)
		{
			if ( other == null || other.GetUnitType() != GetUnitType() )
			{
				return null;
			}
			// The weight is 1 - fOtherRate: Data 2, other 6 and fOtherRate 0.25 give t 0.75 and a
			// result of 5.
			return new CDataFloat() { Data = UnityEngine.Mathf.Lerp(Data, ((CDataFloat)other).Data, 1f-fOtherRate) };
		}
		public override int GetUnitType()
		{
			return (int)DataTypes.DATA_FLOAT;
		}
		public override int GetBytesSize()
		{
			int nSize = sizeof(float);
			return nSize;
		}

        public override void SerialToXml(ref System.Xml.XmlElement element)
        {
            element.SetAttribute("value", Data.ToString());
        }

        public override void DeserialFromXml(System.Xml.XmlElement element)
        {
            Data = CMiscHelp.GetXmlElemFloat(element, "value", 0.0f);
        }

        public override void DeserialFromXml(ZaldaDor.Framework.XML.DMXmlNode element)
        {
            Data = CMiscHelp.GetXmlElemFloat(element, "value", 0.0f);
        }

		public override bool FromStream(byte[] buffer, ref int nStartIndex)
		{
            if (buffer == null) return false;
			// This reads the four bytes at nStartIndex, and the index is advanced afterwards so
			// the next unit starts right after them.
			Data = BitConverter.ToSingle(buffer, nStartIndex);
			nStartIndex += sizeof(float);
			return true;
		}
		public override bool ToStream(ref BetterList<byte> buffer)
		{
			float a = Data;
			byte[] b = BitConverter.GetBytes(a);
			foreach (byte m in b)
			{
				buffer.Add(m);
			}
			return true;
		}
		public override string ToWString()
		{
			return "[Float]:" + Data.ToString();
		}
		public override string GetStringData()
		{
			return Data.ToString();
		}
	}
}
