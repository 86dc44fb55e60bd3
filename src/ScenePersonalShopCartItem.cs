/*
 * One slot of the shopping cart grid shows the cart entry at m_Index from CShopCartManager. It
 * shows the price with a gold or diamond icon, the name, the amount for non-clothing goods, the
 * fashion rating as digit sprites, and the item icon. SetShopCartIndex fills the fixed parts
 * through OnFillUI and then calls Update. Update re-reads the entry every frame: it hides the slot
 * when there is no entry, fills in non-clothing names late, drops the highlight when another index
 * becomes active, and spins a wait texture until the icon loads. Clicking clothing highlights the
 * slot and dresses the shop model; clicking other goods opens the shop's amount window.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

public class ScenePersonalShopCartItem : MonoBehaviour 
{
    UILabel m_LabelPrice;
    UILabel m_LabelName;
    UILabel m_LabelAmount;

    UISprite m_FashionSprite;
    UITexture m_TextureICON;
    UISprite m_SpriteBG;
    UISprite m_CashIcon;

    GameObject m_ShopCartBtn;
    GameObject m_UIRoot;
    GameObject m_FashionTag;

    /// <summary>
    /// Makes the child lookups run only once; the other methods rely on the references they fill.
    /// </summary>
    private bool isPageInit;
    public void OnPageInit()
    {
        if(!isPageInit)
        {
            isPageInit = true;
            m_LabelPrice = transform.Find("itemUIRoot/Label_Price").GetComponent<UILabel>();
            m_LabelName = transform.Find("itemUIRoot/Label_Name").GetComponent<UILabel>();
            m_LabelAmount = transform.Find("itemUIRoot/Label_Amount").GetComponent<UILabel>();
            m_FashionSprite = transform.Find("itemUIRoot/Label_Fashion/Label_Fashion").GetComponent<UISprite>();
            m_TextureICON = transform.Find("itemUIRoot/icon").GetComponent<UITexture>();
            m_SpriteBG = transform.Find("itemUIRoot/Background").GetComponent<UISprite>();
            m_CashIcon = transform.Find("itemUIRoot/goldIcon").GetComponent<UISprite>();

            m_ShopCartBtn = transform.Find("itemUIRoot/Btn_shopcart").gameObject;
            m_UIRoot = transform.Find("itemUIRoot").gameObject;
            m_FashionTag = transform.Find("itemUIRoot/Label_Fashion").gameObject;
        }
    }

    /// <summary>
    /// Cart index shown here, -1 until SetShopCartIndex assigns one.
    /// </summary>
    private int m_Index;
    /// <summary>
    /// True once the real icon has loaded; reset on each new index so the icon is loaded again.
    /// </summary>
    private bool m_IconDone;

    void Awake()
    {
        m_Index = -1;
        m_IconDone = false;
        m_bMyActive = false;
    }

    public void SetShopCartIndex(int index)
    {
        m_Index = index;
        m_IconDone = false;
        OnFillUI();
        // The icon and cart button start hidden; the direct Update call then sets the slot up in
        // the same frame instead of waiting for the next one.
        m_TextureICON.gameObject.SetActive(false);
        m_ShopCartBtn.SetActive(false);

        Update();
    }

    void Update()
    {
        CShopItemData data = CShopCartManager.GetInstance().GetItem(m_Index);
        if(null == data)
        {
            m_UIRoot.SetActive(false);
            return;
        }

        m_UIRoot.SetActive(true);

        // OnFillUI clears the name of non-clothing goods, so the first Update after an index
        // change fills it from the local property "name". After that the label is no longer empty
        // and is left alone.
        if(false == CShopManager.IsClothing(data.modelID) && string.IsNullOrEmpty(m_LabelName.text))
        {
            if(null != CPropManager.GetLocalProperty(data.modelID))
            {
                m_LabelName.text = CPropManager.GetLocalProperty(data.modelID).GetWideStr("name", " ");
            }
        }

        if(false == CShopManager.IsClothing(data.modelID))
        {
            m_FashionTag.SetActive(false);
            // For example an amount of 3 shows as "X3".
            m_LabelAmount.text = "X" + data.itemAmount;
            m_LabelAmount.gameObject.SetActive(true);
        }

        // This slot held the highlight, but the manager now names another index, so the plain
        // background is restored. It is resized to the sprite's pixel size: inner UV size times
        // atlas texture size.
        if(m_bMyActive && CShopCartManager.GetInstance().GetActiveIndex() != m_Index)
        {
            m_bMyActive = false;
            m_SpriteBG.spriteName = "itemBackground";
            m_SpriteBG.transform.localScale = new Vector3(m_SpriteBG.innerUV.width * m_SpriteBG.atlas.texture.width, m_SpriteBG.innerUV.height * m_SpriteBG.atlas.texture.height, 1);
        }

        if(!m_IconDone)
        {
            string iconPath = CShopManager.GetIconPath(data.modelID);
            Object res = IResourceManager.GetInstance().CreateResource(iconPath, true);
            // A null resource means the icon is not available yet, so the wait texture is shown
            // and the load is tried again next frame.
            if(null == res)
            {
                Texture2D waitRes = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
                if (null != waitRes)
                {
                    m_TextureICON.mainTexture = waitRes;
                    float elaspeTime = Time.timeSinceLevelLoad;
                    // Uses the fraction of seconds since level load: at 2.25 s the fraction is
                    // 0.25, giving 360 - 90 = 270 degrees. The icon makes one turn per second with
                    // a falling angle.
                    elaspeTime = 360.0f - 360.0f * (elaspeTime - Mathf.Floor(elaspeTime));
                    m_TextureICON.transform.localEulerAngles = new Vector3(0.0f, 0.0f, elaspeTime);
                    m_TextureICON.transform.localScale = new Vector3(waitRes.width, waitRes.height, 1);
                }
            }
            else
            {
                m_IconDone = true;
                Texture2D tmptex = (Texture2D)res;
                m_TextureICON.mainTexture = tmptex;
                // The icon is sized to the texture's pixel size, and the rotation left by the wait
                // spinner is cleared.
                m_TextureICON.transform.localScale = new Vector3(tmptex.width, tmptex.height, 1);
                m_TextureICON.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
            }
        }

        m_TextureICON.gameObject.SetActive(true);
    }

    void OnFillUI()
    {
        CShopItemData data = CShopCartManager.GetInstance().GetItem(m_Index);
        if (null == data)
        {
            m_UIRoot.SetActive(false);
            return;
        }

        m_UIRoot.SetActive(true);
        // An itemPrice of 0 means the item costs diamonds, so the diamond amount and icon are
        // shown; otherwise the gold price and icon.
        if (0==data.itemPrice)
        {
            m_LabelPrice.text = data.itemDiamond.ToCacheFormatFull();
            m_CashIcon.spriteName = "diamondIcon";
        }
        else
        {
            m_LabelPrice.text = data.itemPrice.ToCacheFormatFull();
            m_CashIcon.spriteName = "goldIcon";
        }
        if (null != data && CShopManager.IsClothing(data.modelID))
        {
            m_LabelName.text = CShopConfig.GetInstance().GetName(data.modelID);
        }
        else
        {
            m_LabelName.text = "";
        }
        m_LabelAmount.gameObject.SetActive(false);

        m_FashionTag.SetActive(true);
        // Each decimal digit of the rating becomes a sprite. The first uses the template; later
        // digits use clones named "sprit"+index under the same parent, reused when they exist.
        // Each digit sits one template x-scale to the right of the last; for example 125 gives
        // "Fashion2_1", then sprit1 "Fashion2_2", then sprit2 "Fashion2_5".
        if(0 < data.itemFashion)
        {
            char[] fashionNumList = data.itemFashion.ToString().ToCharArray();
            float localPosX = m_FashionSprite.transform.localPosition.x;
            int index = 0;
            for(; index < fashionNumList.Length; index++)
            {
                if(0 == index)
                {
                    m_FashionSprite.spriteName = "Fashion2_" + fashionNumList[index];
                    localPosX += m_FashionSprite.transform.localScale.x;
                    continue;
                }
               

                string name = "sprit" + index;
                GameObject obj = null;
                Transform tf = m_FashionSprite.transform.parent.Find(name);
                if(null == tf)
                {
                    obj = (GameObject)CMiscHelp.Instantiate(m_FashionSprite.gameObject);
                    obj.transform.parent = m_FashionSprite.transform.parent;
                    obj.name = name;
                }
                else
                {
                    obj = tf.gameObject;
                }
                obj.gameObject.SetActive(true);
                UISprite sprit = obj.GetComponent<UISprite>();
                sprit.spriteName = "Fashion2_" + fashionNumList[index];
                sprit.transform.localPosition = new Vector3(localPosX, m_FashionSprite.transform.localPosition.y, m_FashionSprite.transform.localPosition.z);
                sprit.transform.localScale = m_FashionSprite.transform.localScale;
                localPosX += sprit.transform.localScale.x;
            }
            // Hides clones past the current digit count, up to index 4, so a shorter rating leaves
            // no digits from a longer one.
            for(; index < 5; index++)
            {
                string name = "sprit" + index;
                Transform tf = m_FashionSprite.transform.parent.Find(name);
                if(null != tf)
                {
                    tf.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Ratings of zero or below show a single 0 and hide any old clones.
            m_FashionSprite.spriteName = "Fashion2_0";
            for(int index = 1; index < 5; index++)
            {
                Transform tf = m_FashionSprite.transform.parent.Find("sprit" + index);
                if(null != tf)
                {
                    tf.gameObject.SetActive(false);
                }
            }
        }
    }

    void OnClkShopCart()
    {
        CShopItemData data = CShopCartManager.GetInstance().GetItem(m_Index);
        if (null == data)
        {
            return;
        }

        // Only non-clothing goods open the amount window; the diamond flag is true when
        // itemDiamond is nonzero.
        if (!CShopManager.IsClothing(data.itemServerID))
        {
            ScenePersonalWndShop shop = ScenePersonalWndShop.GetInstance();
            if (null != shop)
            {
                shop.OpenAmountWndInShopCart(data.itemServerID, data.itemPrice, data.itemAmount, m_LabelName.text, CShopManager.GetIconPath(data.modelID),m_Index, 
                    (data.itemDiamond == 0) ? false : true,data.CanBuyUseBindDiamond,data.itemTag,data.nleftNum);
            }
        }
    }

    void OnItemPress()
    {
        CShopItemData data = CShopCartManager.GetInstance().GetItem(m_Index);
    }

    void OnMouseOut()
    {
        CShopItemData data = CShopCartManager.GetInstance().GetItem(m_Index);
        if(null == data)
        {
            return;
        }

        // The cart button is hidden on mouse out only for non-clothing goods.
        if(null != m_ShopCartBtn && false == CShopManager.IsClothing(data.itemServerID))
        {
            m_ShopCartBtn.SetActive(false);
        }
    }

    void OnClkDelete()
    {
        // Update re-reads the manager every frame, so afterwards this slot shows whatever GetItem
        // returns for its index, or hides itself.
        CShopCartManager.GetInstance().Remove(m_Index);
    }

    /// <summary>
    /// True while this slot holds the highlight; Update clears it once the manager's active index
    /// moves elsewhere.
    /// </summary>
    bool m_bMyActive = false;
    void OnClkItem()
    {
        CShopItemData data = CShopCartManager.GetInstance().GetItem(m_Index);
        if(null == data)
        {
            return;
        }

        if(!CShopManager.IsClothing(data.itemServerID))
        {
            OnClkShopCart();
        }
        else
        {
            m_bMyActive = true;
            // Other slots see the new active index in their own Update and drop their highlight.
            CShopCartManager.GetInstance().SetActiveIndex(m_Index);
            m_SpriteBG.spriteName = "itemActive";
            m_SpriteBG.transform.localScale = new Vector3(m_SpriteBG.innerUV.width * m_SpriteBG.atlas.texture.width, m_SpriteBG.innerUV.height * m_SpriteBG.atlas.texture.height, 1);

            // 主角模型
            shopModel.GetInstance().GetCurShopModel().PlayChangeItemAnim();
            shopModel.GetInstance().GetCurShopModel().WearSubModel(data.itemServerID, true, true);

            int part = 0, type = 0, id = 0;
            // GetSubModelInfo fills part, type and id by reference; only type is used here, and 12
            // or 30 resets the idle animation.
            CItemManager.GetSubModelInfo(data.modelID, ref part, ref type, ref id);
            if (12 == type || 30 == type)
            {
                shopModel.GetInstance().GetCurShopModel().ResetIdleAnim();
            }
        }
    }
}
