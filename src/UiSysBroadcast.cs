/*
 * Plays a one-line broadcast banner whose text scrolls right to left through a clipped panel, then
 * hides itself. OnPageInit finds the widgets. ShowSystemBroadcast measures and colours the text
 * (the BroadMessage overload also picks the background), then RecalPosRange centres the banner
 * between two points, sets the clip window and works out the start position and run time. Update
 * moves the text each frame; once the time is up, it runs the queued end callbacks once, clears
 * PlayFlag and deactivates the object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiSysBroadcast : MonoBehaviour {

 	#region time
	float m_fTimeLabor;
	float m_fPosStart;	
	void Awake()
	{
		m_bUsBG = false;
		m_fPosStart = 0;
		// A run time of -1 makes any Update before the first show end the banner at once.
		m_fTimeLabor = -1.0f;
		m_drawSize = Vector2.zero;
	}
	#endregion

    #region UI
    private UISprite m_bg;
    private GameObject m_bg_black;
    private GameObject m_bg_red;
  
    private UIPanel m_panel;
    private GameObject m_UICtrlorRoot;
    // ui list
    private UILabel m_LabelText;
    #endregion
	
	#region UI interface function
    private bool isPageInit = false;
    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_bg_black = transform.Find("Panel/root/bg").gameObject;
            m_bg_red = transform.Find("Panel/root/bg1").gameObject;
            m_bg = transform.Find("Panel/root/bgBottom").GetComponent<UISprite>();

            m_panel = transform.Find("Panel1").GetComponent<UIPanel>();
            m_UICtrlorRoot = transform.Find("Panel1/root/ctrlorRoot").gameObject;

            m_LabelText = transform.Find("Panel1/root/ctrlorRoot/msgContent").GetComponent<UILabel>();
        }
    }
    #endregion

	#region API
    /// <summary>
    /// Text size from the emoticon pass; its width sets how long the scroll lasts.
    /// </summary>
    Vector2 m_drawSize;
    // bUseBgImage : true=show BACKGROUND
    public void ShowSystemBroadcast(string strText, Vector3 leftPos, Vector3 rightPos, bool bUseBgImage, OnSysBroadcastEnd ptrCallBack)
    {
        m_bUsBG = bUseBgImage;
        // Elapsed time restarts, so the text begins at the right edge of the clip window.
        m_ElapsedTime = 0;

        m_drawSize = CChatManager.GetInstance().SelectEmoticons(strText, m_LabelText, null);

        // This overload only sets the colour; the background is left as it was.
        m_LabelText.color = CSystemBroadCast.GetInstance().IsSystemBroadcastMsg(strText) ? Common.COLOR_SYSTEM_BROADCAST : Common.COLOR_PLAYER_BROADCAST;
        RecalPosRange(leftPos, rightPos, ptrCallBack);
    }
    public void ShowSystemBroadcast(BroadMessage broadMessage, Vector3 leftPos, Vector3 rightPos, bool bUseBgImage, OnSysBroadcastEnd ptrCallBack)
    {
        m_bUsBG = bUseBgImage;
        m_ElapsedTime = 0;

        m_drawSize = CChatManager.GetInstance().SelectEmoticons(broadMessage.msg, m_LabelText, null);
        
        bool isRed = false;
        // Type 0 gets red text on the black background; types 1 to 4 get white text on the red
        // background; type 5 gets white on black. Other values keep the last colour on black.
        switch (broadMessage.msgType)
        {
            case 0:
                m_LabelText.color = Common.COLOR_SYSTEM_BROADCAST_RED;//广交红色（除单独处理格式外）
                break;
            case 1:
                m_LabelText.color = Common.COLOR_SYSTEM_BROADCAST;//公共白色（除单独处理格式外）
                isRed = true;
                break;
            case 2:
                m_LabelText.color = Common.COLOR_SYSTEM_BROADCAST;// 系统通知白色（除单独处理格式外）
                isRed = true;
                break;
            case 3:
                m_LabelText.color = Common.COLOR_SYSTEM_BROADCAST;// 私聊互动白色（除单独处理格式外）
                isRed = true;
                break;
            case 4:
                m_LabelText.color = Common.COLOR_SYSTEM_BROADCAST;// 贵族広播
                isRed = true;
                break;
            case 5:
                m_LabelText.color = Common.COLOR_SYSTEM_BROADCAST;
                break;
        }
        SetBackground(isRed);
        RecalPosRange(leftPos, rightPos, ptrCallBack);
    }

    private void SetBackground(bool isRed)
    {
        if(isRed)
        {
            m_bg_red.SetActive(true);
            m_bg_black.SetActive(false);
        }
        else
        {
            m_bg_black.SetActive(true);
            m_bg_red.SetActive(false);
        }
    }

    public delegate void OnSysBroadcastEnd();
    List<OnSysBroadcastEnd> m_CallBack;

    /// <summary>
    /// Can be called again without restarting the scroll, because the position still comes from
    /// m_ElapsedTime.
    /// </summary>
    public void RecalPosRange(Vector3 leftPos, Vector3 rightPos, OnSysBroadcastEnd ptrCallBack)
    {
        if (ptrCallBack != null)
        {
            if (m_CallBack == null)
            {
                m_CallBack = new List<OnSysBroadcastEnd>();
            }
            // A delegate already queued is not added twice, so it fires only once.
            if (!m_CallBack.Contains(ptrCallBack))
                m_CallBack.Add(ptrCallBack);
        }

        // The smaller of the two axis scales keeps the banner within both screen dimensions.
        float fScale = Mathf.Min(CAppOSHelp.GetRealScaleX(), CAppOSHelp.GetRealScaleY());

        Vector3 center = Vector3.Lerp(leftPos, rightPos, 0.5f);
        transform.localPosition = center;

        float fPanelDistance = Mathf.Abs(leftPos.x - rightPos.x);
        float fBGHeight = 30 * fScale;
        // 重新设置panel达到裁剪效果
        m_panel.clipping = UIDrawCall.Clipping.SoftClip;
        m_panel.clipSoftness = Vector2.one;
        m_panel.clipRange = new Vector4(0, 0, fPanelDistance, fBGHeight);
        
        // Example: an 800-wide window, scale 1 and 400-wide text give a start at x 400 and a run
        // time of 1200 divided by the roll speed, which is enough for the text to cross the whole
        // window and leave it.
        m_fPosStart = 0.5f * fPanelDistance / fScale;
        m_fTimeLabor = (m_drawSize.x + fPanelDistance) / Common.SYSTEMBROAD_ROLL_SPEED / fScale;

        CMiscHelp.SetObjectPositionX(m_UICtrlorRoot, m_fPosStart - Common.SYSTEMBROAD_ROLL_SPEED * m_ElapsedTime);
        
        if (m_bUsBG)
        {
            m_bg.gameObject.SetActive(true);
            // Offsets by the banner's centre so the background spans the full screen width plus 2.
            CMiscHelp.SetObjectPositionX(m_bg.gameObject,  - center.x / fScale);
            m_bg.transform.localScale = new Vector3((Screen.width + 2) / fScale, fBGHeight, 1);           
        }
        else
        {
            m_bg.gameObject.SetActive(false);
        }
    }
   
    #endregion

    void OnDestroy()
    {
        // Clears the playing flag even if the object is destroyed mid-scroll.
        CSystemBroadCast.GetInstance().PlayFlag = false;
    }

    float m_ElapsedTime;
    bool m_bUsBG;
	#region Ctrl Response Funtions
	void Update()
	{
        m_ElapsedTime += Time.deltaTime;

		// Once past the run time, the callback list is run and then dropped, so each callback
		// fires once per show.
		if (m_ElapsedTime > m_fTimeLabor)
		{
            if (m_CallBack != null)
            {
                for (int t = 0; t < m_CallBack.Count; t++)
                {
                    if (m_CallBack[t] != null)
                    { m_CallBack[t](); }
                }
                m_CallBack.Clear();
                m_CallBack = null;
            }
            CSystemBroadCast.GetInstance().PlayFlag = false;
            CMiscHelp.SetActive(this.gameObject, false);			
		}
		else
		{	// move label left
            CMiscHelp.SetObjectPositionX(m_UICtrlorRoot, m_fPosStart - Common.SYSTEMBROAD_ROLL_SPEED * m_ElapsedTime);
		}
	}
	#endregion
}
