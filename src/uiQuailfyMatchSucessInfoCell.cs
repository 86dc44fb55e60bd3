/*
 * Shows one qualifying-match opponent card with name, grade or rank, win rate, win count, avatar
 * and head frame. SetInfo with a QualifyInfo fills in real data and lets Update keep requesting
 * that player's photo. StartSimulation instead runs a looping scroll of two stacked avatars,
 * filling random fake stats on each lap, with iTween calling Move on completion to swap the two
 * photos' roles. OnPageInit caches the child widgets and must run before other methods use them;
 * StopSimulating and OnDisable halt the tweens and restore the start positions.
 */
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

public class uiQuailfyMatchSucessInfoCell : MonoBehaviour
{
    private UILabel m_name = null;
    private UILabel m_gradeInfo = null;
    private UILabel m_winrate = null;
    private UILabel m_wincount = null;
    
    /// <summary>
    /// Two avatars stacked vertically; during the scroll one slides out downward while the other
    /// slides in from above.
    /// </summary>
    private UITexture m_headphoto = null;
    private UITexture m_headphoto1 = null;
    private UISprite m_headBox = null;

    /// <summary>
    /// Simulated avatar textures, loaded in OnPageInit only when the second avatar exists;
    /// SimulatSetPhotoHead indexes into this array.
    /// </summary>
    private Texture2D[] heads=null;

    /// <summary>
    /// The y of the local scale serves as the slot height. With photoposori.y 0 and a scale y of
    /// 100, photoposori1 is at y 100 and min_y is -100.
    /// </summary>
    private Vector3 photoSize = Vector3.zero;
    private float min_y = 0;
    private Vector3 photoposori = Vector3.zero;
    private Vector3 photoposori1 = Vector3.zero;

    /// <summary>
    /// Update keeps retrying the custom photo until this becomes true.
    /// </summary>
    private bool isPhotoReady = false;
    private QualifyInfo selfInfo = null;
    private bool isPageInit = false;
    
    /// <summary>
    /// The isPageInit guard means repeated calls from SetInfo and StartSimulation look up the
    /// children only once.
    /// </summary>
    public void OnPageInit()
    {
        if (isPageInit) return;

        isPageInit = true;
        m_name = CMiscHelp.GetChildComponent<UILabel>(transform, "Information/name");
        m_gradeInfo = CMiscHelp.GetChildComponent<UILabel>(transform, "Information/gradeinfo");
        m_winrate = CMiscHelp.GetChildComponent<UILabel>(transform, "Information/winrate");
        m_wincount = CMiscHelp.GetChildComponent<UILabel>(transform, "Information/wincount");

        m_headphoto = CMiscHelp.GetChildComponent<UITexture>(transform, "avatar/avatar");
        m_headphoto1 = CMiscHelp.GetChildComponent<UITexture>(transform, "avatar/avatar1");
        
        m_headBox = CMiscHelp.GetChildComponent<UISprite>(transform, "avatar/avatarbox");

        photoSize = m_headphoto.transform.localScale;
        photoposori = m_headphoto.transform.localPosition;
        if (m_headphoto != null)
        {
            m_headphoto.transform.localPosition = photoposori;
        }
        if (m_headphoto1 != null)
        {
            // Parks the second avatar one slot height above the first, ready to scroll in.
            m_headphoto1.transform.localPosition = photoposori + new Vector3(0, photoSize.y, 0);
            photoposori1 = m_headphoto1.transform.localPosition;

            //创建模拟人物头像
            heads = new Texture2D[QualifyingCfgManager.GetInstance().QfSimulateHeadCount];
            for (int i = 0; i < heads.Length; i++)
            {
                heads[i] = IResourceManager.GetInstance().GetTexture("ui/Ladder mode/HeadPhoto/qualify_"+(i+1).ToString());
            }
        }
        min_y = photoposori.y - photoSize.y;

        if (m_name != null) m_name.text = string.Empty;
    }

    /// <summary>
    /// Halts the scroll while hidden, so the photos are back at their start slots when the cell
    /// shows again.
    /// </summary>
    void OnDisable()
    {
        StopMove();
    }

