/*
 * Renders one slot of the equipped-prop list, identified by an index into CPropEquipManager. Init
 * stores the index, fills the name and description labels from local prop data, and tries to load
 * the icon. Update then re-reads the slot every frame, and FreshUI refreshes the icon, state
 * sprite, name colour and count. OnEquipOrNo toggles equipping, or pushes a shop hint when the
 * prop isn't owned. OnPageInit must run before Init, because Init writes to the labels it finds.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiPropEquipItem : MonoBehaviour 
{
    /// <summary>
    /// Stays -1 until Init sets it. Update and OnEquipOrNo query the manager with it and do nothing
    /// whenever the manager returns null.
    /// </summary>
    private int m_index = -1;

    private UILabel m_uiName;   // 道具名字
    private UILabel m_uiDesc_1; // 道具描述一
    private UILabel m_uiDesc_2; // 道具描述二
    private UILabel m_uiAmount; // 道具数目
    private UISprite m_uiEquipState;    // 出击状态
    private UITexture m_uiIcon; // 图标
    /// <summary>
    /// Records whether the icon texture was set, so FreshUI retries the load each refresh until it
    /// succeeds.
    /// </summary>
    private bool m_loadedIcon = false;
    private bool isPageInit = false;

    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_uiName = (UILabel)transform.Find("Label _Name").GetComponent<UILabel>();
            m_uiDesc_1 = (UILabel)transform.Find("Label _Desc_1").GetComponent<UILabel>();
            m_uiDesc_2 = (UILabel)transform.Find("Label _Desc_2").GetComponent<UILabel>();
            m_uiAmount = (UILabel)transform.Find("Label _Amount").GetComponent<UILabel>();
            m_uiEquipState = (UISprite)transform.Find("btn/Spt_EquipState").GetComponent<UISprite>();
            m_uiIcon = (UITexture)transform.Find("propsIcon").GetComponent<UITexture>();
        }
    }

    void Update()
    {
        CPropEquipManager.EquipPropInfo equipInfo = CPropEquipManager.GetInstance().GetEquipPropInfoByIndex(m_index);
        if (equipInfo == null)
        {
            return;
        }
        FreshUI(equipInfo);
    }

    private void OnEquipOrNo()
    {
        CPropEquipManager.EquipPropInfo equipInfo = CPropEquipManager.GetInstance().GetEquipPropInfoByIndex(m_index);
        if (equipInfo == null)
        {
            return;
        }

        if (!equipInfo.IsHasProp())     // 没有该道具
        {
            CMsgManager.GetInstance().PushHint(CTextHelp.GetInstance().GetText("Please_To_Shop_Buy_Prop"), false);
            return;     
        }

        if (equipInfo.IsHasProp() && !equipInfo.IsEquip())  // 有该道具但是未装备
        {
            equipInfo.EquipProp();
            return;
        }

        // An owned prop that is equipped is removed here, while an owned but unequipped one is
        // equipped by the branch above.
        if (equipInfo.IsEquip())  // 有该道具且正在装备
        {
            equipInfo.RemoveProp();
        }
    }

    public void Init(int index)
    {
        m_index = index;

        CPropEquipManager.EquipPropInfo equipInfo = CPropEquipManager.GetInstance().GetEquipPropInfoByIndex(index);
        if (equipInfo == null)
        {
            return;
        }

        // Texts come from local config keyed by ConfigId. If that is missing, the labels keep
        // their earlier content and FreshUI isn't run from here.
        CDataProperty propData = CPropManager.GetLocalProperty(equipInfo.ConfigId);
        if (propData == null)
        {
            return;
        }

        m_uiName.text = propData.GetWideStr("name", "");    // 道具名字
        m_uiDesc_1.text = propData.GetWideStr("desc_1", "");    // 道具描述一
        m_uiDesc_2.text = propData.GetWideStr("desc_2", "");    // 道具描述二

        // The icon is scaled to 70 by 70 units, the same size used for the retry in FreshUI.
        m_loadedIcon = CMiscHelp.SetTextureIcon(m_uiIcon, CPropManager.GetIconPath(equipInfo.ConfigId), new Vector3(70, 70, 1f));

        FreshUI(equipInfo);
    }

    private void FreshUI(CPropEquipManager.EquipPropInfo equipInfo)
    {
        if (equipInfo == null)
        {
            return;
        }

        if (!m_loadedIcon)
        {
            m_loadedIcon = CMiscHelp.SetTextureIcon(m_uiIcon, CPropManager.GetIconPath(equipInfo.ConfigId), new Vector3(70, 70, 1f));
        }
        // Equipped slots use propsBG3 with a dark brown name (about 107, 40, 0 on a 0–255 scale).
        // Unequipped slots use propsBG2 with a yellow name (255, 233, 51).
        m_uiEquipState.spriteName = (equipInfo.IsEquip() ? "propsBG3" : "propsBG2");
        if (equipInfo.IsEquip())
        {
            m_uiName.color = new Color(0.41960785f, 0.15686275f, 0.0f, 1f);
        }
        else
        {
            m_uiName.color = new Color(1f, 233 / 255.0F, 51 / 255.0F, 1f);
        }
        // The count is capped for display: 0 or less shows x0, 150 shows x99+, and 42 shows x42.
        int totalCount = equipInfo.TotalCount();
        if (totalCount <= 0)
        {
            m_uiAmount.text = "x0"; // 道具总数
        }
        else if (totalCount > 99)
        {
            m_uiAmount.text = "x99+";
        }
        else
        {
            m_uiAmount.text = "x" + totalCount;
        }
    }
}
