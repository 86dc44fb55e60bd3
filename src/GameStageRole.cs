/*
 * Drives one player's panel on the dance stage. OnPageInit binds the child widgets from an ordered
 * path list, SetUserID assigns the player and section, and Update redraws from dance-mode data
 * each frame. Each frame it shows the combo multiplier as two digit sprites, sizes a score bar,
 * lights honour icons, toggles the champion, challenger and VS badges, and retries the avatar
 * until it loads. The m_last* flags hold each badge's previous state, so a slide event is queued
 * only when that state changes.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;
using ZaldaDor.DanceMode;

public class GameStageRole : MonoBehaviour
{
    private UILabel m_LabelName;        // 队员标签
    private UISprite m_ScoreStep;       // 分数增量
    private UISprite m_ScoreStep1;      // 分数增量
    private UITexture m_Head;           // 头像
    private GameObject m_IfMe;          // 是否自己
    private GameObject[] m_IconWinPts;  // 荣誉柱
    private float m_ScoreStepMax;       // 分数增量的最大值

    private Transform m_wndChampion;    // 冠军窗口
    private Transform m_wndChallenger;  // 挑战者窗口
    private Transform m_uiRoot;         // 根节点

    // COMBO倍数相关
    private UISprite m_comboType;   // 模式(经典、热血)
    private UISprite m_comboVal0;   // COMBO倍数个位
    private UISprite m_comboVal1;   // COMBO倍数十位

    private Transform m_VSBetter;   // VS优秀

    /// <summary>
    /// x is the Y where the VS badge slide starts and y the Y where it ends; y is also where the
    /// badge is snapped whenever its state changes.
    /// </summary>
    private Vector2 m_VSBetterRange;        // VS优秀 可显示Y范围

    public void OnPageInit(CDataArray path)
    {
        // Entries are read strictly in order: five widget paths, an icon count, that many icon
        // paths, the bar maximum, then the rest. With an icon count of 3, entries 6 to 8 are icon
        // paths and entry 9 is the float.
        int index = 0;
        m_LabelName = CMiscHelp.GetChildComponent<UILabel>(this.transform, path.GetWideStr(index++));
        m_ScoreStep = CMiscHelp.GetChildComponent<UISprite>(this.transform, path.GetWideStr(index++));
        m_ScoreStep1 = CMiscHelp.GetChildComponent<UISprite>(this.transform, path.GetWideStr(index++));
        m_Head = CMiscHelp.GetChildComponent<UITexture>(this.transform, path.GetWideStr(index++));
        m_IfMe = CMiscHelp.GetChildGameObject(this.transform, path.GetWideStr(index++));
        int iconNum = path.GetInt(index++);
        // A count of zero or less reads no icon paths and leaves m_IconWinPts null, which Update
        // treats as having no honour icons.
        if( 0 < iconNum )
        {
            m_IconWinPts = new GameObject[iconNum];
            for( int i=0; i<iconNum; ++i )
            {
                m_IconWinPts[i] = CMiscHelp.GetChildGameObject(this.transform, path.GetWideStr(index++));
            }
        }
        m_ScoreStepMax = path.GetFloat(index++);

        m_wndChampion = CMiscHelp.GetChildComponent<Transform>(this.transform, path.GetWideStr(index++));
        m_wndChallenger = CMiscHelp.GetChildComponent<Transform>(this.transform, path.GetWideStr(index++));
        m_uiRoot = CMiscHelp.GetChildComponent<Transform>(this.transform, path.GetWideStr(index++));

        m_comboType = CMiscHelp.GetChildComponent<UISprite>(this.transform, path.GetWideStr(index++));
        m_comboVal0 = CMiscHelp.GetChildComponent<UISprite>(this.transform, path.GetWideStr(index++));
        m_comboVal1 = CMiscHelp.GetChildComponent<UISprite>(this.transform, path.GetWideStr(index++));

        m_VSBetter = CMiscHelp.GetChildComponent<Transform>(this.transform, path.GetWideStr(index++));
        m_VSBetterRange = (Vector2)path.GetVector(index++, Vector2.zero);
        if (null != m_Head)
        {
            m_OriginalSize = m_Head.transform.localScale;
        }
    }

    private long m_UserID;      // 用户ID

    private Vector3 m_OriginalSize;
    private bool m_IsLoadSuccess;
    /// <summary>
    /// Starts with no player and all badges off, so the first Update after a player is set treats
    /// any active badge as a change.
    /// </summary>
    void Awake()
    {
        m_UserID = 0;
        m_IsLoadSuccess = false;
        m_lastAsMaster = false;
        m_lastAsChallenger = false;
        m_lastBetter = false;
    }

    public long GetUserID()
    {
        return m_UserID;
    }

    public void SetUserID(long userID, int sectionIndex)
    {
        // Stored before the same-user check, so moving an unchanged player to a new section still
        // takes effect without reinitialising.
        m_sectionIndex = sectionIndex;
        if( m_UserID == userID )
        {
            return ;
        }
        
        m_UserID = userID;
        m_IsLoadSuccess = false;

        m_lastAsMaster = false;
        m_lastAsChallenger = false;
        m_lastBetter = false;

        // OnInit fills the name and self marker, and the direct Update call redraws at once rather
        // than waiting for the next frame.
        OnInit();
        Update();
    }

    /// <summary>
    /// Nothing is redrawn while no beat-key manager exists. If the player has left the scene, only
    /// uiRoot is hidden, so the component keeps polling and reappears when the role returns.
    /// </summary>
    void Update()
    { 
        CBeatKeyManager pKeyManager = IHelp.GetBeatKeyManager();
        if( null == pKeyManager )
        {
            return;
        }

        ISceneRole pSceneRole = IHelp.GetSceneManager().FindRoleByUserID(m_UserID);
        if( null == pSceneRole )
        {
            m_uiRoot.gameObject.SetActive(false);
            return;
        }
        m_uiRoot.gameObject.SetActive(true);

        // 经典、热血模式背景
        if (null != m_comboType)
        {
            m_comboType.spriteName = ENUM_KEY_MODE.KEY_MODE_CLASSICS == CDanceModeManager.KeyMode ? "bonusBG3" : "bonusBG2";
        }
        // 个人COMBO当前倍数
        if( null != m_comboVal0 && null != m_comboVal1 )
        {
            // The local player's combo comes from the beat-key manager, and other players' combos
            // come from their active data, defaulting to 0.
            int iCurCombo = 0;
            if( IHelp.GetMainRole().GetUserId() == m_UserID )
            {
                iCurCombo = IHelp.GetBeatKeyManager().GetCombo();
            }
            else
            {
                CRoleBeatKeyData_Active pData = CDanceModeManager.GetDanceModeIns().GetData_Active(m_UserID);
                iCurCombo = (null != pData) ? pData._combo : 0;
            }
            int iComboVal = CDanceScoreRatio.GetInstance().GetSelfScoreRatio(iCurCombo);
            // The ratio is split into units and tens sprites; a ratio of 12 gives bonus2 and
            // bonus1.
            int iComboVal0 = iComboVal % 10;
            int iComboVal1 = iComboVal / 10;
            m_comboVal0.spriteName = "bonus" + iComboVal0;
            m_comboVal1.spriteName = "bonus" + iComboVal1;
        }

        // 分数比率
        CRoleBeatKeyData_Section pSection = CDanceModeManager.GetDanceModeIns().GetData_Section(m_UserID, m_sectionIndex);
        // The value is section score over section maximum. A missing section or a zero maximum
        // leaves it at 0 and avoids dividing by zero.
        float fScoreStep = 0.0f;
        if( null != pSection )
        {
            int iSectionMaxScore = IHelp.GetBeatKeyManager().GetSetionMaxScore(m_sectionIndex);
            if( 0 != iSectionMaxScore )
            {
                fScoreStep = (float)pSection._score / iSectionMaxScore;
            }
        }
        // A bound fill sprite takes priority; otherwise the plain sprite is stretched on x. With
        // m_ScoreStepMax 200 and a ratio of 0.3, the x scale is 60, kept between 1 and 200.
        if (null != m_ScoreStep1)
        {
            m_ScoreStep1.fillAmount = Mathf.Clamp01(fScoreStep);
        }
        else if (null != m_ScoreStep)
        {
            Vector3 vScaleTemp = m_ScoreStep.transform.localScale;
            vScaleTemp.x = Mathf.Round(Mathf.Clamp(m_ScoreStepMax * fScoreStep, 1, m_ScoreStepMax));
            m_ScoreStep.transform.localScale = vScaleTemp;
        }

        // 荣誉柱
        if (null != m_IconWinPts && 0 < m_IconWinPts.Length)
        {
            // The first winCount icons are shown and the rest hidden; with 5 icons and 2 wins,
            // icons 0 and 1 show.
            CRoleBeatKeyData_Total pTotal = CDanceModeManager.GetDanceModeIns().GetData_TotalByUserID(m_UserID);
            int iWinPoint = null != pTotal ? pTotal.winCount : 0;
            for (int i = 0; i < m_IconWinPts.Length; ++i)
            {
                if (i < iWinPoint)
                {
                    m_IconWinPts[i].gameObject.SetActive(true);
                }
                else
                {
                    m_IconWinPts[i].gameObject.SetActive(false);
                }
            }
        }

        // 冠军标志
        if (null != m_wndChampion)
        {
            bool bAsMaster = (pSceneRole.GetUserProperty().GetInt("IsMaster") != 0) ? true : false;
            // The badge is snapped to y -42 and its slide is queued only on a false-to-true
            // change, so the slide does not restart every frame.
            if (m_lastAsMaster != bAsMaster)
            {
                m_lastAsMaster = bAsMaster;
                if (m_lastAsMaster)
                {
                    Vector3 nP = m_wndChampion.localPosition;
                    nP.y = -42f;
                    m_wndChampion.localPosition = nP;
                    IHelp.GetEventManager().Push(0.0f, 0.2f, OnAnimMaster, 20);
                }
            }
            m_wndChampion.gameObject.SetActive(bAsMaster);
        }

        // 挑战者标志
        if (null != m_wndChallenger)
        {
            bool bAsChallenger = false;
            // Only the first entry whose role is present with IsMaster 0 is checked. This player
            // counts only if that entry is theirs and its score is nonzero.
            List<CRoleBeatKeyData_Section> pDataList = CDanceModeManager.GetDanceModeIns().GetData_SectionList(m_sectionIndex);
            if ( null != pDataList )
            {
                for( int i=0; i<pDataList.Count; ++i )
                {
                    ISceneRole pScene= IHelp.GetSceneManager().FindRoleByUserID(pDataList[i]._userId);
                    if (null != pScene && 0 == pScene.GetUserProperty().GetInt("IsMaster"))
                    {
                        bAsChallenger = (m_UserID == pDataList[i]._userId && 0 != pDataList[i]._score) ? true : false;
                        break;
                    }
                }
            }
            pDataList = null;

            m_wndChallenger.gameObject.SetActive(bAsChallenger);
            if (m_lastAsChallenger != bAsChallenger)
            {
                m_lastAsChallenger = bAsChallenger;
                if (m_lastAsChallenger)
                {
                    Vector3 nP = m_wndChallenger.localPosition;
                    nP.y = -42f;
                    m_wndChallenger.localPosition = nP;
                    IHelp.GetEventManager().Push(0.0f, 0.2f, OnAnimChallenger, 20);
                }
            }
        }

        // VS优秀
        if (null != m_VSBetter)
        {
            bool bBetter = false;
            // Same scan as above, but it stops at the first present role with either IsMaster or
            // IsChallenger nonzero.
            List<CRoleBeatKeyData_Section> pDataList = CDanceModeManager.GetDanceModeIns().GetData_SectionList(m_sectionIndex);
            if (null != pDataList)
            {
                for (int i = 0; i < pDataList.Count; ++i)
                {
                    ISceneRole pScene = IHelp.GetSceneManager().FindRoleByUserID(pDataList[i]._userId);
                    if (null != pScene )
                    {
                        if (0 != pScene.GetUserProperty().GetInt("IsMaster") || 0 != pScene.GetUserProperty().GetInt("IsChallenger") )
                        {
                            bBetter = (m_UserID == pDataList[i]._userId && 0 != pDataList[i]._score) ? true : false;
                            break;
                        }
                    }
                }
            }
            pDataList = null;

            // Any change, including turning off, snaps the badge to the end Y and queues the
            // slide. When turning off, OnAnimBetter sees m_lastBetter false and leaves the badge
            // there.
            if (m_lastBetter != bBetter)
            {
                m_lastBetter = bBetter;

                Vector3 nP = m_VSBetter.localPosition;
                nP.y = m_VSBetterRange.y;
                m_VSBetter.localPosition = nP;
                IHelp.GetEventManager().Push(0.0f, 0.2f, OnAnimBetter, 20);

            }
            m_VSBetter.gameObject.SetActive(bBetter);
        }

        // 初次一定要加载头像
        if( !m_IsLoadSuccess && null != pSceneRole )
        {
            if(!m_Head.gameObject.activeSelf)
            {
                CMiscHelp.SetActive(m_Head, true);
            }
            m_IsLoadSuccess = CMiscHelp.GetCustomUserPhoto(m_Head, m_UserID,
                pSceneRole.GetNetProperty().GetLong("HeadPhoto"),
                pSceneRole.GetNetProperty().GetInt("Sex"), m_OriginalSize);
        }
    }

    // 冠军
    private bool m_lastAsMaster = false;
    /// <summary>
    /// Progress is fTimeDelta*100/userData clamped to 0..1. With userData 20, a fTimeDelta of 0.1
    /// gives 0.5 and y -26, and 0.2 or more reaches -10. The callback does nothing once the badge
    /// is off or hidden.
    /// </summary>
    private void OnAnimMaster(bool firstCall, float fTimeDelta, int userData)
    {
        if (!m_lastAsMaster || null == m_wndChampion || !m_wndChampion.gameObject.activeSelf)
        {
            return;
        }
        float fNow = Mathf.Clamp(fTimeDelta * 100 / userData, 0.0f, 1.0f);

        Vector3 nP = m_wndChampion.localPosition;
        nP.y = Mathf.Lerp(-42f, -10f, fNow);
        m_wndChampion.localPosition = nP;
    }
    // 挑战者
    private bool m_lastAsChallenger = false;
    private void OnAnimChallenger(bool firstCall, float fTimeDelta, int userData)
    {
        if (!m_lastAsChallenger || null == m_wndChallenger || !m_wndChallenger.gameObject.activeSelf)
        {
            return;
        }
        float fNow = Mathf.Clamp(fTimeDelta * 100 / userData, 0.0f, 1.0f);

        Vector3 nP = m_wndChallenger.localPosition;
        nP.y = Mathf.Lerp(-42f, -10f, fNow);
        m_wndChallenger.localPosition = nP;
    }
    // VS优秀
    private bool m_lastBetter = false;
    /// <summary>
    /// Uses the same progress formula as OnAnimMaster, but moves between the two Y values of
    /// m_VSBetterRange.
    /// </summary>
    private void OnAnimBetter(bool firstCall, float fTimeDelta, int userData)
    {
        if (!m_lastBetter || null == m_VSBetter || !m_VSBetter.gameObject.activeSelf)
        {
            return;
        }
        float fNow = Mathf.Clamp(fTimeDelta * 100 / userData, 0.0f, 1.0f);

        Vector3 nP = m_VSBetter.localPosition;
        nP.y = Mathf.Lerp(m_VSBetterRange.x, m_VSBetterRange.y, fNow);
        m_VSBetter.localPosition = nP;
    }

    /// <summary>
    /// Hides the whole GameObject when the user is not in the scene. The self marker shows only
    /// when the user is the main role.
    /// </summary>
    private void OnInit()
    {
        ISceneRole pSceneRole = IHelp.GetSceneManager().FindRoleByUserID(m_UserID);
        if( null == pSceneRole )
        {
            gameObject.SetActive(false);
            return ;
        }

        m_LabelName.text = pSceneRole.GetNetProperty().GetWideStr("Name");

        // 如果是自己
        if( null != m_IfMe)
        {
            m_IfMe.SetActive(IHelp.GetMainRole().GetUserId() == m_UserID);
        }
    }
    private int m_sectionIndex;
}
