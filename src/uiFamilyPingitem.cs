/*
 * Draws one row of the ping request list. SetIndex binds the row to an entry of the family
 * manager's ping data and shows that entry's type icon and name, and activation marks the row as
 * the selected entry.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;

public class uiFamilyPingitem : MonoBehaviour
{
    UILabel m_name;
    GameObject[] m_stateWnd;

    UISprite m_icon;

    int m_index;
    public void OnPageInit()
    {
        m_name = base.transform.Find("label").GetComponent<UILabel>();

        m_stateWnd = new GameObject[2];
        m_stateWnd[0] = base.transform.Find("bgSprite").gameObject;
        m_stateWnd[1] = base.transform.Find("SelectedSprite").gameObject;

        m_icon = base.transform.Find("headSprite").GetComponent<UISprite>();
    }

    public void SetIndex(int index)
    {
        m_index = index;

        // The icon's scale is saved before the sprite name changes and written back afterwards, so
        // the row keeps its scale whatever sprite is set.
        Vector3 pos = m_icon.transform.localScale;
        m_icon.spriteName = ZaldaDor.Logic.CFamilyManager.GetInstance().getSpriteName(ZaldaDor.Logic.CFamilyManager.GetInstance().getPingType(m_index));
        m_icon.transform.localScale = pos;

        m_name.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("familyName_" + (int)(ZaldaDor.Logic.CFamilyManager.GetInstance().getPingType(m_index)));

    }
    void OnActive()
    {
        ZaldaDor.Logic.CFamilyManager.GetInstance().SelectedPingData(m_index);
        SetEnable(true);
    }

    void OnDisactive()
    {
        SetEnable(false);
    }

    /// <summary>
    /// Shows the background sprite when off and the selected sprite when on, never both.
    /// </summary>
    public void SetEnable(bool b)
    {
        m_stateWnd[0].SetActive(!b);
        m_stateWnd[1].SetActive(b);
    }
}
