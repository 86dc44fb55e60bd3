/*
 * Loads member-level rewards from the text/memberAward XML. Each element child of the root is one
 * level, keyed by its MemberLevel value, and each of that level's children gives one reward.
 * GetMemberAward returns the stored list for a level.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// One reward. Both fields are -1 when their XML value is missing.
    /// </summary>
    public class MemberAwardUnit
    {
        /// <summary>
        /// 奖励对应的configID
        /// </summary>
        public int AwardConfigID;
        /// <summary>
        /// 奖励对应的数量
        /// </summary>
        public int AwardCount;
    }
    public class MemberAwardConfig : ITextBase
    {
        #region 全局单例
        private static MemberAwardConfig _instance;
        /// <summary>
        /// 获得单例对象
        /// </summary>
        /// <returns></returns>
        public static MemberAwardConfig GetInstance()
        {
            if (_instance == null)
            {
                _instance = new MemberAwardConfig();
            }
            return _instance;
        }
        #endregion

        //出生礼： level：0   价格：0
        //key:vip等级 value：奖励的数据（示主角创建时送4个奖励）
        private Dictionary<int, List<MemberAwardUnit>> m_MemberAwardData;
        #region 构造函数
        private MemberAwardConfig()
        {
            m_MemberAwardData = new Dictionary<int, List<MemberAwardUnit>>();
            // Queues text/memberAward for loading; OnLoad fills the map from it.
            PushTask("text/memberAward");
        }
        #endregion
        #region 获得对应的vip奖励
        /// <summary>
        /// 获得对应的vip奖励
        /// </summary>
        /// <param name="memberAwardLevel">vip对应的等级 </param>
        /// <returns></returns>
        public List<MemberAwardUnit> GetMemberAward(int memberAwardLevel)
        {
            List<MemberAwardUnit> awardList = new List<MemberAwardUnit>();
            // On a missing level, TryGetValue sets awardList to null, so callers get null instead
            // of an empty list. On a hit they get the stored list itself.
            m_MemberAwardData.TryGetValue(memberAwardLevel, out awardList);
            return awardList;
        }

        #endregion
        #region 载入vip奖励的节点
        /// <summary>
        /// 载入vip奖励的节点
        /// </summary>
        /// <param name="rootNode"></param>
        /// <param name="userData"></param>
        /// <returns></returns>
        protected override bool OnLoad(XmlElement rootNode, int userData)
        {
            if (rootNode == null)
                return false;

            try
            {
                var memberAwardNode = rootNode.ChildNodes;
                for (int i = 0; i < memberAwardNode.Count; i++)
                {
                    var eachMemberNode = memberAwardNode[i] as XmlElement;
                    if (eachMemberNode != null)
                    {
                        // A missing MemberLevel gives the key -1.
                        var MemberLevel = CMiscHelp.GetXmlElemInt(eachMemberNode, "MemberLevel", -1);
                        var singleVIPAwardNode = eachMemberNode.ChildNodes;
                        List<MemberAwardUnit> singleVIPAwardList = new List<MemberAwardUnit>();
                        for (int j = 0; j < singleVIPAwardNode.Count; ++j)
                        {
                            var awardElem = singleVIPAwardNode[j] as XmlElement;
                            MemberAwardUnit memberAwardUnit = new MemberAwardUnit();
                            //加载每一种vip对应的四种奖励
                            string configIDTag = "award" + (j + 1) + "ConfigID";
                            // Tag names follow the child's position: the first child reads
                            // award1ConfigID and award1Count, the second reads award2ConfigID and
                            // award2Count, and so on.
                            string configgCountTag = "award" + (j + 1) + "Count";
                            memberAwardUnit.AwardConfigID = CMiscHelp.GetXmlElemInt(awardElem, configIDTag, -1);
                            memberAwardUnit.AwardCount = CMiscHelp.GetXmlElemInt(awardElem, configgCountTag, -1);
                            singleVIPAwardList.Add(memberAwardUnit);
                        }
                        // A repeated level makes Add throw. The catch logs it and the method
                        // returns false, keeping the levels already added.
                        m_MemberAwardData.Add(MemberLevel, singleVIPAwardList);
                    }

                }

                return true;
            }
            catch (Exception ex)
            {
                IHelp.GetLogManager().LogFile(ex.Message);
            }
            // Reached only after an exception.
            return false;

        }
        #endregion
        #region 数据的清空
        public override void Clear()
        {
            // Each list is emptied before the map is cleared, so lists that callers got from
            // GetMemberAward become empty too.
            var enumerator = m_MemberAwardData.GetEnumerator();
            while (enumerator.MoveNext())
            {
                enumerator.Current.Value.Clear();
            }
            m_MemberAwardData.Clear();
        }
        #endregion
    }
}
