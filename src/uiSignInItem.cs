/*
 * Shows one day's reward cell and keeps it in step with the current sign-in activity each frame.
 * It updates the count, the level badge and the complete or seal marks, and it retries the icon
 * load until it succeeds. SetIndex picks the day and marks the icon as pending. OnSignIn plays the
 * seal animation, and when the clip ends the page accepts the award. A click opens the page's
 * detail popup, or a shop preview for clothing.
 */
using System;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using Object = UnityEngine.Object;
using UnityEngine;

public class uiSignInItem : MonoBehaviour
{
    UILabel m_count;
    UITexture m_icon;
    GameObject m_tag;
    UISprite m_viplevel;

    GameObject m_uiComplete;
    GameObject m_uiSeal;

    int m_configID;
    /// <summary>
    /// -1 until SetIndex assigns a day.
    /// </summary>
    int m_index = -1;
    /// <summary>
    /// Starts true so no icon load is tried before SetIndex clears it.
    /// </summary>
    bool m_loadDone = true;

    private bool isPageInit = false;


    public void OnPageInit()
    {
        if(!isPageInit)
        {
            isPageInit = true;
            m_count = transform.Find("count").GetComponent<UILabel>();
            m_icon = transform.Find("iconTexture").GetComponent<UITexture>();
            m_tag = transform.Find("jiaobiao").gameObject;
            m_viplevel = transform.Find("jiaobiao/jiaobiaoTxt").GetComponent<UISprite>();

            m_uiComplete = transform.Find("Complete").gameObject;
            m_uiSeal = transform.Find("zhang").gameObject;
            gameObject.GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
        }
    }

    void Update()
    {
        CSignInNewActivity activityInfo = CActivityManager.CurrentActivityDetail as CSignInNewActivity;
        if (activityInfo == null) return;
        CSignInNewActivity.DayData data = activityInfo.GetSignInData(m_index);
        if (data != null)
        {
            m_count.text = "x" + data.nNum;
            // Under simplified Chinese the badge shows only for a positive member level; otherwise
            // both badge objects follow whether SetVipLevel accepted the level.
            if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                if (data.nMemberLevel > 0)
                {
                    CMiscHelp.SetActive(m_tag, true);
                    CVipManager.SetMemberLevel(m_viplevel, data.nMemberLevel);
                }
                else
                {
                    CMiscHelp.SetActive(m_tag, false);
                }
            }
            else
            {
                bool isCanSet = CVipManager.SetVipLevel(m_viplevel, data.nMemberLevel);
                CMiscHelp.SetActive(m_viplevel, isCanSet);
                CMiscHelp.SetActive(m_tag, isCanSet);
            }

            // With nSignInDay = 3 and no sign-in yet, cells 0 and 1 are complete and cell 2 gets
            // the seal; once signed in, cells 0 to 2 are complete and none has the seal.
            if (!activityInfo.bIsSignIn)
            {
                if ((activityInfo.nSignInDay - 1) > m_index)
                {
                    m_uiSeal.SetActive(false);
                    m_uiComplete.SetActive(true);
                }
                else if ((activityInfo.nSignInDay - 1) == m_index)
                {
                    m_uiSeal.SetActive(true);
                    m_uiComplete.SetActive(false);
                }
                else
                {
                    m_uiSeal.SetActive(false);
                    m_uiComplete.SetActive(false);
                }
            }
            else
            {
                if (activityInfo.nSignInDay > m_index)
                {
                    m_uiSeal.SetActive(false);
                    m_uiComplete.SetActive(true);
                }
                else
                {
                    m_uiSeal.SetActive(false);
                    m_uiComplete.SetActive(false);
                }
            }
            // Retried every frame until LoadItemIcon reports the texture was ready.
            if (!m_loadDone)
            {
                m_loadDone = LoadItemIcon(data.nItemID);
            }
        }
        else
        {
            // A cell with no data for its day, such as the tail of a last row holding fewer than
            // five days, hides itself.
            gameObject.SetActive(false);
        }
    }

    public void SetIndex(int index)
    {
        m_index = index;
        m_loadDone = false;
    }

    CSignInNewActivity.DayData GetData(int index)
    {
        CSignInNewActivity activityInfo = CActivityManager.CurrentActivityDetail as CSignInNewActivity;
        if (activityInfo != null)
        {
            return activityInfo.GetSignInData(index);
        }
        return null;
    }

    /// <summary>
    /// Returns true only when the icon texture is available now; otherwise it shows a spinning wait
    /// texture and returns false.
    /// </summary>
    bool LoadItemIcon(int configID)
    {
        string szIconPath = CShopManager.GetIconPath(configID);
        m_configID = configID;
        Object obj = IResourceManager.GetInstance().CreateResource(szIconPath,true);
        if (null != obj)
        {
            Texture2D tex = (Texture2D)obj;
            m_icon.mainTexture = tex;
            m_icon.transform.localEulerAngles = new Vector3(0, 0, 0);
            m_icon.gameObject.SetActive(true);
            return true;
        }
        else
        {
            Texture2D tex = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
            if (null != tex)
            {
                m_icon.mainTexture = tex;
                float angle = Time.timeSinceLevelLoad;
                // Uses the fractional part of the elapsed seconds, so the angle falls from 360 to
                // 0 every second; at 2.25 s it is 270. A loaded icon resets it to 0.
                angle  = 360 - 360 * (angle - Mathf.Floor(angle));
                m_icon.transform.localEulerAngles = new Vector3(0, 0, angle);
                m_icon.gameObject.SetActive(true);
            }
            return false;
        }
    }

    public void OnSignIn()
    {
        m_uiSeal.SetActive(true);
        // The animated object is the child named "zhang" inside the seal object; both it and its
        // Animation are needed to play.
        Transform childTransform = CMiscHelp.GetChildComponent<Transform>(m_uiSeal.transform, "zhang"); 
        Animation uiAnimation = CMiscHelp.GetChildComponent<Animation>(m_uiSeal.transform, "zhang");
        if (uiAnimation != null && childTransform != null)
        {
            AnimationClip animationClip = uiAnimation.clip;
            CMiscHelp.PlayAnimOnceWithCallBack(childTransform.gameObject, animationClip, OnFadeInEnd1);
        }
    }

    private void OnFadeInEnd1(bool firstCall, float fTimeDelta, int userData)
    {
        // Runs when the seal clip ends and asks the page to accept the award, if the page still
        // exists.
        ScenePersonalWndSignIn script = ScenePersonalWndSignIn.GetInstance();
        if (script != null)
        {
            script.OnAcceptAward();
        }
    }

    void OnOpenDaetil()
    {
        // m_configID is set by LoadItemIcon, so it reflects the last icon load attempt for this
        // cell.
        if (!CShopManager.IsClothing(m_configID))
        {
            ScenePersonalWndSignIn script = ScenePersonalWndSignIn.GetInstance();
            if (script != null)
            {
                script.ShowItemDetail(m_index);
            }
        }
        else
        {
            //打开预览
            CShopManager.GetInstance().Refresh();
            CShopManager.GetInstance().ItemPreview(m_configID);
        }     
    }
}
