/*
 * Wraps a single byte as an IDataUnit. In the binary stream it is one raw byte, and in XML it is a
 * decimal "value" attribute. It can be interpolated against another byte unit using float math.
 * Stream reads and writes move the shared index or buffer by exactly GetBytesSize, which is one
 * byte.
 */
using System;
using System.Collections.Generic;
using StringDictionary = System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, int>>;
using System.Xml;
using ZaldaDor.Framework.XML;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor
{
	public class CDataByte : IDataUnit
	{
		public override IDataUnit Lerp( IDataUnit other, float fOtherRate)
		{
			if ( other == null || other.GetUnitType() != GetUnitType() )
			{
				return null;
			}
			// Mathf.Lerp weights by 1 - fOtherRate, so fOtherRate 1 gives this Data and 0 gives
			// the other's. For example, Data 10, other 20 and fOtherRate 0.25 give t 0.75 and
			// 17.5, which the cast truncates to 17.
			return new CDataByte() { Data = (byte)UnityEngine.Mathf.Lerp( Data, ((CDataByte)other).Data, 1f-fOtherRate ) };
		}
		public byte Data { get; set; }

        public override void SerialToXml(ref System.Xml.XmlElement element)
        {
            element.SetAttribute("value", Data.ToString());
        }

        public override void DeserialFromXml(System.Xml.XmlElement element)
        {
            Data = (byte)(CMiscHelp.GetXmlElemInt(element, "value", 0));
        }

        public override void DeserialFromXml(ZaldaDor.Framework.XML.DMXmlNode element)
        {
            Data = (byte)(CMiscHelp.GetXmlElemInt(element, "value", 0));
        }

		public override int GetUnitType()
		{
			return (int)DataTypes.DATA_BYTE;
		}
		public override int GetBytesSize()
		{
			int nSize = sizeof(byte);
			return nSize;
		}
		public override bool FromStream(byte[] buffer, ref int nStartIndex)
		{
            if (buffer == null) return false;
			Data = buffer[nStartIndex++];
			return true;
		}
		public override bool ToStream(ref BetterList<byte> buffer)
		{
			buffer.Add(Data);
			return true;
		}
		public override string ToWString()
		{
			return "[Byte]:" + Data.ToString();
		}
		public override string GetStringData()
		{	
			return Data.ToString();
		}
	}
}
