/*
 * Shows one friend as a possible gift recipient: level, avatar, colored name and head frame. When
 * the cell is activated, it records that friend as the target on the shopSendGiftTarget singleton.
 * OnPageInit must run before SetTargetInfo so the child widgets are resolved, and the avatar is
 * requested again each frame until the photo helper reports it ready. For clothing, activation
 * checks whether the friend's sex fits the item and switches between the active and disactive
 * states. For other goods it opens a quantity box; confirming that box stores the count, messages
 * the gift UI root to send, and hides the send and amount windows.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

public class ScenePersonalSendEquipCell : MonoBehaviour 
{
    private UILabel m_TargetLevel;
    private UITexture m_HeadPhoto;
    private UILabel m_TargetName;
    private UISprite m_HeadBox;
    private Transform m_FashionLevel;

    /// <summary>
    /// Two state objects that are always switched as a pair: one is shown and the other hidden.
    /// </summary>
    private GameObject m_StateActive;
    private GameObject m_StateDisactive;

    /// <summary>
    /// Makes the child lookups below run only once, however often OnPageInit is called.
    /// </summary>
    private bool isPageInit;

    public void OnPageInit()
    {
        if(!isPageInit)
        {
            isPageInit = true;
            m_TargetLevel = CMiscHelp.GetChildComponent<UILabel>(transform, "root/lblLevel");
            m_HeadPhoto = CMiscHelp.GetChildComponent<UITexture>(transform, "root/photo/avatar");
            m_HeadBox = CMiscHelp.GetChildComponent<UISprite>(transform, "root/photo/head_box");
            m_TargetName = CMiscHelp.GetChildComponent<UILabel>(transform, "root/lblName");
            m_FashionLevel = transform.Find("root/lvFashion");
            m_StateActive = CMiscHelp.GetChildGameObject(transform, "root/active");
            m_StateDisactive = CMiscHelp.GetChildGameObject(transform, "root/disactive");
        }
    }

    /// <summary>
    /// Friend shown by this cell, set by SetTargetInfo; OnActive does nothing while it is null.
    /// </summary>
    CFriendInfo m_Data;
    /// <summary>
    /// False until GetCustomUserPhoto returns true; Update keeps retrying until then.
    /// </summary>
    bool m_IsUserPhotoReady;
    /// <summary>
    /// Avatar scale captured in Awake, only if m_HeadPhoto is already set, and passed to every
    /// photo request.
    /// </summary>
    private Vector3 m_PhotoSize;
    void Awake()
    {
        m_IsUserPhotoReady = false;
        if ( null != m_HeadPhoto )
        {
            m_PhotoSize = m_HeadPhoto.transform.localScale;
        }
    }

    void OnEnable()
    {
        // Resets the flag so the avatar is requested again after the cell is re-enabled.
        m_IsUserPhotoReady = false;
    }

    void Update()
    {
        if ( !m_IsUserPhotoReady )
            m_IsUserPhotoReady = CMiscHelp.GetCustomUserPhoto(m_HeadPhoto, m_Data._userID, m_Data._photoHeadID, m_Data._sex, m_PhotoSize);
    }

    public void SetTargetInfo(CFriendInfo destInfo)
    {
        m_Data = destInfo;
        if (null == destInfo)
        {
            return;
        }

        // First attempt right away; if the photo is not ready yet, Update keeps asking each frame.
        m_IsUserPhotoReady = CMiscHelp.GetCustomUserPhoto(m_HeadPhoto, m_Data._userID, m_Data._photoHeadID,m_Data._sex,m_PhotoSize);
        if (null != m_TargetLevel)
        {
            m_TargetLevel.text = destInfo._Level.ToString();
        }

        if (null != m_TargetName)
        {
            m_TargetName.text = destInfo._name;
            m_TargetName.color = CMiscHelp.GetRoleNameColor(destInfo._member_level, destInfo._userID, destInfo._sex);
        }

        // The fashion level marker is hidden in every cell of this list.
        CMiscHelp.SetActive(m_FashionLevel, false);

        if (null != m_HeadBox)
        {
            // The frame sprite name is looked up in PersonaliseConfig by the friend's headbox id.
            m_HeadBox.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(destInfo._headbox_id).headBoxName;
        }
    }

    void OnActive()
    {
        if (null == m_Data)
        {
            return;
        }

        // Clothing needs a sex check before the friend can be the target; any other goods go
        // straight to the quantity box.
        if(CShopManager.IsClothing(shopSendGiftTarget.GetInstance().TargetGiftID))
        {
            // CheckSex fills enum_index; after a failed check, 0 picks the male hint text key and
            // any other value picks the female one.
            int enum_index = 0;
            if (shopSendGiftTarget.GetInstance().CheckSex(m_Data._sex,ref enum_index))
            {
                shopSendGiftTarget.GetInstance().TargetUserName = (null != m_Data) ? m_Data._name : "";
                shopSendGiftTarget.GetInstance().TargetUserId = (null != m_Data) ? m_Data._userID : -1;

                CMiscHelp.SetActive(m_StateActive, true);
                CMiscHelp.SetActive(m_StateDisactive, false);
            }
            else
            {
                // Clears the target so a friend who fails the check cannot be used as recipient.
                shopSendGiftTarget.GetInstance().TargetUserName = null;
                shopSendGiftTarget.GetInstance().TargetUserId = -1;
                CMiscHelp.ShowMessageHint(enum_index == 0 ? "send_equipment_sex_invalid_male" : "send_equipment_sex_invalid_female", true);
                CMiscHelp.SetActive(m_StateActive, false);
                CMiscHelp.SetActive(m_StateDisactive, true);
            }
        }
        else//gift
        {
            shopSendGiftTarget.GetInstance().TargetUserName = (null != m_Data) ? m_Data._name : "";
            shopSendGiftTarget.GetInstance().TargetUserId = (null != m_Data) ? m_Data._userID : -1;

            CMiscHelp.SetActive(m_StateActive, true);
            CMiscHelp.SetActive(m_StateDisactive, false);

            // Without a goods config, the count defaults to 1 and no quantity box opens.
            CShopConfig.GoodsConfig config = CShopConfig.GetInstance().GetGoodsConfig(shopSendGiftTarget.GetInstance().TargetGiftID);
            if (null == config)
            {
                shopSendGiftTarget.GetInstance().TargetGiftCount = 1;
                return;
            }

            // The diamond price wins when it is nonzero; for example diamond 0 and coin 500 gives
            // 500.
            int price = (config._permanentDiamondPrise != 0) ? config._permanentDiamondPrise : config._permanentCoinPrise;
            ChooseBuyUseBoxInfo info = new ChooseBuyUseBoxInfo();
            info.Titlename = "selectnum";
            info.Configid = shopSendGiftTarget.GetInstance().TargetGiftID;
            info.Price = price;
            info.Count = 1;
            info.Name = CShopConfig.GetInstance().GetName(shopSendGiftTarget.GetInstance().TargetGiftID);
            info.IconPath = CShopManager.GetIconPath(shopSendGiftTarget.GetInstance().TargetGiftID);
            info.isDiamond = (config._diamond == 0) ? false : true;
            info.IsBuyOrUse = true;
            // IsBangzuan is false only when _canBeUseBindDiamond equals 1, and true for every
            // other value.
            info.IsBangzuan = (config._canBeUseBindDiamond == 1) ? false : true;
           
            ChooseBuyUseNumBoxController.GetInstance().SetOpenChooseNumBox(info);
            // Confirm goes to OnConfirmAmount and close to OnCloseAmountWnd, so the answer comes
            // back to this cell.
            ChooseBuyUseNumBoxController.GetInstance().SetUseListener(OnConfirmAmount, OnCloseAmountWnd);
            ChooseBuyUseNumBoxController.GetInstance().ShowUI();
        }
    }

    void OnDisactive()
    {
        CMiscHelp.SetActive(m_StateActive, false);
        CMiscHelp.SetActive(m_StateDisactive, true);
    }

    void OnConfirmAmount(int configId, long amount, int index)
    {
        // Ignores a confirmation for a different config id, such as one left over after the gift
        // target changed.
        if(configId != shopSendGiftTarget.GetInstance().TargetGiftID)
        {
            return;
        }

        // The count is stored before OnRequestSend so the receiving handler can read it; the long
        // amount is cast to int.
        shopSendGiftTarget.GetInstance().TargetGiftCount = (int)amount;
        OnRequestSend();
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_SendEquip);
        OnCloseAmountWnd();
    }

    void OnCloseAmountWnd()
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Amount);
    }

    void OnRequestSend()
    {
        GameObject uiRoot = shopSendGiftTarget.GetInstance().GetUI();
        if (null == uiRoot)
        {
            return;
        }

        // DontRequireReceiver keeps SendMessage from raising an error when no component handles
        // OnRequestSendProc.
        uiRoot.SendMessage("OnRequestSendProc", SendMessageOptions.DontRequireReceiver);
    }
}
