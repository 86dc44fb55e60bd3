/*
 * Switches a row of page tabs, where each tab has an active object, an inactive object and
 * optionally a button object, all found by child path in OnPageInit. ChangeMainType can be reached
 * from the click handlers or called directly. It ignores hidden indices, shows the active object
 * for the chosen tab and the inactive object for the others, resets the shop sub-type and then
 * notifies the registered handler. OnHideGroup has to run before InitPageIndex for hidden tabs to
 * be switched off.
 */
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;
using UnityEngine;
using ZaldaDor.Logic;

public class ItemPageGroup : MonoBehaviour
{
    public void OnHideGroup(List<int> indexList)
    {
        m_HideIndex = indexList;
    }

    public void OnPageInit(int max, List<string> path)
    {
        // The path list holds max active paths, then max inactive paths, then optionally max
        // button paths, so it needs at least 2*max entries. Button objects are looked up only when
        // there are exactly 3*max entries: for example, max=6 with 18 paths gets buttons, while 12
        // paths does not.
        if (max > 0 && path.Count <= max * 5) //最多5个管理对象
        {
            m_pageMax = max;
            m_PageActive    = new GameObject[max];
            m_PageDisactive = new GameObject[max];
            if (path.Count == max * 3)
            {
                m_btnGroup = new GameObject[max];
            }

            for (int i = 0; i < max; i++)
            {
                m_PageActive[i] = CMiscHelp.GetChildGameObject(transform, path[i]);
                m_PageDisactive[i] = CMiscHelp.GetChildGameObject(transform, path[i + max]);
                // Buttons are filled only when the button array was built for this page count.
                if (m_btnGroup != null && m_btnGroup.Length == m_pageMax)
                {
                    m_btnGroup[i] = CMiscHelp.GetChildGameObject(transform, path[i + max * 2]);
                }
            }
        }
    }
    private void OnClickActivity()
    {
        ChangeMainType(0);
    }
    private void OnClickVip()
    {
        ChangeMainType(1);
    }
    private void OnClickEquip()
    {
        ChangeMainType(2);
    }
    private void OnClickJeweler()
    {
        ChangeMainType(3);
    }
    private void OnClickProp()
    {
        ChangeMainType(4);
    }
    private void OnClickPersonal()
    {
        ChangeMainType(5);
    }
    /// <summary>
    /// Finds the clicked button's index by comparing it with each cached button object. It does
    /// nothing if no button paths were given at init.
    /// </summary>
    private void OnClickPage(GameObject clickedBtn)
    {
        if (m_btnGroup == null)
        {
            return;
        }

        for (int i = 0; i < m_btnGroup.Length; ++i)
        {
            if (clickedBtn.Equals(m_btnGroup[i]))
            { 
                ChangeMainType(i);
            }
        }
    }

    public void ChangeMainType(int type)
    {
        // A click on a hidden tab is dropped entirely, so neither the visuals nor the handler
        // change.
        if (m_HideIndex != null && m_HideIndex.Contains(type))
        {
            return;
        }
        
        InitPageIndex(type);

        if (m_changedHandler != null)
        {
            // The sub-type is reset before the handler runs, so the handler sees sub-type 0. This
            // happens only when a handler is registered.
            ZaldaDor.Logic.CShopManager.GetInstance().SubType = 0;
            m_changedHandler(type);
        }
    }

    public void InitPageIndex(int pageIndex)
    {
        if (m_PageActive == null || m_PageDisactive == null)
        {
            return;
        }
        for (int i = 0; i < m_pageMax; i++)
        {
            // A hidden tab has both of its objects switched off, whatever pageIndex is.
            if (m_HideIndex != null && m_HideIndex.Contains(i))
            {                
                CMiscHelp.SetActive(m_PageActive[i], false);
                CMiscHelp.SetActive(m_PageDisactive[i], false);
            }
            else
            {
                bool _active = (i == pageIndex) ? true : false;
                CMiscHelp.SetActive(m_PageActive[i], _active);
                CMiscHelp.SetActive(m_PageDisactive[i], !_active);

                // When a tab becomes active, the signs under its inactive object's UI-camera path
                // are deleted.
                if ( _active && null != m_PageDisactive[i] )
                    CSignsManager.GetInstance().DeleteSignByRoot(CMiscHelp.FindTransNameFromUICamera(m_PageDisactive[i].transform));
            }
        }
    }
    public void SetChangedHandler(PageChangedHandler handler)
    {
        m_changedHandler = handler;
    }
    private int m_pageMax; //最多5个管理对象;在ivnentory界面存在6个按钮

    private GameObject[] m_btnGroup;

    private GameObject[] m_PageActive;
    private GameObject[] m_PageDisactive;
    //record the index of those should be hidden
    private List<int> m_HideIndex;
    public delegate void PageChangedHandler(int nPageIndex);
    private PageChangedHandler m_changedHandler;
}
