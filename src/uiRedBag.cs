/*
 * Drives the red packet send form, where the user sets a packet count, a total sum and a greeting.
 * OnPageInit caches the labels and inputs and binds one subtract handler and one add handler, each
 * shared by the count and sum buttons and dispatching by the button object's name. OnPageShow
 * resets the form to 10 packets, a sum of 100 and a greeting chosen by the current language.
 * Submit checks for empty fields and shows a confirmation box whose callback, RequestRedbag,
 * checks VIP status and the limits before sending a world or guild packet. The input texts are the
 * values actually sent; the int fields and labels mirror them only after button presses or a page
 * show.
 */
using System;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiRedBag : IMonoBase
{
    /// <summary>
    /// m_redbagNum and m_redbagSum hold the values last set by OnPageShow or a button press; typing
    /// into an input does not change them.
    /// </summary>
    private int m_redbagNum;
    private int m_redbagSum;   
    private string m_redbagDesc;
    private UILabel m_redbagNumLabel;
    private UILabel m_redbagSumLabel;
    private UILabel m_redbagDescLabel;
    private UIInput m_inputDesc;
    private UIInput m_inputNum;
    private UIInput m_inputSum;    

    public override void OnPageInit()
    {        
        m_redbagNumLabel = CMiscHelp.GetChildComponent<UILabel>(transform, "panel/geshu/text 1");
        m_redbagSumLabel = CMiscHelp.GetChildComponent<UILabel>(transform, "panel/geshu 1/text 2");
        m_redbagDescLabel = CMiscHelp.GetChildComponent<UILabel>(transform, "panel/Input/geshu 2/text 3");
        m_inputDesc = CMiscHelp.GetChildComponent<UIInput>(transform, "panel/Input");
        m_inputNum = CMiscHelp.GetChildComponent<UIInput>(transform, "panel/geshu");
        m_inputSum = CMiscHelp.GetChildComponent<UIInput>(transform, "panel/geshu 1");
        BindBtnClk("panel/numsubBtn", OnClkSubtract);
        BindBtnClk("panel/numaddBtn", OnClkAdd);
        BindBtnClk("panel/sumsubBtn", OnClkSubtract);
        BindBtnClk("panel/sumaddBtn", OnClkAdd);
        BindBtnClk("panel/jinrubtn", OnClkSubmit);
        BindBtnClk("panel/closeBtn", OnClkClose);
        // Registers this page with CMonoManager under F_UPDATE; Update below is what rewrites a
        // typed count above 100.
        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);                
    }

    public override void OnPageShow()
    {
        // Every show resets both values and inputs, so nothing entered on an earlier visit is
        // kept.
        m_redbagNum = 10;
        m_redbagSum = 100;
		// string.Compare returns 0 only for an exact match, so any language other than
		// CN_SIMPLIFIED gets the English greeting.
		if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
		{
			m_redbagDesc = "恭喜发财，大吉大利";                                                            
		}
		else
		{
			m_redbagDesc = "Good Fortume";
		}
        m_redbagNumLabel.text = m_redbagNum.ToString();
        m_redbagSumLabel.text = m_redbagSum.ToString();
        m_redbagDescLabel.text = m_redbagDesc;
        m_inputNum.text = "10";
        m_inputSum.text = "100";
        m_inputDesc.text = m_redbagDesc;
    }

    public override void  Update()
    {
        // The greeting field follows the description label every frame.
        m_redbagDesc = m_redbagDescLabel.text;
        // An empty count is left alone while typing, and "1" skips the clamp; other text is
        // parsed, and text that is not a valid int is left alone.
        if (m_inputNum.text == "")
        {             
        }
        else if(m_inputNum.text == "1")
        {
            return;
        }
        else
        {
            int typedNum;
            if (int.TryParse(m_inputNum.text, out typedNum) && typedNum > 100)
            {
                // Example: a typed count of 250 is rewritten to 100 on the next frame.
                m_inputNum.text = "100";
            }
        }
    }

    void OnClkSubtract(GameObject go)
    {
        // Both subtract buttons share this handler; the button object's name selects which value
        // changes.
        if (go.transform.name == "numsubBtn")
        {
            // An empty input is refilled with the default first, so the Convert.ToInt32 below
            // reads 10 instead of an empty string.
            if (m_inputNum.text == "")
            {
                m_redbagNum = 10;
                m_inputNum.text = "10";
                m_redbagNumLabel.text = m_redbagNum.ToString();
            }
            m_redbagNum = Convert.ToInt32(m_inputNum.text);
            // 10 is the count floor: a count of 10 stays 10, a count of 15 becomes 14.
            if (m_redbagNum <= 10)
            {
                m_redbagNum = 10;
                m_inputNum.text = "10";
                m_redbagNumLabel.text = m_redbagNum.ToString();
            }
            else
            {
                --m_redbagNum;
                m_inputNum.text = m_redbagNum.ToString();
                m_redbagNumLabel.text = m_redbagNum.ToString();
            }
        }
        if (go.transform.name == "sumsubBtn")
        {
            if (m_inputSum.text == "")
            {
                m_redbagSum = 100;
                m_inputSum.text = "100";
                m_redbagSumLabel.text = m_redbagSum.ToString();
            }
            m_redbagSum = Convert.ToInt32(m_inputSum.text);
            // 100 is the sum floor: 100 stays 100, 150 becomes 149.
            if (m_redbagSum <= 100)
            {
                m_redbagSum = 100;
                m_inputSum.text = "100";
                m_redbagSumLabel.text = m_redbagSum.ToString();
            }
            else
            {
                --m_redbagSum;
                m_inputSum.text = m_redbagSum.ToString();
                m_redbagSumLabel.text = m_redbagSum.ToString();
            }
        }
    }

    void OnClkAdd(GameObject go)
    {
        if (go.transform.name == "numaddBtn")
        {
            if (m_inputNum.text == "")
            {
                m_inputNum.text = "10";
                m_redbagNum = 10;
                m_redbagNumLabel.text = m_redbagNum.ToString();
            }
            m_redbagNum = Convert.ToInt32(m_inputNum.text);
            // The cap is m_redbagSum, the sum last set by a page show or sum button, not the sum
            // text; with a sum of 100, a count of 100 stays 100 and 40 becomes 41.
            if (m_redbagNum >= m_redbagSum)
            {
                m_redbagNum = m_redbagSum;
                m_inputNum.text = m_redbagNum.ToString();
                m_redbagNumLabel.text = m_redbagNum.ToString();
            }
            else
            {
                ++m_redbagNum;
                m_inputNum.text = m_redbagNum.ToString();
                m_redbagNumLabel.text = m_redbagNum.ToString();
            }
        }
        if (go.transform.name == "sumaddBtn")
        {
            if (m_inputSum.text == "")
            {
                m_redbagSum = 100;
                m_inputSum.text = "100";
                m_redbagSumLabel.text = m_redbagSum.ToString();
            }
            m_redbagSum = Convert.ToInt32(m_inputSum.text);
            // The sum has no upper bound here; each press adds one.
            ++m_redbagSum;
            m_inputSum.text = m_redbagSum.ToString();
            m_redbagSumLabel.text = m_redbagSum.ToString();
        }
    }
    
    void OnClkSubmit(GameObject go)
    {
        // Only empty fields and a count of "0" are caught before confirmation; the numeric limits
        // are checked in RequestRedbag after the user confirms.
        if (m_inputNum.text == "" || m_inputSum.text == "" || m_inputNum.text == "0")
        {
            string strText = CTextHelp.GetInstance().GetText("redbag_data_error");
            CMsgManager.GetInstance().PushHintUseTextHelp(strText, true);
            return;
        }
        string szMsg = CTextHelp.GetInstance().GetText("sure_send_redbag", "");
        // The message box calls RequestRedbag with the user's choice.
        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, szMsg, new OnMsgBoxClkCallBack(RequestRedbag));
    }

    void OnClkClose(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_RedbagSend);
    }

    void RequestRedbag(bool bConfirmed, CDataArray msg)
    {
        if (bConfirmed)
        {
            string strText;
            // Players with a Vip value of 0 or less are stopped before any limit is checked.
            if (IHelp.GetMainRole().GetNetProperty().GetInt("Vip", 0) <= 0)
            {
                strText = CTextHelp.GetInstance().GetText("member_only");
                CMsgManager.GetInstance().PushHintUseTextHelp(strText, true);
                return;                
            }
            // Both the stored count and the parsed text must reach 10, since the stored value
            // changes only on button presses while the text may have been typed.
            if (m_redbagNum < 10 || Convert.ToInt32(m_inputNum.text) < 10)
            {
                string strTextNumLimit = CTextHelp.GetInstance().GetText("redbag_num_limit", "");
                CMsgManager.GetInstance().PushHintUseTextHelp(strTextNumLimit, true);
                return;
            }
            if (m_inputNum.text == "" || m_inputSum.text == "" || m_inputNum.text == "0")
            {
                CMsgManager.GetInstance().PushHintUseTextHelp(CTextHelp.GetInstance().GetText("redbag_data_error"), true);
                return;
            }
            // The same pairing applies to the sum: at least 100 in both.
            if (m_redbagSum < 100 || Convert.ToInt32(m_inputSum.text) < 100)
            {
                string strTextSum = CTextHelp.GetInstance().GetText("redbag_sum_limit");
                CMsgManager.GetInstance().PushHintUseTextHelp(strTextSum, true);
                return;
            }
            // The count may not exceed the sum: 120 packets with a sum of 100 is refused, and 100
            // with 100 passes.
            if (Convert.ToInt32(m_inputNum.text) > Convert.ToInt32(m_inputSum.text))
            {
                string strTxt = CTextHelp.GetInstance().GetText("redbag_num_sum");
                CMsgManager.GetInstance().PushHintUseTextHelp(strTxt, true);
                return;
            }            
            CRedBagManager.RedbagType redbagType;
            if (CRedBagManager.GetInstance().IsSendRedbagType) //发红包到世界
            {
                // With none of item 20001 held, a second box appears and this path returns with
                // the page open; accepting that box runs ChatPublic, which sends the world packet
                // and closes the page.
                if (CPropManager.GetInstance().GetPropAmount(20001) < 1)
                {
                    string szMsgPublic = CTextHelp.GetInstance().GetText("chat_public_cost_tip");
                    CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_AcceptCancel, szMsgPublic, new OnMsgBoxClkCallBack(ChatPublic));
                    return;
                }
                redbagType = CRedBagManager.RedbagType.World;
                CRedBagManager.GetInstance().RequestSendRedBag((int)redbagType, Convert.ToInt32(m_inputSum.text), Convert.ToInt32(m_inputNum.text), m_inputDesc.text);
            }
            else //群红包
            {
                redbagType = CRedBagManager.RedbagType.Guild;
                // A guild packet does not send the greeting as plain text. The greeting, the
                // sender's serialized profile and a channel name of "guild" plus the guild id are
                // packed into a chat content object. That object's serialized form is passed as
                // the description.
                string guildID = (IHelp.GetMainRole().GetNetProperty().GetInt("GuildId", 0)).ToString();
                string strServeString = ZaldaDor.Framework.Plugin.CYunvaSDK.SerialUserInfo(IHelp.GetMainRole().GetNetProperty().GetLong("HeadPhoto", 0),
                IHelp.GetMainRole().GetSex(),
                IHelp.GetMainRole().GetNetProperty().GetInt("Vip", 0),
                IHelp.GetMainRole().GetNetProperty().GetInt("mbship_lv", 0),
                IHelp.GetMainRole().GetNetProperty().GetWideStr("Name", ""),
                IHelp.GetMainRole().GetNetProperty().GetInt("NewbieGuideFlag", 0),
                IHelp.GetMainRole().GetUserId());
                // The timestamp comes from the device's local clock in year-month-day
                // hour:minute:second form.
                ZaldaDor.Framework.Plugin.CYunvaSDK.ChatContent redbagcontent = new ZaldaDor.Framework.Plugin.CYunvaSDK.ChatContent(false, "guild" + guildID, "REDBAG", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), IHelp.GetMainRole().GetUserId().ToString(), "", strServeString, m_inputDesc.text);
                CRedBagManager.GetInstance().RequestSendRedBag((int)redbagType, Convert.ToInt32(m_inputSum.text), Convert.ToInt32(m_inputNum.text), redbagcontent.Serialize());
            }            
            // The page closes only after a request is sent; every rejection above leaves it open
            // for correction.
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_RedbagSend);           
        }
    }

    void ChatPublic(bool bConfirmed, CDataArray msg)
    {
        if (!bConfirmed)
        {
            return;
        }
        // The limits in RequestRedbag have already passed before this box is shown, and they are
        // not repeated here.
        CRedBagManager.GetInstance().RequestSendRedBag((int)CRedBagManager.RedbagType.World, Convert.ToInt32(m_inputSum.text), Convert.ToInt32(m_inputNum.text), m_inputDesc.text);
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_RedbagSend);
    }
}
