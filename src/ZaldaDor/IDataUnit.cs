/*
 * Declares the abstract base for typed values that move through byte streams and XML, together
 * with a two-int identifier type.
 */
namespace ZaldaDor
{
    //唯一uid
    public class UNIQUE_ID
    {
        /// <summary>
        /// EMPTY_ID is (0, 0), while the parameterless constructor gives (-1, -1), so the two are
        /// distinct values.
        /// </summary>
        static public UNIQUE_ID EMPTY_ID = new UNIQUE_ID(0, 0);
        public int nMain;
        public int nSerial;
        static public int GetBytesSize()
        {
            return 2 * sizeof(int);
        }
        public UNIQUE_ID(int foo, int bar)
        {
            nMain = foo;
            nSerial = bar;
        }
        public UNIQUE_ID()
        {
            nMain = -1;
            nSerial = -1;
        }
    }

    //对所有数据类型的抽象，比如int，string
    public abstract class IDataUnit
    {

        /// <summary>
        /// The numeric implementations return null when other is null or of another unit type, and
        /// the string implementations always return null.
        /// </summary>
        public abstract IDataUnit Lerp(IDataUnit other, float fOtherRate);

        //返回具体数据类型
        public abstract int GetUnitType();
        /// <summary>
        /// In every implementation here, this equals the number of bytes ToStream appends and
        /// FromStream consumes.
        /// </summary>
        public abstract int GetBytesSize();
        //将数据缓存写入该数据对象
        public abstract bool FromStream(byte[] buffer, ref int nStartIndex);
        //将数据写入数据缓存
        public abstract bool ToStream(ref BetterList<byte> buffer);
        public abstract void SerialToXml(ref System.Xml.XmlElement element);
        public abstract void DeserialFromXml(System.Xml.XmlElement element);
        public abstract void DeserialFromXml(ZaldaDor.Framework.XML.DMXmlNode element);
        //调试使用
        public abstract string ToWString();
        public virtual string GetStringData()
        {
            return "";
        }
    }
}
