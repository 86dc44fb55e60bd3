/*
 * Fills the shared advertisement list with one cell per configured image once the current activity
 * detail is an advertise model. OnPageInit takes the list from the activity manager. OnEnable
 * shows the list, arms a one-shot refresh and requests the current activity's detail. Update polls
 * the manager each frame and runs _SetData once per enable after the detail type matches.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiAdvertiseModel : MonoBehaviour
{
    //资源容器列表
    private DMListView m_PanelList;

    private bool isRefresh;

    protected CActivityAdvertiseModel m_CurrentActivityInfo = null;

    void Awake()
    {
        isRefresh = true;
    }

    public void OnPageInit()
    {
        m_PanelList = CActivityManager.CommonActivityAdvertiseList;
    }

    void Update()
    {
        //逻辑数据类型转换
        IActivityDetail temp = CActivityManager.CurrentActivityDetail;
        m_CurrentActivityInfo = temp != null ? temp as CActivityAdvertiseModel : null;

        if (null == m_CurrentActivityInfo)
        {
            return;
        }

        // The flag is set again in Awake and OnEnable, so the list is rebuilt once each time the
        // page becomes visible, not every frame.
        if (isRefresh)
        {
            isRefresh = false;
            _SetData();
        }
    }

    void OnEnable()
    {
        isRefresh = true;

        CMiscHelp.SetActive(m_PanelList, true);

        //请求活动通用基本信息
        CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
    }

    void OnDisable()
    {
        CMiscHelp.SetActive(m_PanelList, false);
    }

    private void _SetData()
    {
        string fileList = CActivityConfig.GetInstance().GetString(
            CActivityManager.CurrentActivityID,
            "filelist_all",
            "");
        string urlList = CActivityConfig.GetInstance().GetString(
            CActivityManager.CurrentActivityID, 
            "fileUrlList", 
            "");
        string[] _FileList = fileList.Split(',');
        string[] _UrlList = urlList.Split(',');

        int count = _FileList.Length;
        // The cell count follows the file list, and files pair with URLs by position. Only the
        // first min(files, URLs) cells get data: "a.png,b.png" with one URL fills cell 0 and
        // leaves cell 1 as it was.
        m_PanelList.SetCount(count);

        for (int i = 0; i < Mathf.Min(_FileList.Length, _UrlList.Length); ++i )
        {
            uiAdvertiseModelCell cell = m_PanelList.GetChild(i).GetComponent<uiAdvertiseModelCell>();
            if (cell != null)
            {
                cell.gameObject.SetActive(true);
                cell.OnInitUI(_FileList[i], _UrlList[i]);
            }
        }
        
    }

 

}
