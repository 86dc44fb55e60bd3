/*
 * Drives the refine panel that turns one source material into the selected target fragment.
 * OnPageShow reads the selected fragment's formula, uses only its first ingredient and per-unit
 * count, fills both icons and names, and resets the pending count. The count itself lives in
 * CFragmentManager: the buttons change or submit it there, and Update polls it each frame,
 * redrawing labels and button states only when it differs from LastFragmentUpdateCount. Update
 * also reruns OnPageShow when the manager raises IsNeedRefreshUpdate and retries icon loads until
 * they succeed. OnPageInit must run first so the widget fields are set.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

//功能：精炼(碎片合成)的材料界面
public class uiMaterialUpdate : MonoBehaviour{
    //原始材料的图标
    UITexture m_OldIcon;
    //原始材料的名称
    UILabel m_OldName;
    //原始材料的数量
    UILabel m_OldCount;
    //终极材料的图标
    UITexture m_NewIcon;
    //终极材料的名称
    UILabel m_NewName;
    //终极材料的数量
    UILabel m_NewCount;
    //递减数量
    UIButton m_BtnDecrease;
    //递加数量
    UIButton m_BtnIncrease;
    //精炼按钮
    UIButton m_BtnUpdateConfirm;
        
    bool isPageInit = false;

    //原始材料的ConfigID
    int m_OldConfigID;
    //终极材料的ConfigID
    int m_NewConfigID;
    //原材料的单次数量
    int m_UnitCount;

    //原始材料的图标的缩放尺寸
    Vector3 m_OldIconSize;
    //是否已经装载了原始材料的图标
    bool m_OldIconReady=false;

    //终极材料的图标的缩放尺寸
    Vector3 m_NewIconSize;
    //是否已经装载了终极材料的图标
    bool m_NewIconReady=false;
    
    /// <summary>
    /// 界面初始化
    /// </summary>
    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_OldIcon = transform.Find("uiRootMin/materialOld/icon").GetComponent<UITexture>();
            m_OldName = transform.Find("uiRootMin/materialOld/name").GetComponent<UILabel>();
            m_OldCount = transform.Find("uiRootMin/materialOld/count").GetComponent<UILabel>();

            m_NewIcon = transform.Find("uiRootMin/materialNew/icon").GetComponent<UITexture>();
            m_NewName = transform.Find("uiRootMin/materialNew/name").GetComponent<UILabel>();
            m_NewCount = transform.Find("uiRootMin/materialNew/count").GetComponent<UILabel>();

            m_BtnDecrease = transform.Find("uiRootMin/materialNew/btnDecreaseNewM").GetComponent<UIButton>();
            m_BtnIncrease = transform.Find("uiRootMin/materialNew/btnIncreaseNewM").GetComponent<UIButton>();

            m_BtnUpdateConfirm = transform.Find("uiRootMin/btnUpdateConfirm").GetComponent<UIButton>();
            
        }

    }


    public void OnPageShow() {
        // -1 and 0 are the fallbacks kept when the target has no formula or no first ingredient;
        // with -1, _SetIconInfo hides the source icon.
        m_OldConfigID = -1;
        m_UnitCount = 0;        
        m_NewConfigID = CFragmentManager.GetInstance().SelectedFragmentID;

        CFormula _formula = CFragmentManager.GetInstance().GetFormula(m_NewConfigID,false);
        CFragment _oldFrag = _formula!=null ? _formula.GetFragmentByIndex(0) : null;

        if (_oldFrag!=null)
        {
            m_OldConfigID = _oldFrag.ConfigID;
            m_UnitCount = _formula.GetNeedCountByIndex(0);
        }
        
        // Cleared so that Update keeps retrying the icon loads if _SetIconInfo cannot finish them
        // now.
        m_OldIconReady = false;
        m_NewIconReady = false;

        //旧的材料
        _SetIconInfo(m_OldConfigID,false);        
        // Shows the amount one refine needs against the amount owned, e.g. needing 3 while owning
        // 10 gives "3/10"; the colour comes from comparing the same two numbers.
        m_OldCount.text = m_UnitCount + "/" + CPropManager.GetInstance().GetPropAmount(m_OldConfigID);
        m_OldCount.color = CMiscHelp.GetTextColor(m_UnitCount, CPropManager.GetInstance().GetPropAmount(m_OldConfigID));

        //新的材料        
        _SetIconInfo(m_NewConfigID,true);

        //精炼数量置0
        CFragmentManager.GetInstance().SetUpdateMaterialCount(CFragmentManager.GetInstance().SelectedFragmentID, 0);
        
    }

    /// <summary>
    /// Shows or hides the source or target icon and sets its texture and name; IDs of 0 or below
    /// only hide the icon and leave the name label and ready flag as they were.
    /// </summary>
    private void _SetIconInfo(int configID,bool isNewIcon)
    {

        if (configID <= 0)
        {
            CMiscHelp.SetActive(isNewIcon ? m_NewIcon : m_OldIcon, false);
            return;
        }

        CMiscHelp.SetActive(isNewIcon ? m_NewIcon : m_OldIcon, true);
        if (isNewIcon)
        {
            m_NewIconReady = CMiscHelp.SetTextureIcon(m_NewIcon, CPropManager.GetIconPath(configID), m_NewIconSize);
            m_NewName.text = CPropManager.GetName(configID);
        }
        else
        {
            m_OldIconReady = CMiscHelp.SetTextureIcon(m_OldIcon, CPropManager.GetIconPath(configID), m_OldIconSize);
            m_OldName.text = CPropManager.GetName(configID);
        }        
    }

    /// <summary>
    /// 按钮点击处理
    /// </summary>
    private void OnButtonClickProc(GameObject destObj)
    {
        if (null == destObj || string.IsNullOrEmpty(destObj.name))
        {
            return;
        }


        switch (destObj.name)
        {
            //关闭
            case "btnCloseUpdate":
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_MaterialUpdate);
                break;
            //精炼确认
            case "btnUpdateConfirm":
                // Submits the count held by the manager, which the plus and minus buttons have
                // been changing, for the selected fragment.
                CFragmentManager.GetInstance().RequestCompose(CFragmentManager.GetInstance().SelectedFragmentID,CFragmentManager.GetInstance().FragmentUpdateCount);
                break;
            //递减数量
            case "btnDecreaseNewM":
                // The count is changed inside the manager, not here; this panel only sees the
                // result when Update next notices FragmentUpdateCount has moved.
                CFragmentManager.GetInstance().SetUpdateMaterialCount(CFragmentManager.GetInstance().SelectedFragmentID, 1);
                break;
            //递加数量
            case "btnIncreaseNewM":
            CFragmentManager.GetInstance().SetUpdateMaterialCount(CFragmentManager.GetInstance().SelectedFragmentID, 2);
                break;
        }
    }

    /// <summary>
    /// Reads the icons' scale, so m_OldIcon and m_NewIcon must already be set when this runs.
    /// </summary>
    void Awake()
    {
        m_OldIconSize = m_OldIcon.transform.localScale;
        m_NewIconSize = m_NewIcon.transform.localScale;
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    void Update()
    {
        // The manager keeps the last drawn count, so labels and buttons are rebuilt only on the
        // frame the count moves. Example with 3 source per unit and a count of 4: the source label
        // reads "12/owned" and the target label "4".
        if (CFragmentManager.GetInstance().LastFragmentUpdateCount!= CFragmentManager.GetInstance().FragmentUpdateCount)
        {
            // Synced before redrawing so the same change is not handled again next frame.
            CFragmentManager.GetInstance().LastFragmentUpdateCount = CFragmentManager.GetInstance().FragmentUpdateCount;
            int _updateCount = CFragmentManager.GetInstance().FragmentUpdateCount;

            //原始材料的数量信息
            m_OldCount.text = (m_UnitCount * _updateCount) + "/" + CPropManager.GetInstance().GetPropAmount(m_OldConfigID);

            //精炼出来的数量信息
            m_NewCount.text = _updateCount + "";

            //加减按钮的状态
            Vector2 updateBtnState = CFragmentManager.GetInstance().GetUpdateMaterialState(CFragmentManager.GetInstance().SelectedFragmentID);
            // The x and y components of the manager's state decide whether decrease and increase
            // are allowed; any value above 0 enables the button.
            m_BtnDecrease.isEnabled = updateBtnState.x > 0;
            m_BtnIncrease.isEnabled = updateBtnState.y > 0;
            //精炼确认按钮的状态
            m_BtnUpdateConfirm.isEnabled = CFragmentManager.GetInstance().FragmentUpdateCount > 0;

        }

        if (CFragmentManager.GetInstance().IsNeedRefreshUpdate)
        {
            // The flag is cleared before OnPageShow so one request causes one reload.
            CFragmentManager.GetInstance().IsNeedRefreshUpdate = false;
            OnPageShow();
        }

        // Icon loads are retried every frame until SetTextureIcon reports success, so textures not
        // ready at OnPageShow can appear later.
        if (!m_OldIconReady)
        {
            m_OldIconReady = CMiscHelp.SetTextureIcon(m_OldIcon, CPropManager.GetIconPath(m_OldConfigID), m_OldIconSize);
        }

        if (!m_NewIconReady)
        {
            m_NewIconReady = CMiscHelp.SetTextureIcon(m_NewIcon, CPropManager.GetIconPath(m_NewConfigID), m_NewIconSize);
        }
    }
}
