/*
 * Loads two lists of clothing IDs from the "text/GuideShop" text resource, one from the children
 * of Limit_Time_Goods and one from the children of For_Sale_Goods. The constructor queues the load
 * through the base class's PushTask, the base class is left to call OnLoad with the parsed root
 * element, and the getters return the lists themselves rather than copies.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework.Misc;
namespace ZaldaDor.Logic
{
    public class GuideShopCfg : ZaldaDor.Framework.ITextBase
    {
        private static GuideShopCfg m_Instance;

        public static GuideShopCfg GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new GuideShopCfg();
            }
            return m_Instance;
        }

        private GuideShopCfg()//道具列表
        {
            m_limitGoodsList = new List<int>();
            m_forSaleGoodsList = new List<int>();
            PushTask("text/GuideShop", 0);
        }

        public override void Clear()
        {
        }

        /// <summary>
        /// Returns false when either section is missing, but the limited list is already filled if
        /// only For_Sale_Goods is absent. Exceptions are logged and also give false.
        /// </summary>
        protected override bool OnLoad(XmlElement rootNode, int userData)
        {
            if (null == rootNode)
                return false;

            try
            {
                XmlElement xe = rootNode.SelectSingleNode("Limit_Time_Goods") as XmlElement;
                if (null == xe)
                    return false;
                XmlNodeList xnl = xe.ChildNodes;
                if (null == xnl)
                    return false;
                //服装
                for (int i = 0; i < xnl.Count; ++i)
                {
                    XmlElement val = xnl[i] as XmlElement;
                    // Each child's ClothID is read with 0 as the default, and the Contains check
                    // keeps IDs unique, which also keeps a repeated load from adding duplicates
                    // since Clear leaves the lists untouched.
                    int nIDTemp = CMiscHelp.GetXmlElemInt(val, "ClothID", 0);
                    if (!m_limitGoodsList.Contains(nIDTemp))
                    {
                        m_limitGoodsList.Add(nIDTemp);
                    }
                }

                XmlElement xeTemp = rootNode.SelectSingleNode("For_Sale_Goods") as XmlElement;
                if (null == xeTemp)
                    return false;
                XmlNodeList xnlTemp = xeTemp.ChildNodes;
                if (null == xnlTemp)
                    return false;
                //服装
                for (int i = 0; i < xnlTemp.Count; ++i)
                {
                    XmlElement val = xnlTemp[i] as XmlElement;
                    int nIDTemp = CMiscHelp.GetXmlElemInt(val, "ClothID", 0);
                    if (!m_forSaleGoodsList.Contains(nIDTemp))
                    {
                        m_forSaleGoodsList.Add(nIDTemp);
                    }
                }

                return true;
            }
            catch (System.Exception e)
            {
                IHelp.GetLogManager().LogFile(e.Message);
            }
            return false;
        }
        public List<int> GetLimitGoodsList()
        {
            return m_limitGoodsList;
        }
        public List<int> GetForSaleGoodsList()
        {
            return m_forSaleGoodsList;
        }
        private List<int> m_limitGoodsList;
        private List<int> m_forSaleGoodsList;
    };
}
