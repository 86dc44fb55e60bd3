/*
 * Drives a song-selection panel that shows songs in rows of four, with six category buttons and a
 * detail view for a requested song. OnPageInit must run first, because it looks up the child
 * transforms that Update, ShowList and the button handlers use. Choosing a category, or enabling
 * the panel, stores the group on the song manager and empties the list. The next Update then sees
 * zero rows and rebuilds the list for that group, optionally scrolling to the current song. A
 * static instance and a static path are shared with the static fade callbacks.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor;

public class uiSongList : MonoBehaviour
{
    //所有分类的ROOT按钮
    Transform[] m_uiCatalogue;
    DMListView m_uiSongList;
    uiSongDetail m_uiSongDetail;           //歌曲详情
    GameObject m_uiListPanel;

    //路径
    static string s_localPath = null;

    static uiSongList s_intance;

    public static uiSongList GetInstance()
    {
        return s_intance;
    }

    void Awake()
    {
        // Statics outlive the component, so the path that OnFadeOutEnd looks up is cleared on each
        // Awake.
        s_localPath = null;
        s_intance = this;
    }

    //--执行OnPageInit后,界面已经显示出来了,但还可以使用下面的相关参数--
    public void OnPageInit()
    {
        m_uiCatalogue = new Transform[6];
        m_uiCatalogue[0] = transform.Find("chooseSongs/listPanel/panelItem/root/catalogue_0");
        m_uiCatalogue[1] = transform.Find("chooseSongs/listPanel/panelItem/root/catalogue_1");
        m_uiCatalogue[2] = transform.Find("chooseSongs/listPanel/panelItem/root/catalogue_2");
        m_uiCatalogue[3] = transform.Find("chooseSongs/listPanel/panelItem/root/catalogue_3");
        m_uiCatalogue[4] = transform.Find("chooseSongs/listPanel/panelItem/root/catalogue_4");
        m_uiCatalogue[5] = transform.Find("chooseSongs/listPanel/panelItem/root/catalogue_5");
        m_uiSongDetail = transform.Find("details").GetComponent<uiSongDetail>();
        m_uiSongList = transform.Find("chooseSongs/listPanel/songList").GetComponent<DMListView>();
        m_uiListPanel = transform.Find("chooseSongs/listPanel").gameObject;
        m_uiSongList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
    }


    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // A refresh request from elsewhere is consumed once and empties the list, which the
        // zero-count check below then rebuilds.
        if (CSongManager.GetInstance().IsRefreshAtOnce)
        {
            CSongManager.GetInstance().IsRefreshAtOnce = false;
            m_uiSongList.DeleteAll();
        }
        // An empty list is the rebuild signal: ChangeList and the refresh flag clear the list
        // rather than filling it directly.
        int count = m_uiSongList.GetCount();
        if (count == 0)
        {
            int songCount = CSongManager.GetInstance().GetGroupSize((int)CSongManager.GetInstance().SelectedGroup);
            // Each row holds four songs, so the row count is rounded up: 10 songs gives 2.5, then
            // 3 rows, and the last row has two filled cells.
            int listCount = Mathf.CeilToInt(songCount / 4.0f);
            m_uiSongList.isCommonItemList = true;
            m_uiSongList.GenerateItemList(listCount);
            if (CSongManager.GetInstance().IsNeedAutoMoveToCurrentSong())
            {
                int randomId = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("RandomMusicId", 0);
                if (CSongManager.GetInstance().IsRandomLocal && randomId != 0)
                {
                    // With a local random pick and a nonzero random id, the list scrolls to the
                    // top instead of seeking a song.
                    m_uiSongList.MoveToBegin();
                }
                else
                {
                    int songId = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("MusicId", 0);
                    int index = CSongManager.GetInstance().GetSongIndex((int)CSongManager.GetInstance().SelectedGroup, songId);
                    // A negative index means the song is not in the selected group, so the list
                    // stays where it is.
                    if (index >= 0)
                    {
                        // Converts a song index to its row: song 9 sits in row 9/4 = 2.
                        m_uiSongList.MoveToIndex(index / 4);
                    }
                }
            }
        }
    }

    void OnEnable()
    {
        this.ShowList();
    }

    //--请求打开歌曲信息--
    public void OnRequireSongDetail(int songId)
    {
        // Requests are ignored while switching is off; ShowList turns it off and OnFadeInEnd turns
        // it back on.
        if (false == CSongManager.GetInstance().EnableSwitchSong)
        {
            return;
        }
        // The random entry skips the detail view; it sends the random choice and closes the page
        // immediately.
        if (songId == CMusicManager.GetInstance().GetRandomMusicID())
        {
            WaitingRoomHelper.SendRandomDanceMusic();
            OnClose();
            return;
        }
        m_uiSongDetail.gameObject.SetActive(true);
        // SongDetailHandler closes the page only when the detail view confirms.
        m_uiSongDetail.Init(songId, SongDetailHandler);
    }

    //--歌曲选择处理--
    void SongDetailHandler(bool bConfirm)
    {
        if (bConfirm) this.OnClose();
    }

    void OnClose()
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_WaitingRoomSetSong);
    }

    static void OnFadeOutEnd(bool firstCall, float fTimeDelta, int userData)
    {
        Transform trans = CMiscHelp.FindTransFromUICamera(s_localPath);
        if (null != trans)
        {
            trans.gameObject.SetActive(false);
        }
    }
    static void OnFadeInEnd(bool firstCall, float fTimeDelta, int userData)
    {
        CSongManager.GetInstance().EnableSwitchSong = true;
    }

    //--这个函数是按目录过滤--
    void OnSelectMainType(GameObject gameobj)
    {
        // If the clicked object matches no button, category 0 is used.
        int catalogue = 0;
        for (int i = 0; i < m_uiCatalogue.Length; i++)
        {
            if (m_uiCatalogue[i].gameObject == gameobj)
            {
                catalogue = i;
                break;
            }
        }
        // A manual category change turns off auto-scrolling to the current song, whereas ShowList
        // turns it on.
        CSongManager.GetInstance().SetEnableAutoMoveToCurrentSong(false);
        ChangeGroupBtnState(catalogue);
        ChangeList(catalogue);
    }

    void ChangeGroupBtnState(int catalogue)
    {
        for (int i = 0; i < m_uiCatalogue.Length; i++)
        {
            // The selected button shows its root/1 child and every other button shows root/2.
            m_uiCatalogue[i].Find("root/1").gameObject.SetActive(i == catalogue);
            m_uiCatalogue[i].Find("root/2").gameObject.SetActive(!(i == catalogue));
        }
    }

    void ChangeList(int catalogue)
    {
        CSongManager.GetInstance().SelectedGroup = (enumSongGroup)catalogue;
        m_uiSongList.DeleteAll();
    }

    //--第一次打开的时候,如果已经选择了歌曲,默认选择歌曲--
    public void ShowList()
    {
        CSongManager.GetInstance().EnableSwitchSong = false;
        // Cancels a pending OnFadeOutEnd so that it cannot hide anything after the panel is shown
        // again.
        IHelp.GetEventManager().StopEvent(OnFadeOutEnd);
        CMiscHelp.PlayUIFadeInAnim(m_uiListPanel, OnFadeInEnd);
        // Reads SelectedSongGroup, which ChangeList then copies into SelectedGroup for Update to
        // use.
        int catalogue = (int)CSongManager.GetInstance().SelectedSongGroup;
        CSongManager.GetInstance().SetEnableAutoMoveToCurrentSong(true);
        ChangeGroupBtnState(catalogue);
        ChangeList(catalogue);
    }
}
