/*
 * One entry in the lottery exchange shop: a name, a price, a currency sprite and an icon.
 * SetItemData stores the entry and clears m_bLoaded. Update then calls LoadImage each frame until
 * the icon is placed or the resource is reported as not existing. OnPageInit sets m_bLoaded to
 * true so Update makes no load attempt before an entry is set.
 */
using System;
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor;

public class uiLotteryShopItem : MonoBehaviour
{
    UILabel                     m_name;
    UILabel                     m_count;
    UITexture                   m_texture;
    UISprite                    m_type;
    bool                        m_bLoaded = false;
    CLotteryNew.ClotteryShopItem  m_data = null;

    public void OnPageInit()
    {
        m_bLoaded = true;
        m_name                                         = transform.Find("Item/name").GetComponent<UILabel>();
        m_count                                        = transform.Find("Item/count").GetComponent<UILabel>();
        m_texture                                      = transform.Find("Item/texture").GetComponent<UITexture>();
        m_type                                         = transform.Find("Item/bgbtm 5").GetComponent<UISprite>();

    }

    void Update()
    {
         if (!m_bLoaded)
        {
            // LoadImage reads m_data._configid, so this runs only after SetItemData has cleared
            // m_bLoaded for a non-null entry.
            m_bLoaded = LoadImage(m_data._configid);
        }
    }

    public void SetItemData(CLotteryNew.ClotteryShopItem data)
    {
        m_data = data;
        if (m_data != null)
        {
            m_bLoaded = false;
            this.m_count.text = "X" + m_data._nPrice;
            // _nType 0 uses the "ledong" sprite and any other type uses "wuwang". The same _nType
            // is sent with the exchange request.
            if (m_data._nType == 0)
            {
                this.m_type.spriteName = "ledong";
            }
            else
            {
                this.m_type.spriteName = "wuwang";
            }
            this.m_name.text = ZaldaDor.Logic.CShopConfig.GetInstance().GetName(m_data._configid);
            CMiscHelp.SetActive(this.m_name,true);
            
        }

    }

    /// <summary>
    /// LoadImage returns true when loading is finished: either the icon is placed, or the resource
    /// state is NotExist and the texture is hidden. It returns false while the resource is pending,
    /// and then shows the spinning wait image.
    /// </summary>
    private bool LoadImage(int configId)
    {
        bool bLoaded = false;
        string icon_path = ZaldaDor.Logic.CShopManager.GetIconPath(configId);
        UnityEngine.Object icon_res = ZaldaDor.Framework.Resource.IResourceManager.GetInstance().CreateResource(icon_path, true);
        if (null == icon_res)
        {
            if (ZaldaDor.Framework.Resource.enumResState.enumResState_NotExist
                == ZaldaDor.Framework.Resource.IResourceManager.GetInstance().GetResState(icon_path))
            {
                bLoaded = true;
                this.m_texture.gameObject.SetActive(false);
            }
            else
            {
                string path = "ui/personal/wait";
                Texture2D loadingTex = ZaldaDor.Framework.Resource.IResourceManager.GetInstance().GetTexture(path);

                if (null != loadingTex)
                {
                    m_texture.mainTexture = loadingTex;

                    float time = Time.timeSinceLevelLoad;
                    // The spinner turns once per second: the angle goes from 360 down to 0 over
                    // each second of level time, the same formula as in uiLotteryItem.
                    time = 360 - 360 * (time - Mathf.Floor(time));
                    m_texture.transform.localEulerAngles = new Vector3(0, 0, time);
                    m_texture.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            bLoaded = true;
            Texture2D tex2d = (Texture2D)icon_res;
            m_texture.mainTexture = tex2d;
            // The rotation is reset because the texture may have been spinning as the wait image.
            m_texture.transform.localEulerAngles = new Vector3(0, 0, 0);
            m_texture.gameObject.SetActive(true);
        }
        return bLoaded;
    }

    void OnSubmitChannel()
    {
        ZaldaDor.Logic.CLotteryNew.GetInstance().RequestExchange(m_data._nType, m_data._configid);
    }

    void OnClick()
    {
        ZaldaDor.Logic.CShopManager.GetInstance().ItemPreview(m_data._configid);
    }
}
