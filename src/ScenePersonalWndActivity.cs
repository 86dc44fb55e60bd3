/*
 * Drives the activity page of the personal window. OnPageInit caches the list views and the tab
 * nodes once, and stores four of the list views in static fields of CActivityManager. OnPageShow
 * fades the page in, requests the activity list and selects type 0. Every frame, Update checks the
 * manager's IsInUpdate flag; once the list is ready, it lays out the type tabs (first time only),
 * fills the left list for m_nMainType and picks an entry to select. Selecting an entry calls
 * OnSeletedNew, which builds that activity's prefab on first use, caches it by activity ID and
 * hides all the others. Tab clicks go through ChangeMainType, which raises IsInUpdate so that the
 * next Update rebuilds the list.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;

using System.Collections.Generic;


public class ScenePersonalWndActivity : MonoBehaviour
{
    private DMListView m_activityList;//each page contains two groups
    private Transform  m_activityContent; //activityContent exist only for activity's templates 

    private GameObject[] m_uiRoots;
    /// <summary>
    /// Activity ID to instantiated panel. Entries are only added in OnSeletedNew and never removed
    /// here, so each activity's prefab is built at most once while this component lives.
    /// </summary>
    private Dictionary<int, GameObject> m_uiList;

    /// <summary>
    /// Makes OnPageInit do its lookups only on the first call, so repeated page init does not
    /// recreate m_uiList or reset the tab start position.
    /// </summary>
    private bool isPageInit = false;

    /// <summary>
    /// Activity type currently shown, used as the type index for CActivityManager count and detail
    /// lookups. It is 0 after OnPageShow.
    /// </summary>
    private int m_nMainType;

    /// <summary>
    /// Each tab has an active/disactive pair of nodes. The tab handlers show exactly one of each
    /// pair, so only the selected tab appears lit.
    /// </summary>
    private Transform m_MarvellousAcitveRoot;
    private Transform m_MarvellousDisactiveRoot;
    private Transform m_NewPlayerActiveRoot;
    private Transform m_NewPlayerDisactiveRoot;
    private Transform m_NewServerActiveRoot;
    private Transform m_NewServerDisactiveRoot;
    private Transform m_SpecialAcitveRoot;
    private Transform m_SpecialDisactiverRoot;

    /// <summary>
    /// Indices 0..3 are used both as tab slots and as the type number passed to
    /// GetActiviCountByActivityType.
    /// </summary>
    private Transform[] m_ActivityTypeRoot; // 需要显示的活动类型根节点
    /// <summary>
    /// Set after the first layout and never cleared here, so tab visibility and positions come from
    /// the first ready list only.
    /// </summary>
    private bool m_bActivityTypeRootAlreadyFresh = false; // 标识是否刷新过活动类型根节点
    private Vector3 m_startPosition;  // 活动类型节点的起始位置

    public void OnPageInit()//invoke after defreeze the page
    {
        if (isPageInit)
        {
            return;
        }
        isPageInit = true;

        m_activityList = transform.Find("innerList/uiNewServerActivities").GetComponent<DMListView>();//listView:make sure it is not null
        m_activityContent = transform.Find("main/uiRootMin/uiActivityPage");//templates  must be init in editor
        
        // These list views live in static CActivityManager fields, so other code reaches them
        // through the manager rather than through this component.
        CActivityManager.CommonActivityAwardList = transform.Find("innerList/uiCommonAwardList").GetComponent<DMListView>();
        CActivityManager.CommonActivityAdvertiseList = transform.Find("innerList/uiAdvertiseList").GetComponent<DMListView>();

        CActivityManager.MemberAwardList = CMiscHelp.GetChildComponent<DMListView>(transform, "innerList/uiMemberAwardList");
        CActivityManager.KeepLoginList = CMiscHelp.GetChildComponent<DMListView>(transform, "innerList/uiKeppLoginAwardList");
        
        // Index 0 is the main panel and index 1 the inner list holder. OnPageHide depends on this
        // order, because it passes the page id only to index 0's fade-out.
        m_uiRoots = new GameObject[2];//2pages
        m_uiRoots[0] = transform.Find("main").gameObject;
        m_uiRoots[1] = transform.Find("innerList").gameObject;

        m_activityList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        CActivityManager.CommonActivityAwardList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        CActivityManager.CommonActivityAdvertiseList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        
        m_uiList = new Dictionary<int, GameObject>();

        m_MarvellousAcitveRoot = CMiscHelp.GetChildComponent<Transform>(transform, "main/uiRootMin/uiCommon/bg/whole/SpriteTaskICON/Marvellous/activeRoot");
        m_MarvellousDisactiveRoot = CMiscHelp.GetChildComponent<Transform>(transform, "main/uiRootMin/uiCommon/bg/whole/SpriteTaskICON/Marvellous/disactiveRoot");

        m_NewPlayerActiveRoot = CMiscHelp.GetChildComponent<Transform>(transform, "main/uiRootMin/uiCommon/bg/whole/SpriteTaskICON/NewPlayer/activeRoot");
        m_NewPlayerDisactiveRoot = CMiscHelp.GetChildComponent<Transform>(transform, "main/uiRootMin/uiCommon/bg/whole/SpriteTaskICON/NewPlayer/disactiveRoot");

        m_NewServerActiveRoot = CMiscHelp.GetChildComponent<Transform>(transform, "main/uiRootMin/uiCommon/bg/whole/SpriteTaskICON/NewServer/activeRoot");
        m_NewServerDisactiveRoot = CMiscHelp.GetChildComponent<Transform>(transform, "main/uiRootMin/uiCommon/bg/whole/SpriteTaskICON/NewServer/disactiveRoot");

        m_SpecialAcitveRoot = CMiscHelp.GetChildComponent<Transform>(transform, "main/uiRootMin/uiCommon/bg/whole/SpriteTaskICON/Special/activeRoot");
        m_SpecialDisactiverRoot = CMiscHelp.GetChildComponent<Transform>(transform, "main/uiRootMin/uiCommon/bg/whole/SpriteTaskICON/Special/disactiveRoot");

        m_ActivityTypeRoot = new Transform[4];
        m_ActivityTypeRoot[0] = CMiscHelp.GetChildComponent<Transform>(transform, "main/uiRootMin/uiCommon/bg/whole/SpriteTaskICON/Marvellous");
        m_ActivityTypeRoot[1] = CMiscHelp.GetChildComponent<Transform>(transform, "main/uiRootMin/uiCommon/bg/whole/SpriteTaskICON/NewPlayer");
        m_ActivityTypeRoot[2] = CMiscHelp.GetChildComponent<Transform>(transform, "main/uiRootMin/uiCommon/bg/whole/SpriteTaskICON/NewServer");
        m_ActivityTypeRoot[3] = CMiscHelp.GetChildComponent<Transform>(transform, "main/uiRootMin/uiCommon/bg/whole/SpriteTaskICON/Special");
        // Tabs are packed starting from the first tab's position as set in the editor. The literal
        // vector is used only if the Marvellous node is not found.
        m_startPosition = m_ActivityTypeRoot[0] != null ? m_ActivityTypeRoot[0].localPosition : new Vector3(-187, 273, 0);
    }

    /// <summary>
    /// Back handler. In the "personal" level it forwards the click to the UI camera's object
    /// (DontRequireReceiver, so nothing fails if no one handles it). Elsewhere it hides the page
    /// itself and shows the avatar again, undoing OnPageShow.
    /// </summary>
    private void OnClkReturn2MainPage()
    {
        if (CLevelManager.GetInstance().IsLevel("personal"))
        {
            Camera camUI = IHelp.GetUICamera();
            if (null != camUI)
            {
                camUI.transform.SendMessage("OnClkReturn2MainPage", SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Activity);
            CMiscHelp.SetAvatarVisible(true);
        }
    }

    private void Update()
    {
        // Runs every frame but returns at once unless a rebuild was requested through IsInUpdate.
        UpdateActivityList();
        UpdateActivityAward();
    }

    public void OnPageShow()
    {//this is called in the same frame when activity button is clicked.
        // The avatar stays hidden while the page is open and is shown again by
        // OnClkReturn2MainPage outside the personal level.
        CMiscHelp.SetAvatarVisible(false);
        if ((m_uiRoots != null) && (m_uiRoots.Length > 0))
        {
            for (int i = 0; i < m_uiRoots.Length; ++i)
            {
                CMiscHelp.PlayUIFadeInAnim(m_uiRoots[i]);
            }
        }

        // Clears the previous show's entries before new data is requested.
        m_activityList.Reset();
        CActivityManager.GetInstance().RequestActivityList();

        // ChangeMainType(0) raises IsInUpdate, so the first Update after the list arrives fills
        // type 0. ShowMarvellousTab makes the tab highlight match.
        ChangeMainType(0);
        ShowMarvellousTab();
    }

    public void OnPageHide()
    {
        if ((m_uiRoots != null) && (m_uiRoots.Length > 0))
        {
            for (int i = 0; i < m_uiRoots.Length; ++i)
            {
                // Only the main root's fade-out gets the page id; the inner list fades with null.
                // If OnPageInit never ran and there are no roots, the page is hidden immediately.
                if (i == 0)
                {
                    CMiscHelp.PlayUIFadeOutAnim(m_uiRoots[i], enumPersonPage.PersonPage_Activity);
                }
                else
                {
                    CMiscHelp.PlayUIFadeOutAnim(m_uiRoots[i], null);
                }
            }
        }
        else
        {
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Activity);
        }
    }

    private void UpdateActivityList()
    {
        // While the list is not ready, IsInUpdate stays set and the rebuild is retried on the next
        // frame.
        if (!CActivityManager.GetInstance().IsInUpdate)
            return;
        
        if (CActivityManager.GetInstance().IsActivityListReady())
        {
            if (!m_bActivityTypeRootAlreadyFresh)
            {
                SetAvitivtyTypeStateAndPosition();
                m_bActivityTypeRootAlreadyFresh = true;
            }
            // Cleared before building, so each request builds the list once.
            CActivityManager.GetInstance().IsInUpdate = false;
            
            // First pass collects activity IDs as strings for SetCount, which creates the rows.
            // The second pass configures each row.
            int count = CActivityManager.GetInstance().GetActiviCountByActivityType(m_nMainType);                        
            List<string> showNameList = new List<string>();
            for (int i = 0; i < count; i++)
            {
                IActivityDetail actDetail = CActivityManager.GetInstance().GetActivityDetailByMainTypeAndIndex(m_nMainType, i);
                showNameList.Add(actDetail.ActivityID.ToString());
            }
            
            m_activityList.SetCount(count, showNameList.ToArray());
            
            //seleted
            int selectedIndex = 0;
            // Selection rule: the first activity that CSignsManager reports as new wins. Until one
            // is found, an entry matching CurrentActivityID is taken if NeedActiveLastSelection is
            // set. Otherwise index 0 is used. Example: IDs [5,7,9], current ID 7, new sign only on
            // 9: i=1 sets selectedIndex to 1, then i=2 sets it to 2 and stops further checks.
            bool hasNewActivity = false;
            for (int i = 0; i < count; i++)
            {
                uiActivityListItem Item = m_activityList.GetChild(i).GetComponent<uiActivityListItem>();

                // Rows without an item component or a detail are skipped but still keep their
                // index position.
                if (null == Item)
                {
                    continue;
                }

                IActivityDetail actDetail = CActivityManager.GetInstance().GetActivityDetailByMainTypeAndIndex(m_nMainType, i);
                if (null == actDetail)
                {
                    continue;
                }

                if (!hasNewActivity)
                {
                    hasNewActivity = CSignsManager.GetInstance().IsExistActivity(actDetail.ActivityID);
                    if (hasNewActivity)
                    {
                        selectedIndex = i;
                    }
                    else
                    {
                        if (CActivityManager.NeedActiveLastSelection)
                        {
                            if (CActivityManager.CurrentActivityID == actDetail.ActivityID)
                            {
                                selectedIndex = i;
                            }
                        }
                    }
                }
                // Label is the localized name, prefixed with its 1-based position unless the ID is
                // -1. For example, index 2 named "X" shows "3. X".
                string strText = string.IsNullOrEmpty(actDetail.ActivityName) ? "" : CTextHelp.GetInstance().GetText(actDetail.ActivityName);
                if (actDetail.ActivityID != -1)
                {
                    strText = (i + 1) + ". " + strText;
                }
                // Every row reports its selection through OnSeletedNew.
                Item.InitItem(actDetail.ActivityID, strText, false, new uiActivityListItem.OnSelectedCallback(OnSeletedNew));
            }
            
            m_activityList.MoveToIndex(selectedIndex);
            m_activityList.SetActive(selectedIndex);
            // Signs are refreshed after the new-activity check above has used them.
            CSignsManager.GetInstance().RefreshSigns();
        }
    }
    private void OnSeletedNew(int activityID)
    {
        // Unknown IDs are ignored. Otherwise the ID is stored in CurrentActivityID so the next
        // rebuild can reselect it when NeedActiveLastSelection is set.
        IActivityDetail actDetail = CActivityManager.GetInstance().GetActivityDetail(activityID);
        if (actDetail == null)
            return;
        CActivityManager.CurrentActivityID = actDetail.ActivityID;
        GameObject uiCurrentActivity = null;
        Dictionary<int, GameObject>.Enumerator iter = m_uiList.GetEnumerator();
        while (iter.MoveNext())
        {
            if (iter.Current.Key == activityID)
            {
                uiCurrentActivity = iter.Current.Value;
            }
            else
            //UI hide
            {
                // Every cached panel except the selected one is hidden.
                CMiscHelp.SetActive(iter.Current.Value, false);
            }
        }

        if (null == uiCurrentActivity)
        {
            // Prefab path uses the configured template name, or the activity ID if none is set.
            // For example, ID 12 with no template_name loads "Prefab/ui/activity/activity_12". The
            // object is still named by ID, whatever the template.
            string templeteName = CActivityConfig.GetInstance().GetString(actDetail.ActivityID, "templete_name", "");
            string actDetailTemplete = string.IsNullOrEmpty(templeteName) ? actDetail.ActivityID.ToString() : templeteName;
            uiCurrentActivity = CMiscHelp.Instantiate("Prefab/ui/activity/activity_" + actDetailTemplete) as GameObject;

            if (null != uiCurrentActivity)
            {
                // Reparented under the content node with local position and scale reset, so the
                // prefab sits at the content origin whatever its saved transform.
                uiCurrentActivity.transform.parent = m_activityContent;
                uiCurrentActivity.transform.localPosition = Vector3.zero;
                uiCurrentActivity.transform.localScale = Vector3.one;
                uiCurrentActivity.name = "activity_" + actDetail.ActivityID.ToString();
                // Cached only when instantiation succeeded, so a failed load is retried on the
                // next selection.
                m_uiList.Add(activityID, uiCurrentActivity);
            }
        }

        CMiscHelp.SetActive(uiCurrentActivity, true);
    }


    private void UpdateActivityAward()
    {
    }
    
    #region Listeners
    
    // 设置杂项活动类型根节点激活状态  - 请确保已经获了可以接受
    private void SetAvitivtyTypeStateAndPosition()
    {
        // Tabs with no activities are hidden. The others are placed left to right, offsetX apart,
        // with no gaps. Example: counts [3,0,2,1], offset 140, start x s: Marvellous at s,
        // NewServer at s+140, Special at s+280.
        int nMaxActivityType = 4;//temporarily static

        List<int> listNeedActive = new List<int>();
        for (int i = 0; i < nMaxActivityType; i++)//begin with 0
        {
            int count = CActivityManager.GetInstance().GetActiviCountByActivityType(i);
            if (0 >= count)
            {
                CMiscHelp.SetActive(m_ActivityTypeRoot[i], false);
            }
            else
            {
                listNeedActive.Add(i);
            }
        }

        // 140 is passed as the default for the ActivityTypeXOffset setting.
        int offsetX = CMiscConfig.GetInstance().GetInt("ActivityTypeXOffset", 140);
        for (int i = 0; i < listNeedActive.Count; i++)
        {
            Transform trans = m_ActivityTypeRoot[listNeedActive[i]];
            CMiscHelp.SetActive(trans, true);
            if (trans != null)
            {
                trans.localPosition = new Vector3(m_startPosition.x + offsetX * i, m_startPosition.y, m_startPosition.z);
            }
        }
    }

    private void OnClkMarvellousBtn()
    {
        // Clicking the tab already shown does nothing, so no rebuild is requested.
        if (m_nMainType != (int)eActivtyType.MarvellousAcitvity)
        {
            ChangeMainType((int)eActivtyType.MarvellousAcitvity);
            ShowMarvellousTab();
        }
    }
    // The first tab lit, the other three dimmed.
    private void ShowMarvellousTab()
    {
        CMiscHelp.SetActive(m_MarvellousAcitveRoot, true);
        CMiscHelp.SetActive(m_MarvellousDisactiveRoot, false);
        CMiscHelp.SetActive(m_NewPlayerActiveRoot, false);
        CMiscHelp.SetActive(m_NewPlayerDisactiveRoot, true);
        CMiscHelp.SetActive(m_NewServerActiveRoot, false);
        CMiscHelp.SetActive(m_NewServerDisactiveRoot, true);
        CMiscHelp.SetActive(m_SpecialAcitveRoot, false);
        CMiscHelp.SetActive(m_SpecialDisactiverRoot, true);
    }
    private void OnClkNewPlayerBtn()
    {
        // Each tab handler switches type and then lights only its own tab, following the same
        // pattern as ShowMarvellousTab.
        if (m_nMainType != (int)eActivtyType.NewPlayerAcitvity)
        {
            ChangeMainType((int)eActivtyType.NewPlayerAcitvity);
            CMiscHelp.SetActive(m_MarvellousAcitveRoot, false);
            CMiscHelp.SetActive(m_MarvellousDisactiveRoot, true);
            CMiscHelp.SetActive(m_NewPlayerActiveRoot, true);
            CMiscHelp.SetActive(m_NewPlayerDisactiveRoot, false);
            CMiscHelp.SetActive(m_NewServerActiveRoot, false);
            CMiscHelp.SetActive(m_NewServerDisactiveRoot, true);
            CMiscHelp.SetActive(m_SpecialAcitveRoot, false);
            CMiscHelp.SetActive(m_SpecialDisactiverRoot, true);
        }
    }
    private void OnClkNewServerBtn()
    {
        if (m_nMainType != (int)eActivtyType.NewServerActivity)
        {
            ChangeMainType((int)eActivtyType.NewServerActivity);
            CMiscHelp.SetActive(m_MarvellousAcitveRoot, false);
            CMiscHelp.SetActive(m_MarvellousDisactiveRoot, true);
            CMiscHelp.SetActive(m_NewPlayerActiveRoot, false);
            CMiscHelp.SetActive(m_NewPlayerDisactiveRoot, true);
            CMiscHelp.SetActive(m_NewServerActiveRoot, true);
            CMiscHelp.SetActive(m_NewServerDisactiveRoot, false);
            CMiscHelp.SetActive(m_SpecialAcitveRoot, false);
            CMiscHelp.SetActive(m_SpecialDisactiverRoot, true);
        }
    }

    private void OnClkSpecialBtn()
    {
        if (m_nMainType != (int)eActivtyType.SpecialActivity)
        {
            ChangeMainType((int)eActivtyType.SpecialActivity);
            CMiscHelp.SetActive(m_MarvellousAcitveRoot, false);
            CMiscHelp.SetActive(m_MarvellousDisactiveRoot, true);
            CMiscHelp.SetActive(m_NewPlayerActiveRoot, false);
            CMiscHelp.SetActive(m_NewPlayerDisactiveRoot, true);
            CMiscHelp.SetActive(m_NewServerActiveRoot, false);
            CMiscHelp.SetActive(m_NewServerDisactiveRoot, true);
            CMiscHelp.SetActive(m_SpecialAcitveRoot, true);
            CMiscHelp.SetActive(m_SpecialDisactiverRoot, false);
        }
    }
    // 切换子类型主函数
    private void ChangeMainType(int index)
    {
        // Only stores the type and raises the flag. The list is rebuilt by UpdateActivityList on a
        // later frame, which also clears the flag.
        m_nMainType = index;
        CActivityManager.GetInstance().IsInUpdate = true;
    }
    #endregion
}
