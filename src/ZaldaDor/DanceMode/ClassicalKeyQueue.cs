/*
 * A classic-mode key queue as a node in the movie system: it holds a time range, a judge time, a
 * key level and its list of keys. It reads and writes these as XML attributes and child "key"
 * elements. When its animation begins it makes itself the active queue in ClassicalKeyLogic.
 */
namespace ZaldaDor.DanceMode
{
    using ZaldaDor.Framework.Misc;
    using ZaldaDor.Framework.Movie;
    using System.Collections.Generic;
    using System.Xml;

    public class ClassicalKeyQueue : CAnimNode
    {
        public int QueueIndex;
        public float JudgeTime;
        /// <summary>
        /// Read from the "keyCount" attribute. In random-key mode it is also the number of keys
        /// generated, and CBeatKeyManager counts only queues where it is positive.
        /// </summary>
        public int KeyLevel = 0;
        public List<ClassicalKeyUnit> KeyData = new List<ClassicalKeyUnit>();

        public override void DeserialFromXml(XmlElement element)
        {
            this.QueueIndex = CMiscHelp.GetXmlElemInt(element, "index", -1);
            this.m_fTimeStart = CMiscHelp.GetXmlElemFloat(element, "timeStart", 0f);
            this.m_fTimeEnd = CMiscHelp.GetXmlElemFloat(element, "timeEnd", 0f);
            this.JudgeTime = CMiscHelp.GetXmlElemFloat(element, "judegTime", 0f);
            this.KeyLevel = CMiscHelp.GetXmlElemInt(element, "keyCount", 0);
            // In random-key mode the child elements are ignored. KeyLevel keys are generated with
            // IDs 1, 2, 3 and so on, and each value is rolled again until it differs from the one
            // before, so no two neighbouring keys share a value.
            if (0 != Common.CLASSICAL_USER_RANDOM_KEY)
            {
                int keyId = 0;
                int exceptValue = 0;
                for (int i = 0; i < this.KeyLevel; i++)
                {
                    ClassicalKeyUnit item = new ClassicalKeyUnit();
                    item.KeyID = ++keyId;
                    int keyValue = CMathHelp.RandomRange(1, 3);
                    while (keyValue == exceptValue)
                    {
                        keyValue = CMathHelp.RandomRange(1, 3);
                    }
                    item.KeyValue = (enumClassicalKeyValue) keyValue;
                    exceptValue = keyValue;
                    this.KeyData.Add(item);
                }
            }
            else
            {
                // Otherwise every element child becomes a unit; text and other non-element
                // children are skipped.
                XmlNodeList queueKeys = element.ChildNodes;
                for (int j = 0; j < queueKeys.Count; j++)
                {
                    XmlElement node = queueKeys[j] as XmlElement;
                    if (node != null)
                    {
                        ClassicalKeyUnit unit = new ClassicalKeyUnit();
                        unit.DeserialFromXml(node);
                        this.KeyData.Add(unit);
                    }
                }
            }
        }

        public override string GetUniqueName()
        {
            return "ClassicalKey";
        }

        public override void OnAnimBegin()
        {
            // The active index is QueueIndex minus one, so a queue with index 1 activates slot 0.
            ClassicalKeyLogic.GetInstance().ActiveQueueIndex = this.QueueIndex - 1;
        }

        /// <summary>
        /// Writes the same attribute names that DeserialFromXml reads, including "judegTime" and
        /// "keyCount", and skips null units.
        /// </summary>
        public override void SerialToXml(XmlDocument document, ref XmlElement root)
        {
            root.SetAttribute("index", this.QueueIndex.ToString());
            root.SetAttribute("timeStart", this.m_fTimeStart.ToString());
            root.SetAttribute("timeEnd", this.m_fTimeEnd.ToString());
            root.SetAttribute("judegTime", this.JudgeTime.ToString());
            root.SetAttribute("keyCount", this.KeyLevel.ToString());
            foreach (ClassicalKeyUnit unit in this.KeyData)
            {
                if (unit != null)
                {
                    XmlElement element = document.CreateElement("key");
                    root.AppendChild(element);
                    element.SetAttribute("index", unit.KeyID.ToString());
                    element.SetAttribute("value", ((int) unit.KeyValue).ToString());
                }
            }
        }

        public override string ToString()
        {
            string str = "";
            foreach (ClassicalKeyUnit unit in this.KeyData)
            {
                str = str + unit.ToString();
            }
            UnityEngine.Vector2 timeRange = this.GetTimeRange();
            return ("StartTime:" + timeRange.x + ", EndTime:" + timeRange.y + ", KeyData:[" + str + "]\n");
        }
    }
}
