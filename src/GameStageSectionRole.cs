/*
 * Shows one dancer's slot on the stage: head picture, name, score, a marker when the role is the
 * local player, a master marker, and up to five win bubbles. OnPageInit must run first to find the
 * child nodes and remember the avatar's starting scale. SetUserID then fills every element from
 * the scene role's network properties and from the dance mode's total data for that user. Update
 * keeps retrying the head picture until it loads and drives a short animation of the newest win
 * bubble. m_fTimeLabor is the timer that SetUserID arms and OnWinPtAnim advances and stops.
 */
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Logic;
using UnityEngine;
using ZaldaDor.DanceMode;

public class GameStageSectionRole : MonoBehaviour
{
    Transform               m_IfMe;
    Transform               m_IfMaster;
    Transform               m_WinPtRoot;
    Transform[]             m_WinPtItems;
    UITexture               m_RoleHead;
    UILabel                 m_RoleName;
    UILabel                 m_RoleScore;
    int                     m_sex;
    long                    m_userID;
    long                    m_imgageID;
    bool                    m_IsLoadSuccess;
    /// <summary>
    /// Scale read from the avatar in OnPageInit and passed to every photo request.
    /// </summary>
    Vector3                 m_OriginalSize;

    /// <summary>
    /// Win bubble animation clock in seconds; 0 starts it, any value below -0.5 means stopped, and
    /// -1 is what the code stores when idle.
    /// </summary>
    float   m_fTimeLabor;
    /// <summary>
    /// Slot of the bubble being animated, winCount - 1, or -1 when there is no total data.
    /// </summary>
    int     m_winPtIndex;

    void Awake()
    {
        m_userID = 0L;
        m_imgageID = 0L;
        m_sex = 0;
        m_IsLoadSuccess = false;
    }

    public void OnPageInit()
    {
        m_IfMe = this.transform.Find("me");
        m_IfMaster = this.transform.Find("master");
        m_WinPtRoot = this.transform.Find("WndPtRoot");
        // Exactly five slots; a win count above five still lights only these five.
        m_WinPtItems = new Transform[5];
        m_WinPtItems[0] = this.transform.Find("WndPtRoot/icon1");
        m_WinPtItems[1] = this.transform.Find("WndPtRoot/icon2");
        m_WinPtItems[2] = this.transform.Find("WndPtRoot/icon3");
        m_WinPtItems[3] = this.transform.Find("WndPtRoot/icon4");
        m_WinPtItems[4] = this.transform.Find("WndPtRoot/icon5");
        m_RoleHead = this.transform.Find("avatar").GetComponent<UITexture>();
        m_RoleName = this.transform.Find("name").GetComponent<UILabel>();
        m_RoleScore = this.transform.Find("score").GetComponent<UILabel>();
        if(m_RoleHead != null)
        {
            m_OriginalSize = m_RoleHead.transform.localScale;
        }
    }

    /// <summary>
    /// Resets the photo fields before the lookup, so an unknown user falls back to defaults and a
    /// changed user triggers a fresh load.
    /// </summary>
    public void SetUserID(long userID)
    {
        m_userID = userID;
        m_imgageID = 0L;
        m_sex = 0;
        m_IsLoadSuccess = false;

        bool bMaster = false;

        bool bIsMe = (userID == IHelp.GetMainRole().GetUserId());
        CMiscHelp.SetActive(m_IfMe, bIsMe);

        ISceneRole tarRole = IHelp.GetSceneManager().FindRoleByUserID(userID);
		if (tarRole != null)
		{
			m_imgageID = tarRole.GetNetProperty().GetLong("HeadPhoto", 0L);
			m_sex = tarRole.GetNetProperty().GetInt("Sex", 0);

			// bMaster needs a PosPoint of at least 1000; the marker also needs the normal play
			// mode, but bMaster alone later gates the animation.
			bMaster =  1000 <= tarRole.GetNetProperty().GetInt("PosPoint", 0);
			CMiscHelp.SetActive(m_IfMaster, bMaster
                && (CDanceModeManager.PlayMode == ENUM_PLAY_MODE.PLAY_MODE_NORMAL));

			if (null != m_RoleName)
            {
                m_RoleName.gameObject.SetActive(true);
                m_RoleName.text = tarRole.GetNetProperty().GetWideStr("Name", "???");
                m_RoleName.color = CMiscHelp.GetRoleNameColor(tarRole);
            }
		}
		else
		{
			CMiscHelp.SetActive(m_IfMaster, false);
			if (null != m_RoleName)
            {
                m_RoleName.gameObject.SetActive(false);
            }
		}

        // 计算身边的胜利气泡
        CRoleBeatKeyData_Total total = CDanceModeManager.GetDanceModeIns().GetData_TotalByUserID(userID);
        m_winPtIndex = -1;
        if (total != null)
        {
            CMiscHelp.SetActive(m_WinPtRoot, true);
            for (int i = 0; i < m_WinPtItems.Length; ++i)
            {
                // Bubble i is shown when i < winCount, e.g. winCount 2 shows icon1 and icon2.
                CMiscHelp.SetActive(m_WinPtItems[i], i < total.winCount);
            }
            m_winPtIndex = total.winCount - 1;

            if (null != m_RoleScore)
            {
                m_RoleScore.text = total.score.ToString();
            }
        }
        else
        {
            CMiscHelp.SetActive(m_WinPtRoot, false);
            if (null != m_RoleScore)
            {
                m_RoleScore.text = "0";
            }
        }

        // The bubble animation starts only for a found master role with at least one win;
        // otherwise the timer is parked at -1.
        if (0 <= m_winPtIndex && tarRole != null && bMaster != false)
        {
            m_fTimeLabor = 0f;
        }
        else
        {
            m_fTimeLabor = -1f;
        }

        // Runs one step at once so the picture and bubble are set this frame instead of waiting
        // for Update.
        OnLoadImage();
        OnWinPtAnim();
    }

