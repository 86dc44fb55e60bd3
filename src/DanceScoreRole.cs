/*
 * Keeps a 3D avatar placed under a chosen UI anchor and plays role effects when tracked properties
 * change. OnPageInit finds the default anchor and the 3D camera from the scene hierarchy. The
 * ShowAvatarInPos overloads swap in another anchor. Update moves the avatar only when that anchor
 * or the screen size differs from what it last used. Each frame it also compares the Level and
 * Fashion property histories with static counters, so an effect fires once per new history entry,
 * shared by every instance.
 */
using UnityEngine;
using System;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Misc;

public class DanceScoreRole : MonoBehaviour
{
    public void OnPageInit()
    {
        InitAvatarPos();
    }

    public void ShowAvatarInPos(Transform uiRootVal)
    {

        // Only a missing root or child returns early, which leaves the previous anchor in place.
        // Otherwise the next Update sees a changed anchor and repositions the avatar.
        Transform tsSourceRole = null != uiRootVal ? uiRootVal.Find("posRoleCenter0") : null;
        if (null == tsSourceRole)
        {
            return;
        }

        m_CurNewUICenter = tsSourceRole;

        UIStretch.Style destStyle = CMiscHelp.GetUIStretchType(m_CurNewUICenter);
        // The flag is true for every style except BothSacle. When true, Update maps the anchor
        // across the full screen. When false, it maps it inside a centred 960x640 area.
        m_bScalBoth = (UIStretch.Style.BothSacle == destStyle) ? false : true;
    }

    public void ShowAvatarInPos(Transform uiRootVal, int index)
    {

        Transform tsSourceRole = null != uiRootVal ? uiRootVal.Find("posRoleCenter" + index) : null;
        if (null == tsSourceRole)
        {
            return;
        }

        m_CurNewUICenter = tsSourceRole;

        UIStretch.Style destStyle = CMiscHelp.GetUIStretchType(m_CurNewUICenter);
        m_bScalBoth = (UIStretch.Style.BothSacle == destStyle) ? false : true;
    }

    void InitAvatarPos()
    {
        // The personal scene uses a different hierarchy, so the anchor and camera paths depend on
        // the current level or on the scene being loaded.
        if (CLevelManager.GetInstance().IsLevel("personal") ||
            CRoot.GetInstance().GetLoadingSceneName().CompareTo("personal") == 0)
        {
            Transform rootTransform = CGameHelp.GetRootTransform(this.transform);
            m_uiWatchPos = (null != rootTransform) ? rootTransform.Find("UI Root/Camera/AvatarCenter/posRoleCenter0") : null;

            //如果不用这个地址的话继续查找
            if (null == m_uiWatchPos)
            {
                GameObject tmpRootObj = GameObject.Find("UI Root/Camera");
                if (null != tmpRootObj)
                {
                    m_uiWatchPos = tmpRootObj.transform.Find("AvatarCenter/posRoleCenter0");
                }
            }

            m_3dCamera = this.transform.parent.Find("Camera").GetComponent<Camera>();
        }
        else
        {
            m_uiWatchPos = this.transform.parent.parent.Find("UIRoot/Camera/Panel/TopWnd_GroupShared0/uiRootBoth/UIRoleCenter");
            if (null ==m_uiWatchPos)
            {
                m_uiWatchPos = this.transform.parent.parent.Find("UIRoot/Camera/UI_PVE/uiRoot/TopWnd_GroupShared0/uiRootBoth/UIRoleCenter");
            }
            m_3dCamera = this.transform.parent.Find("Main Camera").GetComponent<Camera>();
        }
        m_CurNewUICenter = m_uiWatchPos;
        UIStretch.Style destStyle = CMiscHelp.GetUIStretchType(m_CurNewUICenter);
        m_bScalBoth = (UIStretch.Style.BothSacle == destStyle) ? false : true;
    }
    void Start()
    {
        // Zeroing the stored size lets the first Update get past its early return, even though the
        // anchor has not changed yet.
        m_OldScreenSizeX = 0;
        m_OldScreenSizeY = 0;
        Update();
    }

