/*
 * Confirms removing the jewel embedded in the cloth that uiMagicWorkShopFlood currently shows. A
 * checkbox toggles m_isSelected, and each show resets it to unchecked. On OK, an unchecked box
 * sends a flood request with 0. A checked box maps the jewel level to a prop id and sends the
 * request with -1 when that prop is owned; otherwise it opens a confirm box whose callback sends
 * the same -1 request.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;

public class uiMagicWorkShopRemove : IMonoBase
{
    public override void OnPageInit()
    {
        m_duiGou = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/uiRoot/Select/gou");

        BindBtnClk("uiRootMin/uiRoot/Button/btnClose", OnClkClose);
        BindBtnClk("uiRootMin/uiRoot/Button/btnOK", OnClkOK);
        BindBtnClk("uiRootMin/uiRoot/Select", OnClkUseOrNot);
    }

    public override void OnPageShow()
    {
        // Every show starts unchecked, so a choice never carries over from an earlier visit.
        m_isSelected = false;
        CMiscHelp.SetActive(m_duiGou.gameObject, m_isSelected);
    }

    private void OnClkClose(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_MagicRemove);
        CMiscHelp.SetAvatarVisible(true);
    }

    private void OnClkUseOrNot(GameObject go)
    {
        m_isSelected = !m_isSelected;
        CMiscHelp.SetActive(m_duiGou.gameObject, m_isSelected);
    }

    private void OnClkOK(GameObject go)
    {
        if (m_isSelected)
        {
            // A cloth with no EmbedGemId property falls back to 0 before the level lookup.
            int m_curLevel = MagicWorkShopConfig.GetInstance().GetJevelLevelById(uiMagicWorkShopFlood.m_CurShowCloth.property.GetInt("EmbedGemId", 0));
            if (0 >= m_curLevel)
            {
                // A level of 0 or less returns here without hiding the page or restoring the
                // avatar.
                return;
            }
            // Levels map to props in bands: level 3 uses 10403, level 5 uses 10402, and level 7
            // uses 10401.
            if (4 >= m_curLevel)
            {
                RemoveJewelByProp(10403);
            }
            else if (6 >= m_curLevel)
            {
                RemoveJewelByProp(10402);
            }
            else
            {
                RemoveJewelByProp(10401);
            }
        }
        else
        {
            MagicWorkShopMainManager.GetInstance().RequestFlood(uiMagicWorkShopFlood.m_CurShowCloth.serverID, 0);
        }

        // The page is hidden even when RemoveJewelByProp has just opened the confirm box, so that
        // box outlives this page.
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_MagicRemove);
        CMiscHelp.SetAvatarVisible(true);
    }

    //确认消耗道具消息回掉函数
    private void OnClickCallBack(bool bConfirmed, CDataArray userData)
    {
        // Cancelling sends nothing; confirming sends the same -1 request that an owned prop would
        // have sent.
        if (bConfirmed)
        {
            MagicWorkShopMainManager.GetInstance().RequestFlood(uiMagicWorkShopFlood.m_CurShowCloth.serverID, -1);
        }
    }

    //根据摘除道具类型判断材料款你是否足够
    private void RemoveJewelByProp(int propId)
    {
        if (0 < CPropManager.GetInstance().GetPropAmount(propId))
        {
            MagicWorkShopMainManager.GetInstance().RequestFlood(uiMagicWorkShopFlood.m_CurShowCloth.serverID, -1);
        }
        else
        {
            CMsgBoxControl.GetInstance().SetPivot(UIWidget.Pivot.Left);
            string text = CTextHelp.GetInstance().GetText("prop_not_enough", "");
            string price = "";
            string name = "";
            // A prop id outside the three handled here leaves price and name empty in the message.
            if (10401 == propId)
            {
                price = CTextHelp.GetInstance().GetText("prop_gold_price", "");
                name = CTextHelp.GetInstance().GetText("prop_gold", "");
            }
            if (10402 == propId)
            {
                price = CTextHelp.GetInstance().GetText("prop_silver_price", "");
                name = CTextHelp.GetInstance().GetText("prop_silver", "");
            }
            if (10403 == propId)
            {
                price = CTextHelp.GetInstance().GetText("prop_copper_price", "");
                name = CTextHelp.GetInstance().GetText("prop_copper", "");
            }

            // The price and name fill the prop_not_enough text as format arguments 0 and 1.
            string text1 = string.Format(text, price, name);
            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, text1, OnClickCallBack);
        }
    }


    #region var

    private Transform m_duiGou = null;
    private bool m_isSelected = false;
    
    #endregion
}
