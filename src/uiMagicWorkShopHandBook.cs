/*
 * Drives the magic workshop handbook page, which shows a jewel list, a jewel level list and a
 * dressed preview model. OnPageInit finds the UI parts, registers for per-frame updates and
 * subscribes to the manager's HandBookJewelId and HandBookJewelType watchers; it also rebuilds the
 * preview model. The first OnPageShow after init fills both lists and tries on the handbook
 * outfit, guarded by isNeedInit. OnPageShow and OnPageHide swap the shared top bar, avatar anchor
 * and background texture in and out as a pair. Update keeps the scroll arrows in step with the
 * jewel list's scroll position, and OnDestroy drops the watchers.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Resource;

public class uiMagicWorkShopHandBook : IMonoBase
{
    public override void OnPageInit()
    {
        m_AvatarCenter = this.FindTransform("AvatarCenter");
        Camera cam = IHelp.GetUICamera();
        // Without a UI camera this anchor stays null, and OnPageHide then moves the dance avatar
        // to a null position.
        m_MainAvatarCenter = (null != cam) ? cam.transform.Find("AvatarCenter") : null; 

        BindBtnClk("uiRootMin/TopLeft/Closebutton", OnCloseBtn);
        BindBtnClk("uiRootMin/TopLeft/HelpButton", OnHelpBtn);

        jewelLevelDmList = CMiscHelp.GetChildComponent<DMListView>(transform, "Left/Left");
        jewelDmList = CMiscHelp.GetChildComponent<DMListView>(transform, "Right/jewelList");
        m_arrowUp = FindTransform("Right/shang");
        m_arrowDown = FindTransform("Right/xia");
        m_title = FindLabel("uiRootMin/TopMiddle/title/hong");

        // The per-frame registration is what makes Update run, and Update drives the scroll
        // arrows.
        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);
        // Both watchers are removed in OnDestroy; the jewel id change rewrites the title, and the
        // jewel type change resets the level list.
        MagicWorkShopMainManager.GetInstance().HandBookJewelId.AddWatcher(OnChangeTitle);
        MagicWorkShopMainManager.GetInstance().HandBookJewelType.AddWatcher(OnInitLevelItem);

        ScenePersonalMainPage pageInfo = IHelp.GetUICamera().transform.GetComponent<ScenePersonalMainPage>();
        if (null != pageInfo)
        {   
            // If the shared page or its normal background is missing, m_BgTexture stays null and
            // the background swap in show and hide is skipped.
            m_BgTexture = (null != pageInfo.m_bgNormal) ? pageInfo.m_bgNormal.GetComponent<UITexture>() : null;
        }

        // A model cached in the manager is destroyed along with the shop model and cleared, so a
        // fresh preview model is built below.
        modelRole = MagicWorkShopMainManager.GetInstance().GetMagicWorkShopModel();
        if (null != modelRole)
        {
            modelRole.SetModelItemBindBone(true);
            modelRole.Destroy();
            shopModel.GetInstance().Destroy();
            modelRole = null;
        }
        if (null == modelRole || modelRole.GetTransform() == null)
        {
            int sex = IHelp.GetMainRole().GetSex();
            // A sex value of 0 passes true as the first argument, and any other value passes
            // false.
            modelRole = shopModel.GetInstance().SwitchShowModel(0 == sex, true);
            shopModel.GetInstance().SetShowAvatarTarget(modelRole.GetUserId());
            modelRole.SetEnable(true);
            // Only a ready model is submitted and placed, but the model is stored in the manager
            // either way.
            if (modelRole.IsReady())
            {
                modelRole.SubmitToScene();
                modelRole.SetName(shopModel.GetInstance().IsMainRoleActive() ? "mainRole" : "roleModel");
                Transform trans = modelRole.GetTransform();
                if (null != trans)
                {
                    ScenePersonalMainRole mainRora = GameObject.FindObjectOfType<ScenePersonalMainRole>();
                    // The model hangs under the scene's ScenePersonalMainRole when one exists, and
                    // otherwise under this page.
                    trans.parent = (null != mainRora) ? mainRora.transform : transform;
                    trans.localPosition = Vector3.zero;
                    trans.localRotation = Quaternion.identity;
                    // The local pose is reset first, so the 10 degree turn about Y is absolute
                    // rather than added to an old rotation.
                    trans.Rotate(new Vector3(0, 10, 0));
                    modelRole.ResetIdleAnim();
                    // The model stays hidden until OnPageShow activates the current shop model.
                    CMiscHelp.SetActive(trans, false);
                }
            }
            MagicWorkShopMainManager.GetInstance().SetMagicWorkShopModel(modelRole);
        }
        else
        {
            modelRole.ResumeSubModels();
            modelRole.GetRoleEffect().ClearAll();
            Transform trans = modelRole.GetTransform();
            for (int i = 0; i < trans.childCount; i++)
            {
                CMiscHelp.SetActive(trans.GetChild(i), true);
            }
        }

        isNeedInit = true;
    }

    /// <summary>
    /// A value of -1 means the level list is not built yet, and OnInitLevelItem ignores type
    /// changes until then.
    /// </summary>
    int lastJewelType = -1;
    public override void OnPageShow()
    {
        ScenePersonalMainPage pageInfo = IHelp.GetUICamera().GetComponent<ScenePersonalMainPage>();
        if (null != pageInfo)
        {
            m_topUi = pageInfo.m_WndTopShared;
        }
        // The shared top bar is hidden while this page shows; OnPageHide turns it back on.
        CMiscHelp.SetActive(m_topUi, false);

        DanceScoreRole role = GameObject.FindObjectOfType<DanceScoreRole>();
        if (null != role)
        {
            role.ShowAvatarInPos(m_AvatarCenter);
        }

        CMiscHelp.SetActive(m_arrowUp, false);
        CMiscHelp.SetActive(m_arrowDown, false);

        // isNeedInit is set in OnPageInit and cleared in InitButtonItem, so list setup and try-on
        // run once per init rather than on every show.
        if (isNeedInit)
        {
            InitButtonItem();
            CMiscHelp.SetActive(m_MainAvatarCenter, false);
            InitShowModel();
        }
        if (null != m_BgTexture)
        {
            // The current texture is saved before the swap so that OnPageHide can restore it; if
            // the handbook background fails to load, the old one stays.
            m_oriTexture = m_BgTexture.mainTexture;
            Texture tex = IResourceManager.GetInstance().CreateResource("ui/uiScene/items/magicWorkShopBg") as Texture;
            if (null != tex)
            {
                m_BgTexture.mainTexture = tex;
            }
        }
        CMiscHelp.SetActive(shopModel.GetInstance().GetCurShopModel().GetTransform(), true);
    }

    /// <summary>
    /// Dresses the preview model in the handbook outfit that config picks for the main role's sex.
    /// An id that is not clothing is resolved through its fragment formula to the item it makes.
    /// </summary>
    private void InitShowModel()
    {
        int sex = IHelp.GetMainRole().GetSex();
        int cloth = MagicWorkShopConfig.GetInstance().GetHandbookShowClothIdBySex(sex);
        if (!CShopManager.IsClothing(cloth))//not clothing
        {
            // Integer division keeps the ten-thousands band: for example, 80123/10000 = 8 goes on
            // to the formula lookup, while 12345/10000 = 1 returns without trying anything on.
            if (8 != (cloth/10000))
            {
                return;
            }
            CFormula formula = CFragmentManager.GetInstance().GetFormula(cloth, false);
            if (null == formula)
            {
				return;
            }
            cloth = formula.TargetItemID;     
        }
        CShopManager.GetInstance().TryOn(cloth);
		shopModel.GetInstance().AutoPushAndClearUnused(cloth);
    }

    private void InitButtonItem()
    {
        if (null != jewelDmList)
        {
            int jewelCount = CMiscConfig.GetInstance().GetInt("JewelNum", 3);
            // The original item length is read before SetCount and kept as the per-row step that
            // Update uses in its arrow thresholds.
            jewelItemUilenth = jewelDmList.GetOrgItemActiveLength();
            jewelDmList.SetCount(jewelCount);
            for (int i = 0; i < jewelDmList.GetCount(); ++i)
            {
                Transform trans = jewelDmList.GetChild(i);
                if (null != trans)
                {
                    uiJewelItem item = trans.GetComponent<uiJewelItem>();
                    if (null != item)
                    {
                        item.InitUi(i);
                    }
                }
            }
            // The controller transform's local y is the scroll offset that Update compares against
            // its thresholds.
            m_jewelUiController = jewelDmList.m_controler.transform;
            jewelDmList.SetActive(0);
        }

        if (null != jewelLevelDmList)
        {
            int levelNum = CMiscConfig.GetInstance().GetInt("JewelLevelNum", 8);
            string[] levelStrings = new string[levelNum];
            for (int i = 0; i < levelStrings.Length; i++)
            {
                // The labels count down: with levelNum 8 they are "8","7",…,"1".
                levelStrings[i] = (levelStrings.Length - i).ToString();
            }
            jewelLevelDmList.SetCount(levelNum, levelStrings);
            for (int i = 0; i < jewelLevelDmList.GetCount(); ++i)
            {
                Transform trans = jewelLevelDmList.GetChild(i);
                if (null != trans)
                {
                    //Attention !!!!the child item name list is 10|9|8|...so the index = levelNum-i;
                    uiJewelLevelItem item = trans.GetComponent<uiJewelLevelItem>();
                    if (null != item)
                    {
                        item.InitUi(levelNum - i);
                    }
                }
            }
            jewelLevelDmList.SetActive(0);
            // Recording the current type here turns on OnInitLevelItem's change detection.
            lastJewelType = MagicWorkShopMainManager.GetInstance().HandBookJewelType.Data;
        }

        isNeedInit = false;
    }

    public override void Update()
    {
        if (null != jewelDmList && null != m_jewelUiController)
        {
            // With three or fewer jewels there is nothing to scroll, so both arrows stay hidden.
            if (jewelDmList.GetCount() > 3)
            {
                float uiHight = m_jewelUiController.localPosition.y;
                float uiPanelHight = jewelDmList.GetComponent<UIPanel>().clipRange.w;
                // Example with item length L=100, clip height 300 and 5 jewels: the thresholds are
                // 150, 200 and 2*100+150-50=300. At y=120 only the down arrow shows, at y=250 both
                // show, and at y≥300 only the up arrow shows. Between 150 and 200 the arrows keep
                // their last state.
                if (uiHight <= uiPanelHight / 2)
                {
                    CMiscHelp.SetActive(m_arrowUp, false);
                    CMiscHelp.SetActive(m_arrowDown, true);
                }
                else if (uiHight > uiPanelHight / 2 + jewelItemUilenth * 0.5f && uiHight < (jewelDmList.GetCount() - 3) * jewelItemUilenth + uiPanelHight * 0.5f - jewelItemUilenth * 0.5f)
                {
                    CMiscHelp.SetActive(m_arrowUp, true);
                    CMiscHelp.SetActive(m_arrowDown, true);
                }
                else if (uiHight >= (jewelDmList.GetCount() - 3) * jewelItemUilenth + uiPanelHight * 0.5f - jewelItemUilenth * 0.5f)
                {
                    CMiscHelp.SetActive(m_arrowUp, true);
                    CMiscHelp.SetActive(m_arrowDown, false);
                }
            }
            else
            {
                CMiscHelp.SetActive(m_arrowUp, false);
                CMiscHelp.SetActive(m_arrowDown, false);
            }
            
        }
    }

    public override void OnPageHide()
    {
        // This undoes OnPageShow: the top bar comes back, the avatar returns to the main anchor
        // and the saved background texture is restored.
        base.OnPageHide();
        if (null != modelRole && (modelRole.GetRoleEffect() != null))
        {
			modelRole.GetRoleEffect().ClearAll();
        }
        CMiscHelp.SetActive(m_topUi, true);
        DanceScoreRole role = GameObject.FindObjectOfType<DanceScoreRole>();
        if (null != role)
        {
            role.ShowAvatarInPos(m_MainAvatarCenter);
            CMiscHelp.SetActive(m_MainAvatarCenter, true);
        }
        if (null != m_BgTexture)
        {
            m_BgTexture.mainTexture = m_oriTexture;
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        MagicWorkShopMainManager.GetInstance().HandBookJewelId.RemoveWatcher(OnChangeTitle);
        MagicWorkShopMainManager.GetInstance().HandBookJewelType.RemoveWatcher(OnInitLevelItem);
        // The watchers are removed before the id is reset to -1, so the reset does not call this
        // page's OnChangeTitle.
        MagicWorkShopMainManager.GetInstance().HandBookJewelId.Data = -1;
    }

    private void OnInitLevelItem(IEventBase evt)
    {
        // Only a real type change resets the level list to its first entry; repeating the same
        // type does nothing.
        if (lastJewelType != -1)
        {
            if (lastJewelType != MagicWorkShopMainManager.GetInstance().HandBookJewelType.Data)
            {
                lastJewelType = MagicWorkShopMainManager.GetInstance().HandBookJewelType.Data;
                if (null != jewelLevelDmList && jewelDmList.GetCount() > 0)
                {
                    jewelLevelDmList.SetActive(0);
                }
            }
        }
    }

    private void OnChangeTitle(IEventBase evt)
    {
        if (null != m_title)
        {
            int Id = MagicWorkShopMainManager.GetInstance().HandBookJewelId.Data;
            JewelData jewDate = MagicWorkShopConfig.GetInstance().GetJewelDataByJewId(Id);
            // An id with no jewel data leaves the title unchanged.
            if (null != jewDate)
            {
                m_title.text = jewDate.EffectNme;
            }
        }
    }

    private void OnCloseBtn(GameObject go)
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MagicWorkShopMain);
    }

    private void OnHelpBtn(GameObject go)
    {
        PageTipsManager.GetInstance().ShowTipWnd(enumPersonPage.PersonPage_MagicWorkShopIllustrated);
    }
    #region var
    private UILabel m_title;
    private GameObject m_topUi = null;
    private Transform m_AvatarCenter;
    private Transform m_MainAvatarCenter;
    private Transform m_arrowUp;
    private Transform m_arrowDown;
    private Transform m_jewelUiController;
    private UITexture m_BgTexture;
    private Texture m_oriTexture;
    private DMListView jewelLevelDmList;
    private DMListView jewelDmList;
    /// <summary>
    /// This is the per-row length taken from the jewel list's original item, used only by the
    /// Update arrow maths.
    /// </summary>
    private float jewelItemUilenth;
    private ISceneRole modelRole = null;
    private bool isNeedInit = false;
    
    #endregion
}
