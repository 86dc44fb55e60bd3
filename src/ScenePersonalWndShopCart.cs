/*
 * Cart panel that polls CShopCartManager every frame for totals and count, updates the total gold
 * label, and resizes the list to three slots per row. The buy button compares the totals with the
 * main role's GCash and DCash, then shows either a recharge prompt or a purchase confirmation.
 * Confirming builds a CDataArray listing every cart entry, flushes it, and clears the cart.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;


public class ScenePersonalWndShopCart : MonoBehaviour
{
    UILabel m_LabelTotalPrice;
    DMListView m_ListView;

    bool isPageInit;
    public void OnPageInit()
    {
        if(!isPageInit)
        {
            isPageInit = true;
            m_LabelTotalPrice = transform.parent.parent.Find("Panel/uiRootMin/anchorRight/ShopCart/Label_GoldNeeded").GetComponent<UILabel>();
            m_ListView = transform.Find("PanelListView").GetComponent<DMListView>();
            m_ListView.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min, DMListView.ShowCondition.WhenDragging);
        }
    }

    void Awake()
    {
        // Starting at -1 makes the first Update write the total label; m_LastCount 0 means an
        // empty cart causes no list update.
        m_NeedGold = -1;
        m_LastCount = 0;
    }

    public void OnPageShow()
    {
    }

    public void OnPageHide()
    {
    }
    
    int m_NeedGold;
    int m_MyDiamond;
    int m_NeedDiamond;
    int m_LastCount;
    long m_MyGold;

    void Update()
    {
        if(m_NeedGold != CShopCartManager.GetInstance().GetTotalPrice())
        {
            m_NeedGold = CShopCartManager.GetInstance().GetTotalPrice();
            m_LabelTotalPrice.GetComponent<UILabel>().text= m_NeedGold.ToCacheFormatFull();
        }
        if (m_NeedDiamond != CShopCartManager.GetInstance().GetTotalDiamond())
        {
            m_NeedDiamond = CShopCartManager.GetInstance().GetTotalDiamond();
        }
        int _count=CShopCartManager.GetInstance().GetCount();
        if(m_LastCount != _count)
        {
            m_LastCount = _count;
            // Integer division gives one row per three items: 7 items make 3 rows. Dropping to 0
            // items gives (-1)/3+1 = 1 row, whose slots then hide themselves.
            int realCount = (_count - 1) / 3 + 1;
            m_ListView.SetCount(realCount);
            for(int i = 0; i < realCount; i++)
            {
                Transform tf = m_ListView.GetChild(i);
                ScenePersonalShopCartItemGroup group = (null != tf) ? tf.GetComponent<ScenePersonalShopCartItemGroup>() : null;
                if(null != group)
                {
                    group.SetIndexVal(i);
                }
            }
        }
    }

    /// <summary>
    /// After the fixed header values and the count, each entry adds its server id, amount, life and
    /// a code. The code is 14 when bind diamond is allowed, else 5 when the permanent coin price is
    /// 0, else 1.
    /// </summary>
    public static void OnMsgClkResult(bool bConfirmed, CDataArray userData)
    {
        if(bConfirmed)
        {
            CDataArray arr = new CDataArray();
            arr.Push(927);
            arr.Push(-1);
            arr.Push(0);
            int count = CShopCartManager.GetInstance().GetCount();
            arr.Push(count);
            arr.Push(4);
            for(int i = 0; i < count; i++)
            {
                CShopItemData data = CShopCartManager.GetInstance().GetItem(i);
                arr.Push(data.itemServerID);
                arr.Push(data.itemAmount);
                arr.Push(data.itemLife);
                if (data.CanBuyUseBindDiamond == 1)
                {
                    arr.Push(14);
                }
                else
                {
                    arr.Push(0 == data.permanentCoinPrise ? 5 : 1);
                }
            }
            arr.Flush();
            CShopCartManager.GetInstance().Clear();
        }
    }

    public static void OnRechargeMsgClkResult(bool bConfirmed, CDataArray userData)
    {
        if (!bConfirmed)
            return;

        // The recharge page opens only when CurrencyGetManager allows diamonds; the statistic is
        // counted just before.
        if (!CurrencyGetManager.CanDo(enumCurrencyType.DIAMOND))
           return;

           CInputStatistics.Increase(SIT.AddDiamond);
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Recharge);

    }

    void OnClkBuy()
    {
        int count = CShopCartManager.GetInstance().GetCount();
        if(0 >= count)
        {
            return;
        }
        m_MyGold = IHelp.GetMainRole().GetNetProperty().GetLong("GCash", 0L);
        m_MyDiamond = IHelp.GetMainRole().GetNetProperty().GetInt("DCash", 0);
        // The totals come from the last Update; a shortfall in either gold or diamonds leads to
        // the recharge prompt.
        if(m_NeedGold > m_MyGold || m_NeedDiamond > m_MyDiamond)
        {
            CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_ConfirmCancel, CTextHelp.GetInstance().GetText("not_enough_money_please_recharge"), OnRechargeMsgClkResult, null);
            return;
        }
        string text = CTextHelp.GetInstance().GetText("ShopCartBuy_With_Gold_Diamond");
        // The gold total is passed as the first format argument and the diamond total as the
        // second.
        text = string.Format(text, m_NeedGold.ToString(), m_NeedDiamond.ToString());
        CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_ConfirmCancel, text, OnMsgClkResult, null);
    }
}
