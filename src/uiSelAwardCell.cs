/*
 * Displays one award in the choice window: its name, count and icon, plus its own highlight state.
 * It also tries the item on the avatar. SetAwardInit fills the cell and, for index 0, tries the
 * item on at once. A click tries it on again and, on first selection, reports the cell's index
 * upward through SendMessageUpwards to SetSelAwardId. Update keeps loading the icon until that
 * succeeds, and it re-applies the dress when a compose formula arrives while this cell's index is
 * the active selection.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;

public class uiSelAwardCell : MonoBehaviour 
{
    private UILabel m_Name;
    private UITexture m_GoodPic;
    private UILabel m_Num;
    private UISprite m_HighLight;
    private UISprite m_Normal;

    private int m_SelfId;
    private int index;

    private bool m_ISSelected;
    private bool m_IconShown;

    private Vector3 m_IconSize;
    void Awake()
    {
        m_SelfId = -1;
        index = -1;
        m_ISSelected = false;
        m_IconShown = false;
        m_IconSize = m_GoodPic.transform.localScale;
    }

    public void OnPageInit()
    {
        m_Name = transform.Find("root/goods_name").GetComponent<UILabel>();
        m_GoodPic = transform.Find("root/goods_icon").GetComponent<UITexture>();
        m_Num = transform.Find("root/num").GetComponent<UILabel>();
        m_HighLight = transform.Find("root/bgHighLight").GetComponent<UISprite>();
        m_Normal = transform.Find("root/bgnormal").GetComponent<UISprite>();
    }

    public void SetAwardInit(CTaskAwardUnit awardData, int _index)
    {
        index = _index;
        // A count of 5 shows as "X5".
        m_Num.text = "X" + awardData.Count.ToString();
        m_Name.text = CShopConfig.GetInstance().GetName(awardData.AwardID);

        m_SelfId = awardData.AwardID;

        m_ISSelected = false;
        m_HighLight.gameObject.SetActive(false);
        m_Normal.gameObject.SetActive(true);
        if (_index == 0)
        {
            ShowDress(m_SelfId);
        }
    }

    public void SetCheckState(bool isSelected)
    {
        m_ISSelected = isSelected;
        m_HighLight.gameObject.SetActive(isSelected);
        m_Normal.gameObject.SetActive(!isSelected);
    }

    void Update()
    {
        // The cell whose index matches the active selection clears the shared flag, so a single
        // cell reacts to each received formula.
        if (CFragmentManager.GetInstance().IsComposeFormulaReceived && index == CTaskManager.GetInstance().GetCurrentActiveSelIndex())
        {
            CFragmentManager.GetInstance().IsComposeFormulaReceived = false;
            ShowDress(m_SelfId);
        }
        if (!m_IconShown)
        {
            // Retries on each frame until SetTextureIcon returns true.
            m_IconShown = CMiscHelp.SetTextureIcon(m_GoodPic, CShopManager.GetIconPath(m_SelfId), m_IconSize);
        }
    }

    private void ShowDress(int config)
    {
        int tempID = config;
        if (!CShopManager.IsClothing(tempID))
        {
            //人偶的 装备 类别
            if (8 != (tempID / 10000)) return;

            CFormula formual = CFragmentManager.GetInstance().GetFormula(tempID, false);
            if (formual == null) return;
            // Tries on the formula's target item instead of the original ID.
            tempID = formual.TargetItemID;
        }
        CShopManager.GetInstance().TryOn(tempID);
        shopModel.GetInstance().AutoPushAndClearUnused(tempID);

    }

    void OnClkSelf()
    {
        ShowDress(m_SelfId);
        if (!m_ISSelected)
        {
            m_ISSelected = true;
            m_HighLight.gameObject.SetActive(true);
            m_Normal.gameObject.SetActive(false);
            // The message name must match uiSelectAward.SetSelAwardId on a parent object.
            SendMessageUpwards("SetSelAwardId", index);
        }
        else
        {
            m_ISSelected = false;
        }
    }
} 
