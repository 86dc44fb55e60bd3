/*
 * Controls the battle mode HUD: the GameStage0 panel, the section ranking panel, the PVE panels
 * and five win point icons. OnPageInit finds the nodes. Start hides the ranking and registers
 * OnDefaultEffect and OnShowTime with the scene effect manager; these show stage 0 through OnInit
 * and hide it again. Update hides stage 0 whenever dancing has stopped. Each time the local
 * player's win count changes, it lights the icon for the current section and plays a crown sound.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Logic;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;

public class uiDanceModeBattle : MonoBehaviour
{
    GameObject      m_Stage0;
    GameObject[]    m_StagePVE;
    GameObject[]    m_WinPoint;
    GameStageSectionResult m_uiRootSectionResult;

    /// <summary>
    /// Win count last seen; starts at 0, so the first nonzero count read counts as a change.
    /// </summary>
    int m_lastMyWinCount;

    void Awake()
    {
        m_lastMyWinCount = 0;
    }

    public void OnPageInit()
    {
        m_Stage0 = transform.Find("uiRootMin/anchorTop/GameStage0").gameObject;

        m_StagePVE = new GameObject[4];
        m_StagePVE[0] = this.transform.parent.Find("GameStagePVE").gameObject;
        m_StagePVE[1] = this.transform.parent.Find("GameStagePVE/anchorLeft").gameObject;
        m_StagePVE[2] = this.transform.parent.Find("GameStagePVE/anchorTopRight").gameObject;
        m_StagePVE[3] = this.transform.parent.Find("GameStagePVE/pauseWnd").gameObject;

        m_WinPoint = new GameObject[5];
        m_WinPoint[0] = transform.Find("uiRootMin/anchorBottom/scoreRoot/score0").gameObject;
        m_WinPoint[1] = transform.Find("uiRootMin/anchorBottom/scoreRoot/score1").gameObject;
        m_WinPoint[2] = transform.Find("uiRootMin/anchorBottom/scoreRoot/score2").gameObject;
        m_WinPoint[3] = transform.Find("uiRootMin/anchorBottom/scoreRoot/score3").gameObject;
        m_WinPoint[4] = transform.Find("uiRootMin/anchorBottom/scoreRoot/score4").gameObject;

        m_uiRootSectionResult = transform.Find("uiRootMin/anchorLeft/StageRanking").GetComponent<GameStageSectionResult>();
    }

    void Start()
    {
        CMiscHelp.SetActive(m_uiRootSectionResult, false);
        // 加入缺省回调
        CSceneEffectManager.GetInstance().RegisterDefaultTimeCallback(OnDefaultEffect);
        // 加入展现回调
        CSceneEffectManager.GetInstance().RegisterShowTimeCallback(OnShowTime);
    }

    void OnInit()
    {
        CPveManager.GetInstance().InitPveUI(m_StagePVE);
        m_Stage0.SetActive(true);
        // Lets the stage panel run its own OnInit; no receiver is required.
        m_Stage0.SendMessage("OnInit", SendMessageOptions.DontRequireReceiver);
    }

    void OnSectionResult()
    {
        int serversectionIndex = CDanceModeManager.GetDanceModeIns().GetServerSectionIndex();
        // The ranking panel appears only when the server section index is exactly 2; that also
        // hides stage 0 and rearranges the PVE panels.
        if (2 == serversectionIndex)
        {
            if (null != m_uiRootSectionResult)
            {
                m_uiRootSectionResult.gameObject.SetActive(true);
                m_uiRootSectionResult.OnVisible();
            }
            CMiscHelp.SetActive(m_Stage0, false);
            CPveManager.GetInstance().AdjustPveUI(m_StagePVE);
        }
    }

    void OnShowTime(float fTimeDuration)
    {
        m_Stage0.SetActive(false);
    }

    void OnDefaultEffect(float fTimeDuration)
    {
        OnInit();
    }

    void Update()
    {
        if (null == CRoot.GetInstance().GetDanceManager() || !CRoot.GetInstance().GetDanceManager().IfDancing())
        {
            m_Stage0.SetActive(false);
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
            // Any change in the count, including a drop to 0 when the total data is missing, runs
            // this block once.
            m_lastMyWinCount = winCount;
            int secIndex = CDanceModeManager.GetDanceModeIns().GetSectionIndex();
            // The section index is clamped into the section range before indexing the icons, e.g.
            // index 7 with 3 sections picks score2.
            secIndex = Mathf.Clamp(secIndex, 0, CDanceModeManager.GetDanceModeIns().GetSectionCount() - 1);
            GameObject objWinPt = m_WinPoint[secIndex];
            // Icons are only switched on here, so earlier wins stay visible.
            if (null != objWinPt && !objWinPt.activeSelf)
            {
                objWinPt.SetActive(true);
            }

            // 得到奖杯声音
            AudioClip sndGet = IResourceManager.GetInstance().GetAudioClip("Midi/get_crown");
            IHelp.GetSoundManager().PlayOnce(sndGet);
        }
    }
}
