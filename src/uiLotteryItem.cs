/*
 * One cell of the lottery wheel. SetData fills the count, box colour, name and tag from a
 * CItemData. Update shows a spinning wait image until the item's icon texture is available. The
 * wheel's selection and highlight are driven through SetItemActive, ShowEffect and HideEffect.
 * OnPageInit must run first, because every other method uses the children it looks up.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

public class uiLotteryItem : MonoBehaviour
{
    UISprite m_BGActive;
    UITexture m_iconTexture;
    UILabel m_label;
    UISprite m_iconBox;
    UILabel m_name;
    UILabel m_ownName;
    Transform m_own;
    Transform m_getSign;
    Transform m_particle;
    Transform m_selected;
    bool m_bLoaded = false;
    int m_index = 0;
    ZaldaDor.Logic.CLotteryNew.CItemData m_data = null;

    public void OnPageInit()
    {
        m_iconBox = transform.FindChild("bg 3").GetComponent<UISprite>();
        m_BGActive = transform.FindChild("LG").GetComponent<UISprite>();
        m_selected = transform.FindChild("selected");
        m_iconTexture = transform.FindChild("panel/texture").GetComponent<UITexture>();
        m_label = transform.FindChild("count").GetComponent<UILabel>();
        m_particle = transform.FindChild("panel/1087");
        m_getSign = transform.FindChild("Have received");
        m_name = transform.FindChild("name/name").GetComponent<UILabel>();
        m_ownName = transform.FindChild("own/ownName").GetComponent<UILabel>();
        m_own = transform.FindChild("own");
        m_bLoaded = false;
    }

    public void SetInvalid(bool bValid)
    {
    }

    public void SetItemActive(bool bActive)
    {
        CMiscHelp.SetActive(m_selected, bActive);
    }

    public void SetData(ZaldaDor.Logic.CLotteryNew.CItemData data)
    {
        m_data = data;
        if (m_data == null)
        {
            return;
        }
        // Clearing m_bLoaded makes Update fetch the icon again for the new item.
        m_bLoaded = false;
        if (m_data._count > 1)
        {
            m_label.text = "x" + m_data._count;
            CMiscHelp.SetActive(m_label, true);
        }
        else
        {
            CMiscHelp.SetActive(m_label, false);
        }

        // An _israre value of 0 gets the red box and the particle child. Any other value gets the
        // blue box and leaves the particle as it was.
        if (m_data._israre == 0)
        {
            CMiscHelp.SetActive(m_particle, true);
            this.m_iconBox.spriteName = "boxred";
        }
        else 
        {
            this.m_iconBox.spriteName = "boxblue";
        }

        m_name.text = ZaldaDor.Logic.CShopConfig.GetInstance().GetName(m_data._configID);

        // _israre == 0 always shows the "TG" tag with the "rare" text. Other items show the "XS"
        // "IsHave" tag only when _ishave == 1, and hide the tag otherwise.
        if (m_data._israre == 0)
        {
            CMiscHelp.SetActive(m_own, true);
            m_own.transform.Find("bg 4").GetComponent<UISprite>().spriteName = "TG";
            m_ownName.text = CTextHelp.GetInstance().GetText("rare");
        }
        else
        {
            if (m_data._ishave == 1)
            {
                CMiscHelp.SetActive(m_own, true);
                m_own.transform.Find("bg 4").GetComponent<UISprite>().spriteName = "XS";
                m_ownName.text = CTextHelp.GetInstance().GetText("IsHave");
            }
            else
            {
                CMiscHelp.SetActive(m_own, false);
            }
        }
    }

    /// <summary>
    /// 设置稀有物品的拥有状态
    /// </summary>
    public void SetOwnState(bool bActive)
    {
        // Only visibility depends on bActive; the tag sprite and text are set to the owned style
        // either way.
        CMiscHelp.SetActive(m_own, bActive);
        m_own.transform.Find("bg 4").GetComponent<UISprite>().spriteName = "XS";
        m_ownName.text = CTextHelp.GetInstance().GetText("IsHave");

    }

    void Update()
    {
        if(m_data == null)
        {
            return ;
        }

        // Once the icon texture is set, m_bLoaded stops any further fetches. The rotation is reset
        // to 0 so the spinner angle does not carry over to the icon.
        if (!m_bLoaded)
        {
            Texture2D tex = ZaldaDor.Framework.Resource.IResourceManager.GetInstance().GetTexture(ZaldaDor.Logic.CShopManager.GetIconPath(m_data._configID));
            if (null != tex)
            {
                m_bLoaded = true;
                m_iconTexture.mainTexture = tex;
                m_iconTexture.transform.localEulerAngles = new Vector3(0,0,0);
                m_iconTexture.gameObject.SetActive(true);
            }
            else
            {
                string path = "ui/personal/wait";
                Texture2D loadingTex = ZaldaDor.Framework.Resource.IResourceManager.GetInstance().GetTexture(path);

                if (null != loadingTex)
                {
                    m_iconTexture.mainTexture = loadingTex;

                    float time = Time.timeSinceLevelLoad;
                    // The angle falls from 360 toward 0 over each second of level time, giving one
                    // turn per second. Example: t = 2.25 s gives a fraction of 0.25 and an angle
                    // of 270.
                    time = 360 - 360 * (time - Mathf.Floor(time));
                    m_iconTexture.transform.localEulerAngles = new Vector3(0, 0, time);
                    m_iconTexture.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// fStep becomes the alpha of the highlight sprite (0 transparent, 1 opaque), which lets a
    /// caller fade it in steps.
    /// </summary>
    public void ShowEffect(float fStep)
    {
        CMiscHelp.SetActive(m_BGActive, true);
        if (null != m_BGActive)
        {
            m_BGActive.color = new Color(1, 1, 1, fStep);
        }
    }

    public void HideEffect()
    {
        CMiscHelp.SetActive(m_BGActive, false);
    }

    void OnClickItem()
    {
        // The item preview opens only while the lottery is in the Waiting state; clicks during a
        // draw are ignored.
        if (ZaldaDor.Logic.CLotteryNew.enumLotteryState.enumLotteryState_Waiting == ZaldaDor.Logic.CLotteryNew.GetInstance().curState)
        {
            ZaldaDor.Logic.CShopManager.GetInstance().ItemPreview(m_data._configID);
        }
    }
}
