/*
 * Holds raw bytes, framed in the binary stream as a two-byte length prefix followed by the bytes
 * themselves. GetStringData shows them as UTF-8 text. Lerp returns null for any input, so this
 * unit is never interpolated.
 */
using System;
using System.Collections.Generic;
using System.Text;
using StringDictionary = System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, int>>;
using System.Xml;
using ZaldaDor.Framework.XML;

namespace ZaldaDor
{
	public class CDataString : IDataUnit
	{
        //byte[]代表若干个char
        public CDataString()
        {
            // Data starts null, so it must be assigned before GetBytesSize, ToStream or
            // GetStringData is called.
            Data = null;
        }

        public override IDataUnit Lerp(IDataUnit other, float fOtherRate)
        {
            return null;
        }

        public override void SerialToXml(ref System.Xml.XmlElement element)
        {
        }

        public override void DeserialFromXml(System.Xml.XmlElement element)
        {
        }

        public override void DeserialFromXml(ZaldaDor.Framework.XML.DMXmlNode element)
        {
        }

		public byte[] Data { get; set; }

        public override int GetUnitType()
        {
            return (int)DataTypes.DATA_CSTRING;
        }
        public override int GetBytesSize()
		{
			// The size is the prefix plus the payload: three bytes of Data give 2 + 3 = 5, which
			// is the count ToStream appends.
			int nSize = sizeof(short) + Data.Length;
			return nSize;
		}
		public override bool FromStream(byte[] buffer, ref int nStartIndex)
		{
            // Data is cleared before the prefix is read, so if that read throws, Data is left null
            // rather than holding earlier content.
            Data = null;
		    // The length prefix counts payload bytes only; zero or negative gives an empty Data.
		    short size = BitConverter.ToInt16(buffer, nStartIndex);
			nStartIndex += sizeof(short);
			if (size <= 0)
			{
				Data = new byte[0];
				return true;
			}
			Data = new byte[size];
			for (int i = 0; i < size; ++i)
			{
				byte b = buffer[nStartIndex++];
				Data[i] = b;
			}
			return true;
		}
		public override bool ToStream(ref BetterList<byte> buffer)
		{
			// The prefix is the array length narrowed to short, written in BitConverter's byte
			// order to match the ToInt16 read in FromStream.
			byte[] lengthBytes = BitConverter.GetBytes((short)(Data.Length));
			foreach (byte i in lengthBytes)
			{
				buffer.Add(i);
			}
			foreach (byte i in Data)
			{
				buffer.Add(i);
			}
			return true;
		}
		public override string ToWString()
		{
			return "[CharString]:" + Data.ToString();
		}
		public override string GetStringData()
		{
			return Encoding.UTF8.GetString(Data);
		}
	}
}
