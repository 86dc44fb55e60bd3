/*
 * One row in the quick-buy list. OnPageInit must run before SetItemInfo, because SetItemInfo
 * writes the cached labels. SetItemInfo resets the icon, and Update keeps asking the resource
 * manager for it each frame until it loads, spinning a wait texture meanwhile.
 */
using System;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

 public class ScenePersonalShopQuickBuyItem : MonoBehaviour
{
    UILabel m_LabelName;
    UILabel m_Price;
    UITexture m_TextureICON;
    UISprite m_CashIcon;

    int m_modelID;

    bool m_IconDone;

    void Awake()
    {
        m_modelID = -1;
        m_IconDone = false;
    }

    public void OnPageInit()
    {
        m_LabelName = transform.Find("itemUIRoot/Label_Name").GetComponent<UILabel>();
        m_Price = transform.Find("itemUIRoot/Label_Price").GetComponent<UILabel>();
        m_TextureICON = transform.Find("itemUIRoot/icon").GetComponent<UITexture>();
        m_CashIcon = transform.Find("itemUIRoot/goldIcon").GetComponent<UISprite>();
    }

    public void SetItemInfo(int modelID, int nGold, int nDiamond, int nBindDiamond)
    {
        m_modelID = modelID;
        m_LabelName.text = CShopConfig.GetInstance().GetName(modelID);
        m_IconDone = false;
        m_TextureICON.gameObject.SetActive(false);

        // Only the first positive price is shown, checked as gold, then diamond, then bind
        // diamond. A row with every price at zero shows "0" with the bind-diamond icon.
        if (nGold > 0)
        {
            m_Price.text = nGold.ToString();
            m_CashIcon.spriteName = "goldIcon";
        }
        else if (nDiamond > 0)
        {
            m_Price.text = nDiamond.ToString();
            m_CashIcon.spriteName = "diamondIcon";
        }
        else
        {
            m_Price.text = nBindDiamond.ToString();
            m_CashIcon.spriteName = "icon_bangzuan";
        }
    }

    void Update()
    {
        if (!m_IconDone)
        {
            string path = CItemManager.GetItemIconPath(m_modelID);
            UnityEngine.Object iconRes = IResourceManager.GetInstance().CreateResource(path, true);
            if (null == iconRes)
            {
                Texture2D waitTex = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
                if (null != waitTex)
                {
                    m_TextureICON.mainTexture = waitTex;
                    // The angle turns once per second, from the fractional part of the time. At
                    // 2.25 seconds the fraction is 0.25, which gives 360 - 90 = 270 degrees.
                    float rot = Time.timeSinceLevelLoad;
                    rot = 360.0f - 360.0f * (rot - Mathf.Floor(rot));
                    m_TextureICON.transform.localEulerAngles = new Vector3(0.0f, 0.0f, rot);
                }
            }
            else
            {
                // Marking the icon done stops further resource requests and resets the spin left
                // by the wait texture.
                m_IconDone = true;
                Texture2D tex = (Texture2D)iconRes;
                m_TextureICON.mainTexture = tex;
                m_TextureICON.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
            }
            m_TextureICON.gameObject.SetActive(true);
        }
    }

    void OnClkDelete()
    {
        // Removes this row's model from the shared cart. The window's Update redraws the list from
        // the manager when the manager reports a change.
        shopQuickBuyManager.GetInstance().RemoveItem(m_modelID);
    }

}
