/*
 * Shows one reward slot: an icon texture and an "X<count>" label for a prize entry. OnInit stores
 * the icon path and item ID and tries a first load. Update retries LoadImage each frame until
 * m_LoadDone is set, showing a spinning wait texture while the resource is pending.
 */
using System;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using UnityEngine;

public class uiGuideAwardCell : MonoBehaviour
{
    void Awake()
    {
        m_AwardIcon = CMiscHelp.GetChildComponent<UITexture>(transform, "icon");
        m_LabelName = CMiscHelp.GetChildComponent<UILabel>(transform, "Label_Num");
        m_LoadDone = false;
        m_IconPath = null;
        // -1 marks a cell that has not received an item yet; OnInit overwrites it.
        configID = -1;
    }

    private void OnClickItem(GameObject go)
    {
        // Opens the shop preview for the item ID stored by OnInit.
        CShopManager.GetInstance().ItemPreview(configID);
    }

    public void OnInit(GuidePriseItemCell item)
    {
        m_IconPath = CShopManager.GetIconPath(item.ConfigID);
        // For example, Num 5 produces the text "X5".
        m_LabelName.text = "X" + item.Num;
        configID = item.ConfigID;
        LoadImage();
    }

    private void LoadImage()
    {
        // An empty path returns without setting m_LoadDone, so Update keeps calling this and
        // returning each frame.
        if (String.IsNullOrEmpty(m_IconPath))
            return;

        UnityEngine.Object res = IResourceManager.GetInstance().CreateResource(m_IconPath, true);
        if (null == res)
        {
            // A resource reported as not existing ends polling and leaves the icon texture as it
            // was.
            if (enumResState.enumResState_NotExist == IResourceManager.GetInstance().GetResState(m_IconPath))
            {
                m_LoadDone = true;
                return;
            }

            Texture2D tex = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
            if (null != tex)
            {
                m_AwardIcon.mainTexture = tex;
                float rotateValue = Time.timeSinceLevelLoad;
                // This is one full turn per second, counting down: at t = 2.25 the fraction is
                // 0.25, so the angle is 360 - 90 = 270.
                rotateValue = (float)360 - 360 * (rotateValue - Mathf.Floor(rotateValue));
                m_AwardIcon.transform.localEulerAngles = new Vector3(0, 0, rotateValue);
                m_AwardIcon.transform.localScale = new Vector3(tex.width, tex.height, 1);
            }
        }
        else
        {
            m_LoadDone = true;
            Texture2D texture = (Texture2D)res;
            m_AwardIcon.mainTexture = texture;
            // A loaded icon gets a fixed 60x60 size and loses the spinner's rotation.
            m_AwardIcon.transform.localScale = new Vector3(60, 60, 1);
            m_AwardIcon.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
    }

    void Update()
    {
        // Polling stops once the icon is loaded or known to be missing.
        if (m_LoadDone)
            return;

        LoadImage();
    }


    /* ============================ members =================================== */
    private UITexture                       m_AwardIcon;
    private UILabel                         m_LabelName;
   
    private bool                            m_LoadDone;
    private string                          m_IconPath;

    private int                             configID;
}
