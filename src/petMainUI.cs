/*
 * Runs a pet management page: a horizontal list of the player's pets, a detail panel with a 3D
 * model, and two tabs, one for levelling with experience medicines and one for raising quality
 * with materials. OnPageInit resolves every widget once. OnPageShow and OnPageHide subscribe and
 * unsubscribe the manager's upgrade and material callbacks and start and stop a one-second hatch
 * countdown timer. Each frame, Update rebuilds the list when the CPetManager singleton flags a
 * refresh, retries icon loading, recomputes material counts, and places the selected pet model
 * once it is ready. Button handlers check the selected pet locally, then either show a hint or
 * send a request through CPetManager; the subscribed callbacks play an effect and then redraw the
 * detail panel.
 */
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Logic;
using UnityEngine;

/// <summary>
/// Unity calls Update on this component every frame. The OnPage methods and SetPetDetail are public
/// and are called from outside this class, so OnPageInit must run before OnPageShow or any other
/// handler, because every widget field is null until then.
/// </summary>
public class petMainUI : MonoBehaviour
{
    /// <summary>
    /// Selects the currency used for the cheapest medicine in OnConfirmAmount: 1 checks gold, 14
    /// checks bind diamond and offers a mixed payment, and any other value checks diamond.
    /// OnPageInit replaces this default with the misc config value, which falls back to 14.
    /// </summary>
    private int primCashConfigID = 10;
    /// <summary>
    /// primConfig, littleConfig and bigConfig are the item config IDs of the three experience
    /// medicines. They are used for shop icon paths, prop counts and names. OnConfirmAmount tells
    /// which medicine the amount box was opened for by comparing against them, so the three values
    /// must stay distinct.
    /// </summary>
    private int primConfig = 10;
    private int littleConfig = 11;
    private int bigConfig = 12;

    /// <summary>
    /// The detail panel and the list are shown together, or the energy purchase popup is shown
    /// alone. OnClickBuyEnergy switches to the popup and ClickBuyChangeShow switches back.
    /// </summary>
    private Transform m_PetDetailRoot;
    private Transform m_PetListRoot;
    private Transform m_BuyEnergyRoot;

    private DMListView m_DmPetList;
    private PetBuyEnergy m_BuyEnergyUI;
    private UILabel m_labelPetName;
    /// <summary>
    /// Roots of the two tabs. ChangedGroupSel keeps exactly one of them active.
    /// </summary>
    private Transform UpgradeRoot;
    private Transform upQualityRoot;
    /// <summary>
    /// Six action buttons whose visibility SetNeedButton derives from the selected pet's state and
    /// follow status.
    /// </summary>
    private Transform m_ReleseRoot;
    private Transform m_GetPetRoot;
    private Transform m_UnloadRoot;
    private Transform m_QuickHatchRoot;
    private Transform m_FollowRoot;
    private Transform m_EggFollowRoot;

    private UILabel m_StarNum;
    private UILabel m_Quality;
    private UILabel m_Level;
    private UISprite m_CurrentExperienceBg;
    private UISprite m_maxExperienceBg;
    private UILabel m_ExpPercent;
    private UILabel m_PetLevelEffect;

    /// <summary>
    /// Labels for the current level's experience and gold bonus. SetPetDetail moves them between
    /// the two positions captured in OnPageInit.
    /// </summary>
    private UILabel m_CurrentAddExp;
    private UILabel m_CurrentAddGold;

    private UILabel m_ExpLittleNum;
    private UILabel m_ExpMoreNum;
    private UILabel m_ExpMostNum;
    private UILabel m_GoldAddExp;
    private UILabel m_LittleAddExp;
    private UILabel m_BigAddExp;

    /// <summary>
    /// Icons of the three medicines on the upgrade tab. SetMedicineImage reloads them using the
    /// scales captured at init.
    /// </summary>
    private UITexture m_ExpLittleImg;
    private UITexture m_ExpMoreImg;
    private UITexture m_ExpMostImg;

    private UILabel m_CurrentQuality;
    private UISprite m_NextSprite;
    private UILabel m_NextQuality;
    private UILabel m_NextQualityRight;
    private UILabel m_PetEnergy;
    private UILabel m_EatNeedEnergy;
    private UILabel m_StudyNeedEnergy;
    private UILabel m_DrillNeedEnergy;
    private UILabel m_EatMaterialProportion;
    private UILabel m_StudyMaterialProportion;
    private UILabel m_DrillMaterialProportion;

    /// <summary>
    /// Icons of the three quality materials. They depend on the selected pet's quality, which is
    /// why SetPetDetail forces a reload.
    /// </summary>
    private UITexture m_EatImag;
    private UITexture m_StudyImag;
    private UITexture m_DrillImag;
    /// <summary>
    /// Up-quality button, its gray twin and a description label. The code keeps at most one of the
    /// two buttons active, and hides the description whenever a button is active.
    /// </summary>
    private Transform m_UpQuality;
    private Transform m_UpQualityGray;
    private UILabel m_UpQualityDesc;

    /// <summary>
    /// Anchor for the 3D model. Update hands it the model transform once the model has been
    /// submitted to the scene.
    /// </summary>
    private PetRotation m_PetModelRoot;
    private Camera m_3dCamera;
    /// <summary>
    /// False until every icon on the current tab has loaded. Update keeps calling SetImage while it
    /// is false. ChangedGroupSel and SetPetDetail clear it so that the icons load again.
    /// </summary>
    private bool isSHowOk = false;

    /// <summary>
    /// Tab index: 0 is the upgrade tab and 1 is the quality tab. It starts at 0 and keeps its value
    /// across hide and show, so OnPageShow reopens the last tab.
    /// </summary>
    private int CurPage;
    /// <summary>
    /// Original icon scales, recorded before any icon is loaded. They are passed to every
    /// SetTextureIcon call so that loaded icons keep their layout size.
    /// </summary>
    private Vector3 m_goldScale;
    private Vector3 m_littleScale;
    private Vector3 m_bigScale;
    private Vector3 m_eatScale;
    private Vector3 m_studyScale;
    private Vector3 m_drillScale;
    /// <summary>
    /// The upper and lower slots for the bonus labels, taken from the labels' positions in the
    /// prefab.
    /// </summary>
    private Vector3 m_UpEffectPos;
    private Vector3 m_LowEffectPos;
    /// <summary>
    /// Experience granted by one unit of each medicine, read from misc config in OnPageInit.
    /// </summary>
    private int m_GoldExp;
    private int m_LittleExp;
    private int m_BigExp;

    private Transform helpPanelTransform;
    private Transform uiRootBoth;
    private Transform UIPetMain;
    private Transform PetList;

    /// <summary>
    /// Level-up particle effect. LevelEffect creates it on first use and reuses it afterwards.
    /// </summary>
    private GameObject m_LevelEffect;
    private UITexture m_TextureAni;
    /// <summary>
    /// Scale of the texture animation widget at init, which GetMaterial passes to every animation
    /// it plays.
    /// </summary>
    private Vector3 m_OldTexturePos;
    
    #region base method
    private AmountWnd m_WndAmount = null;

    /// <summary>
    /// Seconds left before Follow or Unload accepts another click. Those handlers set it to 1 and
    /// Update counts it down.
    /// </summary>
    private float cdTime = 0f;
    /// <summary>
    /// True while the level-up effect or the material animation is playing. During that time
    /// selection changes only record the ID, and the detail redraw waits for the end callback.
    /// </summary>
    private bool isAnimationOn;
    /// <summary>
    /// Seconds since the model last started an idle clip or was placed.
    /// </summary>
    private float m_TickChangeAni;
    /// <summary>
    /// Makes OnPageInit run only once, so the field lookups and captured scales and positions are
    /// not taken again from widgets that have since changed.
    /// </summary>
    private bool m_isPageInit;
    private AmountData data;

