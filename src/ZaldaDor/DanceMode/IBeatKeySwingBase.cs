/*
 * Base class for swing beat keys driven by the animation system. When its animation begins, a key
 * joins its first group in CBeatKeySwingCtrollor, keyed by its judge time, and takes a pooled UI.
 * PopFromGroup undoes both steps. Subclasses supply the swing type, and decide what a group press
 * does through CallEnterCmd. The judge time and first group are saved to and loaded from XML.
 * SetJudgeResult records a judgement and reports it to the dance manager and, in PVE mode, the PVE
 * manager. Outside edit mode it may also vibrate, send a broadcast or play a sound.
 */
using UnityEngine;

using System.Xml;

using ZaldaDor.Logic;
using ZaldaDor.Framework.Movie;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

// 地板砖的 基础模式
namespace ZaldaDor.DanceMode
{
    public abstract class IBeatKeySwingBase : CAnimNode
    {
        /// <summary>
        /// A per-instance number taken from a static counter that is incremented on each
        /// construction. It appears in debug log lines.
        /// </summary>
        public int m_debugIndex = 0;
        private static int s_debugIndex = 0;

        protected CBeatKeySwingUI m_ptrUI = null;
        /// <summary>
        /// The 1-based group number, 1 by default. It is loaded from the "firstGroup" attribute.
        /// </summary>
        protected int m_firstGroup = 1;

        enumJudgeResult m_JudgeResult = enumJudgeResult.KEY_INIT;

        // 判定时间
        float m_fJudgeTime = 0f;
        float m_fJudgeTriggerTime = -1f;


        public abstract enumSwingType GetSwingType();
        public abstract void CallEnterCmd(int group, bool bFirstEnter);

        public override bool IsValide() {
            // Valid from the start time until 0.3 s after the end time. For example, a range of
            // 2.0 to 5.0 is valid for 2.0 <= t < 5.3.
            return ( m_fTimeStart <= Tell() && Tell() < m_fTimeEnd + 0.30f );
        }

        public override bool IsValide(float fTime) {
            // This overload moves the start one second earlier and does not extend the end. For
            // the same range it is valid from 1.0 up to 5.0.
            if (fTime >= m_fTimeStart-1f && fTime < m_fTimeEnd) {
                return true;
            }

            return false;
        }

        public virtual void SetJudgeTime(float fTime)
        {
            m_fJudgeTime = fTime;
        }

        public float GetJudgeTime() {
            return m_fJudgeTime;
        }

        protected virtual void OnInit()
        {
        }

        public override void Reset()
        {
            base.Reset();
            m_fJudgeTriggerTime = -1f;
        }

        public override void SerialToXml(XmlDocument document, ref XmlElement element)
        {
            base.SerialToXml(document, ref element);
            // These attribute names are the ones DeserialFromXml reads, so both methods must
            // change together.
            element.SetAttribute("judegTime", m_fJudgeTime.ToString());
            element.SetAttribute("firstGroup", m_firstGroup.ToString());
        }

        public override void DeserialFromXml(XmlElement element)
        {
            base.DeserialFromXml(element);
            // SetJudgeTime is virtual, so a subclass override runs here too. OnInit runs only
            // after both fields have been loaded.
            SetJudgeTime( CMiscHelp.GetXmlElemFloat(element, "judegTime", 0f) );
            m_firstGroup = CMiscHelp.GetXmlElemInt(element, "firstGroup", 1);
            OnInit();
        }

        protected virtual enumJudgeResult SetJudgeResult(enumJudgeResult result) {
            // The stored result is whatever TryUsePropItem returns, which may differ from the one
            // requested. Callers should use the returned value.
            m_JudgeResult = IBeatKeyHelp.TryUsePropItem (result);

            if (!IHelp.GetMovieSystem().IsEditMode())
            {
                if (enumJudgeResult.KEY_MISS == m_JudgeResult)
                {
                    CBeatKeyManager keyManager = IHelp.GetBeatKeyManager();
                    CBeatKeyCtrlNode ctrlNode = (null != keyManager) ? keyManager.GetCtrlNode() : null;
                    int curCombo = (null != ctrlNode) ? ctrlNode.GetCombo() : 0;
                    int comboScore= CDanceScoreRatio.GetInstance().GetSelfScoreRatio(curCombo);
                    // On a miss, when the combo score ratio for the current combo is above 10, the
                    // device vibrates and a broadcast carrying 1 and the main role's user id is
                    // sent.
                    if (comboScore > 10)
                    {
                        CAppOSHelp.Vibrator();
                        CDataArray pak = CMiscHelp.CreateBroadCastMsg();
                        pak.Push(1);
                        pak.Push(IHelp.GetMainRole().GetUserId());
                        pak.Flush();
                    }
                }
                if (enumJudgeResult.KEY_PERFECT == m_JudgeResult)
                {
                    if (IHelp.GetSoundManager().IsBeatKeyMidiEnable())
                    {
                        AudioClip clip = IResourceManager.GetInstance().GetAudioClip("Midi/BeatKey/perfect");
                        IHelp.GetSoundManager().PlayOnce(clip);
                    }
                }
            }
            // This runs in edit mode as well, unlike the vibration, broadcast and sound above.
            CRoot.GetInstance().GetDanceManager().GetBeatkeyManager().PushJudgeResult(m_JudgeResult, false);

            if (CPveManager.GetInstance().IsPveMode())
            {
                CPveManager.GetInstance().TriggerBeatKey();
            }


            return m_JudgeResult;
        }

        public override void OnAnimBegin() {
            // The key joins its group before taking a UI. The UI may be null, because only
            // SWING_SIMPLE has a template, so subclasses must check m_ptrUI.
            PushToGroup(m_firstGroup, m_fJudgeTime);
            m_ptrUI = CBeatKeySwingCtrollor.CreateBeatKeyUI(GetSwingType());
        }

        protected void PushToGroup(int groupVal, float activeTime) {
            CBeatKeySwingCtrollor.GetInstance().PushCurGroupActiveKey(groupVal, activeTime, this);
        }

        protected void PopFromGroup(int groupVal) {
            CBeatKeySwingCtrollor.GetInstance().PopKey(groupVal, this);
            CBeatKeySwingCtrollor.DestroyBeatKeUI(m_ptrUI);
            // Clearing the field means a second PopFromGroup removes nothing and passes null,
            // which DestroyBeatKeyUI ignores. The same UI is therefore never pooled twice by one
            // key.
            m_ptrUI = null;
        }


        protected IBeatKeySwingBase() {
            m_JudgeResult = enumJudgeResult.KEY_INIT;
            m_fJudgeTime = 0f;
            m_fJudgeTriggerTime = -1f;

            m_firstGroup = 1;
            m_ptrUI = null;

            // The counter is shared by all instances, so the first key ever constructed gets 1.
            ++s_debugIndex;
            m_debugIndex = s_debugIndex;
        }
    }
}
