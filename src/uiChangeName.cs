/*
 * Runs a dialog for entering or generating a new name. OnPageInit caches the widgets once, and
 * OnPageShow fills them from the manager's InformationContainer. Button clicks are routed by
 * object name to the random, confirm or cancel actions. Each of these goes back through
 * CChangeNameManager, and Update copies any name the manager flags as new into both input labels.
 * OnPageShow must run before a confirm, because DoConfirm reads info without a null check.
 */
using UnityEngine;

using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor;


public class uiChangeName : MonoBehaviour
{
    UILabel m_name;
    Transform m_root;
    Transform m_BackGround;
    UILabel m_Massage;
    UILabel m_title;
    UIInput input;
    UIInput inputRandom;
    UILabel label;
    private bool isPageInit = false;
    CChangeNameInfo info;

    /// <summary>
    /// Runs only once. Later calls return early, so the cached widget references stay the same.
    /// </summary>
    public void OnPageInit()
    {
        if (isPageInit)
            return;

        isPageInit = true;
        m_name = transform.Find("Panel/root/Min/Button/Input/inputbox").GetComponent<UILabel>();
        m_root = transform.Find("Panel/root");
        m_BackGround = transform.Find("Panel/Both");
        m_Massage = transform.Find("Panel/root/Min/Text/massage").GetComponent<UILabel>();
        m_title = transform.Find("Panel/root/Min/Text/ChangeName_LabelItem_000").GetComponent<UILabel>();
        input = transform.Find("Panel/root/Min/Button/Input").GetComponent<UIInput>();
        inputRandom = transform.Find("Panel/root/Min/Button/InputRandom").GetComponent<UIInput>();
        label = transform.Find("Panel/root/Min/Button/InputRandom/inputbox").GetComponent<UILabel>();

        CWndController.GetInstance().SetAnimationRoot(enumPersonPage.PersonPage_ChangeName, new GameObject[] { m_root.gameObject });
    }

    void OnPageShow()
    {
        info = CChangeNameManager.GetInstance().InformationContainer;

        // The two inputs are exclusive: a random-type operation shows only inputRandom, and any
        // other operation shows only the free-text input. Both get the same length limit.
        CMiscHelp.SetActive(inputRandom, info.IsRandomType);
        CMiscHelp.SetActive(input, !info.IsRandomType);

        CMiscHelp.SetActive(m_BackGround, true);
        CMiscHelp.SetInputLimit(input, info.MaxCharNum);
        CMiscHelp.SetInputLimit(inputRandom, info.MaxCharNum);

        CMiscHelp.SetActive(m_root, true);

        m_name.text = info.CurrentName;
        label.text = info.CurrentName;

        m_Massage.text = CChangeNameManager.GetInstance().GetMessage(info.OperationType);
        m_title.text = CChangeNameManager.GetInstance().GetTitle(info.OperationType);
    }

    /// <summary>
    /// Dispatch is by the clicked GameObject's name, so renaming a button in the scene silently
    /// disables it, because unknown names fall to the default and do nothing.
    /// </summary>
    void OnClickButton(GameObject obj)
    {
        if (null == obj)
            return;

        switch (obj.name)
        {
            case "Random":
                DoRandomName();
                break;
            case "Confirm":
                DoConfirm();
                break;
            case "Cancel":
                DoCancel();
                break;
            default:
                return;
        }
    }

    //随机名称
    void DoRandomName()
    {
        // Nothing comes back to this window here. The shown name changes only when Update later
        // sees the manager's refresh flag.
        CChangeNameManager.GetInstance().GetRandomName();
    }

    //确定
    void DoConfirm()
    {
        // Reads the label of whichever input OnPageShow made visible, so the submitted name
        // matches what the user sees.
        if (false == info.IsRandomType)
            CChangeNameManager.GetInstance().NewName = m_name.text;
        else
            CChangeNameManager.GetInstance().NewName = label.text;

        // The window closes only when the request returns true. On false it stays open with the
        // text intact.
        if (CChangeNameManager.GetInstance().RequestChangeName())
        {
            DoCancel();
        }
    }

    //关闭
    void DoCancel()
    {
        if (info != null && info.CancelCallback != null)
        {
            info.CancelCallback(info.OperationType, null);
            // Cleared after the call so a second close cannot fire the same callback twice.
            info.CancelCallback = null;
        }
        m_BackGround.gameObject.SetActive(false);
        m_root.gameObject.SetActive(false);
        // Only the free-text label is cleared. The random input's label keeps its text until the
        // next show or refresh.
        m_name.text = "";
        CChangeNameManager.GetInstance().HideChangeNameWnd();
    }

    void Update()
    {
        if (CChangeNameManager.GetInstance().IsNeedRefreshName)
        {
            // Resetting the flag first makes each new name get copied once rather than every
            // frame.
            CChangeNameManager.GetInstance().IsNeedRefreshName = false;
            m_name.text = CChangeNameManager.GetInstance().NewName;
            label.text = CChangeNameManager.GetInstance().NewName;
        }
    }
}