    /// <summary>
    /// Looks up every widget by hierarchy path and records the prefab's original scales and
    /// positions. A missing path throws on the GetComponent chain, so the paths must match the
    /// prefab.
    /// </summary>
    public void OnPageInit()
    {
        if (m_isPageInit)
        {
            return;
        }

        m_isPageInit = true;

        // Lays the pet list out horizontally, aligned to the minimum edge.
        m_DmPetList = transform.Find("PetList/pet").GetComponent<DMListView>();
        m_DmPetList.SetEnumInfo(DMListView.Type.Horizontal, DMListView.Allign.Min);
        m_labelPetName = transform.Find("UIPetMain/Pet/title/PetName").GetComponent<UILabel>();

        UpgradeRoot = transform.Find("UIPetMain/UpgradeRoot");
        upQualityRoot = transform.Find("UIPetMain/TrainRoot");

        m_ReleseRoot = transform.Find("UIPetMain/button/BtnRelease");
        m_GetPetRoot = transform.Find("UIPetMain/button/BtnGetPet");
        m_UnloadRoot = transform.Find("UIPetMain/button/BtnUnload");
        m_QuickHatchRoot = transform.Find("UIPetMain/button/BtnQuickHatch");
        m_FollowRoot = transform.Find("UIPetMain/button/BtnFollow");
        m_EggFollowRoot = transform.Find("UIPetMain/button/BtnEggFollow");

        m_StarNum = transform.Find("UIPetMain/UpgradeRoot/starRoot/StarDesc 1").GetComponent<UILabel>();
        m_Quality = transform.Find("UIPetMain/UpgradeRoot/starRoot/QualityDesc 1").GetComponent<UILabel>();
        m_Level = transform.Find("UIPetMain/UpgradeRoot/LV/LV").GetComponent<UILabel>();
        m_CurrentExperienceBg = transform.Find("UIPetMain/UpgradeRoot/LV/Experience/experienceCurrentBg").GetComponent<UISprite>();
        m_maxExperienceBg = transform.Find("UIPetMain/UpgradeRoot/LV/Experience/experienceAllBg").GetComponent<UISprite>();
        m_ExpPercent = transform.Find("UIPetMain/UpgradeRoot/LV/Experience/experience").GetComponent<UILabel>();

        m_CurrentAddExp = transform.Find("UIPetMain/UpgradeRoot/FollowEffect/experienceNum").GetComponent<UILabel>();
        m_CurrentAddGold = transform.Find("UIPetMain/UpgradeRoot/FollowEffect/GoldNum").GetComponent<UILabel>();
        m_PetLevelEffect = transform.Find("UIPetMain/UpgradeRoot/FollowEffect/FollowEffect").GetComponent<UILabel>();

        // Read before SetPetDetail can move these labels. Otherwise the captured slots would be
        // the last positions assigned rather than the prefab's.
        m_UpEffectPos = this.m_CurrentAddExp.transform.localPosition;
        m_LowEffectPos = this.m_CurrentAddGold.transform.localPosition;

        m_ExpLittleNum = transform.Find("UIPetMain/UpgradeRoot/MedicineRoot/experienceRoot/MedicineLittle/num").GetComponent<UILabel>();
        m_ExpMoreNum = transform.Find("UIPetMain/UpgradeRoot/MedicineRoot/experienceRoot/MedicineMore/num").GetComponent<UILabel>();
        m_ExpMostNum = transform.Find("UIPetMain/UpgradeRoot/MedicineRoot/experienceRoot/MedicineMost/num").GetComponent<UILabel>();
        m_GoldAddExp = transform.Find("UIPetMain/UpgradeRoot/MedicineRoot/experienceRoot/MedicineLittle/Desc").GetComponent<UILabel>();
        m_LittleAddExp = transform.Find("UIPetMain/UpgradeRoot/MedicineRoot/experienceRoot/MedicineMore/Desc").GetComponent<UILabel>();
        m_BigAddExp = transform.Find("UIPetMain/UpgradeRoot/MedicineRoot/experienceRoot/MedicineMost/Desc").GetComponent<UILabel>();
        m_ExpLittleImg = transform.Find("UIPetMain/UpgradeRoot/MedicineRoot/experienceRoot/MedicineLittle/img").GetComponent<UITexture>();
        m_ExpMoreImg = transform.Find("UIPetMain/UpgradeRoot/MedicineRoot/experienceRoot/MedicineMore/img").GetComponent<UITexture>();
        m_ExpMostImg = transform.Find("UIPetMain/UpgradeRoot/MedicineRoot/experienceRoot/MedicineMost/img").GetComponent<UITexture>();

        m_NextSprite = transform.Find("UIPetMain/TrainRoot/QualityRoot/NextEffect").GetComponent<UISprite>();
        m_CurrentQuality = transform.Find("UIPetMain/TrainRoot/QualityRoot/currentQuality").GetComponent<UILabel>();
        m_NextQuality = transform.Find("UIPetMain/TrainRoot/QualityRoot/NextQuality").GetComponent<UILabel>();
        m_NextQualityRight = transform.Find("UIPetMain/TrainRoot/QualityRoot/NextRight 1").GetComponent<UILabel>();
        m_PetEnergy = transform.Find("UIPetMain/TrainRoot/HandleRoot/trainHandle/NextQuality 1").GetComponent<UILabel>();
        m_EatNeedEnergy = transform.Find("UIPetMain/TrainRoot/HandleRoot/trainHandle/MaterialsOne/EatMaterial/energy").GetComponent<UILabel>();
        m_StudyNeedEnergy = transform.Find("UIPetMain/TrainRoot/HandleRoot/trainHandle/MaterialsSecond/StudyMaterial/energy").GetComponent<UILabel>();
        m_DrillNeedEnergy = transform.Find("UIPetMain/TrainRoot/HandleRoot/trainHandle/MaterialsTrd/DrillMaterial/energy").GetComponent<UILabel>();
        m_EatMaterialProportion = transform.Find("UIPetMain/TrainRoot/HandleRoot/trainHandle/MaterialsOne/EatMaterial/needCount").GetComponent<UILabel>();
        m_StudyMaterialProportion = transform.Find("UIPetMain/TrainRoot/HandleRoot/trainHandle/MaterialsSecond/StudyMaterial/needCount").GetComponent<UILabel>();
        m_DrillMaterialProportion = transform.Find("UIPetMain/TrainRoot/HandleRoot/trainHandle/MaterialsTrd/DrillMaterial/needCount").GetComponent<UILabel>();

        m_EatImag = transform.Find("UIPetMain/TrainRoot/HandleRoot/trainHandle/MaterialsOne/EatMaterial/img").GetComponent<UITexture>();
        m_StudyImag = transform.Find("UIPetMain/TrainRoot/HandleRoot/trainHandle/MaterialsSecond/StudyMaterial/img").GetComponent<UITexture>();
        m_DrillImag = transform.Find("UIPetMain/TrainRoot/HandleRoot/trainHandle/MaterialsTrd/DrillMaterial/img").GetComponent<UITexture>();

        // Scales captured here are restored on each icon load, so this must happen before the
        // first SetImage call.
        m_goldScale = this.m_ExpLittleImg.transform.localScale;
        m_littleScale = this.m_ExpMoreImg.transform.localScale;
        m_bigScale = this.m_ExpMostImg.transform.localScale;
        m_eatScale = this.m_EatImag.transform.localScale;
        m_studyScale = this.m_StudyImag.transform.localScale;
        m_drillScale = this.m_DrillImag.transform.localScale;

        m_PetDetailRoot = transform.Find("UIPetMain");
        // Initial state: detail panel and list visible, energy purchase popup hidden.
        m_PetDetailRoot.gameObject.SetActive(true);
        m_PetListRoot = transform.Find("PetList");
        m_PetListRoot.gameObject.SetActive(true);
        m_BuyEnergyRoot = transform.Find("HeartPopPanel");
        m_BuyEnergyRoot.gameObject.SetActive(false);
        m_BuyEnergyUI = transform.Find("HeartPopPanel").GetComponent<PetBuyEnergy>();

        m_UpQuality = transform.Find("UIPetMain/TrainRoot/HandleRoot/upgradeQuality");
        m_UpQualityGray = transform.Find("UIPetMain/TrainRoot/HandleRoot/upQualityGray");
        m_UpQualityDesc = transform.Find("UIPetMain/TrainRoot/HandleRoot/UpQualityDesc").GetComponent<UILabel>();

        // Found by a global scene path rather than under this transform. Update uses this camera
        // to keep the model's depth when projecting it onto the UI anchor.
        m_3dCamera = GameObject.Find("3DRoot/Camera").GetComponent<Camera>();
        m_PetModelRoot = transform.Find("UIPetMain/Pet/PetModelRoot").GetComponent<PetRotation>();

        m_TextureAni = transform.Find("UIPetMain/Pet/TextureAni").GetComponent<UITexture>();
        m_OldTexturePos = this.m_TextureAni.transform.localScale;

        helpPanelTransform = transform.Find("help");

        uiRootBoth = transform.Find("uiRootBoth");

        UIPetMain = transform.Find("UIPetMain");
        PetList = transform.Find("PetList");

        primCashConfigID = CMiscConfig.GetInstance().GetInt("Pet_Primary_Exp_MedicineCurrency", 14);

        isSHowOk = false;


        // Config values with defaults. With the defaults, the labels read "EXP+10", "EXP+100" and
        // "EXP+500".
        m_GoldExp = CMiscConfig.GetInstance().GetInt("Pet_Primary_Exp_Medicine", 10);
        m_LittleExp = CMiscConfig.GetInstance().GetInt("Pet_Middle_Exp_Medicine", 100);
        m_BigExp = CMiscConfig.GetInstance().GetInt("Pet_Big_Exp_Medicine", 500);
        this.m_GoldAddExp.text = "EXP+" + this.m_GoldExp;
        this.m_LittleAddExp.text = "EXP+" + this.m_LittleExp;
        this.m_BigAddExp.text = "EXP+" + this.m_BigExp;
        // The cheapest medicine's slot shows a fixed text rather than an owned count. SetPetDetail
        // updates the counts of the other two medicines only.
        this.m_ExpLittleNum.text = CTextHelp.GetInstance().GetText("Pet_Gold_NumDesc", "");

        m_TickChangeAni = 0.0f;
        data = WndAmountCtrl.GetInstance().InitialData;
    }

    /// <summary>
    /// Destroys any model left from a previous visit, so that CreatePetModelAndShow builds a fresh
    /// one for the current selection.
    /// </summary>
    public void OnPageShow()
    {
        if (CPetManager.GetInstance().CurrentSelectedPetObj != null)
        {
            Transform tf = CPetManager.GetInstance().CurrentSelectedPetObj.GetTransform();
            GameObject tf_gameObject = null == tf ? null : tf.gameObject;
            bool bDestroyNpc = IHelp.GetSceneManager().DestroyNpcObj(tf_gameObject);
            if (bDestroyNpc)
            {
                CPetManager.GetInstance().CurrentSelectedPetObj = null;
            }
        }

        // Both flags are set so that the next Update rebuilds the list and the detail panel.
        CPetManager.GetInstance().IsDataReady = true;
        CPetManager.GetInstance().IsNeedRefreshUI = true;

        // The old timer is killed before a new one is created, so repeated shows do not stack
        // countdowns. The ID is stored on the manager so OnPageHide can kill it.
        CTimerManager.GetInstance().KillTimer(CPetManager.GetInstance().RefreshActiveTimeTimerID);
        CPetManager.GetInstance().RefreshActiveTimeTimerID = CTimerManager.GetInstance().CreateTimer(1f, this.OnRefreshActiveTime, -1);

        // Each += here must be matched by the -= in OnPageHide. Otherwise every show adds another
        // handler and the effects play several times.
        CPetManager.GetInstance().m_UpgradeEffect += new CPetManager.UpgradeEffect(this.LevelEffect);
        CPetManager.GetInstance().m_GetMaterial += new CPetManager.GetMaterial(this.GetMaterial);
        CPetConfig.GetInstance().RequestPetConfig(1);
        CPetConfig.GetInstance().RequestPetConfig(2);

        // Reapplies the last tab, which also marks the icons for reloading.
        ChangedGroupSel(CurPage);
    }

    public void OnPageHide()
    {
        // Removing a new delegate instance works because delegates compare equal by target and
        // method.
        CPetManager.GetInstance().m_UpgradeEffect -= new CPetManager.UpgradeEffect(this.LevelEffect);
        CPetManager.GetInstance().m_GetMaterial -= new CPetManager.GetMaterial(this.GetMaterial);

        // Removes the model from the scene so it does not stay visible after the page closes. The
        // reference is cleared only when the scene manager reports that it destroyed the object.
        if (CPetManager.GetInstance().CurrentSelectedPetObj != null)
        {
            Transform tf = CPetManager.GetInstance().CurrentSelectedPetObj.GetTransform();
            GameObject tf_gameObject = null == tf ? null : tf.gameObject;
            bool bDestroyNpc = IHelp.GetSceneManager().DestroyNpcObj(tf_gameObject);
            if (bDestroyNpc)
            {
                CPetManager.GetInstance().CurrentSelectedPetObj = null;
            }
        }


        // The timer ID is zeroed so that a later KillTimer does not refer to the stopped timer.
        CTimerManager.GetInstance().KillTimer(CPetManager.GetInstance().RefreshActiveTimeTimerID);
        CPetManager.GetInstance().RefreshActiveTimeTimerID = 0;
    }

