/*
 * Result popup after a draw. InitData reads the draw result and fills reward slots. A single draw
 * goes in the middle slot and shows at once; a five-draw fills all five slots hidden, and Update
 * reveals one every 200 ms. Init must run before InitData so the slots exist and start hidden.
 * OnClose resumes the effect windows that uiLotteryAward.OnConfirm paused.
 */
using UnityEngine;
using ZaldaDor;
    using ZaldaDor.Framework.Misc;
    using ZaldaDor.Logic;

public class uiLotteryResult : MonoBehaviour
{
    UILabel m_title;
    uiLotteryAwardItem[] m_itemList = null;
    int m_index;
    int m_leftTime;
    bool m_bInit = false;

    public void Init()
    {
        if (!m_bInit)
        {
            m_bInit = true;
            m_title = transform.Find("text 3").GetComponent<UILabel>();
            m_itemList = new uiLotteryAwardItem[5];
            m_itemList[0] = transform.Find("item1").GetComponent<uiLotteryAwardItem>();
            m_itemList[1] = transform.Find("item2").GetComponent<uiLotteryAwardItem>();
            m_itemList[2] = transform.Find("item3").GetComponent<uiLotteryAwardItem>();
            m_itemList[3] = transform.Find("item4").GetComponent<uiLotteryAwardItem>();
            m_itemList[4] = transform.Find("item5").GetComponent<uiLotteryAwardItem>();
        }

        CMiscHelp.SetActive(m_itemList[0], false);
        CMiscHelp.SetActive(m_itemList[1], false);
        CMiscHelp.SetActive(m_itemList[2], false);
        CMiscHelp.SetActive(m_itemList[3], false);
        CMiscHelp.SetActive(m_itemList[4], false);
    }

    /// <summary>
    /// InitData resets the reveal counter and timer before anything else, so a new result starts
    /// revealing from the first slot.
    /// </summary>
    public void InitData()
    {
        m_leftTime = 0;
        m_index = 0;

        ZaldaDor.Logic.CLotteryNew.CLotteryResultData data = ZaldaDor.Logic.CLotteryNew.GetInstance().GetLotteryResult();
        if (data == null)
        {
            return;
        }

        // A single draw uses slot 2, the centre of five. Setting m_index to 1 equals _baridNum, so
        // Update reveals nothing more.
        if (data._baridNum == 1)
        {
            ZaldaDor.Logic.CLotteryNew.CItemData itemData = ZaldaDor.Logic.CLotteryNew.GetInstance().GetItemData((int)ZaldaDor.Logic.CLotteryNew.GetInstance().costType, data._baridList[0]);
            if (null != itemData)
            {
                m_itemList[2].Init();
                m_itemList[2].SetData(itemData._configID, itemData._count);
                CMiscHelp.SetActive(m_itemList[2], true);
                m_index = 1;
            }
        }
        else if (data._baridNum == 5)
        {
            // For five draws the slots are filled but left hidden, and m_index stays 0 so Update
            // reveals them in order.
            for (int i = 0; i < m_itemList.Length; ++i)
            {
                ZaldaDor.Logic.CLotteryNew.CItemData itemData = ZaldaDor.Logic.CLotteryNew.GetInstance().GetItemData((int)ZaldaDor.Logic.CLotteryNew.GetInstance().costType, data._baridList[i]);
                if (null != itemData)
                {
                    m_itemList[i].Init();
                    m_itemList[i].SetData(itemData._configID, itemData._count);
                }
            }
        }

        if (ZaldaDor.Logic.CLotteryNew.enumLotteryCostType.enumLotteryCostType_BindDiammond == ZaldaDor.Logic.CLotteryNew.GetInstance().costType)
        {
            m_title.text = CTextHelp.GetInstance().GetText("bindDiammondTitle");
        }
        else
        {
            m_title.text = CTextHelp.GetInstance().GetText("diammondTitle");
        }
        CMiscHelp.SetActive(this, true);
    }
    
    void Update()
    {
        // Reveal stops once m_index reaches the number of draws.
        if (m_index >= ZaldaDor.Logic.CLotteryNew.GetInstance().GetLotteryResult()._baridNum)
        {
            return;
        }

        // Elapsed frame time is added in whole milliseconds. At 16 ms per frame, the 13th frame
        // reaches 208, passes the 200 threshold, resets to 0 and reveals the next slot. Any
        // surplus over 200 is dropped.
        m_leftTime += (int)(Time.deltaTime* 1000);
        if (m_leftTime / 200 > 0)
        {
            m_leftTime = 0;
            CMiscHelp.SetActive(m_itemList[m_index], true);
            m_index++;
        }
    }

    void OnClose()
    {
        CMiscHelp.SetActive(this, false);

        ZaldaDor.Logic.CEffectWndManager.GetInstance().Resume();
    }
}
