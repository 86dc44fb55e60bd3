/*
 * Wraps a 16-bit short as an IDataUnit, using two BitConverter bytes in the binary stream and
 * decimal text in a "value" attribute in XML. Interpolation goes through float math and is cast
 * back to short. FromStream reads the same two bytes ToStream wrote and moves the caller's index
 * past them.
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
	public class CDataShort : IDataUnit
	{
		public short Data { get; set; }

		public override IDataUnit Lerp( IDataUnit other, float fOtherRate)
		{
			if ( other == null || other.GetUnitType() != GetUnitType() )
			{
				return null;
			}
			// With fOtherRate 0.5, Data 100 and other 201 meet at 150.5, which the cast truncates
			// to 150.
			return new CDataShort() { Data = (short)UnityEngine.Mathf.Lerp( Data, ((CDataShort)other).Data, 1f-fOtherRate ) };
		}

        public override void SerialToXml(ref System.Xml.XmlElement element)
        {
            element.SetAttribute("value", Data.ToString());
        }

        public override void DeserialFromXml(System.Xml.XmlElement element)
        {
            Data = (short)(CMiscHelp.GetXmlElemInt(element, "value", 0));
        }

        public override void DeserialFromXml(ZaldaDor.Framework.XML.DMXmlNode element)
        {
            Data = (short)(CMiscHelp.GetXmlElemInt(element, "value", 0));
        }


		public override int GetUnitType()
		{
			return (int)DataTypes.DATA_SHORT;
		}
		public override int GetBytesSize()
		{
			int nSize = sizeof(short);
			return nSize;
		}
		public override bool FromStream(byte[] buffer, ref int nStartIndex)
		{
            if (buffer == null) return false;
			// ToInt16 reads the bytes at nStartIndex and nStartIndex + 1, and the index is moved
			// only after the read.
			Data = BitConverter.ToInt16(buffer, nStartIndex);
			nStartIndex += sizeof(short);
			return true;
		}
		public override bool ToStream(ref BetterList<byte> buffer)
		{
			short a = Data;
			byte[] b = BitConverter.GetBytes(a);
			foreach (byte m in b)
			{
				buffer.Add(m);
			}
			return true;
		}
		public override string ToWString()
		{
			return "[Short]:" + Data.ToString();
		}
		public override string GetStringData()
		{
			return Data.ToString();
		}
	}
}
