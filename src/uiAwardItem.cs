/*
 * Award row whose label shows a day-count condition. OnPageInit finds the label and passes two
 * lists of child paths to the inherited setup. InitAward then stores the listener and condition.
 * Clicks report that condition to the listener.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 每日登陆
/// </summary>
public class uiAwardItem : uiActivityAward
{
    /// <summary>
    /// OnClickItem invokes this with the stored condition value, not with a list position.
    /// </summary>
    public delegate void OnAcceptItem(int itemIndex);

    private UILabel             m_uiDesc;
    private int m_condition;
    private OnAcceptItem m_listener;
    /// <summary>
    /// Set by the first OnPageInit call, so later calls from Awake or from outside do nothing.
    /// </summary>
    private bool                m_isPageInit;
    void Awake()
    {
        OnPageInit();
    }
    public void OnPageInit()
    {
        if (m_isPageInit)
            return;
        m_isPageInit = true;
        
        m_uiDesc = transform.Find("Label").GetComponent<UILabel>();

        // Child names and paths handed to the inherited OnPageInit overload, each list in the
        // order given.
        List<string> uiAwardItemArr     = new List<string>();
        uiAwardItemArr.Add("gift1");
        uiAwardItemArr.Add("gift2");
        uiAwardItemArr.Add("gift3");

        List<string> uiBubleArr         = new List<string>();
        uiBubleArr.Add("btn");
        uiBubleArr.Add("btn/root/Label");
        uiBubleArr.Add("btn/root/button");

        OnPageInit(uiAwardItemArr, uiBubleArr);
    }

    void Start()
    {
        // Repeats the formatting in InitAward, because InitAward skips the label when it runs
        // before the label is found. With no prior InitAward the condition is 0 and the label
        // shows 0.
        m_uiDesc.text               = string.Format(ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("awardItem_DayLabel"), new object[] { m_condition.ToString() });
    }
    void Update()
    {
        OnFreshIcon();
    }

    private void OnClickItem()
    {
        if (null != m_listener)
        {
            m_listener(m_condition);
        }
    }
    private void OnClickItem0(GameObject go)
    {
        OnClickItema(go);
    }
    
    public void InitAward(ZaldaDor.Logic.enumAwardState acceptState, ZaldaDor.Logic.CAwardList awardArr, OnAcceptItem listener, int condition)
    {
        // The inherited overload gets a null listener; this class keeps its own and calls it from
        // OnClickItem.
        InitAward(acceptState,awardArr,null);
        m_listener          = listener;
        m_condition         = condition;
        // Null when InitAward runs before OnPageInit; Start fills the label later.
        if (null != m_uiDesc)
        {
            m_uiDesc.text   = string.Format(ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("awardItem_DayLabel"), new object[]{m_condition.ToString()});
        }
    }

    void OnActive()
    {
    }

    void OnDisactive()
    {
        
    }
}