    void Update()
    {
        //每当等级提升的时候，做一个特效

        CPropertySite levelSiteHandle = CPropertySiteManager.GetInstance().FindSite("Level");
        if (levelSiteHandle != null)
        {
            // Fires when the history holds at least two entries and the count differs from the
            // last one handled. For example, a count of 3 with the counter at -1 plays the effect
            // and stores 2, so later frames with a count of 3 skip it.
            if (2 <= levelSiteHandle.GetPropHistoryCount() && (s_showLevelIndex + 1) != levelSiteHandle.GetPropHistoryCount())
            {
                if (IHelp.GetMainRole().IsValid() && IHelp.GetMainRole().IsEnable())
                {
                    IHelp.GetMainRole().PlayEffect("1000", enumEffectType.enumEffect_Partical, 5.0f);
                    // The counter moves only after the effect plays, so an invalid or disabled
                    // main role leaves the change pending for a later frame.
                    s_showLevelIndex = levelSiteHandle.GetPropHistoryCount() - 1;
                }
            }
        }

        CPropertySite fashionSiteHandle = CPropertySiteManager.GetInstance().FindSite("Fashion");
        if (null != fashionSiteHandle)
        {
            if (2 <= fashionSiteHandle.GetPropHistoryCount() && (s_showFashionIndex + 1) != fashionSiteHandle.GetPropHistoryCount())
            {
                if (IHelp.GetMainRole().IsValid() && IHelp.GetMainRole().IsEnable())
                {
                    if (fashionSiteHandle.IsIncrease(emUnitType.UNIT_TYPE_DWORD))
                    {
                        IHelp.GetMainRole().PlayEffect("1013", enumEffectType.enumEffect_Partical, 5.0f);
                    }
                    // Unlike the level case, the counter advances even when the value did not
                    // increase, so a non-increase is consumed without an effect.
                    s_showFashionIndex = fashionSiteHandle.GetPropHistoryCount() - 1;
                }
            }
        }

        CEffectWndManager.GetInstance().OnUpdate();
        if (null == m_3dCamera)
        {
            return;
        }

        if (m_CurNewUICenter == m_uiWatchPos && Screen.width == m_OldScreenSizeX && Screen.height == m_OldScreenSizeY)
        {
            return;
        }
        m_OldScreenSizeX = Screen.width;
        m_OldScreenSizeY = Screen.height;

        if (null == m_CurNewUICenter)
        {
            m_uiWatchPos = null;
            return;
        }
        m_uiWatchPos = m_CurNewUICenter;

        Vector3 avatarPosition = m_3dCamera.WorldToScreenPoint(this.transform.position);
        float tmpXPos = 0, tmpYPos = 0;
        if (m_bScalBoth)
        {
            // The local position is read as an offset from the centre of a 960x640 layout, with
            // half-sizes 480 and 320. On 1920x1080, an x of 240 gives 1920*0.5*1.5 = 1440.
            tmpXPos = Screen.width * 0.5f * (1 + m_uiWatchPos.localPosition.x / 480.0f);
            tmpYPos = Screen.height * 0.5f * (1 + m_uiWatchPos.localPosition.y / 320.0f);
        }
        else
        {
            // Fits the 960x640 layout inside the screen and centres it. On 1920x1080 the scale is
            // min(2, 1.6875) = 1.6875 and the usable width is 1620, so an x of 240 gives 150 +
            // 1215 = 1365.
            float scale = Mathf.Min(Screen.width / 960.0f, Screen.height / 640.0f);
            float fUsableWidth = scale * 960.0f;
            float fUsableHeight = scale * 640.0f;

            tmpXPos = 0.5f * (Screen.width - fUsableWidth) + fUsableWidth * 0.5f * (1 + m_uiWatchPos.localPosition.x / 480.0f);
            tmpYPos = 0.5f * (Screen.height - fUsableHeight) + fUsableHeight * 0.5f * (1 + m_uiWatchPos.localPosition.y / 320.0f);
        }
        Vector3 tmpNewView = new Vector3(tmpXPos, tmpYPos, avatarPosition.z);
        this.transform.position = m_3dCamera.ScreenToWorldPoint(tmpNewView);
    }
    Transform m_uiWatchPos;
    bool m_bScalBoth = true;
    Camera m_3dCamera;
    Transform m_CurNewUICenter;
    int m_OldScreenSizeX;
    int m_OldScreenSizeY;
    static int s_showLevelIndex = -1;
    static int s_showFashionIndex = -1;
}
