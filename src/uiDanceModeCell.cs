/*
 * Toggles a cell's highlighted child on selection. OnPageInit supplies the child names, with the
 * active-state child first and the normal-state child second.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;

public class uiDanceModeCell : MonoBehaviour
{
    private GameObject m_ActiveState;
    private GameObject m_NormalState;

    private void Awake()
    {
        CMiscHelp.SetActive(m_NormalState, true);
    }

    public void OnPageInit(List<string> list)
    {
        m_ActiveState = transform.Find(list[0]).gameObject;
        m_NormalState = transform.Find(list[1]).gameObject;
    }
    /// <summary>
    /// Only the active child is switched, and the normal child is not touched here.
    /// </summary>
    public void OnSelected()
    {
        CMiscHelp.SetActive(m_ActiveState, true);
    }

    public void OnUnselected()
    {
        CMiscHelp.SetActive(m_ActiveState, false);
    }
}