    private void Update()
    {
        // The flag is cleared before the rebuild, so a refresh requested during SetPetListData
        // triggers another rebuild on the next frame.
        if (CPetManager.GetInstance().IsDataReady && CPetManager.GetInstance().IsNeedRefreshUI)
        {
            CPetManager.GetInstance().IsNeedRefreshUI = false;
            SetPetListData();
        }

        // The countdown may end slightly below zero. The click handlers only test whether it is
        // greater than 0.
        if (cdTime > 0)
        {
            cdTime -= Time.deltaTime;
        }

        // Retries icon loading every frame until all three icons of the current tab report
        // success.
        if (!isSHowOk)
        {
            isSHowOk = SetImage();
        }

        // Recomputed every frame, so changes in inventory or level show in the material counts and
        // button state without any event.
        if (CPetManager.GetInstance().IsDataReady)
        {
            SetAutoChangeValue();
        }

        ISceneNpcBase tmpCurrentSelectedPetObj = CPetManager.GetInstance().CurrentSelectedPetObj;
        if (tmpCurrentSelectedPetObj != null)
        {
            // One-time placement after the model loads. IsSubmitAlready stops this block from
            // running again for the same object.
            if (tmpCurrentSelectedPetObj.IsReady() && !tmpCurrentSelectedPetObj.IsSubmitAlready)
            {
                tmpCurrentSelectedPetObj.SubmitToScene();
                Transform tf = tmpCurrentSelectedPetObj.GetTransform();
                if (null == tf)
                {
                    // Returns before IsSubmitAlready is set, so the next frame calls SubmitToScene
                    // and tries again.
                    return;
                }

                m_PetModelRoot.petTransform = tf;

                // Takes the model's depth from the 3D camera and the anchor's screen x and y from
                // the UI camera, then unprojects the combined point. The model appears over the UI
                // anchor at its own distance from the 3D camera.
                Vector3 tmpScreenPoint = this.m_3dCamera.WorldToScreenPoint(tf.position);
                Vector3 tmpTargerV3 = IHelp.GetUICamera().WorldToScreenPoint(m_PetModelRoot.transform.position);
                Vector3 tmpNewScreenPoint = new Vector3(tmpTargerV3.x, tmpTargerV3.y, tmpScreenPoint.z);

                tf.position = this.m_3dCamera.ScreenToWorldPoint(tmpNewScreenPoint);
                // A fixed 180-degree yaw, applied no matter which way the model faced before.
                tf.rotation = Quaternion.Euler(0f, 180f, 0f);

                Vector3 petScale = CPetActionConfig.GetInstance().GetShowFactorByModelID(tmpCurrentSelectedPetObj.GetModelID());

                // Multiplies the model's current scale by the per-model display factor. For
                // example, (1,1,1) and a factor of (1.5,1.5,1.5) give (1.5,1.5,1.5).
                tf.localScale = new Vector3(
                    tf.localScale.x * petScale.x,
                    tf.localScale.y * petScale.y,
                    tf.localScale.z * petScale.z);

                string strActionRes = CPetActionConfig.GetInstance().GetActionResByModelID(tmpCurrentSelectedPetObj.GetModelID(), PetActionType.STAND);
                tmpCurrentSelectedPetObj.SetIdleAnim(strActionRes);

                // Resetting the tick makes the first idle clip wait a full change interval after
                // placement.
                m_TickChangeAni = 0f;
                tmpCurrentSelectedPetObj.IsSubmitAlready = true;
            }

            // The counter keeps running while the idle clip plays. With a change time of 8 s and a
            // 2 s clip, the clip starts at 8 s, 16 s and so on, and the model stands in between.
            m_TickChangeAni += Time.deltaTime;
            if (m_TickChangeAni >= RoleActionConfig.GetInstance().GetChangeTime())
            {
                m_TickChangeAni = 0f;

                // 存储待机action
                string strActionRes = CPetActionConfig.GetInstance().GetActionResByModelID(tmpCurrentSelectedPetObj.GetModelID(), PetActionType.IDLE);
                AnimationClip ac = CAnimManager.GetAnimClip(strActionRes);
                // If the idle clip is not loaded, this cycle is skipped and no return to stand is
                // scheduled. The counter has already been reset.
                if (null != ac)
                {
                    tmpCurrentSelectedPetObj.SetIdleAnim(strActionRes);
                    IHelp.GetEventManager().PushOnce(ac.length, RechangeToStand);
                }
            }
        }
    }

    /// <summary>
    /// Scheduled for the end of the idle clip. It reads the current selection again, so if the
    /// selection changed meanwhile, the stand animation goes to the new model, and nothing happens
    /// when no model is selected.
    /// </summary>
    private void RechangeToStand(bool firstCall, float fTimeDelta, int userData)
    {
        ISceneNpcBase tmpCurrentSelectedPetObj = CPetManager.GetInstance().CurrentSelectedPetObj;
        if (tmpCurrentSelectedPetObj == null)
        {
            return;
        }
        string strActionRes = CPetActionConfig.GetInstance().GetActionResByModelID(tmpCurrentSelectedPetObj.GetModelID(), PetActionType.STAND);
        tmpCurrentSelectedPetObj.SetIdleAnim(strActionRes);
    }

    private void OnPageTips()
    {
        PageTipsManager.GetInstance().ShowTipWnd(enumPersonPage.PersonPage_MainPet, OnHelpPanelVisibleChanged);
    }

    /// <summary>
    /// The model is shown exactly when the help panel is not.
    /// </summary>
    private void OnHelpPanelVisibleChanged(bool isHide)
    {
        CPetManager.GetInstance().SetPetModelVisable(!isHide);
    }

    /// <summary>
    /// Only assigns the new object. Update places it once IsReady reports true.
    /// </summary>
    private void CreatePetModelAndShow(int petModelId)
    {
        // Model IDs below 10000000 create no model, and any model already shown stays.
        if (petModelId < 10000000)
        {
            return;
        }

        // Reselecting a pet with the same model ID keeps the existing object rather than creating
        // another.
        if (CPetManager.GetInstance().CurrentSelectedPetObj != null
            && CPetManager.GetInstance().CurrentSelectedPetObj.GetModelID() == petModelId)
        {
            return;
        }

        CPetManager.GetInstance().CurrentSelectedPetObj = CPetManager.GetInstance().CreatePetObject(petModelId) as ISceneNpcBase;
    }

    /// <summary>
    /// Per-frame version of the quality-tab part of SetPetDetail. It keeps the owned/needed counts
    /// and the up-quality button in step with the inventory.
    /// </summary>
    private void SetAutoChangeValue()
    {
        CPet pet = CPetManager.GetInstance().GetCurrentSelectPet();
        if (pet == null)
        {
            return;
        }
        CPetConfig.PetQualityDataUnit unit = CPetConfig.GetInstance().GetQualityconfig(pet.Quality);

        int eatNeedCount = unit.eatNum;
        int studyNeedCount = unit.studyNum;
        int drillNeedCount = unit.drillNum;
        int eatPackageCount = CPropManager.GetInstance().GetPropAmount(unit.eatMaterialID);
        int studyPackageCount = CPropManager.GetInstance().GetPropAmount(unit.studyMaterialID);
        int drillPackageCount = CPropManager.GetInstance().GetPropAmount(unit.drillMaterialID);

        // Owned counts below the requirement are wrapped in red markup, others in green. For
        // example, 2 owned and 5 needed show "2/5" in red.
        if (eatPackageCount < eatNeedCount)
        {
            m_EatMaterialProportion.text = string.Format("[#red]{0}[-]/{1}", eatPackageCount, eatNeedCount);
        }
        else
        {
            m_EatMaterialProportion.text = string.Format("[#green]{0}[-]/{1}", eatPackageCount, eatNeedCount);
        }
        if (studyPackageCount < studyNeedCount)
        {
            m_StudyMaterialProportion.text = string.Format("[#red]{0}[-]/{1}", studyPackageCount, studyNeedCount);
        }
        else
        {
            m_StudyMaterialProportion.text = string.Format("[#green]{0}[-]/{1}", studyPackageCount, studyNeedCount);
        }
        if (drillPackageCount < drillNeedCount)
        {
            m_DrillMaterialProportion.text = string.Format("[#red]{0}[-]/{1}", drillPackageCount, drillNeedCount);
        }
        else
        {
            m_DrillMaterialProportion.text = string.Format("[#green]{0}[-]/{1}", drillPackageCount, drillNeedCount);
        }

        // Eggs cannot raise quality, so both buttons are hidden and a fixed description is shown.
        if (pet.mPetPhysiologyState == PetPhysiologyState.Egg)
        {
            m_NextQuality.text = "";
            m_NextQualityRight.text = "";
            m_NextSprite.gameObject.SetActive(false);
            m_UpQuality.gameObject.SetActive(false);
            m_UpQualityGray.gameObject.SetActive(false);
            m_UpQualityDesc.gameObject.SetActive(true);
            m_UpQualityDesc.text = CTextHelp.GetInstance().GetText("EggUpQualityDesc");
        }
        else
        {
            // The button appears only when the pet has reached the maximum level of its current
            // quality. It is active when all three materials are sufficient, otherwise gray.
            if (unit.maxlevel == pet.Level)
            {
                if (eatPackageCount >= eatNeedCount
                && studyPackageCount >= studyNeedCount
                && drillPackageCount >= drillNeedCount)
                {
                    m_UpQuality.gameObject.SetActive(true);
                    m_UpQualityGray.gameObject.SetActive(false);
                }
                else
                {
                    m_UpQuality.gameObject.SetActive(false);
                    m_UpQualityGray.gameObject.SetActive(true);
                }
                m_UpQualityDesc.gameObject.SetActive(false);
            }
            else
            {
                m_UpQuality.gameObject.SetActive(false);
                m_UpQualityGray.gameObject.SetActive(false);
                m_UpQualityDesc.gameObject.SetActive(true);
                // Below the maximum level, the description names the level that must be reached.
                m_UpQualityDesc.text = string.Format(CTextHelp.GetInstance().GetText("PetLevelNoUpQualityButton"), unit.maxlevel);
            }

            // Runs last, so at maximum quality for the pet's star it overrides the button state
            // set above.
            if (CPetStarQualityLevelCfg.GetInstance().IsMaxQuality(pet.Star, pet.Quality))
            {
                m_NextQuality.text = CTextHelp.GetInstance().GetText("PetMaxQuality_upDesc"); ;
                m_NextQualityRight.text = "";
                m_NextSprite.gameObject.SetActive(false);
                m_UpQuality.gameObject.SetActive(false);
                m_UpQualityGray.gameObject.SetActive(false);
                m_UpQualityDesc.gameObject.SetActive(true);
                m_UpQualityDesc.text = CTextHelp.GetInstance().GetText("PetMaxQuality");
            }
        }
    }

    /// <summary>
    /// Tab 0 loads the medicine icons and any other tab loads the material icons. The result feeds
    /// isSHowOk.
    /// </summary>
    private bool SetImage()
    {
        if (CurPage == 0)
        {
            return SetMedicineImage();
        }
        else
        {
            return SetMaterialImage();
        }
    }

