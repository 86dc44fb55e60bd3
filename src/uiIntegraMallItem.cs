/*
 * Drives one row of the integral mall list, showing up to three goods side by side. Start caches
 * each slot's labels, texture and buttons, reads the row index from its DMListViewItem, and binds
 * the clicks. It then fills the slots from the mall controller at positions index*3 through
 * index*3+2. Update loads each filled slot's icon every frame until the icon is loaded or known to
 * be missing. Clicking a slot tries its goods on, and clicking its buy button opens a confirm box
 * that either sends a purchase request or opens the order page.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using System;

public class uiIntegraMallItem : MonoBehaviour
{
    /// <summary>
    /// List row component; its index selects which three mall goods this row shows.
    /// </summary>
    DMListViewItem dmItem;

    #region 引用用绑定的组件
    // item0
    UILabel m_name0;
    UITexture m_texture0;
    UILabel m_integral0;
    UILabel m_coin0;
    Transform m_btn0;
    Transform m_buyBtn0;

    // item1
    UILabel m_name1;
    UITexture m_texture1;
    UILabel m_integral1;
    UILabel m_coin1;
    Transform m_btn1;
    Transform m_buyBtn1;

    // item2
    UILabel m_name2;
    UITexture m_texture2;
    UILabel m_integral2;
    UILabel m_coin2;
    Transform m_btn2;
    Transform m_buyBtn2;
    #endregion

    // Item中的index
    int dmItemIndex = 0;

    // 是否读取图片
    bool isitem0LoadPic = false;
    /// <summary>
    /// Each of the three load flags is true when its slot needs no more icon work. Start sets them
    /// true, SetItem clears a flag when it fills that slot, and LoadImage sets it back once the
    /// icon is loaded or known to be missing.
    /// </summary>
    bool isitem1LoadPic = false;
    bool isitem2LoadPic = false;

    /// <summary>
    /// Same objects as m_btn0 to m_btn2; these references are used only to show or hide whole
    /// slots.
    /// </summary>
    Transform itemBtn0;
    Transform itemBtn1;
    Transform itemBtn2;

    // 剩余数量
    UILabel count0;
    UILabel count1;
    UILabel count2;

    // 折扣数量
    UILabel changeCount0;
    UILabel changeCount1;
    UILabel changeCount2;

    // 商品
    CFruitMachineIntegralMallCtrllor.Fruit_IntegralMallItem item0 = null;
    /// <summary>
    /// The goods last bound to each slot stay null until SetItem receives them, and they are read
    /// by the click handlers and the icon loader.
    /// </summary>
    CFruitMachineIntegralMallCtrllor.Fruit_IntegralMallItem item1 = null;
    CFruitMachineIntegralMallCtrllor.Fruit_IntegralMallItem item2 = null;

    void Start()
    {
        // 列表
        dmItem = GetComponent<DMListViewItem>();

        // 缓存各组件
        #region  缓存各组件
        // item0
        m_name0 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/btn0/labal 6");
        m_texture0 = CMiscHelp.GetChildComponent<UITexture>(transform, "root/btn0/WP/photo 2");
        m_integral0 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/btn0/NR/labal 4");
        m_coin0 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/btn0/NR/labal 5");
        m_btn0 = CMiscHelp.GetChildComponent<Transform>(transform, "root/btn0");
        m_buyBtn0 = CMiscHelp.GetChildComponent<Transform>(transform, "root/btn0/button");

        // item1
        m_name1 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/btn1/labal 6");
        m_texture1 = CMiscHelp.GetChildComponent<UITexture>(transform, "root/btn1/WP/photo 2");
        m_integral1 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/btn1/NR/labal 4");
        m_coin1 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/btn1/NR/labal 5");
        m_btn1 = CMiscHelp.GetChildComponent<Transform>(transform, "root/btn1");
        m_buyBtn1 = CMiscHelp.GetChildComponent<Transform>(transform, "root/btn1/button");

        // item2
        m_name2 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/btn2/labal 6");
        m_texture2 = CMiscHelp.GetChildComponent<UITexture>(transform, "root/btn2/WP/photo 2");
        m_integral2 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/btn2/NR/labal 4");
        m_coin2 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/btn2/NR/labal 5");
        m_btn2 = CMiscHelp.GetChildComponent<Transform>(transform, "root/btn2");
        m_buyBtn2 = CMiscHelp.GetChildComponent<Transform>(transform, "root/btn2/button");

        // Slot roots are found by the paths btn0, btn1 and btn2, and OnSelectItem and OnClickBuy
        // tell the slots apart by these same object names.
        itemBtn0 = CMiscHelp.GetChildComponent<Transform>(transform, "root/btn0");
        itemBtn1 = CMiscHelp.GetChildComponent<Transform>(transform, "root/btn1");
        itemBtn2 = CMiscHelp.GetChildComponent<Transform>(transform, "root/btn2");

        count0 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/btn0/NR/count");
        count1 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/btn1/NR/count");
        count2 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/btn2/NR/count");

        // The count and changecount labels are checked for null before use, so slots without them
        // still render.
        changeCount0 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/btn0/NR/changecount");
        changeCount1 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/btn1/NR/changecount");
        changeCount2 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/btn2/NR/changecount");
        #endregion

        // 得到当前shopitem的id，也就是当前dmItem在dmlist中的位置，可以用作数据库查询的条件
        dmItemIndex = dmItem.GetIndex();

        // Set true first so that slots left empty by BindItem never try to load an icon.
        isitem0LoadPic = true;
        isitem1LoadPic = true;
        isitem2LoadPic = true;

        // Buttons are bound before data, and their handlers tolerate slots whose goods are still
        // null.
        BindBtn();

        BindItem();
    }

    // 和数据绑定
    void BindItem()
    {
        // The row index picks three consecutive goods; row 2, for example, asks for positions 6, 7
        // and 8.
        CFruitMachineIntegralMallCtrllor.Fruit_IntegralMallItem tempItem0 = CFruitMachineIntegralMallCtrllor.GetInstance().GetMallItem(dmItemIndex * 3);
        CFruitMachineIntegralMallCtrllor.Fruit_IntegralMallItem tempItem1 = CFruitMachineIntegralMallCtrllor.GetInstance().GetMallItem(dmItemIndex * 3 + 1);
        CFruitMachineIntegralMallCtrllor.Fruit_IntegralMallItem tempItem2 = CFruitMachineIntegralMallCtrllor.GetInstance().GetMallItem(dmItemIndex * 3 + 2);

        SetItem(tempItem0, tempItem1, tempItem2);
    }

    // 刷新标签
    void SetItem(CFruitMachineIntegralMallCtrllor.Fruit_IntegralMallItem ite0, CFruitMachineIntegralMallCtrllor.Fruit_IntegralMallItem ite1, CFruitMachineIntegralMallCtrllor.Fruit_IntegralMallItem ite2)
    {
        // All three slots start hidden, so a slot whose goods are null stays hidden.
        CMiscHelp.SetActive(itemBtn0, false);
        CMiscHelp.SetActive(itemBtn1, false);
        CMiscHelp.SetActive(itemBtn2, false);

        if (ite0 != null)
        {
            // Clearing the flag queues this slot's icon for loading in Update.
            isitem0LoadPic = false;
            item0 = ite0;
            // The name comes from the shop config by config id, and the integral and coin labels
            // show the needed score and cash.
            m_name0.text = CShopConfig.GetInstance().GetName(item0.NConfigId);
            m_integral0.text = item0.NNeedScore.ToString();
            m_coin0.text = item0.NNeedGCash.ToString();

            CMiscHelp.SetActive(itemBtn0, true);

            if (count0 != null)
            {
                // The max count shows only when NMaxCount is positive; a value of 0 or less hides
                // the label.
                if (item0.NMaxCount > 0)
                {
                    CMiscHelp.SetActive(count0, true);
                    // 剩余：%d
                    count0.text = string.Format(CTextHelp.GetInstance().GetText("SurplusNum", "{0}"), item0.NMaxCount); ;
                }
                else
                {
                    CMiscHelp.SetActive(count0, false);
                }
            }

            if (changeCount0 != null)
            {
                // Unlike the max count, a remaining count of 0 is still shown, and only negative
                // values hide the label.
                if (item0.NRemainCount >= 0)
                {
                    CMiscHelp.SetActive(changeCount0, true);
                    // 兑换：%d
                    changeCount0.text = string.Format(CTextHelp.GetInstance().GetText("ChangeNum", "{0}"), item0.NRemainCount); ;
                }
                else
                {
                    CMiscHelp.SetActive(changeCount0, false);
                }
            }
        }

        // Slots 1 and 2 repeat slot 0's steps with their own widgets and flags.
        if (ite1 != null)
        {
            isitem1LoadPic = false;
            item1 = ite1;
            m_name1.text = CShopConfig.GetInstance().GetName(item1.NConfigId);
            m_integral1.text = item1.NNeedScore.ToString();
            m_coin1.text = item1.NNeedGCash.ToString();

            CMiscHelp.SetActive(itemBtn1, true);

            if (count1 != null)
            {
                if (item1.NMaxCount > 0)
                {
                    CMiscHelp.SetActive(count1, true);
                    // 剩余：%d
                    count1.text = string.Format(CTextHelp.GetInstance().GetText("SurplusNum", "{0}"), item1.NMaxCount); ;
                }
                else
                {
                    CMiscHelp.SetActive(count1, false);
                }
            }

            if (changeCount1 != null)
            {
                if (item1.NRemainCount >= 0)
                {
                    CMiscHelp.SetActive(changeCount1, true);
                    // 兑换：%d
                    changeCount1.text = string.Format(CTextHelp.GetInstance().GetText("ChangeNum", "{0}"), item1.NRemainCount); ;
                }
                else
                {
                    CMiscHelp.SetActive(changeCount1, false);
                }
            }
        }

        if (ite2 != null)
        {
            isitem2LoadPic = false;
            item2 = ite2;
            m_name2.text = CShopConfig.GetInstance().GetName(item2.NConfigId);
            m_integral2.text = item2.NNeedScore.ToString();
            m_coin2.text = item2.NNeedGCash.ToString();

            CMiscHelp.SetActive(itemBtn2, true);

            if (count2 != null)
            {
                if (item2.NMaxCount > 0)
                {
                    CMiscHelp.SetActive(count2, true);
                    // 剩余：%d
                    count2.text = string.Format(CTextHelp.GetInstance().GetText("SurplusNum", "{0}"), item2.NMaxCount); ;
                }
                else
                {
                    CMiscHelp.SetActive(count2, false);
                }
            }

            if (changeCount2 != null)
            {
                if (item2.NRemainCount >= 0)
                {
                    CMiscHelp.SetActive(changeCount2, true);
                    // 兑换：%d
                    changeCount2.text = string.Format(CTextHelp.GetInstance().GetText("ChangeNum", "{0}"), item2.NRemainCount); ;
                }
                else
                {
                    CMiscHelp.SetActive(changeCount2, false);
                }
            }
        }
    }

    /// <summary>
    /// Try-on handler for the slot buttons; goods whose type is not 0 leave id at 0, and that id
    /// then goes through the same checks below.
    /// </summary>
    void OnSelectItem(GameObject go)
    {
        int id = 0;
        if (go.name == "btn0")
        {
            if (item0 != null && item0.NType == 0)
            {
                id = item0.NConfigId;
            }
        }
        if (go.name == "btn1")
        {
            if (item1 != null && item1.NType == 0)
            {
                id = item1.NConfigId;
            }
        }
        if (go.name == "btn2")
        {
            if (item2 != null && item2.NType == 0)
            {
                id = item2.NConfigId;
            }
        }

        // A non-clothing id continues only when id divided by 10000 is 8: 80123 / 10000 gives 8
        // and goes on to the formula lookup, while 70123 gives 7 and returns.
        if (!CShopManager.IsClothing(id))
        {
            if (8 != id / 10000)
            {
                return;
            }

            CFormula tmpFormula = CFragmentManager.GetInstance().GetFormula(id, false);
            if (null == tmpFormula)
            {
                return;
            }

            // Try-on uses the formula's target item, not the clicked id.
            id = tmpFormula.TargetItemID;
        }

        CShopConfig.GoodsConfig goodsConfig = CShopConfig.GetInstance().GetGoodsConfig(id);
        // Tries the item on, then passes the same id to the shop model's AutoPushAndClearUnused.
        CShopManager.GetInstance().TryOn(id);
        shopModel.GetInstance().AutoPushAndClearUnused(id);
    }

    /// <summary>
    /// Buy handler for the three buy buttons; it only asks for confirmation, and the purchase steps
    /// happen in the confirm callbacks.
    /// </summary>
    void OnClickBuy(GameObject go)
    {
        int id = 0;
        string strTipsText = string.Empty;
        bool bNeedPush = false;
        // The buy button is a child of its slot, so the parent's name identifies the slot; a slot
        // whose goods are null is ignored.
        if (go.transform.parent.name == "btn0" && item0 != null)
        {
            // Type 1 goods take the order-page route through ConfirmBuyEntity, and any other type
            // is bought directly through ConfirmBuy.
            bNeedPush = (item0.NType == 1);
            id = item0.NConfigId;
            // The prompt is the contri_shop_buy text with the goods name filled in.
            strTipsText = string.Format(CTextHelp.GetInstance().GetText("contri_shop_buy", string.Empty), CShopConfig.GetInstance().GetName(item0.NConfigId));
        }
        if (go.transform.parent.name == "btn1" && item1 != null)
        {
            id = item1.NConfigId;
            bNeedPush = (item1.NType == 1);
            strTipsText = string.Format(CTextHelp.GetInstance().GetText("contri_shop_buy", string.Empty), CShopConfig.GetInstance().GetName(item1.NConfigId));
        }
        if (go.transform.parent.name == "btn2" && item2 != null)
        {
            id = item2.NConfigId;
            bNeedPush = (item2.NType == 1);
            strTipsText = string.Format(CTextHelp.GetInstance().GetText("contri_shop_buy", string.Empty), CShopConfig.GetInstance().GetName(item2.NConfigId));
        }

        // 不满足条件不可购买
        if (strTipsText == string.Empty)
        {
            // No slot with goods matched, so the prompt text was never set and no box opens.
            return;
        }
        // The config id travels to the confirm callback as element 0 of the data array.
        CDataArray dataArray = new CDataArray();
        dataArray.Push(id);
        if (!bNeedPush)
        {
            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, strTipsText, ConfirmBuy, dataArray);
        }
        else
        {
            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, strTipsText, ConfirmBuyEntity, dataArray);
        }
    }

    // 兑换框
    private void ConfirmBuy(bool bConfirmed, CDataArray userData)
    {
        if (bConfirmed == true)
        {
            // Reads back the id that OnClickBuy pushed.
            int nConfigId = userData.GetInt(0);
            CFruitMachineIntegralMallCtrllor.GetInstance().RequestFruitMachineBuy(nConfigId);
        }
    }

    // 确定兑换框（提示留下收货地址）
    private void ConfirmBuyEntity(bool bConfirmed, CDataArray userData)
    {
        if (bConfirmed == true)
        {
            int nConfigId = userData.GetInt(0);
            // For type 1 goods the id is left in the controller's MyTargetBuyItemId, and the
            // order-writing page is opened instead of a buy request being sent.
            CFruitMachineIntegralMallCtrllor.GetInstance().MyTargetBuyItemId = nConfigId;
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_FruiMachineWriteOrder);
        }
    }

    // 按钮监听
    void BindBtn()
    {
        // Slot buttons go to the try-on handler and buy buttons go to the buy handler; any object
        // that was not found is skipped.
        if (m_btn0 != null)
        {
            UIEventListener listener0 = UIEventListener.Get(m_btn0.gameObject);
            listener0.onClick += OnSelectItem;
        }

        if (m_btn1 != null)
        {
            UIEventListener listener1 = UIEventListener.Get(m_btn1.gameObject);
            listener1.onClick += OnSelectItem;
        }

        if (m_btn2 != null)
        {
            UIEventListener listener2 = UIEventListener.Get(m_btn2.gameObject);
            listener2.onClick += OnSelectItem;
        }

        if (m_buyBtn0 != null)
        {
            UIEventListener listener0 = UIEventListener.Get(m_buyBtn0.gameObject);
            listener0.onClick += OnClickBuy;
        }

        if (m_buyBtn1 != null)
        {
            UIEventListener listener1 = UIEventListener.Get(m_buyBtn1.gameObject);
            listener1.onClick += OnClickBuy;
        }

        if (m_buyBtn2 != null)
        {
            UIEventListener listener2 = UIEventListener.Get(m_buyBtn2.gameObject);
            listener2.onClick += OnClickBuy;
        }
    }

    // Update is called once per frame
    void Update()
    {
        //当有item，icon资源没有读取、Update()一直进行读取
        //读完即停
        LoadItemsIcon();
    }

    // 加载并保存GO资源
    void LoadItemsIcon()
    {
        // A slot loads only while its flag is false and goods are bound, and the returned flag
        // decides whether the next frame tries again.
        if (!isitem0LoadPic)
        {
            if (item0 != null)
            {
                // The flag passed in is false here, so the result stays false unless LoadImage
                // marks loading as done.
                isitem0LoadPic = LoadImage(isitem0LoadPic, item0.NConfigId, m_texture0);
            }
        }
        if (!isitem1LoadPic)
        {
            if (item1 != null)
            {
                isitem1LoadPic = LoadImage(isitem1LoadPic, item1.NConfigId, m_texture1);
            }
        }
        if (!isitem2LoadPic)
        {
            if (item2 != null)
            {
                isitem2LoadPic = LoadImage(isitem2LoadPic, item2.NConfigId, m_texture2);
            }
        }
    }

    // 读取商品图片
    private bool LoadImage(bool bLoadDone, Int32 configId, UITexture m_TextureIcon)
    {
        // 资源加载
        String strIconPath = CShopManager.GetIconPath(configId);
        // 资源加载更新纹理
        UnityEngine.Object pResource = IResourceManager.GetInstance().CreateResource(strIconPath);
        // 不成功
        if (null == pResource)
        {
            // A resource that does not exist ends loading for good and hides the icon, while any
            // other state keeps retrying each frame.
            if (enumResState.enumResState_NotExist == IResourceManager.GetInstance().GetResState(strIconPath))
            {
                bLoadDone = true;

                m_TextureIcon.gameObject.SetActive(false);
                Debug.Log("[Warning] : Cant't Find Model ICON : MODEL_ID : " + configId + " SERVER_ID : " + configId);
            }

            else
            {
                // 默认的图片
                Texture2D pLoadTexture = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
                if (null != pLoadTexture)
                {
                    m_TextureIcon.mainTexture = pLoadTexture;
					// While waiting, the placeholder turns once per second in reverse; at 12.25 s
					// the fraction is 0.25, so the z angle is 360 - 90 = 270.
					float angle = Time.timeSinceLevelLoad;
					angle = 360 - 360 * (angle- Mathf.Floor(angle));
					m_TextureIcon.transform.localEulerAngles = new Vector3(0f, 0f, angle);


                    m_TextureIcon.gameObject.SetActive(true);
                }
            }
            // 其他状态都去加载
        }
        else
        {
            // 被加载
            bLoadDone = true;
            Texture2D pLoadTexture = (Texture2D)pResource;
            m_TextureIcon.mainTexture = pLoadTexture;
			// The rotation is reset because the spinning placeholder may have left the texture
			// turned.
			m_TextureIcon.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

            // 修改可见性
            m_TextureIcon.gameObject.SetActive(true);
        }

        // Returns true only once the icon is shown or known to be missing.
        return bLoadDone;
    }

    // resume hide items
    private void OnRefreshModel()
    {
        shopModel.GetInstance().GetCurShopModel().ResumeSubModels();

        if (!shopModel.GetInstance().IsMainRoleActive())
        {
            shopModel.GetInstance().GetCurShopModel().LoadRoleModel();
        }

        shopModel.GetInstance().GetCurShopModel().ResetIdleAnim();
    }
}
