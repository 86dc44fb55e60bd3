/*
 * Shows one equipped consumable slot during a dance. OnPageInit looks up the icon, count label,
 * count background and animation sprite; Init then binds the slot to the equipped prop at an index
 * and hides the slot when there is none. Update retries loading the icon texture until
 * CMiscHelp.SetTextureIcon reports success. FreshCount compares the cached count with the manager
 * and updates the label, playing the animation, only on change.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Movie;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.DanceMode;

public class uiEquipItemInDance : MonoBehaviour {

    /// <summary>
    /// 默认图标
    /// </summary>
    private UITexture m_uiIcon;

    /// <summary>
    /// 消耗品个数
    /// </summary>
    private UILabel m_uiCount;

    /// <summary>
    /// 消耗品个数背景
    /// </summary>
    private UISprite m_uiCountBg;

    private UISprite m_uiAnim;

    /// <summary>
    /// Slot index used to query CPropEquipManager again in FreshCount.
    /// </summary>
    private int m_index;

    private int m_count;

    private int m_maxCount;

    /// <summary>
    /// False until SetTextureIcon succeeds; Update keeps retrying while false.
    /// </summary>
    private bool m_isTextureReady;

    /// <summary>
    /// 图标显示大小
    /// </summary>
    private Vector3 m_iconSize;

    /// <summary>
    /// 道具ID
    /// </summary>
    private int m_configID;

    void Awake() {
        {
            m_iconSize = m_uiIcon.transform.localScale;
        }
    }

	/// <summary>
	/// 页面初始化
	/// </summary>
	public void OnPageInit() {
        m_uiIcon = transform.Find("ICON").GetComponent<UITexture>();
        m_uiCount = transform.Find("count").GetComponent<UILabel>();
        m_uiCountBg = transform.Find("BG").GetComponent<UISprite>();
        m_uiAnim = transform.Find("fx").GetComponent<UISprite>();
	}

    void Update() {
        {
            if (!m_isTextureReady) {
                m_isTextureReady = CMiscHelp.SetTextureIcon(m_uiIcon, CPropManager.GetIconPath(m_configID), m_iconSize);
            }
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(int index) {
        {
            m_index = index;
            //增加数据为空的判断
            CPropEquipManager.EquipPropInfo item = CPropEquipManager.GetInstance().GetEquipPropInfoByIndex(index);
            // No prop at this index hides the whole slot and leaves the rest unset.
            if (null == item) {
                gameObject.SetActive(false);
                return;
            } else {
                gameObject.SetActive(true);
            }
            m_maxCount = item.EquipCount();
            m_count = m_maxCount;
            // Config id 10004 gets no count background or label; other props show them only when
            // equipped.
            if (item.ConfigId == 10004) {
                m_uiCountBg.gameObject.SetActive(false);
                m_uiCount.gameObject.SetActive(false);
            } else {
                m_uiCountBg.gameObject.SetActive(item.IsEquip());
                m_uiCount.gameObject.SetActive(item.IsEquip());
                // Shows uses left: m_count equals m_maxCount here, so this starts at the full
                // equipped count.
                m_uiCount.text = m_count.ToString();
            }
            // The icon shows only for an equipped prop, though the texture is still requested
            // either way.
            m_uiIcon.gameObject.SetActive(item.IsEquip());
            m_configID = item.ConfigId;
            m_isTextureReady = CMiscHelp.SetTextureIcon(m_uiIcon, CPropManager.GetIconPath(m_configID), m_iconSize);
        }
    }

    /// <summary>
    /// 刷新剩余次数
    /// </summary>
    public void FreshCount() {
        CPropEquipManager.EquipPropInfo item = CPropEquipManager.GetInstance().GetEquipPropInfoByIndex(m_index);
        if (null == item) {
            return;
        }
        // Label and animation react only when the manager's count differs from the cached value,
        // so repeated calls without a change do nothing.
        if (m_count != item.EquipCount()) {
            m_count = item.EquipCount();
            m_uiAnim.gameObject.SetActive(true);
            m_uiAnim.GetComponent<Animation>().Play();
            m_uiCount.text = m_count.ToString();
        }
    }
}
