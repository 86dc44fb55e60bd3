/*
 * Keeps one red bag entry's description label in step with its public redbagDesc field: Start
 * copies the field into the label, and then Update copies it every frame. OnPageInit must run
 * before Start, because Start writes to the label that OnPageInit looks up.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiRedBagItem : MonoBehaviour
{
    UILabel m_redbagDesc;
    UILabel m_redbagClk;

    public int redbagID;
    public int result;
    public string redbagDesc;

    private string desc1;
    private string desc2;

    public void OnPageInit()
    {
        m_redbagDesc = CMiscHelp.GetChildComponent<UILabel>(transform, @"redbagDesc");
        m_redbagClk = CMiscHelp.GetChildComponent<UILabel>(transform, @"redbagClk");
    }
    void Start()
    {
        m_redbagDesc.text = redbagDesc;
    }
    public void OnPageShow()
    {
    }
    void Update()
    {
        m_redbagDesc.text = redbagDesc;
    }

    /// <summary>
    /// Stores the ID in the shared manager, where the other red bag pages read it. With no cached
    /// result, or with Result 1, it requests opening and shows the open page. Otherwise it requests
    /// info and shows the result page. IDs of zero or less are ignored.
    /// </summary>
    void OnClkRedbag(GameObject go)
    {
        if (redbagID > 0)
        {
            CRedBagManager.GetInstance().RedBagID = redbagID;
            RedBagResult redbagResult = CRedBagManager.GetInstance().GetRedBagResultByID(redbagID);
            if (redbagResult == null || redbagResult.Result == 1)
            {
                CRedBagManager.GetInstance().RequestOpenRedBag(redbagID);
                CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_RedbagOpen);
            }
            else
            {
                CRedBagManager.GetInstance().RequestGetRedBagInfo(redbagID);
                CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_RedbagResult);
            }
        }
    }
}
