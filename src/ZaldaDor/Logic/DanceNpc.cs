/*
 * Simulates an NPC dancer. CDanceNpc holds a percentage rate for each judge result, with miss
 * taking whatever perfect, cool and nice leave below 100. It also holds a combo window, appearance
 * data and score counters. The settings load from and save to XML attributes and are sent to the
 * stage as an SMsgAddObj message. Each TriggerBeatKey2Judge call rolls one result, lets
 * CBeatKeyCtrlNode.GetBeatKeyResultScore update the combo and return a score, and adds that score
 * to the total, the section score and the per-section judge tallies. CPVEAward is a read-only
 * bundle of gold, diamond, experience and an item package.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using ZaldaDor.Net.Protocol;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    public class CDanceNpc
    {
        private int m_nMinCombo;
        private int m_nMaxCombo;
        private int m_nSex;
        /// <summary>
        /// Indexed by enumJudgeResult. SetNpcJudgeRate and InitParams keep the four used entries
        /// summing to 100.
        /// </summary>
        private float[] m_fArrayJudges;
        private int m_nModelID;
        private List<int> m_listSubModelItems;

        //专门为单曲预留的,主要是为了优化计分器的显示
        private int m_curSectionPerfect;
        private int m_curSectionCool;
        private int m_curSectionHit;
        private int m_curSectionMiss;
        //计算符参量
        private int m_nComboLabor;
        private int m_nScoreLabor;
        private int m_nSectionScoreLabor;
        /// <summary>
        /// Defaults to -1 and becomes the ObjectId in SubmitToStage; it is not written to XML.
        /// </summary>
        private long m_UserID;
        //给Npc添加的参数
        private int m_PosIndex;
        private string m_NpcName;

        public CDanceNpc()
        {
            m_curSectionPerfect = 0;
            m_curSectionCool = 0;
            m_curSectionHit = 0;
            m_curSectionMiss = 0;
            m_fArrayJudges = new float[(int)DanceMode.enumJudgeResult.KEY_MAX];
            m_listSubModelItems = new List<int>();
            InitParams();
        }

        public void SerialToXml(XmlDocument document, ref XmlElement element)
        {
            // Rates are written with two decimals, for example 90 becomes "90.00". Miss is not
            // written because DeserialFromXml recomputes it from the other three.
            element.SetAttribute("perfect", string.Format("{0:f2}", GetJudgeRate(DanceMode.enumJudgeResult.KEY_PERFECT)));
            element.SetAttribute("cool", string.Format("{0:f2}", GetJudgeRate(DanceMode.enumJudgeResult.KEY_COOL)));
            element.SetAttribute("nice", string.Format("{0:f2}", GetJudgeRate(DanceMode.enumJudgeResult.KEY_HIT)));
            element.SetAttribute("maxCombo", m_nMaxCombo.ToString());
            element.SetAttribute("minCombo", m_nMinCombo.ToString());
            element.SetAttribute("sex", m_nSex.ToString());
            element.SetAttribute("modelID", m_nModelID.ToString());
            element.SetAttribute("name", GetNpcName());
            element.SetAttribute("posIndex", GetPosIndex().ToString());
            // Writes the count and then subID0 to subIDn-1, the same shape DeserialFromXml reads
            // back.
            element.SetAttribute("subModelCnt", m_listSubModelItems.Count.ToString());
            for (int i = 0; i < m_listSubModelItems.Count; i++)
            {
                element.SetAttribute("subID" + i.ToString(), m_listSubModelItems[i].ToString());
            }
        }

        /// <summary>
        /// Missing attributes fall back to perfect 90, cool 0 and nice 0, which gives a miss of 10.
        /// If the three rates sum above 100, SetNpcJudgeRate refuses them and the earlier rates
        /// stay. User ID and scores are not read.
        /// </summary>
        public void DeserialFromXml(XmlElement element)
        {
            float fValPerfect = CMiscHelp.GetXmlElemFloat(element, "perfect", 90.0f);
            float fValCool = CMiscHelp.GetXmlElemFloat(element, "cool", 0.0f);
            float fValNice = CMiscHelp.GetXmlElemFloat(element, "nice", 0.0f);
            SetNpcJudgeRate(fValPerfect, fValCool, fValNice);
            SetMinComboVal(CMiscHelp.GetXmlElemInt(element, "minCombo", 10));
            SetMaxComboVal(CMiscHelp.GetXmlElemInt(element, "maxCombo", 40));
            SetSex(CMiscHelp.GetXmlElemInt(element, "sex", 0));
            SetModelID(CMiscHelp.GetXmlElemInt(element, "modelID", 0));
            SetNpcName(CMiscHelp.GetXmlElemString(element, "name", "Npc"));
            SetPosIndex(CMiscHelp.GetXmlElemInt(element, "posIndex", 1));

            int iCnt = CMiscHelp.GetXmlElemInt(element, "subModelCnt", 0);
            // Cleared before refilling so repeated loads do not accumulate. A missing subID
            // attribute adds 0, and duplicates are kept here, unlike in AddSubModel.
            m_listSubModelItems.Clear();
            for (int i = 0; i < iCnt; i++)
            {
                m_listSubModelItems.Add(CMiscHelp.GetXmlElemInt(element, "subID" + i.ToString(), 0));
            }
        }

        /// <summary>
        /// Builds an add-object message of type 4 that carries position, sex, model, name and one
        /// property per sub-model, and dispatches it through the net service.
        /// </summary>
        public void SubmitToStage()
        {
            SMsgAddObj CmdComeIn = new SMsgAddObj();
            CmdComeIn.ObjectId = GetUserID();
            CmdComeIn.nModelId = GetModelID();
            CmdComeIn.nType = 4;
            CmdComeIn._attachedProp = new ZaldaDor.Framework.Scene.CProperty();
            CmdComeIn._attachedProp.SetInt("PosPoint", GetPosIndex());
            CmdComeIn._attachedProp.SetInt("Sex", GetSex());
            CmdComeIn._attachedProp.SetInt("Model", GetModelID());
            CmdComeIn._attachedProp.SetInt("NpcSubType", 1);
            CmdComeIn._attachedProp.SetString("Name", GetNpcName());
            for (int i = 0; i < m_listSubModelItems.Count; i++)
            {
                int iGoodsID = m_listSubModelItems[i];
                // The body part comes from digits of the goods ID. Example: 1203456 / 100000 = 12,
                // and 12 % 100 = 12, so the key is s_EuqipWords + "12".
                int iPart = (iGoodsID/100000) % 100;
                string strKeyName = ZaldaDor.Framework.Scene.ISceneRole.s_EuqipWords + iPart.ToString();
                CmdComeIn._attachedProp.SetInt(strKeyName, iGoodsID);
            }
            CRoot.GetInstance().GetNetService().DispatchMessage(CmdComeIn);
        }
    
        /// <summary>
        /// Resets the combo, scores and section tallies but keeps rates, combo window and
        /// appearance, unlike InitParams.
        /// </summary>
        public void Clear()
        {
            m_nComboLabor = 0;
            m_nScoreLabor = 0;
            m_nSectionScoreLabor = 0;
            ResetSectionJudge();
        }

        /// <summary>
        /// Sets miss to 100 and every other rate to 0, restores the default combo window,
        /// appearance, name and position, and resets user ID and scores. The sub-model list is not
        /// cleared.
        /// </summary>
        public void InitParams()
        {
            for (int i = 0; i < (int)(DanceMode.enumJudgeResult.KEY_MAX); i++)
            {//0, 100.0, 0, 0, 0 初始化默认值
                m_fArrayJudges[i] = 0.0f;
            }
            m_fArrayJudges[(int)(DanceMode.enumJudgeResult.KEY_MISS)] = 100.0f;

            m_nMinCombo = 10;
            m_nMaxCombo = 40;
            m_nSex = 0;
            m_nModelID = 0;

            m_nComboLabor = 0;
            m_nScoreLabor = 0;
            m_nSectionScoreLabor = 0;
            m_UserID = -1;
            m_PosIndex = 1;
            m_NpcName = "Npc";
            ResetSectionJudge();
        }

        public long GetUserID()
        {
            return m_UserID;
        }
        public void SetUserID(long userID)
        {
            m_UserID = userID;
        }
        public string GetNpcName()
        {
            return m_NpcName;
        }
        public void SetNpcName(string name)
        {
            m_NpcName = name;
        }
        public int GetPosIndex()
        {
            return m_PosIndex;
        }
        public void SetPosIndex(int index)
        {
            m_PosIndex = index;
        }

        public int GetCurPerfect()
        {
            return m_curSectionPerfect;
        }
        public int GetCurCool()
        {
            return m_curSectionCool;
        }
        public int GetCurHit()
        {
            return m_curSectionHit;
        }
        public int GetCurMiss()
        {
            return m_curSectionMiss;
        }

        /// <summary>
        /// TriggerNextSection does not call this, so tallies carry across sections until it is
        /// called.
        /// </summary>
        public void ResetSectionJudge()
        {
            m_curSectionPerfect = 0;
            m_curSectionCool = 0;
            m_curSectionHit = 0;
            m_curSectionMiss = 0;
        }

        public void SetMinComboVal(int nVal)
        {
            m_nMinCombo = nVal;
        }

        public void SetMaxComboVal(int nVal)
        {
            m_nMaxCombo = nVal;
        }

        public void SetSex(int nSex)
        {
            m_nSex = nSex;
        }

        public void SetModelID(int nModelID)
        {
            m_nModelID = nModelID;
        }

        /// <summary>
        /// Ignores an ID that is already in the list.
        /// </summary>
        public void AddSubModel(int nModelID)
        {
            if (!m_listSubModelItems.Contains(nModelID))
            {
                m_listSubModelItems.Add(nModelID);
            }
        }

        public void RemoveSubModelID(int nModelID)
        {
            m_listSubModelItems.Remove(nModelID);
        }

        public int GetMinComboVal()
        {
            return m_nMinCombo;
        }

        public int GetMaxComboVal()
        {
            return m_nMaxCombo;
        }

        public int GetSex()
        {
            return m_nSex;
        }

        public int GetModelID()
        {
            return m_nModelID;
        }

        public int GetSubModelCount()
        {
            return m_listSubModelItems.Count;
        }

        /// <summary>
        /// Returns 0 for an index outside the list.
        /// </summary>
        public int GetSubModelID(int nIndex)
        {
            if (0 > nIndex || GetSubModelCount() <= nIndex)
            {
                return 0;
            }
            return m_listSubModelItems[nIndex];
        }

        /// <summary>
        /// Example: 60, 20 and 10 give a miss of 10. Inputs of 70, 20 and 15 sum to 105, so the
        /// call logs an error, returns false and leaves all rates unchanged.
        /// </summary>
        public bool SetNpcJudgeRate(float fPerfect, float fCool, float fNice)
        {
            //1: Total
            float fInputTotal = fPerfect + fCool + fNice;
            if (100.0f < fInputTotal)
            {
                IHelp.GetLogManager().Log("[Error]: Rate Over 100!!");
                return false;
            }
            m_fArrayJudges[(int)(DanceMode.enumJudgeResult.KEY_PERFECT)] = fPerfect;
            m_fArrayJudges[(int)(DanceMode.enumJudgeResult.KEY_COOL)] = fCool;
            m_fArrayJudges[(int)(DanceMode.enumJudgeResult.KEY_HIT)] = fNice;
            m_fArrayJudges[(int)(DanceMode.enumJudgeResult.KEY_MISS)] = 100.0f - fInputTotal;
            return true;
        }

        public float GetJudgeRate(DanceMode.enumJudgeResult judgeValue)
        {
            int iResult = (int)(judgeValue);
            // An out-of-range value logs an error and returns 0 instead of throwing.
            if (0 > iResult || (int)(DanceMode.enumJudgeResult.KEY_MAX) <= iResult)
            {
                IHelp.GetLogManager().Log("[Error]: GetJudgeRate Over Index !!");
                return 0.0f;
            }
            return m_fArrayJudges[iResult];
        }

        /// <summary>
        /// Handles three cases. A combo above the maximum forces a miss, resets the combo to 0 and
        /// skips scoring. A combo below the minimum rolls only among non-miss results. Otherwise
        /// the roll covers all results, miss included.
        /// </summary>
        public DanceMode.enumJudgeResult TriggerBeatKey2Judge()
        {
            //Warn then return Miss
            if (m_nMaxCombo < m_nComboLabor)
            {
                m_nComboLabor = 0;
                m_curSectionMiss++;
                return DanceMode.enumJudgeResult.KEY_MISS;
            }
            //Begin Trigger
            DanceMode.enumJudgeResult Result = DanceMode.enumJudgeResult.KEY_MISS;
            //1: Random
            if (m_nMinCombo > m_nComboLabor)
            {
                float fMissRate = m_fArrayJudges[(int)(DanceMode.enumJudgeResult.KEY_MISS)];
                // The roll range excludes the miss share. With miss at 10 it is [0, 90]. Walking
                // indices from high to low, if the first non-miss rate met is 60, a roll of 45
                // picks it and a roll of 75 moves on to the next.
                float fRoll = UnityEngine.Random.Range(0.0f, 100.0f - fMissRate);
                float fAccRate = 0.0f;
                for (int i = (int)(DanceMode.enumJudgeResult.KEY_MAX) - 1; 0 <= i; i--)
                {
                    if ((int)(DanceMode.enumJudgeResult.KEY_MISS) == i)
                    {
                        continue;
                    }
                    fAccRate += m_fArrayJudges[i];
                    if (fAccRate >= fRoll)
                    {
                        Result = (DanceMode.enumJudgeResult)i;
                        break;
                    }
                }
                // Reached only when the roll passed the summed non-miss rates, which the log
                // reports; the beat is then scored as a miss.
                if (DanceMode.enumJudgeResult.KEY_MISS == Result)
                {
                    IHelp.GetLogManager().Log("[Warning]: CDanceNpc Over Value!! LINE:194");
                }
            }
            else
            {
                // Full 0 to 100 roll, where the cumulative walk can land on miss like any other
                // result.
                float fRoll = UnityEngine.Random.Range(0.0f, 100.0f);
                float fAccRate = 0.0f;
                for (int i = (int)(DanceMode.enumJudgeResult.KEY_MAX) - 1; 0 <= i; i--)
                {
                    fAccRate += m_fArrayJudges[i];
                    if (fAccRate >= fRoll)
                    {
                        Result = (DanceMode.enumJudgeResult)i;
                        break;
                    }
                }
            }
            //Solve result with tmpCombo and TotalScore
            int tmpScore = DanceMode.CBeatKeyCtrlNode.GetBeatKeyResultScore(Result, true, ref m_nComboLabor);
            // The same score feeds both the total and the current section score.
            m_nScoreLabor += tmpScore;
            m_nSectionScoreLabor += tmpScore;
            //Store Info for Display !!
            if (DanceMode.enumJudgeResult.KEY_MISS == Result)
            {
                m_curSectionMiss++;
            }
            else if (DanceMode.enumJudgeResult.KEY_HIT == Result)
            {
                m_curSectionHit++;
            }
            else if (DanceMode.enumJudgeResult.KEY_COOL == Result)
            {
                m_curSectionCool++;
            }
            else
            {
                m_curSectionPerfect++;
            }
            return Result;
        }

        public int GetCombo()
        {
            return m_nComboLabor;
        }
        /// <summary>
        /// Returns the total score in score play mode. Any other mode returns the section score,
        /// and so does having no current stage, which is treated as battle mode.
        /// </summary>
        public int GetSectionScore()
        {
            CPveStage pveStage = CPveManager.GetInstance().GetCurStage();
            DanceMode.ENUM_PLAY_MODE mode = (pveStage == null) ? DanceMode.ENUM_PLAY_MODE.PLAY_MODE_BATTLE : pveStage.GetPlayMode();
            if (DanceMode.ENUM_PLAY_MODE.PLAY_MODE_SCORE == mode)
            {
                return m_nScoreLabor;
            }
            return m_nSectionScoreLabor;
        }
        public int GetTotalScore()
        {
            return m_nScoreLabor;
        }

        /// <summary>
        /// Only the section score is zeroed; judge tallies need ResetSectionJudge.
        /// </summary>
        public void TriggerNextSection()
        {
            m_nSectionScoreLabor = 0;
        }
    }

    /// <summary>
    /// Read-only reward bundle; the items are held in a CGiftPackage.
    /// </summary>
    public class CPVEAward
    {
        private int _Gold;
        private int _Diamond;
        private int _Exp;
        private CGiftPackage _ArrayItems;

        public CPVEAward(int gold, int diamond, int exp, List<CAwardItem> itemArray)
        {
            _Gold = gold;
            _Exp = exp;
            _Diamond = diamond;
            _ArrayItems = new CGiftPackage();
            _ArrayItems.Add(itemArray);
        }

        public int GetGold()
        {
            return _Gold;
        }

        public int GetExp()
        {
            return _Exp;
        }

        public int GetDiamond()
        {
            return _Diamond;
        }

        /// <summary>
        /// Returns 0 when the package has no list.
        /// </summary>
        public int GetItemCount()
        {
            CAwardList awardList = _ArrayItems.Get();
            if (null == awardList)
            {
                return 0;
            }
            return awardList.Count;
        }

        /// <summary>
        /// Returns -1 when there is no list or no item at that index.
        /// </summary>
        public int GetItemID(int index)
        {
            CAwardList awardList = _ArrayItems.Get();
            CAwardItem awardItem = (null == awardList) ? null : awardList.GetItemByIndex(index);
            if (null == awardItem)
            {
                return -1;
            }
            return awardItem.ConfigId;
        }

        /// <summary>
        /// Creates an empty reward with an empty package, so the item getters return 0 or -1 rather
        /// than failing.
        /// </summary>
        public CPVEAward()
        {
            _Gold = 0;
            _Exp = 0;
            _Diamond = 0;
            _ArrayItems = new CGiftPackage();
        }
    }
}
