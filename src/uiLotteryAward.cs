/*
 * Popup for a single cumulative reward. It lays out up to five reward slots in a centred row, sets
 * its title and buttons from the current lottery count, and claims or starts a draw from its
 * buttons. Init must run before SetData, because SetData uses the labels, sprite and slot array
 * that Init looks up. Every call to Init hides all five slots, and SetData then shows only the
 * first _rewardCount of them.
 */
using System;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;

public class uiLotteryAward : MonoBehaviour 
{
    UILabel                             m_title;
    UILabel                             m_btn1Label;
    UILabel                             m_btn2Label;
    UISprite                            m_btn2;
    uiLotteryAwardItem[]                m_itemList = null;
    int                                 m_index;
    int                                 m_leftTime;
    bool                                m_bInit=false;
    ZaldaDor.Logic.CLotteryNew.CReward    m_data = null;

    /// <summary>
    /// Child lookups happen only on the first call, guarded by m_bInit; the slot hiding below runs
    /// on every call.
    /// </summary>
    public void Init()
    {
        if (!m_bInit)
        {
            m_bInit  = true;
            m_title  = transform.Find("text 4").GetComponent<UILabel>();

            m_btn1Label = transform.Find("BUTTON 1/text 2").GetComponent<UILabel>();
            m_btn2Label = transform.Find("BUTTON 2/text 2").GetComponent<UILabel>();
            m_btn2      = transform.Find("BUTTON 2/bg 4").GetComponent<UISprite>();

            m_itemList      = new uiLotteryAwardItem[5];
            m_itemList[0]   = transform.Find("item1").GetComponent<uiLotteryAwardItem>();
            m_itemList[1]   = transform.Find("item2").GetComponent<uiLotteryAwardItem>();
            m_itemList[2]   = transform.Find("item3").GetComponent<uiLotteryAwardItem>();
            m_itemList[3]   = transform.Find("item4").GetComponent<uiLotteryAwardItem>();
            m_itemList[4]   = transform.Find("item5").GetComponent<uiLotteryAwardItem>();
        }

        CMiscHelp.SetActive(m_itemList[0], false);
        CMiscHelp.SetActive(m_itemList[1], false);
        CMiscHelp.SetActive(m_itemList[2], false);
        CMiscHelp.SetActive(m_itemList[3], false);
        CMiscHelp.SetActive(m_itemList[4], false);
    }

    /// <summary>
    /// With null data, SetData only stores it and returns. OnClose reads m_data without a null
    /// check.
    /// </summary>
    public void SetData(ZaldaDor.Logic.CLotteryNew.CReward data)
    {
        m_data = data;
        if (m_data == null)
        {
            return ;
        }

        // Slots are spaced 115 units apart and centred on zero. Example for three rewards: offset
        // = 230 and -230/2 = -115, so x = -115, 0, 115. With four rewards, integer division gives
        // -172, -57, 58, 173. Index i reaches _rewardCount - 1, so the count is expected to be at
        // most five.
        int offset = (m_data._rewardCount-1) * 115;
        for (int i = 0; i < m_data._rewardCount; ++i)
        {
            Vector3 pos = m_itemList[i].gameObject.transform.localPosition;
            pos.x = -offset /2 + i * 115 ;
            m_itemList[i].transform.localPosition = pos;
            m_itemList[i].Init();
            m_itemList[i].SetData(m_data._rewardData[i]._configID, m_data._rewardData[i]._count);
            CMiscHelp.SetActive(m_itemList[i], true);
        }
        // Threshold still ahead: the title receives the current count and how many more are
        // needed. Example: threshold 10 and count 7 give 7 and 3.
        if (data._cumulativeCout > ZaldaDor.Logic.CLotteryNew.GetInstance().GetCurLotteryData()._lotteryCount)
        {
            m_title.text = String.Format(CTextHelp.GetInstance().GetText("LotteryTitle"),  ZaldaDor.Logic.CLotteryNew.GetInstance().GetCurLotteryData()._lotteryCount   ,data._cumulativeCout-ZaldaDor.Logic.CLotteryNew.GetInstance().GetCurLotteryData()._lotteryCount);
            m_btn1Label.text = CTextHelp.GetInstance().GetText("LotteryGetAward3");
        }
        else
        {
            m_title.text = String.Format(CTextHelp.GetInstance().GetText("LotteryTitle1"),  ZaldaDor.Logic.CLotteryNew.GetInstance().GetCurLotteryData()._lotteryCount);
            m_btn1Label.text = CTextHelp.GetInstance().GetText("LotteryGetAward");
        }
        m_btn2Label.text = String.Format(CTextHelp.GetInstance().GetText("onePriceText1"), ZaldaDor.Logic.CLotteryNew.GetInstance().GetCurLotteryData()._onePrice);
        // An already drawn reward overrides whichever button-1 text was chosen above.
        if (m_data._isDraw == 1)
        {
            m_btn1Label.text = CTextHelp.GetInstance().GetText("LotteryGetAward2");
        }

        // The bind-diamond cost type uses the "bangzuan" currency sprite, any other value "lezuan".
        if (ZaldaDor.Logic.CLotteryNew.enumLotteryCostType.enumLotteryCostType_BindDiammond == ZaldaDor.Logic.CLotteryNew.GetInstance().costType)
        {
            m_btn2.spriteName = "bangzuan";
        }
        else
        {
            m_btn2.spriteName = "lezuan";
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// The reward is claimed on close only when the threshold has been reached and it is not yet
    /// drawn; in every case the popup is then hidden.
    /// </summary>
    void OnClose()
    {
        if (m_data._cumulativeCout <= ZaldaDor.Logic.CLotteryNew.GetInstance().GetCurLotteryData()._lotteryCount && m_data._isDraw == 0)
        {
            ZaldaDor.Logic.CLotteryNew.GetInstance().ReceiveReward(m_data._cumulativeCout);
        }
        CMiscHelp.SetActive(this, false);
    }

    /// <summary>
    /// Effect windows are paused before a draw of count 1 is requested. uiLotteryResult.OnClose
    /// resumes them.
    /// </summary>
    void OnConfirm()
    {
        ZaldaDor.Logic.CEffectWndManager.GetInstance().Pause();
        ZaldaDor.Logic.CLotteryNew.GetInstance().RequestStartClottery(1);
        CMiscHelp.SetActive(this, false);
    }

    void OnBgClick()
    {
        CMiscHelp.SetActive(this, false);
    }
}
