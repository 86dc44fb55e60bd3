/*
 * Splits the recommended goods ids by sex as the queued config loads, keeps them in config order,
 * and hands back the list for the sex asked for.
 */
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// The goods the shop recommends to a boy or a girl, from "text/shopRecommendCfg"
    /// (item: male 1 or 0, id).
    /// </summary>
    public class shopRecommend : ITextBase
    {
        static shopRecommend s_Instance;
        List<int> m_MaleItems = new List<int>();
        List<int> m_FemaleItems = new List<int>();

        public static shopRecommend GetInstance()
        {
            return s_Instance ?? (s_Instance = new shopRecommend());
        }

        shopRecommend()
        {
            PushTask("text/shopRecommendCfg");
        }

        public List<int> GetRecomendItems(bool bMale)
        {
            // The stored list itself is returned, so a caller that changes it changes the config.
            return bMale ? m_MaleItems : m_FemaleItems;
        }

        public override void Clear()
        {
            m_MaleItems.Clear();
            m_FemaleItems.Clear();
        }

        protected override bool OnLoad(XmlElement rootNode, int userData)
        {
            foreach (XmlNode node in rootNode.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (null != element)
                {
                    (1 == CMiscHelp.GetXmlElemInt(element, "male", 0) ? m_MaleItems : m_FemaleItems).Add(CMiscHelp.GetXmlElemInt(element, "id", 0));
                }
            }
            return true;
        }
    }
}