    private bool SetMedicineImage()
    {
        // All three loads are attempted on every call, and success requires all three. A partial
        // load is retried in full on the next frame.
        bool littleIconSet = CMiscHelp.SetTextureIcon(m_ExpLittleImg, CShopManager.GetIconPath(this.primConfig) ,m_goldScale);
        bool moreIconSet = CMiscHelp.SetTextureIcon(m_ExpMoreImg, CShopManager.GetIconPath(this.littleConfig) ,m_littleScale);
        bool mostIconSet = CMiscHelp.SetTextureIcon(m_ExpMostImg, CShopManager.GetIconPath(this.bigConfig) ,m_bigScale);

        if (littleIconSet
            && moreIconSet
            && mostIconSet)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Loads the three material icons for the selected pet's quality, falling back to the quality 1
    /// config when nothing is selected.
    /// </summary>
    private bool SetMaterialImage()
    {
        CPet pet = CPetManager.GetInstance().GetCurrentSelectPet();
        int eatConfigId = 0;
        int studyConfigId = 0;
        int drillConfigId = 0;
        CPetConfig.PetQualityDataUnit unit=null;
        if (pet != null)
        {
            unit = CPetConfig.GetInstance().GetQualityconfig(pet.Quality);
        }
        else
        {
            unit = CPetConfig.GetInstance().GetQualityconfig(1);
        }
        eatConfigId = unit.eatMaterialID;
        studyConfigId = unit.studyMaterialID;
        drillConfigId = unit.drillMaterialID;

        bool eatIconSet = CMiscHelp.SetTextureIcon(m_EatImag, CShopManager.GetIconPath(eatConfigId), m_eatScale);
        bool studyIconSet = CMiscHelp.SetTextureIcon(m_StudyImag, CShopManager.GetIconPath(studyConfigId), m_studyScale);
        bool drillIconSet = CMiscHelp.SetTextureIcon(m_DrillImag, CShopManager.GetIconPath(drillConfigId), m_drillScale);

        if (eatIconSet
            && studyIconSet
            && drillIconSet)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Redraws only when the changed pet is the one currently selected. Updates to other pets and
    /// unknown IDs are ignored.
    /// </summary>
    private void UpdatePet(long petID)
    {
        if (CPetManager.GetInstance().CurrentSelectedPetID == petID)
        {
            CPet pet = CPetManager.GetInstance().GetPetByID(petID);
            if (pet == null)
            {
                return;
            }
            SetPetDetail(pet);
        }
    }

    /// <summary>
    /// Sizes the list, binds each row to its pet, and settles the selection. When the selection
    /// changed, it scrolls to the row. When it did not change, it redraws the detail directly.
    /// </summary>
    private void SetPetListData()
    {
        int realTotalCount = 0;
        int showTotalCount = CPetManager.GetInstance().GetPetListCount();
        // An empty list clears the detail panel, but the rebuild still continues, so the list is
        // sized to 0 or 1 rows.
        if (showTotalCount <= 0)
        {
            ResetDetail();
        }

        // Adds one extra row when the list length equals the owned count and capacity remains. For
        // example, 3 pets, 3 owned and a maximum of 5 give 4 rows, while 5 of 5 gives exactly 5.
        if (showTotalCount == CPetManager.GetInstance().CurrentPetNum
            && showTotalCount < CPetManager.GetInstance().MaxPetNum)
        {
            m_DmPetList.SetCount(showTotalCount + 1);
            realTotalCount = showTotalCount + 1;
        }
        else
        {
            m_DmPetList.SetCount(showTotalCount);
            realTotalCount = showTotalCount;
        }

        // The selection at entry, compared at the end to tell whether this rebuild changed it.
        long currentSelectedPetID = CPetManager.GetInstance().CurrentSelectedPetID;

        // A selected ID that no longer matches a pet is reset to -1, so the loop selects the first
        // pet it binds.
        if (CPetManager.GetInstance().GetPetByID(currentSelectedPetID) == null)
        {
            CPetManager.GetInstance().CurrentSelectedPetID = -1;
        }
        int selectID = 0;
        CPet selectCPET = null;
        for (int i = 0; i < realTotalCount; i++)
        {
            Transform petLine = m_DmPetList.GetChild(i);
            petUI petUI = petLine.GetComponent<petUI>();
            if (petUI != null)
            {
                var CPetdata = CPetManager.GetInstance().GetPetByIndex(i);
                // A row without data configures the last row, realTotalCount - 1, rather than row
                // i: children 1, 2, 4, 5 and 6 are hidden and child 7 is shown.
                if (CPetdata == null)
                {
                    var tmpTransform = m_DmPetList.GetChild(realTotalCount - 1);
                    CMiscHelp.SetActive(tmpTransform.GetChild(1).gameObject, false);
                    CMiscHelp.SetActive(tmpTransform.GetChild(2).gameObject, false);

                    CMiscHelp.SetActive(tmpTransform.GetChild(4).gameObject, false);
                    CMiscHelp.SetActive(tmpTransform.GetChild(5).gameObject, false);
                    CMiscHelp.SetActive(tmpTransform.GetChild(6).gameObject, false);

                    CMiscHelp.SetActive(tmpTransform.GetChild(7).gameObject, true);
                }
                else
                {

                    petUI.SetPetData(CPetdata, SetPetListSelectChange);
                    // With no selection, the first row that has data becomes the selection.
                    if (-1 == CPetManager.GetInstance().CurrentSelectedPetID)
                    {
                        CPetManager.GetInstance().CurrentSelectedPetID = CPetdata.PetID;
                        selectCPET = CPetdata;
                    }
                    if (CPetManager.GetInstance().CurrentSelectedPetID == CPetdata.PetID)
                    {
                        selectID = i;
                        selectCPET = CPetdata;
                    }
                }
            }
        }

        // When the selection changed, the list scrolls to the row and reactivates it instead of
        // calling SetPetDetail here.
        if (currentSelectedPetID != CPetManager.GetInstance().CurrentSelectedPetID)
        {
            m_DmPetList.MoveToIndex(selectID);
            // 通过设置激活让item改变大小
            m_DmPetList.SetActive(selectID);
        }
        else
        {
            // An unchanged selection is redrawn so the panel reflects data that changed behind it.
            if (selectCPET != null)
            {
                SetPetDetail(selectCPET);
            }
        }
    }

    /// <summary>
    /// Timer callback that runs once per second while the page is shown, counting down hatch time
    /// for every row bound to a pet.
    /// </summary>
    private void OnRefreshActiveTime()
    {
        if (null == m_DmPetList)
        {
            return;
        }
        // The count may include the extra row. Its lookup has no pet data and is skipped.
        int realTotalCount = m_DmPetList.GetCount();
        for (int i = 0; i < realTotalCount; i++)
        {
            Transform petLine = m_DmPetList.GetChild(i);
            petUI petUI = petLine.GetComponent<petUI>();
            if (null == petUI)
            {
                continue;
            }
            var CPetdata = CPetManager.GetInstance().GetPetByIndex(i);
            if (CPetdata == null)
            {
                continue;
            }
            else
            {
                // Decrements by one second. For example, 5 becomes 4 and updates the row, while 0
                // becomes -1 and is ignored, so the countdown stops at 0.
                int leftHatchTime = CPetdata.LeftHatchTime - 1;
                if (leftHatchTime >= 0)
                {
                    petUI.RefreshActiveTime(leftHatchTime);
                    CPetdata.LeftHatchTime = leftHatchTime;
                    // The new value is stored on the pet, and a hatch-time request is sent for
                    // that pet on every tick.
                    CPetManager.GetInstance().RequestPetHatchTime(CPetdata.PetID);
                }
            }
        }
    }

    /// <summary>
    /// Row selection callback. The ID is stored first so that the redraw at the end of an
    /// animation, which reads the current selection, picks it up even when the redraw here is
    /// skipped.
    /// </summary>
    private void SetPetListSelectChange(long petID)
    {
        CPetManager.GetInstance().CurrentSelectedPetID = petID;

        if (isAnimationOn)
        {
            return;
        }

        CPet pet = CPetManager.GetInstance().GetPetByID(petID);
        if (pet == null)
        {
            return;
        }
        SetPetDetail(pet);
    }

    /// <summary>
    /// The row index arrives in the z component and is truncated to an int. An index with no pet
    /// does nothing.
    /// </summary>
    private void OnPetItemClicked(Vector3 info)
    {
        CPet petdata = CPetManager.GetInstance().GetPetByIndex((int)info.z);
        if (petdata == null)
        {
            return;
        }
        CPetManager.GetInstance().RequestActivePet(petdata.PetID);
    }

    private void ChangeToUpgrade()
    {
        ChangedGroupSel(0);
    }

    private void ChangeToUpQuality()
    {
        ChangedGroupSel(1);
    }

    /// <summary>
    /// Switches the visible tab and clears isSHowOk so that Update loads that tab's icons. Any
    /// index other than 0 or 1 shows the upgrade tab, yet it is still stored in CurPage.
    /// </summary>
    private void ChangedGroupSel(int index)
    {
        isSHowOk = false;
        CurPage = index;
        switch (index)
        {
            case 0:
                UpgradeRoot.gameObject.SetActive(true);
                upQualityRoot.gameObject.SetActive(false);
                break;

            case 1:
                UpgradeRoot.gameObject.SetActive(false);
                upQualityRoot.gameObject.SetActive(true);
                break;

            default:
                UpgradeRoot.gameObject.SetActive(true);
                upQualityRoot.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Returns from the energy purchase popup. The model is shown again only if no effect or
    /// animation currently owns its visibility.
    /// </summary>
    private void ClickBuyChangeShow()
    {
        m_PetDetailRoot.gameObject.SetActive(true);
        m_PetListRoot.gameObject.SetActive(true);
        m_BuyEnergyRoot.gameObject.SetActive(false);

        if (isAnimationOn)
        {
            return;
        }

        CPetManager.GetInstance().SetPetModelVisable(true);
    }
    #endregion

    /// <summary>
    /// Puts zero or empty placeholders into the detail panel when there are no pets, and hides all
    /// action buttons through SetNeedButton(null).
    /// </summary>
    private void ResetDetail()
    {
        m_labelPetName.text = "";
        SetNeedButton(null);

        m_CurrentAddExp.text = string.Format(CTextHelp.GetInstance().GetText("PetExpEffectDesc", "{0},{1}"), 0, 0);
        m_CurrentAddGold.text = string.Format(CTextHelp.GetInstance().GetText("PetGoldEffectDesc", "{0},{1}"), 0, 0);
        m_PetLevelEffect.text = CTextHelp.GetInstance().GetText("FollowEffectDesc_Reset", "");
        m_CurrentAddExp.gameObject.SetActive(false);
        m_CurrentAddGold.gameObject.SetActive(false);

        string stageStrTmp = string.Format(CTextHelp.GetInstance().GetText("PetQualityDesc", "{0}"), 0);
        m_StarNum.text = "0";
        m_Quality.text = stageStrTmp + " / 0";
        m_CurrentQuality.text = stageStrTmp;
        m_NextQuality.text = "0";
        m_ExpMoreNum.text = "";
        m_ExpMostNum.text = "";
        m_EatNeedEnergy.text = "";
        m_StudyNeedEnergy.text = "";
        m_DrillNeedEnergy.text = "";
        m_PetEnergy.text = string.Format("{0}/{1}", 0, 0);
        m_Level.text = string.Format("LV:{0}", 0);
        m_UpQuality.gameObject.SetActive(false);
        m_UpQualityGray.gameObject.SetActive(false);
        m_UpQualityDesc.gameObject.SetActive(false);
        m_ExpPercent.text = string.Format("{0}/{1}", 0, 0);
        m_CurrentExperienceBg.gameObject.SetActive(false);
        m_ExpPercent.text = "";
        m_NextQualityRight.text = "";

        // The model is destroyed only when the list is really empty. The reference is cleared only
        // when the scene manager confirms the destruction.
        if (CPetManager.GetInstance().GetPetListCount() <= 0 && null != CPetManager.GetInstance().CurrentSelectedPetObj)
        {
            Transform tf = CPetManager.GetInstance().CurrentSelectedPetObj.GetTransform();
            GameObject tf_gameObject = null == tf ? null : tf.gameObject;
            bool bDestroyNpc = IHelp.GetSceneManager().DestroyNpcObj(tf_gameObject);
            if (bDestroyNpc)
            {
                CPetManager.GetInstance().CurrentSelectedPetObj = null;
            }
        }
    }

    /// <summary>
    /// Fills the whole detail panel for one pet: name, model, buttons, level bonuses, quality
    /// state, material energy, medicine counts and the experience bar.
    /// </summary>
    public void SetPetDetail(CPet pet)
    {
        // Material icons depend on the pet's quality, so they are reloaded for every pet shown.
        isSHowOk = false;
        m_labelPetName.text = pet.PetName;
        CreatePetModelAndShow(pet.ModelID);
        SetNeedButton(pet);

        if (pet.mPetPhysiologyState == PetPhysiologyState.Egg)
        {
            // Writes level and quality 1 into the egg's own CPet object, so every later reader of
            // this object sees those values.
            pet.Level = 1;
            pet.Quality = 1;
            this.m_CurrentAddExp.gameObject.SetActive(false);
            this.m_CurrentAddGold.gameObject.SetActive(false);
            m_PetLevelEffect.text = CTextHelp.GetInstance().GetText("FollowEffectDesc_Egg", "");
        }
        else
        {
            // Layout of the bonus labels: both bonuses use the upper and lower slots, experience
            // alone uses the upper slot, and no bonus hides both labels.
            if (CPetLevelExperienceCfg.GetInstance().GetCurLevelEffect(pet.Level).effectExp > 0
                && CPetLevelExperienceCfg.GetInstance().GetCurLevelEffect(pet.Level).effectGold > 0)
            {
                this.m_CurrentAddExp.gameObject.SetActive(true);
                this.m_CurrentAddExp.transform.localPosition = m_UpEffectPos;
                this.m_CurrentAddGold.gameObject.SetActive(true);
                this.m_CurrentAddGold.transform.localPosition = m_LowEffectPos;
            }
            else if (CPetLevelExperienceCfg.GetInstance().GetCurLevelEffect(pet.Level).effectExp > 0)
            {
                this.m_CurrentAddExp.gameObject.SetActive(true);
                this.m_CurrentAddExp.transform.localPosition = m_UpEffectPos;
                this.m_CurrentAddGold.gameObject.SetActive(false);
            }
            else if (CPetLevelExperienceCfg.GetInstance().GetCurLevelEffect(pet.Level).effectGold > 0)
            {
                this.m_CurrentAddExp.gameObject.SetActive(false);
                this.m_CurrentAddGold.gameObject.SetActive(true);
                // A gold-only bonus moves to the upper slot so that no gap is left above it.
                this.m_CurrentAddGold.transform.localPosition = m_UpEffectPos;
            }
            else
            {
                this.m_CurrentAddExp.gameObject.SetActive(false);
                this.m_CurrentAddGold.gameObject.SetActive(false);
            }

            m_PetLevelEffect.text = CTextHelp.GetInstance().GetText("FollowEffectDesc_Pet", "");
        }
        // The format receives this level's and the next level's values. For example, level 4
        // passes the effects of levels 4 and 5.
        m_CurrentAddExp.text = string.Format(CTextHelp.GetInstance().GetText("PetExpEffectDesc", "{0}"),
            CPetLevelExperienceCfg.GetInstance().GetCurLevelEffect(pet.Level).effectExp,
            CPetLevelExperienceCfg.GetInstance().GetCurLevelEffect(pet.Level + 1).effectExp);
        m_CurrentAddGold.text = string.Format(CTextHelp.GetInstance().GetText("PetGoldEffectDesc", "{0}"),
            CPetLevelExperienceCfg.GetInstance().GetCurLevelEffect(pet.Level).effectGold,
            CPetLevelExperienceCfg.GetInstance().GetCurLevelEffect(pet.Level + 1).effectGold);
        string stageStrTmp = string.Format(CTextHelp.GetInstance().GetText("PetQualityDesc", "{0}"), pet.Quality);
        m_StarNum.text = pet.Star.ToString();
        // Shows the current quality against the star's maximum, for example "<quality 3 text> /
        // 5".
        m_Quality.text = stageStrTmp + " / " + CPetStarQualityLevelCfg.GetInstance().GetMaxQualityByStar(pet.Star);
        m_CurrentQuality.text = stageStrTmp;
        int tmpNextPetQuality = pet.Quality;
        // Config of the current quality. It supplies the thresholds, material counts and energy
        // costs used below.
        CPetConfig.PetQualityDataUnit unit = CPetConfig.GetInstance().GetQualityconfig(tmpNextPetQuality);

        if (pet.mPetPhysiologyState == PetPhysiologyState.Egg)
        {
            m_NextQuality.text = "";
            m_NextQualityRight.text = "";
            m_NextSprite.gameObject.SetActive(false);
            m_UpQuality.gameObject.SetActive(false);
            m_UpQualityGray.gameObject.SetActive(false);
            m_UpQualityDesc.gameObject.SetActive(true);
            m_UpQualityDesc.text = CTextHelp.GetInstance().GetText("EggUpQualityDesc");
        }
        else
        {
            // Same button rule as in SetAutoChangeValue: only at the quality's maximum level,
            // active when all materials are sufficient, gray otherwise.
            if (unit.maxlevel == pet.Level)
            {
                int eatNeedCount = unit.eatNum;
                int studyNeedCount = unit.studyNum;
                int drillNeedCount = unit.drillNum;
                int eatPackageCount = CPropManager.GetInstance().GetPropAmount(unit.eatMaterialID);
                int studyPackageCount = CPropManager.GetInstance().GetPropAmount(unit.studyMaterialID);
                int drillPackageCount = CPropManager.GetInstance().GetPropAmount(unit.drillMaterialID);
                if (eatPackageCount >= eatNeedCount
                && studyPackageCount >= studyNeedCount
                && drillPackageCount >= drillNeedCount)
                {
                    m_UpQuality.gameObject.SetActive(true);
                    m_UpQualityGray.gameObject.SetActive(false);
                }
                else
                {
                    m_UpQuality.gameObject.SetActive(false);
                    m_UpQualityGray.gameObject.SetActive(true);
                }
                m_UpQualityDesc.gameObject.SetActive(false);
            }
            else
            {
                m_UpQuality.gameObject.SetActive(false);
                m_UpQualityGray.gameObject.SetActive(false);
                m_UpQualityDesc.gameObject.SetActive(true);
                m_UpQualityDesc.text = string.Format(CTextHelp.GetInstance().GetText("PetLevelNoUpQualityButton"), unit.maxlevel);
            }

            // At maximum quality, the button block is replaced by the max-quality text and
            // description.
            if (CPetStarQualityLevelCfg.GetInstance().IsMaxQuality(pet.Star, pet.Quality))
            {
                m_NextQuality.text = CTextHelp.GetInstance().GetText("PetMaxQuality_upDesc");
                m_NextQualityRight.text = "";
                m_NextSprite.gameObject.SetActive(false);
                m_UpQuality.gameObject.SetActive(false);
                m_UpQualityGray.gameObject.SetActive(false);
                m_UpQualityDesc.gameObject.SetActive(true);
                m_UpQualityDesc.text = CTextHelp.GetInstance().GetText("PetMaxQuality");
            }

            // Shows the next quality number, for example "4" for quality 3, along with the rights
            // configured for the pet's star at that quality.
            m_NextSprite.gameObject.SetActive(true);
            m_NextQuality.text = (pet.Quality + 1).ToString();
            string str = CPetStarQualityLevelCfg.GetInstance().GetRight(pet.Star, pet.Quality + 1);
            if (string.IsNullOrEmpty(str))
            {
                m_NextQualityRight.text = "";
            }
            else
            {
                // Each comma-separated right is turned into its description, and the descriptions
                // are joined by newlines with none after the last. For example, "a,b" gives
                // desc(a), a newline, then desc(b).
                string[] rights = str.Split(',');
                string desc = "";
                for (int i = 0; i < rights.Length; i++)
                {
                    if (i != rights.Length - 1)
                    {
                        desc += CPetStarQualityLevelCfg.GetInstance().GetRightDesc(rights[i]) + "\n";
                    }
                    else
                    {
                        desc += CPetStarQualityLevelCfg.GetInstance().GetRightDesc(rights[i]);
                    }
                }
                m_NextQualityRight.text = desc;
            }
        }

        // Only the two larger medicines show an owned count. The cheapest one's label keeps the
        // fixed text set at init.
        m_ExpMoreNum.text = "x" + CPropManager.GetInstance().GetPropAmount(littleConfig);
        m_ExpMostNum.text = "x" + CPropManager.GetInstance().GetPropAmount(bigConfig);
        m_EatNeedEnergy.text = unit.eatEnergy.ToString();
        m_StudyNeedEnergy.text = unit.studyEnergy.ToString();
        m_DrillNeedEnergy.text = unit.drillEnergy.ToString();

        // Shows current energy against the maximum for the current quality, for example "30/100".
        m_PetEnergy.text = string.Format("{0}/{1}", pet.CurrentEnergy, unit.maxenergy);

        m_Level.text = string.Format("LV.{0}", pet.Level);
        m_ExpPercent.text = string.Format("{0}/{1}",
            pet.CurrentExperience,
            CPetLevelExperienceCfg.GetInstance().GetCurLevelEffect(pet.Level).needNextLevelExperience);
        // Bar width is current experience times (full width - 10) divided by the larger of the
        // required and current experience, so it never exceeds full width - 10. For example, 50 of
        // 200 with a full width of 210 gives 50.
        if (CPetLevelExperienceCfg.GetInstance().GetCurLevelEffect(pet.Level).needNextLevelExperience > 0)
        {
            float tmpWidth = pet.CurrentExperience *
                (this.m_maxExperienceBg.transform.localScale.x - 10) /
                Mathf.Max(
                CPetLevelExperienceCfg.GetInstance().GetCurLevelEffect(pet.Level).needNextLevelExperience,
                pet.CurrentExperience);
            // Widths of 1 or less hide the bar instead of drawing a sliver.
            if (tmpWidth <= 1)
            {
                m_CurrentExperienceBg.gameObject.SetActive(false);
            }
            else
            {
                m_CurrentExperienceBg.gameObject.SetActive(true);
                this.m_CurrentExperienceBg.transform.localScale = new Vector3(
                    tmpWidth
                    , this.m_CurrentExperienceBg.transform.localScale.y
                    , this.m_CurrentExperienceBg.transform.localScale.z);
            }
        }
        // At the global maximum level, the experience text is replaced by a fixed message.
        if (CPetConfig.GetInstance().GetMaxLevel() == pet.Level)
        {
            m_ExpPercent.text = CTextHelp.GetInstance().GetText("PetMaxExp");
        }
    }

    /// <summary>
    /// A null pet hides all six buttons. Otherwise: an egg shows only the egg follow button; a pet
    /// being followed shows Unload and Release; any other pet shows Follow and Release. The get-pet
    /// and quick-hatch buttons are only ever hidden here.
    /// </summary>
    private void SetNeedButton(CPet pet)
    {
        if (pet == null)
        {
            m_ReleseRoot.gameObject.SetActive(false);
            m_GetPetRoot.gameObject.SetActive(false);
            m_UnloadRoot.gameObject.SetActive(false);
            m_QuickHatchRoot.gameObject.SetActive(false);
            m_FollowRoot.gameObject.SetActive(false);
            m_EggFollowRoot.gameObject.SetActive(false);
        }
        else
        {
            m_UnloadRoot.gameObject.SetActive(pet.mPetPhysiologyState != PetPhysiologyState.Egg && CPetManager.GetInstance().CurrentFollowPetID == pet.PetID);
            m_FollowRoot.gameObject.SetActive(!(pet.mPetPhysiologyState == PetPhysiologyState.Egg || CPetManager.GetInstance().CurrentFollowPetID == pet.PetID));
            m_EggFollowRoot.gameObject.SetActive(pet.mPetPhysiologyState == PetPhysiologyState.Egg);
            m_ReleseRoot.gameObject.SetActive(true);
            if (pet.mPetPhysiologyState == PetPhysiologyState.Egg)
            {
                m_ReleseRoot.gameObject.SetActive(false);
            }
        }
    }

    #region event button
    private void OnClickChangeName()
    {
        CPet pet = CPetManager.GetInstance().GetCurrentSelectPet();
        if (pet == null)
        {
            return;
        }
        // The model is hidden while the rename window is open.
        CPetManager.GetInstance().SetPetModelVisable(false);
        CChangeNameManager.GetInstance().ShowChangeNameWnd(CPetManager.GetInstance().ChangeNameInitializer);
    }

    /// <summary>
    /// Asks for confirmation before releasing the selected pet. The model is hidden while the
    /// dialog is open.
    /// </summary>
    private void OnClickRelese()
    {
        CPet pet = CPetManager.GetInstance().GetCurrentSelectPet();
        if (pet == null)
        {
            return;
        }
        CDataArray dataArray = new CDataArray();
        dataArray.Push(CPetManager.GetInstance().CurrentSelectedPetID);
        CPetManager.GetInstance().SetPetModelVisable(false);
        string content = string.Format(CTextHelp.GetInstance().GetText("PetReleseNotice", "{0}"), pet.PetName);
        CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_ConfirmCancel, content, ReleseClickOk, dataArray,
            enumMsgBoxCustomKey.MsgBoxKey_Count, 0f, CTextHelp.GetInstance().GetText("msgbox_title_default", ""));
    }

    /// <summary>
    /// Restores the model for both answers. The release request sends the selection at the time of
    /// the answer, not the ID stored in the message.
    /// </summary>
    private void ReleseClickOk(bool isok, CDataArray msg)
    {
        CPetManager.GetInstance().SetPetModelVisable(true);
        if (isok)
        {
            CPetManager.GetInstance().RequestRelese(CPetManager.GetInstance().CurrentSelectedPetID);
        }
    }
    
    /// <summary>
    /// Sends the quick-hatch request for the current selection with no local checks.
    /// </summary>
    private void OnClickQuickTime()
    {
        CPetManager.GetInstance().RequestQuickTime(CPetManager.GetInstance().CurrentSelectedPetID);
    }

    /// <summary>
    /// Shares the one-second cooldown with Unload. A second click within that second only shows a
    /// hint.
    /// </summary>
    private void OnClickFollow()
    {
        if (cdTime > 0)
        {
            string strHint = CTextHelp.GetInstance().GetText("click_too_fast_to_response");
            CMsgManager.GetInstance().PushHint(strHint);
            return;
        }
        cdTime = 1;

        // When no pet is followed, the follow request is sent directly without asking.
        if (CPetManager.GetInstance().CurrentFollowPetID == -1)
        {
            CPetManager.GetInstance().RequestChangeCurrentPetID(CPetManager.GetInstance().CurrentSelectedPetID);
        }

        // When another pet is already followed, a dialog names both pets. The selected ID is
        // stored in the message, so FollowClickOk sends the pet chosen at click time.
        if (CPetManager.GetInstance().CurrentFollowPetID != CPetManager.GetInstance().CurrentSelectedPetID)
        {
            CPet pet = CPetManager.GetInstance().GetCurrentFollowPet();
            CPet selectedPet = CPetManager.GetInstance().GetCurrentSelectPet();
            if (pet == null || selectedPet == null)
            {
                return;
            }
            CPetManager.GetInstance().SetPetModelVisable(false);
            string content = string.Format(CTextHelp.GetInstance().GetText("PetChangeFollowNotice", "{0},{1}"), pet.PetName, selectedPet.PetName);
            CDataArray dataArray = new CDataArray();
            dataArray.Push(CPetManager.GetInstance().CurrentSelectedPetID);
            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, content, FollowClickOk, dataArray);
        }
    }

    /// <summary>
    /// Restores the model for both answers and sends the ID carried in the message.
    /// </summary>
    private void FollowClickOk(bool isok, CDataArray msg)
    {
        CPetManager.GetInstance().SetPetModelVisable(true);
        if (isok)
        {
            long value = msg.GetLong(0);
            CPetManager.GetInstance().RequestChangeCurrentPetID(value);
        }
    }

    private void OnClickEggFollow()
    {
        CMiscHelp.ShowMessageHint("EggClickFollow",false);
    }

    /// <summary>
    /// Same one-second cooldown as Follow, then sends the unload request for the selection.
    /// </summary>
    private void OnClickUnload()
    {
        if (cdTime > 0)
        {
            string strHint = CTextHelp.GetInstance().GetText("click_too_fast_to_response");
            CMsgManager.GetInstance().PushHint(strHint);
            return;
        }
        cdTime = 1;
        CPetManager.GetInstance().RequestUnloadPet(CPetManager.GetInstance().CurrentSelectedPetID);
    }

    #region buy energy
    /// <summary>
    /// Checks in order: the player owns a pet, purchases remain, a pet is selected, it is not an
    /// egg, and its energy is below the maximum. Only then does it open the popup with the
    /// remaining purchase count.
    /// </summary>
    private void OnClickBuyEnergy()
    {
        int petCount = CPetManager.GetInstance().GetPetListCount();
        if (petCount <= 0)
        {
            CMiscHelp.ShowMessageHint("NonePet", false);
            return;
        }
        int buyCount = CPetManager.GetInstance().GetEnergyBuyCount();
        if (buyCount <= 0)
        {
            CMiscHelp.ShowMessageHint("PetEnergyBuyCountNone");
            return;
        }
        CPet pet = CPetManager.GetInstance().GetCurrentSelectPet();
        if (pet == null)
        {
            return;
        }
        if (pet.mPetPhysiologyState == PetPhysiologyState.Egg)
        {
            CMiscHelp.ShowMessageHint("EggHandleErrorDesc");
            return;
        }

        CPetConfig.PetQualityDataUnit quality = CPetConfig.GetInstance().GetQualityconfig(pet.Quality);

        if (pet.CurrentEnergy >= quality.maxenergy)
        {
            CMiscHelp.ShowMessageHint("Pet_buy_energy_over_flow");
            return;
        }

        this.m_BuyEnergyUI.SetData(buyCount);
        CPetManager.GetInstance().SetPetModelVisable(false);
        m_PetDetailRoot.gameObject.SetActive(false);
        m_PetListRoot.gameObject.SetActive(false);
        m_BuyEnergyRoot.gameObject.SetActive(true);
    }
    #endregion

    /// <summary>
    /// Eat, Study and Drill share one pattern: the pet must not be an egg, its energy must cover
    /// that action's cost, and its quality must be below the star's maximum. Only then is the
    /// request sent.
    /// </summary>
    private void OnClickGetMaterialByEat()
    {
        CPet pet = CPetManager.GetInstance().GetCurrentSelectPet();
        if (pet == null)
        {
            return;
        }
        if (pet.mPetPhysiologyState == PetPhysiologyState.Egg)
        {
            CMiscHelp.ShowMessageHint("EggHandleErrorDesc");
            return;
        }
        CPetConfig.PetQualityDataUnit quality = CPetConfig.GetInstance().GetQualityconfig(pet.Quality);
        if (quality == null)
        {
            return;
        }
        // Energy is checked before quality, so a pet at maximum quality with too little energy
        // gets the energy hint.
        if (quality.eatEnergy <= pet.CurrentEnergy)
        {
            int maxQuality = CPetStarQualityLevelCfg.GetInstance().GetMaxQualityByStar(pet.Star);
            if (quality.quality >= maxQuality)
            {
                CMiscHelp.ShowMessageHint("PetNotNeedEat", false);
                return;
            }
            CPetManager.GetInstance().RequestUseQualityMaterial(QualityMaterialType.Eat);
        }
        else
        {
            CMiscHelp.ShowMessageHint("PetEnergyNotEnough");
        }
    }

    private void OnClickGetMaterialByStudy()
    {
        CPet pet = CPetManager.GetInstance().GetCurrentSelectPet();
        if (pet == null)
        {
            return;
        }
        if (pet.mPetPhysiologyState == PetPhysiologyState.Egg)
        {
            CMiscHelp.ShowMessageHint("EggHandleErrorDesc");
            return;
        }
        CPetConfig.PetQualityDataUnit quality = CPetConfig.GetInstance().GetQualityconfig(pet.Quality);
        if (quality == null)
        {
            return;
        }
        if (quality.studyEnergy <= pet.CurrentEnergy)
        {
            int maxQuality = CPetStarQualityLevelCfg.GetInstance().GetMaxQualityByStar(pet.Star);
            if (quality.quality >= maxQuality)
            {
                CMiscHelp.ShowMessageHint("PetNotNeedStudy", false);
                return;
            }
            CPetManager.GetInstance().RequestUseQualityMaterial(QualityMaterialType.Study);
        }
        else
        {
            CMiscHelp.ShowMessageHint("PetEnergyNotEnough");
        }
    }

    private void OnClickGetMaterialByDrill()
    {
        CPet pet = CPetManager.GetInstance().GetCurrentSelectPet();
        if (pet == null)
        {
            return;
        }
        if (pet.mPetPhysiologyState == PetPhysiologyState.Egg)
        {
            CMiscHelp.ShowMessageHint("EggHandleErrorDesc");
            return;
        }
        CPetConfig.PetQualityDataUnit quality = CPetConfig.GetInstance().GetQualityconfig(pet.Quality);
        if (quality == null)
        {
            return;
        }
        if (quality.drillEnergy <= pet.CurrentEnergy)
        {
            int maxQuality = CPetStarQualityLevelCfg.GetInstance().GetMaxQualityByStar(pet.Star);
            if (quality.quality >= maxQuality)
            {
                CMiscHelp.ShowMessageHint("PetNotNeedTrain", false);
                return;
            }
            CPetManager.GetInstance().RequestUseQualityMaterial(QualityMaterialType.Drill);
        }
        else
        {
            CMiscHelp.ShowMessageHint("PetEnergyNotEnough");
        }
    }

    /// <summary>
    /// Requires the pet to have reached its quality's maximum level and to own all three materials
    /// in the required counts. It then sends the LevelUp material request.
    /// </summary>
    private void OnClickUpQuality()
    {
        CPet pet = CPetManager.GetInstance().GetCurrentSelectPet();
        if (pet == null)
        {
            return;
        }
        CPetConfig.PetQualityDataUnit unit = CPetConfig.GetInstance().GetQualityconfig(pet.Quality);
        if (unit == null)
        {
            return;
        }
        if (unit.maxlevel > pet.Level)
        {
            CMiscHelp.ShowMessageHint("PetLevelNotEnough");
            return;
        }

        int eatNeedCount = unit.eatNum;
        int studyNeedCount = unit.studyNum;
        int drillNeedCount = unit.drillNum;
        int eatPackageCount = CPropManager.GetInstance().GetPropAmount(unit.eatMaterialID);
        int studyPackageCount = CPropManager.GetInstance().GetPropAmount(unit.studyMaterialID);
        int drillPackageCount = CPropManager.GetInstance().GetPropAmount(unit.drillMaterialID);
        if (eatPackageCount >= eatNeedCount
        && studyPackageCount >= studyNeedCount
        && drillPackageCount >= drillNeedCount)
        {
            CPetManager.GetInstance().RequestUseQualityMaterial(QualityMaterialType.LevelUp);
        }
        else
        {
            CMiscHelp.ShowMessageHint("PetmaterialNotEnough");
        }
    }

    /// <summary>
    /// Opens a buy-and-use amount box for the cheapest medicine. The upper limit is the smaller of
    /// the units needed to reach the experience cap and the units the bind diamond balance can pay.
    /// </summary>
    private void OnClickUseGoldLevelupPetPress()
    {
        CPet pet = CPetManager.GetInstance().GetCurrentSelectPet();
        if (pet == null)
        {
            return;
        }
        if (pet.mPetPhysiologyState == PetPhysiologyState.Egg)
        {
            CMiscHelp.ShowMessageHint("EggHandleErrorDesc");
            return;
        }
        int maxQuality = CPetStarQualityLevelCfg.GetInstance().GetMaxQualityByStar(pet.Star);
        if (maxQuality <= pet.Quality)
        {
            CMiscHelp.ShowMessageHint("PetMaxQualityCanExp");
            return;
        }
        // A result of 0 or less means the pet cannot take more experience at its current quality,
        // so no box is opened.
        int needMoreExp = CPetLevelExperienceCfg.GetInstance().GetNeedExperienceForMax(pet.Level, pet.Quality, pet.CurrentExperience);
        if (needMoreExp <= 0)
        {
            CMiscHelp.ShowMessageHint("petExpFlow");
            return;
        }
        ChooseBuyUseBoxInfo wform = new ChooseBuyUseBoxInfo();
        wform.Titlename = "selectnum";
        wform.Configid = this.primConfig;
        wform.Price = 1; //使用金币的消耗暂时是这样
        // For example, 95 experience needed at 10 per unit needs 10 units. With a balance of 6,
        // MaxCount is 6.
        wform.MaxCount = GetNeedCount(needMoreExp, this.m_GoldExp, enumCurrencyType.BINDDIAMOND, 1);
        wform.Count = 1;
        wform.Name = CPropManager.GetName(this.primConfig);
        wform.IconPath = CShopManager.GetIconPath(this.primConfig);
        wform.CashType = this.primCashConfigID;
        wform.isDiamond = false;
        wform.IsBuyOrUse = true;
        wform.IsBangzuan = true;
        CPetManager.GetInstance().SetPetModelVisable(false);
        ChooseBuyUseNumBoxController.GetInstance().SetOpenChooseNumBox(wform);
        ChooseBuyUseNumBoxController.GetInstance().SetUseListener(OnConfirmAmount, OnCloseAmountWnd);
        ChooseBuyUseNumBoxController.GetInstance().ShowUI();
    }

    /// <summary>
    /// Shared close path for every amount box. It restores the model and hides the amount page.
    /// </summary>
    private void OnCloseAmountWnd()
    {
        CPetManager.GetInstance().SetPetModelVisable(true);
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Amount);
    }

    /// <summary>
    /// Routes the chosen amount by medicine ID. Only the cheapest medicine is paid for, so only it
    /// checks currency first. The box is closed at the end in every case.
    /// </summary>
    private void OnConfirmAmount(int configId, long amount, int index)
    {
        if (configId == this.primConfig)
        {
            bool bCurrencyState = false;
            if (this.primCashConfigID == 1)
            {
                bCurrencyState = CurrencyGetManager.CheckCurrencyState(enumCurrencyType.GOLD, amount);
            }
            else if (this.primCashConfigID == 14)
            {
                // If bind diamond is short, a mixed-payment dialog shows the total, the current
                // balance and the shortfall. For example, an amount of 10 with 6 on hand shows 10,
                // 6 and 4. The request is sent only if the player confirms.
                bCurrencyState = CurrencyGetManager.CheckCurrencyState(enumCurrencyType.BINDDIAMOND, amount);
                if (!bCurrencyState)
                {
                    //铜钱、绑钻混合使用扣费提示框
                    CDataArray userData = new CDataArray();
                    userData.Push(this.primCashConfigID);
                    userData.Push((int)amount);
                    string strContent = CTextHelp.GetInstance().GetText("send_equipment_need_more_money_binddiamond", string.Empty);
                    strContent = string.Format(strContent, amount, CurrencyGetManager.BindDiamond.CurValue, amount - CurrencyGetManager.BindDiamond.CurValue);
                    CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, strContent, this.OnComfirmBuyPrimExpMedic, userData);
                }
            }
            else
            {
                bCurrencyState = CurrencyGetManager.CheckCurrencyState(enumCurrencyType.DIAMOND, amount);
            }
            if (bCurrencyState)
            {
                // This request passes the currency selector as its first argument, while the two
                // branches below pass the medicine's config ID.
                CPetManager.GetInstance().RequestUseMedicineExp(this.primCashConfigID, (int)amount);
            }
        }
        else if (configId == this.littleConfig)
        {
            CPetManager.GetInstance().RequestUseMedicineExp(configId, (int)amount);
        }
        else if (configId == this.bigConfig)
        {
            CPetManager.GetInstance().RequestUseMedicineExp(configId, (int)amount);
        }

        OnCloseAmountWnd();
    }

