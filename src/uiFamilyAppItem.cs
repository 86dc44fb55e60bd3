/*
 * Finds the name, pingName and message child labels of an application row when OnPageInit runs; a
 * missing child makes GetComponent fail.
 */
using ZaldaDor.Logic;
using ZaldaDor;
using UnityEngine;
using ZaldaDor.Framework.Misc;

public class uiFamilyAppItem : MonoBehaviour 
{
    private UILabel m_name;
    private UILabel m_pingName;
    private UILabel m_message;

    public void OnPageInit()
    {
        m_name = transform.Find("name").GetComponent<UILabel>();
        m_pingName = transform.Find("pingName").GetComponent<UILabel>();
        m_message = transform.Find("message").GetComponent<UILabel>();
    }

    void OnClkConfirm()
    {
    }

    void OnClkCancel()
    {
    }
}
