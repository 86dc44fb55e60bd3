using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

/// <summary>
/// Checkout of one good (the balance page): its name, count and cost in the chosen pay type. A
/// buy the role cannot pay for stays here (the currency check tells why); bound diamonds are
/// checked by the buy itself. Confirm and cancel go back to the caller with its data.
/// </summary>
public class BalanceWnd : MonoBehaviour
{
    UILabel m_Name;
    UILabel m_Count;
    UILabel m_Total;
    CDataArray m_Data;
    ScenePersonalWndShop.OnClickMsgCallBack m_OnBuy;
    ScenePersonalWndMyPackage.OnClickMsgCallBack m_OnRecycle;
    enumCurrencyType m_Type;
    long m_Cost;

    void Awake()
    {
        m_Name = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/label_name");
        m_Count = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/label_count");
        m_Total = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/label_total");
        UIEventListener.Get(transform.Find("uiRootMin/btn_ok").gameObject).onClick = OnClkOk;
        UIEventListener.Get(transform.Find("uiRootMin/btn_cancel").gameObject).onClick = OnClkCancel;
    }

    // userData: config id, amount, days, gold price, diamond price (a float when discounted), pay type.
    public void OpenWnd(CDataArray userData, ScenePersonalWndShop.OnClickMsgCallBack callBack)
    {
        Open(userData, callBack, null);
        int payType = userData.GetInt(5);
        m_Type = 1 == payType ? enumCurrencyType.GOLD : 14 == payType ? enumCurrencyType.BINDDIAMOND : enumCurrencyType.DIAMOND;
        int index = enumCurrencyType.GOLD == m_Type ? 3 : 4;
        m_Cost = (long)(userData.GetFloat(index, userData.GetInt(index)) * userData.GetInt(1));
        m_Total.text = m_Cost.ToCacheFormatFull();
    }

    // userData: config id, amount, item's server id.
    public void OpenRecycleWnd(CDataArray userData, ScenePersonalWndMyPackage.OnClickMsgCallBack callBack)
    {
        Open(userData, null, callBack);
        m_Cost = 0;
        m_Total.text = "";
    }

    void Open(CDataArray userData, ScenePersonalWndShop.OnClickMsgCallBack onBuy, ScenePersonalWndMyPackage.OnClickMsgCallBack onRecycle)
    {
        m_Data = userData;
        m_OnBuy = onBuy;
        m_OnRecycle = onRecycle;
        m_Name.text = CShopConfig.GetInstance().GetName(userData.GetInt(0));
        m_Count.text = userData.GetLong(1, userData.GetInt(1)).ToString();
    }

    void OnClkOk(GameObject go)
    {
        if (null != m_OnBuy && enumCurrencyType.BINDDIAMOND != m_Type && !CurrencyGetManager.CheckCurrencyState(m_Type, m_Cost))
        {
            return;
        }
        Close(true);
    }

    void OnClkCancel(GameObject go)
    {
        Close(false);
    }

    void Close(bool bConfirmed)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Blance);
        if (null != m_OnBuy)
        {
            m_OnBuy(bConfirmed, m_Data);
        }
        else if (null != m_OnRecycle)
        {
            m_OnRecycle(bConfirmed, m_Data);
        }
    }
}
