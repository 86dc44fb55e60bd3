/*
 * Holds a .NET string for the binary stream. The frame is a two-byte length, then two bytes per
 * UTF-16 character, then a two-byte zero terminator that the length also counts. XML keeps the
 * text in a "value" attribute, and Lerp returns null for any input.
 */
using System;
using System.Collections.Generic;
using System.Text;
using StringDictionary = System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, int>>;
using System.Xml;
using ZaldaDor.Framework.XML;
namespace ZaldaDor
{
	public class CDataWideStr : IDataUnit
	{
		public String Data { get; set; }

        public override IDataUnit Lerp(IDataUnit other, float fOtherRate)
        {
            return null;
        }

        public override void SerialToXml(ref System.Xml.XmlElement element)
        {
            if (Data != null)
            {
                element.SetAttribute("value", Data);
            }
        }

        public override void DeserialFromXml(System.Xml.XmlElement element)
        {
            Data = element.GetAttribute("value");
        }

        public override void DeserialFromXml(ZaldaDor.Framework.XML.DMXmlNode element)
        {
            Data = element.GetAttribute("value");
        }


		public override int GetUnitType()
		{
			return (int)DataTypes.DATA_WIDESTR;
		}
		public override int GetBytesSize()
		{
			// The size covers prefix, characters and terminator: "ab" takes 2 + 4 + 2 = 8 bytes,
			// which matches what ToStream appends.
			int nSize = Data.Length * 2 + 2 + 2;
			return nSize;
		}
		public override bool FromStream(byte[] buffer, ref int nStartIndex)
		{
			Data = "";
			short size = BitConverter.ToInt16(buffer, nStartIndex);
			nStartIndex += sizeof(short);
			// The prefix includes the terminator, so 2 is taken off to get the character bytes. A
			// prefix of 6 leaves 4 bytes, which is two characters.
			size -= 2;
			if (size <= 0)
			{
				// Even an empty string is followed by its two-byte terminator, which is skipped
				// here just as in the normal path.
				nStartIndex += sizeof(short);
				return true;
			}
			for (int i = 0; i < size; i += 2)
			{
				char b = BitConverter.ToChar(buffer, nStartIndex);
				nStartIndex += sizeof(char);
				Data = Data + b;
			}
			nStartIndex += sizeof(short);
			return true;
		}
		public override bool ToStream(ref BetterList<byte> buffer)
		{
			short a = (short)(Data.Length * 2 + 2);
			byte[] b = BitConverter.GetBytes(a);
			buffer.Add(b[0]);
			buffer.Add(b[1]);
			if (Data.Length > 0)
			{
				foreach (char b1 in Data.ToCharArray())
				{
					byte[] b2 = BitConverter.GetBytes(b1);
					buffer.Add(b2[0]);
					buffer.Add(b2[1]);
				}
			}
			buffer.Add(0x00);
			buffer.Add(0x00);
			return true;
		}
		public override string ToWString()
		{
			return "[WideStr]:" + Data;
		}
		public override string GetStringData()
		{
			return Data.ToString();
		}
	}
}