    /// <summary>
    /// Confirmation of the mixed payment. Missing entries in the message default to 1.
    /// </summary>
    private void OnComfirmBuyPrimExpMedic(bool bConfirmed, CDataArray userData)
    {
        int iCashType = userData.GetInt(0, 1);
        int iNeedNum = userData.GetInt(1, 1);
        if (bConfirmed)
        {
            CPetManager.GetInstance().RequestUseMedicineExp(iCashType, iNeedNum);
        }
    }
    /// <summary>
    /// Public callback that opens a buy amount box for the shop item whose ID is in the first entry
    /// of userData. Declining, or passing null data, does nothing.
    /// </summary>
    public void OnByToolConfirmCallback(bool bConfirmed, CDataArray userData)
    {
        if (!bConfirmed) return;
        if (userData != null)
        {
            int configId = userData.GetInt(0, 0);
            CShopConfig.GoodsConfig goodsConfig = CShopConfig.GetInstance().GetGoodsConfig(configId);
            if (goodsConfig == null)
            {
                CMsgManager.GetInstance().PushHintUseTextHelp("NoteGetGoodsInfo");
                return;
            }

            // A nonzero diamond price makes this a diamond purchase; otherwise the coin price is
            // used.
            bool isDiamond = goodsConfig._permanentDiamondPrise != 0;
            int price = isDiamond ? goodsConfig._permanentDiamondPrise : goodsConfig._permanentCoinPrise;
            // Only discounts strictly between 0 and 1 apply. For example, a diamond price of 100
            // with a discount of 0.8 becomes 80, truncated to an int.
            if (goodsConfig.DisCount > 0 && goodsConfig.DisCount < 1)
            {
                if (price == goodsConfig._permanentDiamondPrise)
                {
                    price = (int)(goodsConfig._permanentDiamondPrise * goodsConfig.DisCount);
                }
                if (price == goodsConfig._permanentCoinPrise)
                {
                    price = (int)(goodsConfig._permanentCoinPrise * goodsConfig.DisCount);
                }
            }

            ChooseBuyUseBoxInfo wform = new ChooseBuyUseBoxInfo();
            wform.Titlename = "selectnum";
            wform.Configid = configId;
            wform.Count = 1;
            wform.Price = price;
            wform.Name = CShopConfig.GetInstance().GetName(configId);
            wform.IconPath = CShopManager.GetIconPath(configId);
            wform.isGift = false;
            wform.isDiamond = isDiamond;
            wform.IsBuyOrUse = true;
            wform.IsBangzuan = true;

            // The upper limit is the balance divided by the price, rounded down. For example, 250
            // with a price of 80 allows 3. A free item is limited to 999.
            if (price > 0)
            {
                long nCount = CurrencyGetManager.GetFeeCount(isDiamond ? enumCurrencyType.DIAMOND : enumCurrencyType.GOLD);
                wform.MaxCount = Mathf.FloorToInt(((float)nCount) / price);
            }
            else
            {
                wform.MaxCount = 999;
            }

            ChooseBuyUseNumBoxController.GetInstance().SetOpenChooseNumBox(wform);
            ChooseBuyUseNumBoxController.GetInstance().SetUseListener(OnConfirmAmount, OnCloseAmountWnd);
            ChooseBuyUseNumBoxController.GetInstance().ShowUI();
        }
    }

