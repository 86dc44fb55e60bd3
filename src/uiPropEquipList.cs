/*
 * Manages the props strip in two forms: a full bar of three item rows with icons, and a small bar
 * of three icons. UpdateEquipList re-inits each row and copies equipped icons into both bars.
 * Update keeps calling it while any icon is still loading, or when the manager's IsChanged flag is
 * set. A four-state machine slides the full bar between x 800 and x 0 over 0.2 seconds.
 * SwitchMenuState, reached from OnToFull and OnToSmall, flips the direction, and ShowSmall
 * finishes a hide.
 */
using UnityEngine;
using ZaldaDor.Framework.Resource;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiPropEquipList : MonoBehaviour
{
    /// <summary>
    /// Static, and taken from the first full-bar icon in Awake. Every icon in both bars is then
    /// sized with it.
    /// </summary>
    private static Vector3 _icon_size = Vector3.zero;

    /// <summary>
    /// SHOW_NONE means the small bar is shown, and SHOW_ALL means the full bar rests at x 0. The
    /// two MOVE states are the slides between them.
    /// </summary>
    public enum BarState 
    {
	    BAR_STATE_SHOW_NONE,
	    BAR_STATE_MOVE_LEFT,
	    BAR_STATE_MOVE_RIGHT,
	    BAR_STATE_SHOW_ALL,
    };

    private uiPropEquipItem[] m_uiEquipBar; // EquipItemBar列表
    private UITexture[] m_uiEquipIcon; // 装备图标列表
    private UITexture[] m_uiSmallIcon;
    private GameObject m_uiBackground;  // 背景板
    private GameObject m_uiFullBar;     // 物品全部展示条
    private GameObject m_uiSmallBar;    // 物品缩小展示条

    private BarState _bar_state = BarState.BAR_STATE_SHOW_NONE;
    /// <summary>
    /// Seconds elapsed in the current slide, counting from 0 up to the 0.2 second limit.
    /// </summary>
    private float _bar_time = 0.0f;
    /// <summary>
    /// False while any equipped icon has not loaded, which makes Update call UpdateEquipList every
    /// frame until all report ready.
    /// </summary>
    private bool _is_all_ready = false;
    private bool isPageInit = false;

    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_uiEquipBar = new uiPropEquipItem[3];
            GameObject panel2 = transform.Find("uiRootMin/anchorRB/props/panel2").gameObject;
            // The full bar is switched on only for these lookups and off again at the end, so the
            // page starts with it hidden.
            panel2.SetActive(true);
            m_uiEquipBar[0] = (uiPropEquipItem)transform.Find("uiRootMin/anchorRB/props/panel2/PropsEquipItem").GetComponent<uiPropEquipItem>();
            m_uiEquipBar[1] = (uiPropEquipItem)transform.Find("uiRootMin/anchorRB/props/panel2/PropsEquipItem1").GetComponent<uiPropEquipItem>();
            m_uiEquipBar[2] = (uiPropEquipItem)transform.Find("uiRootMin/anchorRB/props/panel2/PropsEquipItem2").GetComponent<uiPropEquipItem>();

            m_uiEquipIcon = new UITexture[3];
            m_uiEquipIcon[0] = (UITexture)transform.Find("uiRootMin/anchorRB/props/panel2/propsPanel1/propsIcon").GetComponent<UITexture>();
            m_uiEquipIcon[1] = (UITexture)transform.Find("uiRootMin/anchorRB/props/panel2/propsPanel1/propsIcon1").GetComponent<UITexture>();
            m_uiEquipIcon[2] = (UITexture)transform.Find("uiRootMin/anchorRB/props/panel2/propsPanel1/propsIcon2").GetComponent<UITexture>();

            m_uiSmallIcon = new UITexture[3];
            m_uiSmallIcon[0] = (UITexture)transform.Find("uiRootMin/anchorRB/props/propsPanel1/propsIcon").GetComponent<UITexture>();
            m_uiSmallIcon[1] = (UITexture)transform.Find("uiRootMin/anchorRB/props/propsPanel1/propsIcon1").GetComponent<UITexture>();
            m_uiSmallIcon[2] = (UITexture)transform.Find("uiRootMin/anchorRB/props/propsPanel1/propsIcon2").GetComponent<UITexture>();

            m_uiBackground = transform.Find("uiRootBoth/bk").gameObject;
            m_uiFullBar = transform.Find("uiRootMin/anchorRB/props/panel2").gameObject;
            m_uiSmallBar = transform.Find("uiRootMin/anchorRB/props/propsPanel1").gameObject;
            panel2.SetActive(false);
        }
    }

    void Awake()
    {        
        // Relies on OnPageInit having already filled m_uiEquipIcon.
        _icon_size = m_uiEquipIcon[0].transform.localScale;
        _is_all_ready = false;
    }

    // 逻辑初始化在ui的start函数
    void Start()
    {
        //逻辑初始化的时候刷新, ui组件初始化完毕
        UpdateEquipList();
        _bar_state = BarState.BAR_STATE_SHOW_NONE;
        _bar_time = 0.0f;
    }

    void Update()
    {
        //检测更新
        if (CPropEquipManager.GetInstance().IsChanged)
        {
            UpdateEquipList();
            // The flag is cleared after the refresh, so each change is applied once.
            CPropEquipManager.GetInstance().IsChanged = false;
        }
        if (!_is_all_ready)
        {
            UpdateEquipList();
        }

        //动画
        float MAX_TIME = 0.2f;
        if (BarState.BAR_STATE_MOVE_RIGHT == _bar_state)  //右边移
        {
            //时间
            _bar_time += Time.deltaTime;
            // In a right slide, the bar sits at x 400 after 0.1 s. Once 0.2 s has passed, it parks
            // at 800 and ShowSmall swaps to the small bar.
            if (MAX_TIME <= _bar_time)
            {
                _bar_time = 0.0f;
                _bar_state = BarState.BAR_STATE_SHOW_NONE;
                m_uiFullBar.transform.localPosition = new Vector3(800, 0, 0);
                ShowSmall();
            }
            else
            {
                float rate = _bar_time / MAX_TIME;
                m_uiFullBar.transform.localPosition = new Vector3(800*rate, 0, 0);
            }
        }
        else if (BarState.BAR_STATE_MOVE_LEFT == _bar_state)  //左边移
        {
            //时间
            _bar_time += Time.deltaTime;
            // A left slide mirrors this with x = 800 × (1 − t/0.2), so 0.05 s gives 600. Reaching
            // 0.2 s rests the bar at 0 in SHOW_ALL.
            if (MAX_TIME <= _bar_time)
            {
                _bar_time = 0.0f;
                _bar_state = BarState.BAR_STATE_SHOW_ALL;
                m_uiFullBar.transform.localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                float rate = _bar_time / MAX_TIME;
                m_uiFullBar.transform.localPosition = new Vector3(800 * (1-rate), 0, 0);
            }
        }
    }

    void OnPageShow()
    {
        _is_all_ready = false;
        UpdateEquipList();
    }

    /// <summary>
    /// Before switching, the waiting-room window under the UI camera, if found, is told to hide its
    /// emotion page. The message needs no receiver.
    /// </summary>
    void OnToFull()
    {
        //隐藏表情界面
        Camera cam = CRoot.GetInstance().GetCamera().GetUICamera();
        if (null != cam)
        {
            Transform ui_wnd = cam.transform.FindChild("Wnd_WaitingRoom");
            if (null != ui_wnd)
            {
                ui_wnd.SendMessage("OnHideEmotionPage", SendMessageOptions.DontRequireReceiver);
            }
        }

        SwitchMenuState();
    }
    void ShowAll()
    {
		if ( WaitingRoomHelper.IsInReadyState() ) {
			return;
		}

        //背景
        if (null != m_uiFullBar)
        {
            m_uiFullBar.SetActive(true);
        }

        //大小栏
        if (null != m_uiSmallBar)
        {
            m_uiSmallBar.SetActive(false);
        }

        //背景
        if (null != m_uiBackground)
        {
            m_uiBackground.SetActive(true);
        }
    }
    void OnToSmall()
    {
        SwitchMenuState();
    }
    void ShowSmall()
    {
        //可能背景uiTable不在视野内，而设置为false会导致里面的camera也隐藏，使得主角上的道具信息无法刷新
        //所以让大小条显示都由本脚本的坐标完成
        m_uiFullBar.transform.localPosition = new Vector3(800, 0, 0);
        _bar_state = BarState.BAR_STATE_SHOW_NONE;
        _bar_time = 0.0f;

        //大小栏
        if (null != m_uiFullBar)
        {
            m_uiFullBar.SetActive(false);
        }

        //大小栏
        if (null != m_uiSmallBar)
        {
            m_uiSmallBar.SetActive(true);
        }

        //条
        if (null != m_uiBackground)
        {
            m_uiBackground.SetActive(false);
        }
    }

    /// <summary>
    /// Reversing mid-slide keeps the bar where it is. For example, 0.05 s into a left slide the bar
    /// is at 600; switching sets 0.15 s of a right slide, and 800 × 0.75 is again 600.
    /// </summary>
    void SwitchMenuState()
    {
        float MAX_TIME = 0.2f;
        // From the small bar, a fresh left slide starts and ShowAll reveals the full bar and
        // background. From rest at SHOW_ALL, a fresh right slide starts.
        if (BarState.BAR_STATE_SHOW_NONE == _bar_state)  //不显示状态
        {
            _bar_state = BarState.BAR_STATE_MOVE_LEFT;
            _bar_time = 0.0f;

            //特殊处理，显示整体屏幕中的背景
            ShowAll();
        }
        else if (BarState.BAR_STATE_MOVE_LEFT == _bar_state)  //正在左移，转向右边
        {
            _bar_state = BarState.BAR_STATE_MOVE_RIGHT;
            _bar_time = Mathf.Clamp(MAX_TIME-_bar_time, 0.0f, MAX_TIME);
        }
        else if (BarState.BAR_STATE_MOVE_RIGHT == _bar_state)  //正在右移，转向左边
        {
            _bar_state = BarState.BAR_STATE_MOVE_LEFT;
            _bar_time = Mathf.Clamp(MAX_TIME - _bar_time, 0.0f, MAX_TIME);
        }
        else  //完全显示，变成右移状态
        {
            _bar_state = BarState.BAR_STATE_MOVE_RIGHT;
            _bar_time = 0.0f;
        }
    }

    /// <summary>
    /// m_uiEquipIcon and m_uiSmallIcon hold three entries and are indexed without a length check,
    /// so the manager's cell count must not exceed three. Only the row array is checked.
    /// </summary>
    void UpdateEquipList()
    {
        int equip_cell_count = CPropEquipManager.GetInstance().GetEquipCellCount();
        bool[] is_ready_1 = new bool[equip_cell_count];
        bool[] is_ready_2 = new bool[equip_cell_count];
        _is_all_ready = true;
        for (int i = 0; i < equip_cell_count; ++i)
        {
            if (null != m_uiEquipBar && m_uiEquipBar.Length > i)
            {
                m_uiEquipBar[i].Init(i);
            }

            CPropEquipManager.EquipPropInfo equipPropInfo = CPropEquipManager.GetInstance().GetEquipPropInfoByIndex(i);
            // Empty slots count as ready and hide both icons. Equipped slots are ready only when
            // SetTextureIcon reports success for both bars.
            if (equipPropInfo.IsEquip())
            {
                is_ready_1[i] = CMiscHelp.SetTextureIcon(m_uiEquipIcon[i], CPropManager.GetIconPath(equipPropInfo.ConfigId), _icon_size);
                is_ready_2[i] = CMiscHelp.SetTextureIcon(m_uiSmallIcon[i], CPropManager.GetIconPath(equipPropInfo.ConfigId), _icon_size);
                m_uiEquipIcon[i].gameObject.SetActive(true);
                m_uiSmallIcon[i].gameObject.SetActive(true);
            }
            else
            {
                is_ready_1[i] = true;
                is_ready_2[i] = true;
                m_uiEquipIcon[i].gameObject.SetActive(false);
                m_uiSmallIcon[i].gameObject.SetActive(false);
            }
        }
        // A single unready slot keeps _is_all_ready false, so Update retries on the next frame.
        for (int i = 0; i < equip_cell_count; ++i)
        {
            if (!(is_ready_1[i] && is_ready_2[i]))
            {
                _is_all_ready = false;
                break;
            }
        }
    }
}
