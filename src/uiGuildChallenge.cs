/*
 * Shows one guild challenge boss at a time, taken from the list that CGuildChallengeManager
 * returns. OnPageInit looks up the name, description, picture and HP-bar widgets, binds the help
 * and previous/next buttons, and registers the page with CMonoManager for update frames. It must
 * run before InitData or a button press, because SetChallengeData writes into those widgets.
 * Previous and next wrap around the list. Each selection clears m_bTextureDone, and Update then
 * retries LoadImage every frame until the boss texture is available, spinning a wait icon in the
 * meantime.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;

public class uiGuildChallenge : IMonoBase
{
    #region 变量
    /// <summary>
    /// Set to the page itself in OnPageInit; GetInstance only constructs a new object when no page
    /// has initialised yet.
    /// </summary>
    private static uiGuildChallenge s_Instance;

    private UILabel m_bossName;
    private UILabel m_bossDesc;
    private UITexture m_bossPic;
    private Transform m_bossHp;

    /// <summary>
    /// index is the selected position in the boss list; listLength holds the last valid index
    /// (Count - 1), not the count.
    /// </summary>
    private int index = 0;
    private int listLength;

    /// <summary>
    /// Cleared on every selection change so that Update loads the new boss picture.
    /// </summary>
    private bool m_bTextureDone; //boss图片加载状态
    private ChallengeBossData m_data;
    #endregion

    #region functions

    public static uiGuildChallenge GetInstance()
    {
        if(s_Instance == null)
            s_Instance = new uiGuildChallenge();

        return s_Instance;
    }
	
    public override void OnPageInit()
    {
        s_Instance = this;

        m_bTextureDone = false;

        m_bossName = CMiscHelp.GetChildComponent<UILabel>(transform, "Pannel/uiRootMin/center/BOSS3/title");
        m_bossDesc = CMiscHelp.GetChildComponent<UILabel>(transform, "Pannel/uiRootMin/center/BOSS2/title");
        m_bossPic = CMiscHelp.GetChildComponent<UITexture>(transform, "Pannel/uiRootMin/center/BOSS3/star");
        m_bossHp = CMiscHelp.GetChildComponent<UnityEngine.Transform>(transform, "Pannel/uiRootMin/center/BOSS1/title 1/bg 3");

        BindBtnClk("Pannel/uiRootMin/center/help/helpButton", OnClkHelpBtn);

        BindBtnClk("Pannel/uiRootMin/center/LRButton/L 1", OnClkProBtn);
        BindBtnClk("Pannel/uiRootMin/center/LRButton/L", OnClkNextBtn);
			

        // Registers this page with CMonoManager under EMonoFrame.F_UPDATE, which is what the
        // Update override below relies on.
        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);
    }

    public override void OnPageShow()
    {
    }

    void Start()
    {
        Camera cam = IHelp.GetUICamera();
        if (null != cam)
        {
            // DontRequireReceiver means nothing fails when no component on the camera handles the
            // message; OnClkReturn sends the matching ClearWatchReturnObj.
            cam.transform.SendMessage("SetWatchReturnObj", gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }

    public override void Update()
    {
        // Nothing is loaded before SetChallengeData has set m_data; after that LoadImage runs once
        // per frame until it returns true.
        if (!m_bTextureDone)
        {
            if (m_data == null)
            {
                return;
            }
            else
            {
                m_bTextureDone = LoadImage(m_data.bossModelNo);
            }
        }
    }

    public void InitData ()
    {
        SetChallengeData(index);
    }

    /// <summary>
    /// The list is fetched again on each call, so listLength follows its current size. index must
    /// be between 0 and Count - 1, and an empty list makes datas[index] throw.
    /// </summary>
    private void SetChallengeData(int index)
    {
        List<ChallengeBossData> datas = CGuildChallengeManager.GetInstance().GetChallengeBossData();
        m_data = datas[index];
        listLength = datas.Count - 1;

        m_bossName.text = datas[index].bossName;
        m_bossDesc.text = datas[index].bossIntroduction;
        OnUpdateProgress(m_data.bossHpCurr, m_data.bossHPMax);

        // Reset last so that Update reloads the picture for the boss that was just selected.
        m_bTextureDone = false;
    }

    bool LoadImage(int bossModelNo)
    {
        bool bRet = false;

        // The path ends in the boss model number, e.g. 12 gives "Texture/NPC/Challenge/12"; a null
        // result means the texture isn't ready yet and the caller tries again next frame.
        Texture tex = IResourceManager.GetInstance().CreateResource("Texture/NPC/Challenge/" + bossModelNo, true) as Texture;
        if (null == tex)
        {
            // add wait texture
            Texture waitTex = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
            if (null != waitTex)
            {
                m_bossPic.mainTexture = waitTex;

                float passTime = Time.timeSinceLevelLoad;
                // One full turn per second from the fractional part of the time: at 2.25 s the
                // fraction is 0.25 and angle = 360 - 90 = 270, and it falls toward 0 before
                // jumping back to 360.
                float angle = 360 - 360 * (passTime - Mathf.Floor(passTime));
                m_bossPic.transform.localEulerAngles = new Vector3(0, 0, angle);
            }
        }
        else
        {
            bRet = true;
            m_bossPic.mainTexture = tex;
            // The wait icon may have left the widget rotated, so the real picture is set upright.
            m_bossPic.transform.localRotation = Quaternion.identity;
        }

        return bRet;
    }

    /// <summary>
    /// The full bar width is 340. Examples: 250 of 1000 gives 0.25 × 340 = 85; curHp equal to
    /// totalHp gives 340; curHp above totalHp is clamped to 340; curHp of 0 hides the bar. A
    /// totalHp of 0 returns early and leaves the bar as it was, which avoids dividing by zero.
    /// </summary>
    void OnUpdateProgress(float curHp, float totalHp)
    {
        if (0 == totalHp)
        {
            return;
        }

        if (curHp > totalHp)
        {
            CMiscHelp.SetActive(m_bossHp.gameObject, true);
            m_bossHp.transform.localScale = new Vector3(340, m_bossHp.transform.localScale.y, m_bossHp.transform.localScale.z);
        }
        else if (0 == curHp)
        {
            CMiscHelp.SetActive(m_bossHp.gameObject, false);
        }
        else
        {
            CMiscHelp.SetActive(m_bossHp.gameObject, true);
            float ratio = curHp / totalHp;
            m_bossHp.transform.localScale = new Vector3(340.0f * ratio, m_bossHp.transform.localScale.y, m_bossHp.transform.localScale.z);
        }
    }

    void OnClkHelpBtn(GameObject go)
    {
        // Left pivot is set on the message box before showing the confirm dialog keyed
        // "guild_challenge".
        CMsgBoxControl.GetInstance().SetPivot(UIWidget.Pivot.Left);

        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, "guild_challenge", null);
    }

    /// <summary>
    /// Clears the return object registered in Start before switching to the guild page.
    /// </summary>
    void OnClkReturn()
    {
        Camera cam = IHelp.GetUICamera();
        if (null != cam)
        {
            cam.transform.SendMessage("ClearWatchReturnObj", SendMessageOptions.DontRequireReceiver);
        }

        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Guild);
    }

    public void BtnEnterTeam()
    {
        Camera cam = IHelp.GetUICamera ();
        if (null != cam) 
        {
            cam.gameObject.SendMessage("OnClkToGuildChallengeTeam", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OpenBossDetail (string bossIntroductionLabelStr, string resultStr, int bossNO)
    {
    }

    /// <summary>
    /// Wraps from the first boss to the last: with 3 bosses listLength is 2, so index 0 becomes 2.
    /// Before any SetChallengeData call listLength is 0, so the index stays 0.
    /// </summary>
    void OnClkProBtn(GameObject go)
    {
        if(index > 0)
        {
            index--;
            SetChallengeData (index);
        }
        else
        {
            index = listLength;
            SetChallengeData (index);
        }
    }

    /// <summary>
    /// Wraps from the last boss (index == listLength) back to 0.
    /// </summary>
    void OnClkNextBtn(GameObject go)
    {
        if(index < listLength)
        {
            index++;
            SetChallengeData(index);
        }else
        {
            index = 0;
            SetChallengeData(index);
        }
    }
    #endregion
}
