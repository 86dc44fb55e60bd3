/*
 * Runs gift-code redemption. OnExchangeGift sends the typed code with the current activity ID;
 * Update then polls the current detail as a gift-exchange record and, once it is ready and flagged
 * new, shows the description and either hints that the key was used or opens a confirm gift-list
 * window. The key travels through that window in a CDataArray and comes back in OnAcceptCallback,
 * which claims the award with it.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;


public class uiActivityGiftCode : MonoBehaviour
{
    UILabel m_uiDescription;
    UILabel m_uiGiftCode;

    bool m_isPageInit = false;
    public void OnPageInit()
    {
        if (m_isPageInit)
        {
            return;
        }
        else
        { 
            m_isPageInit = true;
        }

        m_uiDescription = this.transform.Find("Description").GetComponent<UILabel>();
        if (null != m_uiDescription)
        {
            m_uiDescription.text = "";
        }

        m_uiGiftCode = this.transform.Find("1/input_giftCode/Label").GetComponent<UILabel>();
        if (null != m_uiGiftCode)
        {
            m_uiGiftCode.text = "";
        }
    }

    void Update()
    {
        CActivityGiftExchange giftExchangeData = CActivityManager.CurrentActivityDetail as CActivityGiftExchange;
        if (giftExchangeData == null)
        {
            return;
        }

        if (giftExchangeData.IsNewUpdate && giftExchangeData.IsDataReady)
        {
            m_uiDescription.text = CActivityManager.GetInstance().GetCommonDescAndTimeRange(giftExchangeData.ActivityID, giftExchangeData.startTime, giftExchangeData.endTime);
            
            // 是否已经使用过兑换码
            if (giftExchangeData.m_keyStatus == 1)
            {
                string str = CTextHelp.GetInstance().GetText("Activity_GiftKey_Has_Used");
                CMsgManager.GetInstance().PushHint(str, false);

                // Clearing the flag here shows the used-key hint only once per update.
                giftExchangeData.IsNewUpdate = false;
                return;
            }

            // If the gift config is not ready, IsNewUpdate stays set and the whole block repeats
            // next frame until it is.
            if (CGiftCfg.GetInstance().IsReady())
            {
                giftExchangeData.IsNewUpdate = false;
                
                CAwardList awardList = CActivityManager.GetInstance().GetGiftArray(giftExchangeData.m_giftName);
                string title = CTextHelp.GetInstance().GetText("activity_gift_exchange_title_" + giftExchangeData.m_giftType);

                CDataArray loadData = new CDataArray();
                // Index 0 holds the key; OnAcceptCallback reads it back from the same index.
                loadData.Push(giftExchangeData.m_giftKey);

                CGiftListWnd.GetInstance().OpenGiftListWnd(enumGiftListMode.enumGiftList_Confirm, title, awardList, loadData, OnAcceptCallback);
            }
        }
    }

    void OnEnable()
    {
        if (null != m_uiDescription)
        {
            // Shows the general description on every enable; Update replaces it with the text
            // including the time range once data arrives.
            m_uiDescription.text = CActivityManager.GetInstance().GetCommonDescText(CActivityManager.CurrentActivityID);
        }

        if (null != m_uiGiftCode)
        { 
            m_uiGiftCode.text = "";
        }
    }

    void OnAcceptCallback(CDataArray callbackData)
    {
        if (callbackData == null)
        {
            return;
        }

        string giftKey = callbackData.GetWideStr(0, "");
        // An empty or missing key makes the callback do nothing.
        if (string.IsNullOrEmpty(giftKey))
        {
            return;
        }

        CActivityManager.GetInstance().AcceptAward(giftKey);
    }

    void OnExchangeGift()
    {
        // Blank input shows the invalid-key hint and sends no request.
        if (string.IsNullOrEmpty(m_uiGiftCode.text))
        {
            // 兑换码无效
            string str = CTextHelp.GetInstance().GetText("Activity_InValid_GiftKey");
            CMsgManager.GetInstance().PushHint(str, false);
            return;
        }

        CActivityManager.GetInstance().RequestActivityGiftInfo(CActivityManager.CurrentActivityID, m_uiGiftCode.text);
    }
}
