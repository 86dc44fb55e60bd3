/*
 * Shows the pet energy purchase panel and sends the purchase request. OnPageInit caches the labels
 * and sets the fixed price caption, so it must run before SetData. SetData fills the title, the
 * energy gain and the diamond price from CPetConfig for the next purchase. The buy button and the
 * page hide both send ClickBuyChangeShow up the hierarchy, and the button also asks CPetManager to
 * buy energy for the selected pet.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class PetBuyEnergy : MonoBehaviour
{
    UILabel m_TitleAppendMsg;

    UILabel m_EnergyDesc;

    UILabel m_EnergyPrice;
    UILabel m_PriceName;

    public void OnPageInit()
    {
        m_TitleAppendMsg = transform.Find("root/Panel/Title/jinritxt").GetComponent<UILabel>();

        m_EnergyDesc = transform.Find("root/Panel/neirong/txt01").GetComponent<UILabel>();

        m_EnergyPrice = transform.Find("root/Panel/neirong/txt03").GetComponent<UILabel>();
        m_PriceName = transform.Find("root/Panel/neirong/txt02").GetComponent<UILabel>();
        m_PriceName.text = CTextHelp.GetInstance().GetText("HeartPopPanel_neirong_jiage");
    }

    public void SetData(int leftNum)
    {
        int maxCount = CPetConfig.GetInstance().GetBuyEnergyMaxNum();
        // Ordinal of the purchase about to be made: with a maximum of 5 and leftNum 5 this gives
        // 1, and with leftNum 1 it gives 5.
        int curCount = maxCount - leftNum+1;
        CPetConfig.PetBuyEnergyDataConfigUnit unit = CPetConfig.GetInstance().GetBuyDataconfig(curCount);
        m_TitleAppendMsg.text = string.Format(CTextHelp.GetInstance().GetText("Energy_Wnd_Title_Desc"), leftNum);
        m_EnergyDesc.text = string.Format(CTextHelp.GetInstance().GetText("Energy_Wnd_Buy_Desc"), unit.addEnergy);
        m_EnergyPrice.text = unit.needDiamond.ToString();
    }

    void OnBtnClickCallback()
    {
        SendMessageUpwards("ClickBuyChangeShow", SendMessageOptions.DontRequireReceiver);
        CPetManager.GetInstance().RequestBuyEnergy(CPetManager.GetInstance().CurrentSelectedPetID);
    }


    void OnPageHide()
    {
        SendMessageUpwards("ClickBuyChangeShow", SendMessageOptions.DontRequireReceiver);
    }
}