    /// <summary>
    /// Opens a use-only amount box for the middle medicine. The initial count is everything owned.
    /// Nothing is opened when the pet is at maximum quality, owns none, or cannot take more
    /// experience.
    /// </summary>
    private void OnClickLittleLevelupPetPress()
    {
        CPet pet = CPetManager.GetInstance().GetCurrentSelectPet();
        if (pet == null)
        {
            return;
        }
        if (pet.mPetPhysiologyState == PetPhysiologyState.Egg)
        {
            CMiscHelp.ShowMessageHint("EggHandleErrorDesc");
            return;
        }
        int maxQuality = CPetStarQualityLevelCfg.GetInstance().GetMaxQualityByStar(pet.Star);
        if (maxQuality <= pet.Quality)
        {
            CMiscHelp.ShowMessageHint("PetMaxQualityCanExp");
            CPetManager.GetInstance().SetPetModelVisable(true);
            return;
        }
        int ownedCount = CPropManager.GetInstance().GetPropAmount(this.littleConfig);
        if (ownedCount <= 0)
        {
            CMiscHelp.ShowMessageHint("PetExpMedNotEnough");
            CPetManager.GetInstance().SetPetModelVisable(true);
            return;
        }
        int needMoreExp = CPetLevelExperienceCfg.GetInstance().GetNeedExperienceForMax(pet.Level, pet.Quality, pet.CurrentExperience);
        if (needMoreExp <= 0)
        {
            CMiscHelp.ShowMessageHint("petExpFlow");
            return;
        }
        ChooseBuyUseBoxInfo wform = new ChooseBuyUseBoxInfo();
        wform.Titlename = "selectnum";
        wform.Configid = this.littleConfig;
        wform.Price = 0;
        wform.Count = ownedCount;
        wform.Name = CPropManager.GetName(this.littleConfig);
        wform.IconPath = CShopManager.GetIconPath(this.littleConfig);
        wform.isDiamond = false;
        wform.IsBuyOrUse = false;
        wform.IsBangzuan = true;
        CPetManager.GetInstance().SetPetModelVisable(false);
        ChooseBuyUseNumBoxController.GetInstance().SetOpenChooseNumBox(wform);
        ChooseBuyUseNumBoxController.GetInstance().SetUseListener(OnConfirmAmount, OnCloseAmountWnd);
        ChooseBuyUseNumBoxController.GetInstance().ShowUI();
    }

