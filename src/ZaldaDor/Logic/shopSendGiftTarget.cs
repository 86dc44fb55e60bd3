/*
 * Holds the state of the present-sending flow: who receives, which item, how many and at what
 * price. It turns that state into confirmation dialogs and the present request. SendGift checks
 * the selection, then either opens the shop's buying window for clothing, whose callback
 * _OnChooseEquipValidationResult asks for confirmation, or pushes a confirmation box directly for
 * other items. Both routes end in _OnSendEquipConfirmResult, which sends the request when
 * confirmed and hides the send window. ResponseSendPresentResult turns an incoming present report
 * into a system notice and, for the sender, a box that confirms receipt by order id.
 */
using System;
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Level;

namespace ZaldaDor.Logic
{
    // 赠送专用
    public class shopSendGiftTarget
    {
        public static shopSendGiftTarget GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new shopSendGiftTarget();
            }

            return s_Instance;
        }

        //===           【面向外部】 响应结果 begin =========================
        /// <summary>
        /// 响应赠送物品的结果
        /// </summary>
        public void ResponseSendPresentResult(CDataArray msg)
        {
            if (null == msg)
            {
                return;
            }

            //获取数据
            int userIndex = 0;

            // Fields are read from index 1 upward because userIndex is pre-incremented from 0. The
            // order is receiver uin and name, sender uin and name, order id, gift count, then
            // three values per gift; with two gifts the items sit at indices 7 to 9 and 10 to 12.
            long uin = msg.GetLong(++userIndex, 0);
            string nameTo = msg.GetWideStr(++userIndex, "");// 【受赠者】角色通行证对象的名字

            long uinFrom = msg.GetLong(++userIndex, 0);
            string nameFrom = msg.GetWideStr(++userIndex, "");// 【赠送者】角色通行证对象的名字
            int orderId = msg.GetInt(++userIndex, 0);

            int giftCount = msg.GetInt(++userIndex, 0);

            //构造礼物列表字符串
            string giftList = "";
            for (int i = 0; i < giftCount; ++i)
            {
                int itemId = msg.GetInt(++userIndex, 0);
                int itemCount = msg.GetInt(++userIndex, 0);
                int itemValidation = msg.GetInt(++userIndex, 0);

                bool isClothing = CShopManager.IsClothing(itemId);
                // Clothing names come from the shop config, and all other items take their names
                // from the prop manager.
                string itemName = isClothing ? CShopConfig.GetInstance().GetName(itemId) : CPropManager.GetName(itemId);

                giftList += itemName + " X " + itemCount;
                giftList += s_PresentSplit;
            }
            // Each gift appends its entry and a comma, so the final comma is cut off: "Hat X
            // 1,Rose X 3," becomes "Hat X 1,Rose X 3".
            giftList = giftList.Substring(0, giftList.Length - s_PresentSplit.Length);

            // The notice text receives the sender name, the receiver name and the gift list as
            // format arguments 0, 1 and 2.
            string message = string.Format(CTextHelp.GetInstance().GetText("common_send_present_tips", ""), nameFrom, nameTo, giftList);
            CChatManager.GetInstance().AddSystemInfo(enumSystemNoticeType.enumSystemNoticeType_Notice, message);

            // Only when the main role is the sender does a confirm box appear; confirming it sends
            // the order id through OnConfirmToAcceptPresent.
            if (uinFrom == IHelp.GetMainRole().GetUserId())
            {
                CDataArray userData = new CDataArray();
                userData.Push(orderId);
                CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, message, OnConfirmToAcceptPresent, userData, 10f);
            }
        }
        //===           【面向外部】 响应结果 end  =========================
        
        public UnityEngine.GameObject InitUI()
        {
            // Returns null without a UI camera; otherwise it reuses the window found by GetUI and
            // creates it through CWndController only when none is found.
            Camera mUICamera = CRoot.GetInstance().GetCamera().GetUICamera();

            if (null == mUICamera)
            {
                return null;
            }

            UnityEngine.GameObject uiObject = GetUI();

            if (null == uiObject)
            {
                uiObject = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_SendEquip);
            }

            return uiObject;
        }

        public void DestroyUI()
        {
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_SendEquip);
        }

        /// <summary>
        /// Looks for a child named "Wnd_SendEquip" under the UI camera's transform; the result is
        /// null when either the camera or the child is missing.
        /// </summary>
        public UnityEngine.GameObject GetUI()
        {
            Camera mUICamera = CRoot.GetInstance().GetCamera().GetUICamera();

            if (null == mUICamera)
            {
                return null;
            }

            Transform parent = mUICamera.transform.Find("Wnd_SendEquip");

            return (null != parent) ? (parent.gameObject) : (null);
        }

        /// <summary>
        /// Chooses prices for the active shop item by validation value. 7 takes the item's normal
        /// gold and diamond prices, and 999 takes the permanent ones, scaled when the discount is
        /// strictly between 0 and 1 and then truncated, so 99 at 0.75 gives 74. Any other value, or
        /// no active item, leaves the cached prices unchanged.
        /// </summary>
        public void RefreshGiftPrice(int validation)
        {
            CShopItemData data = CShopManager.GetInstance().GetItem(
                                CShopManager.GetInstance().SubType,
                                CShopManager.GetInstance().GetActiveItem(),
                                shopModel.GetInstance().IsActiveMale());
            if (data == null)
            {
                return;
            }
            switch (validation)
            {
                case 7:
                    {
                        m_PriceGolden = data.itemPrice;
                        m_PriceDiamond = data.itemDiamond;
                    }
                    break;
                case 999:
                    {
                        m_PriceGolden = data.permanentCoinPrise;
                        m_PriceDiamond = data.permanentDiamondPrise;
                        if (data.DisCount > 0 && data.DisCount < 1)
                        {
                            m_PriceGolden = (int)(m_PriceGolden * data.DisCount);
                            m_PriceDiamond =(int)(m_PriceDiamond * data.DisCount);
                        }
                    }
                    break;
            }
        }

        public void CacheGiftPrice(int price)
        {
            CacheGiftPrice(price, false);
        }

        /// <summary>
        /// Stores one price and zeroes the other currency. That choice decides the wording later,
        /// because the confirm dialogs use gold text only when PriceGolden is above 0.
        /// </summary>
        public void CacheGiftPrice(int price, bool isDiamond)
        {
            if(!isDiamond)
            {
                m_PriceGolden = price;
                m_PriceDiamond = 0;
            }
            else
            {
                m_PriceGolden = 0;
                m_PriceDiamond = price;
            }
        }

        public bool CheckSex(int targetSex)
        {
            int fitSex = 0;
            return CheckSex(targetSex, ref fitSex);
        }

        /// <summary>
        /// fitSex is the gift model's first category value minus 1; a result of 2 fits any target,
        /// otherwise it must equal targetSex. Example: a category of 1 gives 0 and fits only
        /// targetSex 0, while a category of 3 gives 2 and fits every target.
        /// </summary>
        public bool CheckSex(int targetSex, ref int fitSex)
        {
            int gift_sex = GetTargetModelSex();
            fitSex = gift_sex - 1;
            return (fitSex == 2 || fitSex == targetSex);
        }

        // 获得赠送的对象
        public int GetTargetModelSex()
        {
            int cType = 0;
            int subType = 0;
            int ruinType = 0;
            // Only the first output of GetSubModelInfo for the current TargetGiftID is returned;
            // the other two are discarded.
            CItemManager.GetSubModelInfo(TargetGiftID, ref cType, ref subType, ref ruinType);
            return cType;
        }

        /// <summary>
        /// Clears the selection for a new target type. Gift name and count are written through
        /// their fields, so the clothing rule of TargetGiftCount is not applied.
        /// IsTargetTypeChanged becomes true only if the type differs from the current one.
        /// </summary>
        public void InitVar(enumFriendType type)
        {
            TargetType = type;
            TargetUserName = string.Empty;
            m_TargetGiftName = string.Empty;
            TargetGiftID = -1;
            m_TargetGiftCount = 1;
            TargetUserId = -1;
        }

        public void SendGift()
        {
            string targetName    = GetInstance().TargetUserName;
            int targetGiftId     = GetInstance().TargetGiftID;
            string targetGiftName =  GetInstance().TargetGiftName;

            // These copies are what the clothing route reads later in
            // _OnChooseEquipValidationResult, after the buying window returns.
            t_giftName = targetGiftName;
			t_targetName = targetName;

            CShopConfig.GoodsConfig itemConfig = CShopConfig.GetInstance().GetGoodsConfig(targetGiftId);

            //1) 参数合法性判断
            if (string.IsNullOrEmpty(targetName) || targetGiftId < 0)
            {
                CMiscHelp.ShowMessageHint("send_equipment_target_invalid", true);
                return;
            }

            //2)  限制自身接收
            string mainRoleName = IHelp.GetMainRole().GetName();
            // CompareTo makes a culture-sensitive comparison of the target name with the main
            // role's name.
            if (targetName.CompareTo(mainRoleName) == 0)
            {
                CMiscHelp.ShowMessageHint("send_equipment_target_cant_self", true);
                return;
            }

            // Clothing goes through the shop's buying window; when no shop window instance exists,
            // nothing happens at all.
            if (CShopManager.IsClothing(targetGiftId))
            {
                ScenePersonalWndShop shopWnd = ScenePersonalWndShop.GetInstance();

                if (null != shopWnd)
                {
                    // The send window stays open when the return page is IdolShow.
                    if (CWndController.GetInstance().CustomReturnPage != enumPersonPage.PersonPage_IdolShow)
                    {
                        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_SendEquip);
                    }

                    // The current TargetItem is passed to the buying window only when the small
                    // shop page exists.
                    if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_SmallShop))
                    {
                        shopWnd.OpenBuyingWnd(_OnChooseEquipValidationResult, GetInstance().TargetItem);
                    }
                    else
                    {
                        shopWnd.OpenBuyingWnd(_OnChooseEquipValidationResult, null);
                    }
                }
            }
            else
            {
                int targetGiftCount = GetInstance().TargetGiftCount;

                // 准备提示信息,并入栈
                string strConfirmMsg = "";

                // The total shown is the per-item permanent price times the count, so a permanent
                // gold price of 50 with a count of 3 shows 150. The currency depends only on
                // PriceGolden being above 0, so the initial -1 leads to diamond text.
                if (GetInstance().PriceGolden > 0)
                {
                    strConfirmMsg = CTextHelp.GetInstance().GetText("send_equipment_confirm_tip_golden_many");
                    strConfirmMsg = string.Format(strConfirmMsg, targetGiftName, targetGiftCount, targetName, itemConfig._permanentCoinPrise * targetGiftCount);
                }
                else
                {
                    strConfirmMsg = CTextHelp.GetInstance().GetText("send_equipment_confirm_tip_diamond_many");
                    strConfirmMsg = string.Format(strConfirmMsg, targetGiftName, targetGiftCount, targetName, itemConfig._permanentDiamondPrise * targetGiftCount);
                }

                // 消息框的参数
                CDataArray userData = new CDataArray();
                // Indices 0 to 3 are read back by _OnSendEquipConfirmResult; nothing is pushed at
                // index 4, so the validation it reads falls back to 0.
                userData.Push(targetName);
                userData.Push(TargetUserId); // long 赠送人物目标uin
                userData.Push(targetGiftId);
                userData.Push(targetGiftCount);

                CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_ConfirmCancel, strConfirmMsg, _OnSendEquipConfirmResult, userData);
            }
        }

        // 确认赠送物品的物品数据 "MSG_ADD_PRESENTS_REQ=1023";
        private void _OnSendEquipConfirmResult(bool bConfirmed, CDataArray userData)
        {
            // The request goes out only on confirmation, but the window hiding and the target
            // reset below run for both answers.
            if (bConfirmed)
            {
                string targetName = userData.GetWideStr(0, string.Empty);
                long targetUserId = userData.GetLong(1, 0);
                int itemId = userData.GetInt(2, 0);
                int itemCount = userData.GetInt(3, 0);
                int itemValidation = userData.GetInt(4,0);

                // 请求赠送
                CDataArray msgBody = new CDataArray();

                // The request fields are, in order: message id, target name, item id, count,
                // target uid, the active shop item's validation, the shop subtype, and the
                // validation taken from the dialog data.
                msgBody.Push(CMessageDefine.MSG_ADD_PRESENTS_REQ);
                msgBody.Push(targetName);
                msgBody.Push(itemId);
                msgBody.Push(itemCount);
                msgBody.Push(targetUserId);
                msgBody.Push(CShopManager.GetInstance().GetActiveItemValidation());
                msgBody.Push(CShopManager.GetInstance().SubType);
                msgBody.Push(itemValidation);
                msgBody.Flush();
            }

            // 赠送界面 隐藏
            if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_SendEquip))
            {
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_SendEquip);
            }

            // The target name and uid are kept when the return page is IdolShow and cleared
            // otherwise.
            if (CWndController.GetInstance().CustomReturnPage != enumPersonPage.PersonPage_IdolShow)
            {
                GetInstance().TargetUserName = string.Empty;
                GetInstance().TargetUserId = -1;
            }
        }

        // 确认赠送物品的物品数据 
        void _OnChooseEquipValidationResult(bool bConfirmed, CDataArray userData)
        {
            string strConfirmMsg = "";
            // itemCount, read from index 4 of the buying window's data, is pushed at index 4
            // below, where _OnSendEquipConfirmResult reads it as the validation, while the count
            // slot is fixed at 1. Index 5 gives the diamond price shown in the text.
            int itemCount = userData.GetInt(4, 0);
            int itemDiaDisCountPirce = userData.GetInt(5, 0);

            if (GetInstance().PriceGolden > 0)
            {
                strConfirmMsg = CTextHelp.GetInstance().GetText("send_equipment_confirm_tip_golden");
                // The gold wording shows PriceGolden, which was set earlier through CacheGiftPrice
                // or RefreshGiftPrice.
                strConfirmMsg = string.Format(strConfirmMsg, t_giftName, t_targetName, GetInstance().PriceGolden);

            }
            else
            {
                strConfirmMsg = CTextHelp.GetInstance().GetText("send_equipment_confirm_tip_diamond");
                strConfirmMsg = string.Format(strConfirmMsg, t_giftName, t_targetName, itemDiaDisCountPirce);
            }

            // 消息框的参数
            CDataArray data = new CDataArray();
            data.Push(t_targetName);
            data.Push(TargetUserId);
            data.Push(TargetGiftID);
            data.Push(1);
            data.Push(itemCount);

            CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_ConfirmCancel, strConfirmMsg, _OnSendEquipConfirmResult, data);
        }
        
        /// <summary>
        /// The TargetType setter sets this to true when the type changes; nothing in this class
        /// sets it back to false.
        /// </summary>
        public bool IsTargetTypeChanged
        {
            set
            {
                m_IsTargetTypeChanged = value;
            }

            get
            {
                return m_IsTargetTypeChanged;
            }
        }

        /// <summary>
        /// Assigning the current value changes nothing and raises no flag.
        /// </summary>
        public enumFriendType TargetType
        {
            get
            {
                return m_TargetType;
            }

            set
            {
                if (m_TargetType != value)  // 标志类型改变
                {
                    m_TargetType = value;
                    IsTargetTypeChanged = true;
                }
            }
        }

        public string TargetUserName
        {
            get
            {
                return m_TargetUserName;
            }

            set
            {
                m_TargetUserName = value;
            }
        }

        /// <summary>
        /// 赠送物品名称
        /// </summary>
        public string TargetGiftName
        {
            get
            {
                return m_TargetGiftName;
            }

            set
            {
                m_TargetGiftName = value;
            }
        }

        public int TargetGiftID
        {
            get
            {
                return m_TargetGiftID;
            }

            set
            {
                m_TargetGiftID = value;
            }
        }

        public long TargetUserId
        {
            get
            {
                return m_TargetUserID;
            }

            set
            {
                m_TargetUserID = value;
            }
        }      

        /// <summary>
        /// The setter reads TargetGiftID, so the gift id must be set before the count. Clothing
        /// always ends up with a count of 1.
        /// </summary>
        public int TargetGiftCount
        {
            get
            {
                return m_TargetGiftCount;
            }

            set
            {
                if (CShopManager.IsClothing(TargetGiftID))
                {
                    m_TargetGiftCount = 1;
                }
                else
                {
                    m_TargetGiftCount = value;
                }
            }
        }

        public CShopItemData TargetItem 
        {
            set { m_TargetItem = value; }
            get { return m_TargetItem;}
        }



        public int PriceGolden { get { return m_PriceGolden; } }
        public int PriceDiamond { get { return m_PriceDiamond; }}

        /// <summary>
        /// The order id defaults to -1 if the data lacks it, and is sent as it is.
        /// </summary>
        private void OnConfirmToAcceptPresent(bool bConfirmed, CDataArray userData)
        {
            if (!bConfirmed || null == userData)
            {
                return;
            }

            int orderId = userData.GetInt(0, -1);
            CMessageManager.GetInstance().SendToServerGetGift(orderId);
        }

        /// <summary>
        /// Starts with type Max and no change flag, since m_TargetType already begins at Max.
        /// </summary>
        private shopSendGiftTarget()
        {
            InitVar(enumFriendType.enumFriendType_Max);

            t_targetName = string.Empty;
            t_giftName = string.Empty;
        }

        private static shopSendGiftTarget s_Instance = null;
        private static readonly string s_PresentSplit = ",";
        public static readonly bool s_IsNeedShowAll = true;

        /// <summary>
        /// Names captured by SendGift for the clothing confirmation, which runs after the buying
        /// window returns.
        /// </summary>
        private string t_targetName;
        private string t_giftName;
        private enumFriendType m_TargetType = enumFriendType.enumFriendType_Max;
        private bool m_IsTargetTypeChanged = false;
        private long m_TargetUserID = -1;                             /// 送给谁（好友的uid）
        private string m_TargetUserName = "";
        private string m_TargetGiftName = "";
        private int m_TargetGiftID = -1;  /// 送什么（物品ID）  
        private int m_TargetGiftCount = 1;
        /// <summary>
        /// Holds -1 until a price is cached; that is not above 0, so the dialogs use diamond
        /// wording.
        /// </summary>
        private int m_PriceGolden=-1;     /// 费用信息
        private int m_PriceDiamond=-1;
        private CShopItemData m_TargetItem = null;
    }
}