    /// <summary>
    /// Resets both avatars to their start slots in case a simulation left them mid-scroll.
    /// </summary>
    public void SetInfo(QualifyInfo info)
    {
        OnPageInit();

        selfInfo = info;

        m_headphoto.transform.localPosition = photoposori;
        if (m_headphoto1 != null)
        {
            m_headphoto1.transform.localPosition = photoposori1;
        }
        
        m_name.text = info.PlayerName;
        m_winrate.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_winrate", string.Empty), info.WinRate.ToString("P"));
        m_wincount.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_wincount", string.Empty), info.WinCount.ToString());
        // Levels above QfLevelNum - 1 show the rank number instead. With QfLevelNum 10, level 9
        // shows the grade name and level 10 shows the rank.
        if (info.QualifyLevel > QualifyingCfgManager.GetInstance().QfLevelNum - 1)
        {
            m_gradeInfo.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_ranknum", string.Empty), info.MyRankNum);
        }
        else
        {
            m_gradeInfo.text = info.GradeName;
        }
        
        // Makes Update fetch the new player's photo rather than keep the previous one.
        isPhotoReady = false;
        if (m_headBox != null)
        {
            m_headBox.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(info.HeadBoxID).headBoxName;

            string HeadEffect = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(info.HeadBoxID).headBoxEffect;
            PersonaliseConfig.GetInstance().SetUserHeadBoxEffect(m_headBox.transform, HeadEffect, new Vector3(5.47f, -3.22f, -3), new Vector3(3.8f, 3.8f, 1f));
        }
    }

    /// <summary>
    /// Used by the simulation. Unlike the other overload, it skips OnPageInit and the avatars, so
    /// the widgets must already be cached.
    /// </summary>
    public void SetInfo(string name, float winrate, int wincount, int gradelevel, int ranknum, string gradename)
    {
        m_name.text = name;
        m_winrate.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_winrate", string.Empty), winrate.ToString("P"));
        m_wincount.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_wincount", string.Empty), wincount.ToString());
        if (gradelevel > QualifyingCfgManager.GetInstance().QfLevelNum - 1)
        {
            m_gradeInfo.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_ranknum", string.Empty), ranknum);
        }
        else
        {
            m_gradeInfo.text = gradename;
        }
    }

    /// <summary>
    /// photoindex 0 retextures the first photo and any other value the second; the labels are
    /// always rewritten.
    /// </summary>
    void SimulatingInfo(int photoindex)
    {
        int x = Random.Range(0, 2);
        string n = CRandomRoleName.GetInstance().GetName(x);
        float wr = Random.Range(0f, 1f);
        // The integer Random.Range excludes its upper bound, so the + 1 makes the configured
        // maximum reachable.
        int wi = Random.Range(0, QualifyingCfgManager.GetInstance().QfSimulateWinCount_Max + 1);
        // Level is 1 to 100. Only levels up to QfLevelNum - 1 get a grade name; higher ones fall
        // through to SetInfo's rank display.
        int gls = Random.Range(1, 101);
        int rk = Random.Range(0, QualifyingCfgManager.GetInstance().QfSimulateRank_Max+1);
        string grn = string.Empty;
        if (gls <= QualifyingCfgManager.GetInstance().QfLevelNum - 1)
        {
            QualifyLevelInfo li = QualifyingCfgManager.GetInstance().GetSeverQualifyLevelInfo(gls);
            if (li != null)
                grn = li.Gradename;
        }

        SimulatSetPhotoHead(photoindex);
        SetInfo(n, wr, wi, gls, rk, grn);
    }

