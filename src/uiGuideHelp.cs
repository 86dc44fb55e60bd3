/*
 * Builds the guild-challenge reward help page: a personal row, a boss row and up to 21 ranked rows
 * under a scroll window. OnPageInit attaches row scripts and lays the ranked rows out. OnInit then
 * fills them from the challenge manager for the current boss ID and sets the scroll limit. OnInit
 * depends on the row references set by OnPageInit, so OnPageInit has to run first.
 */
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Resource;
using UnityEngine;


public class uiGuideHelp : MonoBehaviour
{
    /* ============================ public functions =================================== */

    void Start()
    {
        // Start fills the page, so the row references from OnPageInit must already exist at this
        // point.
        OnInit();
    }

    public void OnPageInit()
    {
        m_PriseItem = new List<uiGuideAwardItem>();
        m_scrollWnd = transform.Find("uiRootMin");
        m_PersonalItem = transform.Find("uiRootMin/Wnd/ItemList/ItemPersonal").gameObject.AddComponent<uiGuideAwardItem>();
        m_BOSSItem = transform.Find("uiRootMin/Wnd/ItemList/ItemBOSS").gameObject.AddComponent<uiGuideAwardItem>();
        for (int index = 0; index < 21; ++index)
        {
            uiGuideAwardItem item = transform.Find("uiRootMin/Wnd/ItemList/Item" + index).gameObject.AddComponent<uiGuideAwardItem>();
            m_PriseItem.Add(item);
            // Ranked rows are stacked 100 units apart below an offset of -360: row 0 sits at y =
            // -360 and row 3 at y = -660.
            item.transform.localPosition = (Vector3.down * 100f * index) + new Vector3(0f, -360f, 0f);
        }
        m_LabelDesc = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/Wnd/Label_Instruction");
    }

    public void OnInit()
    {
        // All three lookups use the same boss ID from the manager's CDataBossID.
        List<GuidePriseItemCell> prisePersonal = CNewGuildChallengeManager.GetInstance().RequestPersonalPriseByID(CNewGuildChallengeManager.GetInstance().CDataBossID.Data);
        // With ranks 0 and 0, uiGuideAwardItem.OnInit falls through to the single-rank caption and
        // formats it with 0.
        var personalItem = new GuidePriseItem(0, 0, prisePersonal);
        m_PersonalItem.OnInit(personalItem);
        List<GuidePriseItemCell> priseBoss = CNewGuildChallengeManager.GetInstance().RequestBOSSPriseByID(CNewGuildChallengeManager.GetInstance().CDataBossID.Data);
        var bossItem = new GuidePriseItem(0, 0, priseBoss);
        m_BOSSItem.OnInit(bossItem);
        List<GuidePriseItem> prise2List = CNewGuildChallengeManager.GetInstance().RequestGuidePriseByBossID(CNewGuildChallengeManager.GetInstance().CDataBossID.Data);
        // Only the first prise2List.Count rows are activated and filled; the remaining rows keep
        // their current state.
        for (int index = 0; index < prise2List.Count; ++index)
        {
            CMiscHelp.SetActive(m_PriseItem[index], true);
            m_PriseItem[index].OnInit(prise2List[index]);
        }
        // The scroll limit is 130 units per entry: 5 entries give 650. This differs from the
        // 100-unit row spacing used in OnPageInit.
        m_scrollWnd.GetComponent<DMScrollWnd>().m_fMax = prise2List.Count * 130f;
    }

    /* ============================ delegates =================================== */

    void OnClkClose(GameObject go)
    {
        // Closes the page through the window controller rather than deactivating this object
        // directly.
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_GuideHelp);
    }

    /* ============================ members =================================== */

    private UILabel m_LabelDesc;
    private List<uiGuideAwardItem> m_PriseItem;
    private uiGuideAwardItem m_PersonalItem;
    private uiGuideAwardItem m_BOSSItem;
    private Transform m_scrollWnd;
}
