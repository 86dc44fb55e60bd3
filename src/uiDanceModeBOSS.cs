/*
 * Drives the boss challenge HUD: a bar filled by the local player's score against the maximum, the
 * score label, the round sprite, and the boss name and picture. OnPageInit must run before Start,
 * because it finds the widgets and fetches the boss data whose name Start writes. Update refreshes
 * the bar, score and round every frame. It also keeps calling LoadImage until the boss texture
 * exists, showing a spinning wait picture meanwhile.
 */
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.DanceMode;
using ZaldaDor.Logic;
using ZaldaDor;

public class uiDanceModeBOSS : MonoBehaviour {

    UISprite    m_scoreStep;
    UISprite    m_spriteSection;
    UILabel     m_totalScore;
    UILabel     m_bossName;
    UITexture   m_bossPic;

    long m_UserID;
    /// <summary>
    /// Last round shown; starts at 0, so the sprite is only rewritten once the index moves off 0.
    /// </summary>
    int m_sectionOld;
    /// <summary>
    /// Set once LoadImage finds the boss texture, which stops further loading attempts.
    /// </summary>
    bool m_bTextureDone;
    NewChallengeBossData m_data = null;

    GameObject[]    m_StagePVE;

    public void OnPageInit()
    {
        m_sectionOld = 0;
        m_bTextureDone = false;
        m_scoreStep    = CMiscHelp.GetChildComponent<UISprite>(transform, "anchorTop/root/BOSS/bar1");
        m_spriteSection = CMiscHelp.GetChildComponent<UISprite>(transform, "anchorBottom/scoreRoot/ScoreBG");
        m_totalScore = CMiscHelp.GetChildComponent<UILabel>(transform, "anchorTop/root/BOSS/Total score ");
        m_bossName   = CMiscHelp.GetChildComponent<UILabel>(transform, "anchorTop/root/BOSS/name");
        m_bossPic    = CMiscHelp.GetChildComponent<UITexture>(transform, "anchorTop/root/BOSS/avatar");

        // The four PVE objects sit beside this page under the shared parent, not under it.
        m_StagePVE = new GameObject[4];
        m_StagePVE[0] = this.transform.parent.Find("GameStagePVE").gameObject;
        m_StagePVE[1] = this.transform.parent.Find("GameStagePVE/anchorLeft").gameObject;
        m_StagePVE[2] = this.transform.parent.Find("GameStagePVE/anchorTopRight").gameObject;
        m_StagePVE[3] = this.transform.parent.Find("GameStagePVE/pauseWnd").gameObject;

        m_UserID = IHelp.GetMainRole().GetUserId();

        m_totalScore.text = "0";

        // Data is looked up by the boss ID the guild challenge manager currently holds.
        m_data = CNewGuildChallengeManager.GetInstance().RequestChallInfoByBossID(CNewGuildChallengeManager.GetInstance().CDataBossID.Data);
    }

    void Start () {
	    m_bossName.text = m_data.BossName;
	}

    void OnInit()
    {
        CPveManager.GetInstance().InitPveUI(m_StagePVE);
    }

    void Update () {
        if (null != IHelp.GetBeatKeyManager())
        {
            int sectionIndex = CDanceModeManager.GetDanceModeIns().GetServerSectionIndex();
            sectionIndex = Mathf.Clamp(sectionIndex + 1, 0, CDanceModeManager.GetDanceModeIns().GetSectionCount() - 1);
        }

        CRoleBeatKeyData_Section section = CDanceModeManager.GetDanceModeIns().GetData_Section(m_UserID);
        float fBarVal = 0f;
        // 计算积分比
        // 计算比例式
        if (null != section)
        {
            int totalMaxScore = IHelp.GetBeatKeyManager().GetTotalMaxScore();
            if (0 != totalMaxScore)
            {
                fBarVal = (float)(IHelp.GetBeatKeyManager().GetCtrlNode().GetScore()) / totalMaxScore;
            }
            m_totalScore.text = IHelp.GetBeatKeyManager().GetCtrlNode().GetScore().ToString();
        }

        // 当前userID下信息
        Vector3 vecBar;
        if (null != m_scoreStep)
        {
            vecBar = m_scoreStep.transform.localScale;
            // Bar width is 425 times the ratio, clamped to 1..425 and rounded; e.g. 300 of 1200
            // gives 106.25, stored as 106, and an empty score still keeps width 1.
            vecBar.x = Mathf.Round(Mathf.Clamp(425f * fBarVal, 1f, 425f));
            m_scoreStep.transform.localScale = vecBar;
        }
        // 计算当前在step段数
        int curSectionIndex;
        if (null != m_spriteSection)
        {
            curSectionIndex = CDanceModeManager.GetDanceModeIns().GetSectionIndex();
            if (curSectionIndex != m_sectionOld)
            {
                m_sectionOld = curSectionIndex;
                // Round sprites are numbered from 1, so index 2 selects round3.
                m_spriteSection.spriteName = "round" + (curSectionIndex + 1);
            }
        }
        if (!m_bTextureDone)
        {
            m_bTextureDone = LoadImage(m_data.MoudleID);
        }
	}
    // 载入图片
    bool LoadImage(int bossID)
    {
        // Returns true only once the texture for this ID can be created; Update retries until
        // then.
        bool rc = false;
        Texture textmp = IResourceManager.GetInstance().CreateResource("Texture/NPC/Challenge/" + bossID, true) as Texture;
        if (null == textmp)
        {
            // 设置缺省图片
            Texture tex_load = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
            if (null != tex_load)
            {
                m_bossPic.mainTexture = tex_load;
                // 图片旋转
                float rotation = Time.timeSinceLevelLoad;
                // Uses the fractional second to spin one full turn per second with a falling
                // angle, e.g. 2.25 s gives 360 - 90 = 270 degrees.
                rotation = 360f - 360f * (rotation - Mathf.Floor(rotation));
                m_bossPic.transform.localEulerAngles = new Vector3(0f, 0f, rotation);
            }
        }
        else
        {
            // 设置下载的图片
            rc = true;
            m_bossPic.mainTexture = textmp;
            // Clears the spin left by the wait picture.
            m_bossPic.transform.localRotation = Quaternion.identity;
        }
        return rc;
    }
}