    /// <summary>
    /// Same flow as the middle medicine, using the large medicine's ID and owned count.
    /// </summary>
    private void OnClickBigLevelupPetPress()
    {
        CPet pet = CPetManager.GetInstance().GetCurrentSelectPet();
        if (pet == null)
        {
            return;
        }
        if (pet.mPetPhysiologyState == PetPhysiologyState.Egg)
        {
            CMiscHelp.ShowMessageHint("EggHandleErrorDesc");
            return;
        }
        int maxQuality = CPetStarQualityLevelCfg.GetInstance().GetMaxQualityByStar(pet.Star);
        if (maxQuality <= pet.Quality)
        {
            CMiscHelp.ShowMessageHint("PetMaxQualityCanExp");
            CPetManager.GetInstance().SetPetModelVisable(true);
            return;
        }
        int ownedCount = CPropManager.GetInstance().GetPropAmount(this.bigConfig);
        if (ownedCount <= 0)
        {
            CMiscHelp.ShowMessageHint("PetExpMedNotEnough");
            CPetManager.GetInstance().SetPetModelVisable(true);
            return;
        }
        int needMoreExp = CPetLevelExperienceCfg.GetInstance().GetNeedExperienceForMax(pet.Level, pet.Quality, pet.CurrentExperience);
        if (needMoreExp <= 0)
        {
            CMiscHelp.ShowMessageHint("petExpFlow");
            return;
        }
        ChooseBuyUseBoxInfo wform = new ChooseBuyUseBoxInfo();
        wform.Titlename = "selectnum";
        wform.Configid = this.bigConfig;
        wform.Price = 0;
        wform.Count = ownedCount;
        wform.Name = CPropManager.GetName(this.bigConfig);
        wform.IconPath = CShopManager.GetIconPath(this.bigConfig);
        wform.isDiamond = false;
        wform.IsBuyOrUse = false;
        wform.IsBangzuan = true;
        CPetManager.GetInstance().SetPetModelVisable(false);
        ChooseBuyUseNumBoxController.GetInstance().SetOpenChooseNumBox(wform);
        ChooseBuyUseNumBoxController.GetInstance().SetUseListener(OnConfirmAmount, OnCloseAmountWnd);
        ChooseBuyUseNumBoxController.GetInstance().ShowUI();
    }

