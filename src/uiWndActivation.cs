/*
 * Activation-code window: OnPageInit caches the input label once, OnOpen clears it, and
 * OnBtnClickProc dispatches on the clicked object's name.
 */
using System;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Net.Protocol;
using ZaldaDor.Framework.Misc;

public class uiWndActivation : MonoBehaviour
{
    private UILabel          m_ActivationCode;
    private bool isPageInit = false;

    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_ActivationCode = transform.Find("inputActivationCode/Label").GetComponent<UILabel>();
        }
    }

    private void OnOpen()
    {
        m_ActivationCode.text = "";
    }

    private void OnBtnClickProc(GameObject destObj)
    {
        if (null == destObj)
            return;

        switch (destObj.name)
        {
            // An empty code only shows a hint; otherwise the code is sent as a CMsgActivationCode
            // and the window stays open. btnClose hides the window, and other names are ignored.
            case "btnOK":
                {
                    if (String.IsNullOrEmpty(m_ActivationCode.text))
                    {
                        CMiscHelp.ShowMessageHint("activation_code_is_empty", true);
                        return; 
                    }

                    CMsgActivationCode nNet = new CMsgActivationCode();
                    nNet.activationCode = m_ActivationCode.text;
                    CRoot.GetInstance().GetNetService().SendMsgStruct(nNet);
                }
                break;

            case "btnClose":
                gameObject.SetActive(false);
                break;
        }
    }
}