    void SimulatSetPhotoHead(int i)
    {
        // With 5 heads, pi is 0-9: 0-4 pick heads[pi] and 5-9 pick a default icon, so about half
        // the picks are defaults.
        int pi = Random.Range(0, QualifyingCfgManager.GetInstance().QfSimulateHeadCount * 2);
        Texture2D hd = null;
        if (pi >= QualifyingCfgManager.GetInstance().QfSimulateHeadCount)
        {
            // The integer range yields -1 or 0, choosing the male or female icon with equal odds.
            pi = Random.Range(-1, 1);
            if (pi == 0)
                hd = IResourceManager.GetInstance().GetTexture("ui/avatar/iconFemale");
            else
                hd = IResourceManager.GetInstance().GetTexture("ui/avatar/iconMale");
        }
        else
        {
            hd = heads[pi];
        }
        if (i == 0)
        {
            if (m_headphoto != null)
            {
                m_headphoto.mainTexture = hd;
            }
        }
        else
        {
            if (m_headphoto1 != null)
            {
                m_headphoto1.mainTexture = hd;
            }
        }
    }
	/// <summary>
    /// 开始模拟动画(上下滚动)
    /// </summary>
    public void StartSimulation()
    {
        // Both photos get textures, then SimulatingInfo(0) replaces the first one's texture and
        // fills the labels before the scroll starts.
        OnPageInit();

        for (int i = 0; i < 2; i++)
        {
            SimulatSetPhotoHead(i);
        }
        SimulatingInfo(0);


        if (m_headphoto != null)
        {
            m_headphoto.transform.localPosition = photoposori;
        }
        if (m_headphoto1 != null)
        {
            m_headphoto1.transform.localPosition = photoposori1;
        }

        // The first photo slides down to min_y while the second slides into the visible slot. Only
        // the second tween's completion calls Move, which keeps the loop going.
        iTween.MoveTo(m_headphoto.gameObject, iTween.Hash("islocal", true, "y", min_y, "time", QualifyingCfgManager.GetInstance().QfSimulateSpeed, "easetype", iTween.EaseType.linear));
        iTween.MoveTo(m_headphoto1.gameObject, iTween.Hash("islocal", true, "y", photoposori.y, "time", QualifyingCfgManager.GetInstance().QfSimulateSpeed, "easetype", iTween.EaseType.linear, "dealy", QualifyingCfgManager.GetInstance().QfSimulateTime, "oncomplete", "Move", "oncompletetarget", this.gameObject));
    }
    /// <summary>
    /// 停止上下滚动运动
    /// </summary>
    private void StopMove()
    {
        // The tween on this object is stopped as well, because the Move callback is routed here.
        if (m_headphoto != null)
        {
            iTween.Stop(m_headphoto.gameObject);
            m_headphoto.transform.localPosition = photoposori;
        }
        if (m_headphoto1 != null)
        {
            iTween.Stop(m_headphoto1.gameObject);
            m_headphoto1.transform.localPosition = photoposori1;
        }
        if (this.gameObject != null)
        {
            iTween.Stop(this.gameObject);
        }
    }

    /// <summary>
    /// iTween calls this when the incoming photo reaches the visible slot. The photo below the slot
    /// has just left view, so it moves back above, gets new random info, and the two tweens restart
    /// with their roles swapped.
    /// </summary>
    private void Move()
    {
        // The strict less-than keeps the photo resting exactly at the visible slot from being
        // treated as the one that left.
        if (m_headphoto.transform.localPosition.y < photoposori.y)
        {
            m_headphoto.transform.localPosition = photoposori1;
            //模拟信息
            SimulatingInfo(0);

            iTween.MoveTo(m_headphoto1.gameObject, iTween.Hash("islocal", true, "y", min_y, "time", QualifyingCfgManager.GetInstance().QfSimulateSpeed, "easetype", iTween.EaseType.linear));
            iTween.MoveTo(m_headphoto.gameObject, iTween.Hash("islocal", true, "y", photoposori.y, "time", QualifyingCfgManager.GetInstance().QfSimulateSpeed, "easetype", iTween.EaseType.linear, "dealy", QualifyingCfgManager.GetInstance().QfSimulateTime, "oncomplete", "Move", "oncompletetarget", this.gameObject));
        }
        if (m_headphoto1.transform.localPosition.y < photoposori.y)
        {
            m_headphoto1.transform.localPosition = photoposori1;
            //模拟信息
            SimulatingInfo(1);

            iTween.MoveTo(m_headphoto.gameObject, iTween.Hash("islocal", true, "y", min_y, "time", QualifyingCfgManager.GetInstance().QfSimulateSpeed, "easetype", iTween.EaseType.linear));
            iTween.MoveTo(m_headphoto1.gameObject, iTween.Hash("islocal", true, "y", photoposori.y, "time", QualifyingCfgManager.GetInstance().QfSimulateSpeed, "easetype", iTween.EaseType.linear, "dealy", QualifyingCfgManager.GetInstance().QfSimulateTime, "oncomplete", "Move", "oncompletetarget", this.gameObject));
        }
    }
    /// <summary>
    /// 停止模拟动画
    /// </summary>
    public void StopSimulating()
    {
        StopMove();
    }

    /// <summary>
    /// Retries each frame until GetCustomUserPhoto returns true for the stored player. Nothing is
    /// requested until SetInfo(QualifyInfo) has stored one.
    /// </summary>
    void Update()
    {
        if (selfInfo != null&& !isPhotoReady)
        {
            isPhotoReady = CMiscHelp.GetCustomUserPhoto(m_headphoto, selfInfo.UserID, selfInfo.HeadPhotoID, selfInfo.Sex, photoSize, false);
        }
    }
}