    void Update()
    {
        OnLoadImage();
        OnWinPtAnim();
    }

    void OnWinPtAnim()
    {
        // 播放动画
        if (-0.5f > m_fTimeLabor)
        {
            return;
        }
        const float sizeMin = 0.7f;
        const float timeStep1 = 0.6f;
        const float timeStep2 = 1.1f;
        const float timeEnd = 1.4f;
        float lerpF = 0f;
        float scaleF = sizeMin;

        // Phases: up to 0.6 s the bubble waits at x 460; from 0.6 to 1.1 s lerpF rises by 2 per
        // second, e.g. 0.85 s gives 0.5, halfway to 33 * index; from 1.1 to 1.4 s the scale comes
        // from GetPingPong as its argument goes from 0 toward 1.
        m_fTimeLabor += Time.deltaTime;
        if (timeEnd <= m_fTimeLabor)
        {
            m_fTimeLabor = -1f;
            // On the final frame the ping-pong step is skipped, so the bubble rests at its slot
            // with scale sizeMin, 0.7.
            lerpF = 1f;
        }
        else
        {
            if (timeStep1 >= m_fTimeLabor)
            {
                lerpF = 0f;
            }
            else
            {
                lerpF = (m_fTimeLabor - timeStep1) * 2f;
            }

            if (timeStep2 <= m_fTimeLabor)
            {
                scaleF = CMathHelp.GetPingPong(sizeMin, timeEnd, (m_fTimeLabor - timeStep2) * 3.333333f);
            }
        }

        // 推到右边
        lerpF = Mathf.Clamp(lerpF, 0f, 1f);
        float worldX = Mathf.Lerp(460f, 33f * m_winPtIndex, lerpF);
        // The target x is offset by this object's own local x before it is written as the item's
        // local x.
        float localX = worldX - this.transform.localPosition.x;
        // Guards the index, which exceeds the five slots when winCount is above five.
        if (0 <= m_winPtIndex && m_WinPtItems.Length > m_winPtIndex
            && null != m_WinPtItems[m_winPtIndex])
        {
            Vector3 posOld = m_WinPtItems[m_winPtIndex].localPosition;
            posOld.x = localX;
            m_WinPtItems[m_winPtIndex].localPosition = posOld;

            // 缩放
            Vector3 scale = Vector3.one * scaleF;
            m_WinPtItems[m_winPtIndex].localScale = scale;
        }
    }

    void OnLoadImage()
    {
        // 图片没有下载完成的话, 则使用缺省图
        if (!m_IsLoadSuccess)
        {
            // Re-activates the avatar if it was hidden, then asks for the photo again; the flag
            // stays false until GetCustomUserPhoto reports success, so this repeats every frame.
            if (!m_RoleHead.gameObject.activeSelf)
            {
                CMiscHelp.SetActive(m_RoleHead, true);
            }
            
            m_IsLoadSuccess = CMiscHelp.GetCustomUserPhoto(m_RoleHead, m_userID, m_imgageID, m_sex, m_OriginalSize);
        }
    }
}
