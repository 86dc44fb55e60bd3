/*
 * One classic-mode key: an ID and a value, read from the "index" and "value" attributes of a key
 * element. The owning queue writes those attributes itself when it saves.
 */
namespace ZaldaDor.DanceMode
{
    using ZaldaDor.Framework.Misc;
    using System.Xml;

    public class ClassicalKeyUnit
    {
        public int KeyID;
        public enumClassicalKeyValue KeyValue;

        public ClassicalKeyUnit()
        {
            this.KeyID = -1;
            this.KeyValue = enumClassicalKeyValue.COUNT;
        }

        public void DeserialFromXml(XmlElement element)
        {
            // A missing "index" gives 0, unlike the -1 that the constructor sets.
            this.KeyID = CMiscHelp.GetXmlElemInt(element, "index", 0);
            // A missing "value" attribute falls back to COUNT (4), the not-loaded value.
            this.KeyValue = (enumClassicalKeyValue) CMiscHelp.GetXmlElemInt(element, "value", (int)enumClassicalKeyValue.COUNT);
        }

        public void SerialToXml(XmlDocument document, XmlElement root)
        {
        }

        public override string ToString()
        {
            return ("<ID:" + this.KeyID + ",Value:" + ((int) this.KeyValue) + "> ");
        }
    }
}
