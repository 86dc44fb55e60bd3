/*
 * Shows a detail card for one shop item: its name, fashion value, a fixed validity text, a
 * quality-based background and its icon. OnPageInit caches the child widgets, and OnInit fills the
 * text fields and clears the loaded flag. Update then calls LoadIcon every frame until the icon
 * resource is available, showing a spinning wait texture in the meantime.
 */
using System;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;

/// <summary>
/// uiDisplayDetail
/// </summary>
public class uiDisplayDetail : MonoBehaviour
{
    private UITexture m_ItemIcon;
    private UILabel m_ItemName;
    private UILabel m_detail;
    private Transform m_FashionStar;
    private UILabel m_FashionValue;

    /// <summary>
    /// Set to true once LoadIcon has placed the real icon. Until then, Update keeps retrying each
    /// frame.
    /// </summary>
    bool _is_load = false;
    int _config_id;
    private bool isPageInit;
    UISprite m_bg;

    public void OnPageInit()
    {
        if(!this.isPageInit)
        {
            this.isPageInit = true;
            m_ItemIcon = base.transform.Find("mini/GameObject/content/icon").GetComponent<UITexture>();
            m_ItemName = base.transform.Find("mini/GameObject/content/title/item_name").GetComponent<UILabel>();
            m_detail = base.transform.Find("mini/GameObject/content/appendMsg").GetComponent<UILabel>();
            m_FashionStar = base.transform.Find("mini/GameObject/content/title/fashion_icon");
            m_FashionValue = base.transform.Find("mini/GameObject/content/title/fashion_value").GetComponent<UILabel>();
            m_bg = base.transform.Find("mini/GameObject/content/bg").GetComponent<UISprite>();
        }
    }
    void Update()
    {
        if ( !_is_load)
        {
            _is_load = LoadIcon();
        }
    }

    void OnInit(int config_id)
    {
        // Resetting the flag makes Update load the icon for the new id, even if a previous icon
        // had finished loading.
        _is_load = false;

        _config_id = config_id;

        m_ItemName.text = CShopConfig.GetInstance().GetName(_config_id);
        m_FashionStar.gameObject.SetActive(true);
        m_FashionValue.text = CShopConfig.GetInstance().GetFashionStarValue(_config_id).ToString();
        m_detail.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("valid_day_999");

        // 设置背景
        m_bg.spriteName = "dengjikuang0" + (int)(CShopConfig.GetInstance().GetQualityLevel(_config_id));
    }


    /// <summary>
    /// Returns true only when the icon resource was obtained. A false result makes Update call it
    /// again on the next frame.
    /// </summary>
    bool LoadIcon()
    {
        string path = ZaldaDor.Logic.CShopManager.GetIconPath(_config_id);

        UnityEngine.Object asset = ZaldaDor.Framework.Resource.IResourceManager.GetInstance().CreateResource(path, true);

        if (null == asset)
        {
            var tex = ZaldaDor.Framework.Resource.IResourceManager.GetInstance().GetTexture("ui/personal/wait");
            if (null != tex)
            {
                m_ItemIcon.mainTexture = tex;
                float tmp_angle = Time.timeSinceLevelLoad;
                // This gives one full turn per second. The fractional part of the level time is
                // mapped to a decreasing angle; for example, at t = 2.25 s the angle is 360 - 90 =
                // 270 degrees.
                tmp_angle = 360 - 360 * (tmp_angle - Mathf.Floor(tmp_angle));
                m_ItemIcon.transform.localEulerAngles = new Vector3(0, 0, tmp_angle);
                m_ItemIcon.gameObject.SetActive(true);
            }
            return false;

        }
        UnityEngine.Texture2D tex2D = (UnityEngine.Texture2D)asset;
        m_ItemIcon.mainTexture = tex2D;
        // The rotation is reset because the wait texture may have left the icon turned.
        m_ItemIcon.transform.localEulerAngles = new Vector3(0, 0, 0);
        m_ItemIcon.gameObject.SetActive(true);
        return true;
    }

    /// <summary>
    /// 消除自己游戏物
    /// </summary>
    void OnClose()
    {
        this.gameObject.SetActive(false);
    }





}
