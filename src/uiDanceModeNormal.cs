/*
 * Runs the normal mode HUD, which switches between two stage panels: stage 0 is used when the
 * section index is 0 or odd, stage 1 when it is even and above 0. The scene effect callbacks
 * registered in Start decide which stage is shown. OnSectionResult shows the ranking after every
 * even server section from 2, briefly shows stage 1, and hides it again 1.2 seconds later through
 * OnWinPtEffEnd. Update hides both stages when dancing stops. Whenever the local player's win
 * count changes, it lights one of three win point icons and plays a crown sound.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;

public class uiDanceModeNormal : MonoBehaviour
{
    GameObject                  m_Stage0;
    GameObject                  m_Stage1;
    GameObject[]                m_StagePVE;
    GameObject                  m_WinPoint0;
    GameObject                  m_WinPoint1;
    GameObject                  m_WinPoint2;
    GameStageSectionResult      m_uiRootSectionResult;

    // 最近一次数据
    int         m_lastMyWinCount;
    // 当前使用stage0(歌唱楼)
    bool        m_ActiveStage0;

    void Awake()
    {
        // Stage 0 is taken as active until a callback picks otherwise.
        m_ActiveStage0 = true;
        m_lastMyWinCount = 0;
    }

    public void OnPageInit()
    {
        m_Stage0 = transform.Find("uiRootMin/anchorTop/GameStage0").gameObject;
        m_Stage1 = transform.Find("uiRootMin/anchorTop/GameStage1").gameObject;
        m_StagePVE = new GameObject[4];
        m_StagePVE[0] = this.transform.parent.Find("GameStagePVE").gameObject;
        m_StagePVE[1] = this.transform.parent.Find("GameStagePVE/anchorLeft").gameObject;
        m_StagePVE[2] = this.transform.parent.Find("GameStagePVE/anchorTopRight").gameObject;
        m_StagePVE[3] = this.transform.parent.Find("GameStagePVE/pauseWnd").gameObject;
        m_WinPoint0 = transform.Find("uiRootMin/anchorBottom/scoreRoot/score0").gameObject;
        m_WinPoint1 = transform.Find("uiRootMin/anchorBottom/scoreRoot/score1").gameObject;
        m_WinPoint2 = transform.Find("uiRootMin/anchorBottom/scoreRoot/score2").gameObject;
        m_uiRootSectionResult = transform.Find("uiRootMin/anchorLeft/StageRanking").GetComponent<GameStageSectionResult>();
    }

    void Start()
    {
        if (null != m_uiRootSectionResult)
        {
            m_uiRootSectionResult.gameObject.SetActive(false);
        }
        // 加入缺省回调
        CSceneEffectManager.GetInstance().RegisterDefaultTimeCallback(OnDefaultEffect);
        // 加入展现回调
        CSceneEffectManager.GetInstance().RegisterShowTimeCallback(OnShowTime);
    }

    void OnInit()
    {
        m_ActiveStage0 = true;
        // m_ActiveStage0 has just been set to true, so this hides stage 1 before stage 0 is shown.
        m_Stage1.SetActive(!m_ActiveStage0);
        CPveManager.GetInstance().InitPveUI(m_StagePVE);
        m_Stage0.SetActive(true);
        m_Stage0.SendMessage("OnInit", SendMessageOptions.DontRequireReceiver);
    }

    void OnSectionResult()
    {
        int serversectionIndex = CDanceModeManager.GetDanceModeIns().GetServerSectionIndex();
        // Even server indexes from 2 up, e.g. 2 and 4, show the ranking; index 0 matches neither
        // branch and does nothing.
        if (2 <= serversectionIndex && 0 == serversectionIndex % 2)
        {
            if (null != m_uiRootSectionResult)
            {
                m_uiRootSectionResult.gameObject.SetActive(true);
                m_uiRootSectionResult.OnVisible();
            }
            CMiscHelp.SetActive(m_Stage0, false);
            CPveManager.GetInstance().AdjustPveUI(m_StagePVE);
            // 切换舞台隐藏显示
            if (null != m_Stage1)
            {
                m_Stage1.SendMessage("OnSectionResult", SendMessageOptions.DontRequireReceiver);
            }
            // 短暂展示眩星
            IHelp.GetEventManager().PushOnce(1.2f, OnWinPtEffEnd);
        }
        else if (0 != serversectionIndex % 2)
        {
            // On odd server indexes stage 1 is re-initialised only when the local section would
            // use it, e.g. local index 2 or 4.
            int sectionIndex = CDanceModeManager.GetDanceModeIns().GetSectionIndex();
            bool ifStage0 = (0 == sectionIndex) || (0 != (sectionIndex % 2));
            if (!ifStage0)
            {
                if (null != m_Stage1)
                {
                    m_Stage1.SendMessage("OnInit", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    void OnWinPtEffEnd(bool firstCall, float fTimeDelta, int userData)
    {
        // Event manager callback; its arguments are unused and it only hides stage 1.
        CMiscHelp.SetActive(m_Stage1, false);
    }

    void OnShowTime(float fTimeDuration)
    {
        m_Stage0.SetActive(false);
    }

    void OnDefaultEffect(float fTimeDuration)
    {
        CPveManager.GetInstance().InitPveUI(m_StagePVE);
        int sectionIndex = CDanceModeManager.GetDanceModeIns().GetSectionIndex();
        // Example: index 0, 1 and 3 select stage 0; index 2 and 4 select stage 1.
        bool ifStage0 = (0 == sectionIndex) || (0 != (sectionIndex % 2));
        m_ActiveStage0 = ifStage0;
        m_Stage0.SetActive(m_ActiveStage0);
        if (m_ActiveStage0)
        {
            m_Stage0.SendMessage("OnInit", SendMessageOptions.DontRequireReceiver);
        }
        // Exactly one of the two stages ends up active and receives OnInit.
        m_Stage1.SetActive(!m_ActiveStage0);
        if (!m_ActiveStage0)
        {
            m_Stage1.SendMessage("OnInit", SendMessageOptions.DontRequireReceiver);
        }
    }

    void Update()
    {
        if (null == CRoot.GetInstance().GetDanceManager() || !CRoot.GetInstance().GetDanceManager().IfDancing())
        {
            m_Stage0.SetActive(false);
            m_Stage1.SetActive(false);
        }
        if (null == IHelp.GetBeatKeyManager())
        {
            return;
        }
        CRoleBeatKeyData_Total total = CDanceModeManager.GetDanceModeIns().GetData_TotalByUserID(IHelp.GetMainRole().GetUserId());
        int winCount = (total != null) ? total.winCount : 0;
        // 有变化才检查
        if (m_lastMyWinCount != winCount)
        {
            int sectionIndex = CDanceModeManager.GetDanceModeIns().GetSectionIndex();
            m_lastMyWinCount = winCount;

            GameObject objWinPt = null;
            if (0 >= sectionIndex)
            {
                objWinPt = m_WinPoint2;
            }
            // Icon choice by local section index: 3 or lower gives score0, 4 and 5 give score1,
            // above 5 gives score2.
            if (3 >= sectionIndex)
            {
                objWinPt = m_WinPoint0;
            }
            else if (5 >= sectionIndex)
            {
                objWinPt = m_WinPoint1;
            }
            else
            {
                objWinPt = m_WinPoint2;
            }

            // Icons are only turned on, so earlier wins stay lit.
            if (null != objWinPt && !objWinPt.activeSelf)
            {
                objWinPt.SetActive(true);
            }

            // 得到奖杯声音
            AudioClip sndGet = IResourceManager.GetInstance().GetAudioClip("Midi/get_crown");
            // The crown sound plays on every change of the count, even when the icon was already
            // shown.
            IHelp.GetSoundManager().PlayOnce(sndGet);
        }
    }
}
