/*
 * Shows the player's name with the received and sent coin totals on a two-tab page. OnPageInit
 * finds the widgets, binds the close button and the two off buttons, and registers for per-frame
 * updates. OnPageShow reads the name from the main role's "Name" network property. Update
 * refreshes both totals from CRedBagManager every frame, whether or not they are shown. Clicking
 * an off button swaps which on button, off button, caption and count is active.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using System.Security.Cryptography;
using System.Web;

public class uiRedBagMine : IMonoBase
{
    Transform           m_CloseBtn;
    Transform           m_GetBtnOn;
    Transform           m_GetBtnOff;
    Transform           m_SendBtnOn;
    Transform           m_SendBtnOff;
    UILabel             m_UserName;             
    UILabel             m_GetCoinNum;   
    UILabel             m_SendCoinNum;  
    Transform           m_GetLabel;
    Transform           m_SendLabel;
    string              userName;

    public override void OnPageInit()
    {
        m_CloseBtn = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/closeButton");
        m_GetBtnOn = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/button/1/btnon");
        m_GetBtnOff = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/button/1/btnoff");
        m_SendBtnOn = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/button/2/btnon");
        m_SendBtnOff = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/button/2/btnoff");
        m_UserName = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/NR/label1");
        m_GetCoinNum = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/NR/label2");
        m_GetLabel = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/NR/label3");
        m_SendLabel = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/NR/label4");
        m_SendCoinNum = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/NR/label5");

        BindBtnClk("uiRootMin/closeButton", OnClkClose);
        // Only the off buttons are bound. A tab is selected by clicking the button shown as off,
        // and its handler hides that button, so the visible on button has no handler.
        BindBtnClk("uiRootMin/button/1/btnoff", OnClkGetBtnOff);
        BindBtnClk("uiRootMin/button/2/btnoff", OnClkSendBtnOff);
        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);
    }
    public override void Update()
    {
        // Both labels are written even while hidden, so switching tabs shows a current value at
        // once.
        m_GetCoinNum.text = CRedBagManager.GetInstance().GetCoin.ToString();
        m_SendCoinNum.text = CRedBagManager.GetInstance().SendCoin.ToString();
    }
    public override void OnPageShow()
    {
        userName = ZaldaDor.IHelp.GetMainRole().GetNetProperty().GetWideStr("Name", "");
        m_UserName.text = userName;
    }

    void OnClkClose(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_RedbagMine);
    }

    void OnClkGetBtnOff(GameObject go)
    {
        // Selecting the get tab shows label4 (m_SendLabel) with the get count and hides label3.
        // OnClkSendBtnOff puts each of these eight objects into the opposite state.
        CMiscHelp.SetActive(m_GetBtnOn.gameObject, true);
        CMiscHelp.SetActive(m_GetBtnOff.gameObject, false);
        CMiscHelp.SetActive(m_SendBtnOn.gameObject, false);
        CMiscHelp.SetActive(m_SendBtnOff.gameObject, true);
        CMiscHelp.SetActive(m_GetLabel.gameObject, false);
        CMiscHelp.SetActive(m_SendLabel.gameObject, true);
        CMiscHelp.SetActive(m_GetCoinNum.gameObject, true);
        CMiscHelp.SetActive(m_SendCoinNum.gameObject, false);
    }

    void OnClkSendBtnOff(GameObject go)
    {
        CMiscHelp.SetActive(m_GetBtnOn.gameObject, false);
        CMiscHelp.SetActive(m_GetBtnOff.gameObject, true);
        CMiscHelp.SetActive(m_SendBtnOn.gameObject, true);
        CMiscHelp.SetActive(m_SendBtnOff.gameObject, false);
        CMiscHelp.SetActive(m_GetLabel.gameObject, true);
        CMiscHelp.SetActive(m_SendLabel.gameObject, false);
        CMiscHelp.SetActive(m_GetCoinNum.gameObject, false);
        CMiscHelp.SetActive(m_SendCoinNum.gameObject, true);
    }
}