    /// <summary>
    /// Returns the smaller of the units needed to cover totalNeed and the units the balance can
    /// pay. The needed units round up: 95 at 10 each gives 10. The division by feeCount happens on
    /// the integer balance before the float multiply.
    /// </summary>
    private int GetNeedCount(int totalNeed, int oneIncreased, enumCurrencyType feeType, int feeCount)
    {
        int needCount = Mathf.CeilToInt((float)totalNeed / oneIncreased);
        int haveCount = Mathf.FloorToInt(CurrencyGetManager.GetFeeCount(feeType) / feeCount * 1f);
        return Mathf.Min(needCount, haveCount);
    }

    /// <summary>
    /// Upgrade callback from the manager. It reacts only to the selected pet while its model
    /// exists, and sets isAnimationOn until SetParticleSystemFalse clears it.
    /// </summary>
    private void LevelEffect(int type, long id)
    {
        if (id != CPetManager.GetInstance().CurrentSelectedPetID)
        {
            return;
        }
        if (CPetManager.GetInstance().CurrentSelectedPetObj == null)
        {
            return;
        }
        Transform tran = CPetManager.GetInstance().CurrentSelectedPetObj.GetTransform();
        if (tran == null)
        {
            return;
        }
        this.isAnimationOn = true;
        if (this.m_LevelEffect == null)
        {
            // First use only: the effect is created next to the model anchor, at a position read
            // from misc config.
            m_LevelEffect = CMiscHelp.Instantiate("Effect/Particle/1026/Effect") as GameObject;
            if (null != m_LevelEffect)
            {
                m_LevelEffect.SetActive(false);
                m_LevelEffect.transform.parent = this.m_PetModelRoot.transform.parent;
                m_LevelEffect.name = "LevelEffect";
                m_LevelEffect.transform.localRotation = Quaternion.Euler(Vector3.zero);
                m_LevelEffect.transform.localPosition = CMiscHelp.ParseVector3(CMiscConfig.GetInstance().GetValue("PetUpgradeEffect"));
                m_LevelEffect.transform.localScale = Vector3.one;
                // A screen-sized collider with UIButtonMessage sends any click on the effect to
                // CloseAni by method name, so the player can cut it short.
                BoxCollider tmpCollider = m_LevelEffect.AddComponent<BoxCollider>();
                tmpCollider.center = new Vector3(m_LevelEffect.transform.localPosition.x, -m_LevelEffect.transform.localPosition.y, -10);
                tmpCollider.size = new Vector2(Screen.width, Screen.height);
                UIButtonMessage tmpCS = m_LevelEffect.AddComponent<UIButtonMessage>();
                tmpCS.target = this.gameObject;
                tmpCS.functionName = "CloseAni";

                ParticleSystem ps = m_LevelEffect.GetComponent<ParticleSystem>();
                if (ps != null)
                {
                    // The pending hide event is cancelled before a new one is scheduled for the
                    // particle duration, so replaying the effect never leaves an older hide that
                    // would end the new play early.
                    ps.Stop();
                    IHelp.GetEventManager().StopEvent(SetParticleSystemFalse);
                    IHelp.GetEventManager().PushOnce(ps.duration, this.SetParticleSystemFalse);
                    this.m_LevelEffect.SetActive(true);
                    ps.Play();
                }
            }
        }
        else
        {
            // On later upgrades the existing effect is deactivated and then replayed with the same
            // stop, reschedule and play sequence.
            this.m_LevelEffect.SetActive(false);
            ParticleSystem ps = m_LevelEffect.GetComponent<ParticleSystem>();
            if (ps != null)
            {
                ps.Stop();
                IHelp.GetEventManager().StopEvent(SetParticleSystemFalse);
                IHelp.GetEventManager().PushOnce(ps.duration, this.SetParticleSystemFalse);
                this.m_LevelEffect.SetActive(true);
                ps.Play();
            }
        }
    }

    /// <summary>
    /// Cancels the scheduled hide and runs it at once, so the redraw happens exactly once.
    /// </summary>
    private void CloseAni()
    {
        IHelp.GetEventManager().StopEvent(SetParticleSystemFalse);
        SetParticleSystemFalse(false, 0f, 0);
    }

    /// <summary>
    /// Unity's overloaded equality reports a destroyed component as null, which guards against a
    /// scheduled event firing after the page is gone.
    /// </summary>
    private void SetParticleSystemFalse(bool bFirstCall, float fTimeDelta, int userData)
    {
        if (null == this)
        {
            return;
        }
        this.isAnimationOn = false;
        // Redraws with the current selection, which picks up any selection made while the effect
        // was playing.
        SetPetDetail(CPetManager.GetInstance().GetCurrentSelectPet());
        if (this.m_LevelEffect != null)
        {
            this.m_LevelEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Material callback for the selected pet. It maps the type to an animation name, with LevelUp
    /// and unknown types falling back to "Eat". The model is hidden while the animation plays.
    /// </summary>
    private void GetMaterial(QualityMaterialType type, long id)
    {
        if (id != CPetManager.GetInstance().CurrentSelectedPetID)
        {
            return;
        }
        string m = "";
        switch (type)
        {
            case QualityMaterialType.Eat:
                m = "Eat";
                break;
            case QualityMaterialType.Study:
                m = "Study";
                break;
            case QualityMaterialType.Drill:
                m = "Drill";
                break;
            default:
                m = "Eat";
                break;
        }
        this.isAnimationOn = true;

        CPetManager.GetInstance().SetPetModelVisable(false);
        CPetAniCfg.GetInstance().PlayAni(this.m_TextureAni, m, m_OldTexturePos, PlayAniOver);
    }

    private void StopGetAni()
    {
        CPetAniCfg.GetInstance().StopAni();
    }

    /// <summary>
    /// End of the material animation. Like SetParticleSystemFalse, it checks that the component
    /// still exists, clears the flag, redraws the current selection, shows the model again and
    /// hides the animation widget.
    /// </summary>
    private void PlayAniOver()
    {
        if (null == this)
        {
            return;
        }
        this.isAnimationOn = false;
        SetPetDetail(CPetManager.GetInstance().GetCurrentSelectPet());
        CPetManager.GetInstance().SetPetModelVisable(true);
        m_TextureAni.gameObject.SetActive(false);
    }
#endregion
}
