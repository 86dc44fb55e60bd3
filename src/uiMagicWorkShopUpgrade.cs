/*
 * Runs the magic workshop upgrade page. OnPageInit caches widgets and the five material cells and
 * registers watchers on manager events, and OnPageShow sets up a preview model. Picking a cloth
 * opens a chooser page that calls back ShowSelectCloth, which shows the icon, requests upgrade
 * materials and moves or spins the DanceScoreRole preview. The material-list event then fills the
 * cells. The upgrade button sums any shortfall into costDesc and totalPrice and offers a quick-pay
 * dialog, or requests the upgrade at once when nothing is lacking.
 */
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Logic;
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class uiMagicWorkShopUpgrade : IMonoBase
{
  private Transform m_label;
  private UITexture m_SelectCloth;
  /// <summary>
  /// Stays false until SetTextureIcon reports success, so Update keeps retrying the icon each frame
  /// while a cloth is shown.
  /// </summary>
  private bool m_ClothTextureDone;
  private CItemData m_CurShowCloth;
  private List<MagicWSMaterialItem> upgradeMaterial_List;
  private List<string> costDesc;
  private Transform m_ActiveUpgradeBtn;
  private Transform m_DisactiveUpgradeBtn;
  /// <summary>
  /// Filter data handed to GetTotalCount when counting choosable items; OnPageInit pushes 999 and
  /// then 1 into it.
  /// </summary>
  private CDataArray cd;
  private UITexture m_JewelTag;
  private UILabel m_JewelLevel;
  private bool m_JewelTagDone;
  private GameObject m_topUi;
  /// <summary>
  /// Cells are addressed by the same index as upgradeMaterial_List, so that list is expected to
  /// hold at most five entries.
  /// </summary>
  private UpgradeMaterialCell[] m_UpgradeMaterial = new UpgradeMaterialCell[5];
  private Transform m_AvatarCenter;
  private Transform m_MainAvatarCenter;
  /// <summary>
  /// Position of the DanceScoreRole when the page was initialised, or the zero vector if there was
  /// none; restored on hide and when leaving part 80 or 81.
  /// </summary>
  private Vector3 RoleRootPos;
  private ISceneRole model_Role;
  /// <summary>
  /// Part id of the last previewed cloth; it starts at 0 and decides whether the preview is moved
  /// and the spin restarted.
  /// </summary>
  private int lastPreviewCateGory;
  /// <summary>
  /// Running sum of the cost of lacking materials, built in OnUpgradeBtn and reset to 0 in
  /// QuickPay.
  /// </summary>
  private int totalPrice;
  private bool isNeedRotate;
  /// <summary>
  /// Time since level load at which the current spin began; Update measures rotation from it.
  /// </summary>
  private float m_StartTime;
  private float m_Rotation;
  private DanceScoreRole dsRole;
  private UILabel effectDesc1;
  private UILabel effectDesc2;
  /// <summary>
  /// Original icon scales, passed to SetTextureIcon with every icon load.
  /// </summary>
  private Vector3 org_m_SelectCloth;
  private Vector3 org_m_JewelTag;

  public override void OnPageInit()
  {
    this.BindBtnClk("uiRootMin/Helpbutton", new UIEventListener.VoidDelegate(this.OnShowUpgradeHelpTips));
    this.BindBtnClk("uiRootMin/Closebutton", new UIEventListener.VoidDelegate(this.OnCloseBtn));
    this.BindBtnClk("uiRootMin/AdvancedMagic/MFQ/bg 3", new UIEventListener.VoidDelegate(this.OnSelectCloth));
    this.BindBtnClk("uiRootMin/AdvancedMagic/GZButton/button 3", new UIEventListener.VoidDelegate(this.OnUpgradeBtn));
    this.m_label = CMiscHelp.GetChildComponent<Transform>(this.transform, "uiRootMin/AdvancedMagic/MFQ/label 1");
    this.m_SelectCloth = CMiscHelp.GetChildComponent<UITexture>(this.transform, "uiRootMin/AdvancedMagic/MFQ/icon/icon");
    this.m_ActiveUpgradeBtn = CMiscHelp.GetChildComponent<Transform>(this.transform, "uiRootMin/AdvancedMagic/GZButton/button 3");
    this.m_DisactiveUpgradeBtn = CMiscHelp.GetChildComponent<Transform>(this.transform, "uiRootMin/AdvancedMagic/GZButton/button 2");
    this.m_JewelTag = CMiscHelp.GetChildComponent<UITexture>(this.transform, "uiRootMin/AdvancedMagic/MFQ/icon/icon 1/icon");
    this.m_JewelLevel = CMiscHelp.GetChildComponent<UILabel>(this.transform, "uiRootMin/AdvancedMagic/MFQ/icon/icon 1/label");
    this.m_UpgradeMaterial[0] = CMiscHelp.GetChildComponent<UpgradeMaterialCell>(this.transform, "uiRootMin/AdvancedMagic/icon/icon 1");
    this.m_UpgradeMaterial[1] = CMiscHelp.GetChildComponent<UpgradeMaterialCell>(this.transform, "uiRootMin/AdvancedMagic/icon/icon 2");
    this.m_UpgradeMaterial[2] = CMiscHelp.GetChildComponent<UpgradeMaterialCell>(this.transform, "uiRootMin/AdvancedMagic/icon/icon 3");
    this.m_UpgradeMaterial[3] = CMiscHelp.GetChildComponent<UpgradeMaterialCell>(this.transform, "uiRootMin/AdvancedMagic/icon/icon 4");
    this.m_UpgradeMaterial[4] = CMiscHelp.GetChildComponent<UpgradeMaterialCell>(this.transform, "uiRootMin/AdvancedMagic/icon/icon 5");
    this.effectDesc1 = CMiscHelp.GetChildComponent<UILabel>(this.transform, "uiRootMin/icon/title/label");
    this.effectDesc2 = CMiscHelp.GetChildComponent<UILabel>(this.transform, "uiRootMin/icon/title/label 1");
    // The list starts non-null, so the null branch in OnUpgradeBtn is reached only after
    // GetMaterialList returns null.
    this.upgradeMaterial_List = new List<MagicWSMaterialItem>();
    // Registers this page for the per-frame Update.
    CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);
    MagicWorkShopMainManager.GetInstance().GetMaterialCfg().AddWatcher(new IEventDispatcher.OnEventCallBack(this.OnUpSetMaterialListChange));
    MagicWorkShopMainManager.GetInstance().bNeedGetMaterialCfg.AddWatcher(new IEventDispatcher.OnEventCallBack(this.OnRequestGetMaterialCfg));
    MagicWorkShopMainManager.GetInstance().IsAlreadyMaxLevel.AddWatcher(new IEventDispatcher.OnEventCallBack(this.CurChooseClothIsMaxLevel));
    this.costDesc = new List<string>();
    this.cd = new CDataArray();
    this.cd.Push(999);
    this.cd.Push(1);
    this.m_AvatarCenter = CMiscHelp.GetChildComponent<Transform>(this.transform, "uiRootMin/AvatarCenter");
    Camera uiCamera = IHelp.GetUICamera();
    // Left null when there is no UI camera.
    this.m_MainAvatarCenter = !(null != uiCamera) ? (Transform) null : uiCamera.transform.Find("AvatarCenter");
    this.RoleRootPos = Vector3.zero;
    // Captured before any preview moves the role, so it can be put back later.
    DanceScoreRole danceScoreRole = Object.FindObjectOfType<DanceScoreRole>();
    if (danceScoreRole != null)
      this.RoleRootPos = danceScoreRole.transform.position;
    this.org_m_SelectCloth = this.m_SelectCloth.transform.localScale;
    this.org_m_JewelTag = this.m_JewelTag.transform.localScale;
  }

  public override void OnPageShow()
  {
    // The chooser page reports its result through this callback into ShowSelectCloth.
    MagicWorkShopMainManager.GetInstance().GetCurCallBack = new MagicWorkShopMainManager.OnConfirmChooseCloth(this.ShowSelectCloth);
    MagicWorkShopMainManager.GetInstance().GetCurrentClothConfigId().AddWatcher(new IEventDispatcher.OnEventCallBack(this.OnWearCloth));
    CShopManager.GetInstance().RequestMultiItemInfo(MagicWorkShopConfig.GetInstance().upstepMaterials);
    CMiscHelp.SetAvatarVisible(true);
    int sex = IHelp.GetMainRole().GetSex();
    // The first argument is true when the main role's sex value is 0.
    this.model_Role = shopModel.GetInstance().SwitchShowModel(sex == 0, true);
    shopModel.GetInstance().SetShowAvatarTarget(this.model_Role.GetUserId());
    this.model_Role.SetEnable(true);
    // When the model is not ready, the transform setup is skipped, but the model is still handed
    // to the manager below.
    if (this.model_Role.IsReady())
    {
      this.model_Role.SubmitToScene();
      this.model_Role.SetName(shopModel.GetInstance().IsMainRoleActive() ? "mainRole" : "roleModel");
      Transform roleTransform = this.model_Role.GetTransform();
      if (roleTransform != null)
      {
        ScenePersonalMainRole personalMainRole = Object.FindObjectOfType<ScenePersonalMainRole>();
        roleTransform.parent = personalMainRole != null ? personalMainRole.transform : this.transform;
        roleTransform.localPosition = Vector3.zero;
        roleTransform.localRotation = Quaternion.identity;
        // Turns the model 10 degrees about the Y axis from its reset rotation.
        roleTransform.Rotate(new Vector3(0.0f, 10f, 0.0f));
        this.model_Role.ResetIdleAnim();
        CMiscHelp.SetActive(roleTransform, false);
      }
    }
    MagicWorkShopMainManager.GetInstance().SetMagicWorkShopModel(this.model_Role);
  }

  public override void OnPageHide()
  {
    // Calls the base class OnDestroy before this page's own teardown.
    base.OnDestroy();
    MagicWorkShopMainManager.GetInstance().GetMaterialCfg().RemoveWatcher(new IEventDispatcher.OnEventCallBack(this.OnUpSetMaterialListChange));
    MagicWorkShopMainManager.GetInstance().bNeedGetMaterialCfg.RemoveWatcher(new IEventDispatcher.OnEventCallBack(this.OnRequestGetMaterialCfg));
    MagicWorkShopMainManager.GetInstance().RestoreMainRoleEffect();
    DanceScoreRole danceScoreRole = Object.FindObjectOfType<DanceScoreRole>();
    if (danceScoreRole != null)
    {
      danceScoreRole.transform.position = this.RoleRootPos;
      danceScoreRole.ShowAvatarInPos(this.m_MainAvatarCenter);
      CMiscHelp.SetActive(this.m_MainAvatarCenter, true);
    }
    IdleActionManager.GetInstance().IsRandomAinEnable = true;
    MagicWorkShopMainManager.GetInstance().GetCurrentClothConfigId().RemoveWatcher(new IEventDispatcher.OnEventCallBack(this.OnWearCloth));
    // Resets the watched config id to 0 after the watcher is removed.
    MagicWorkShopMainManager.GetInstance().GetCurrentClothConfigId().Data = 0;
    if (this.model_Role != null)
      this.model_Role.ResumeSubModels();
    // The 180-degree rotation is applied only when a DanceScoreRole exists.
    if (!(danceScoreRole != null))
      return;
    danceScoreRole.transform.localRotation = Quaternion.Euler(0.0f, 180f, 0.0f);
  }

  public override void Update()
  {
    if (this.m_CurShowCloth != null)
    {
      // Icon loads may fail while the texture is not yet available; the flag stops retries once
      // one succeeds.
      if (!this.m_ClothTextureDone)
        this.m_ClothTextureDone = CMiscHelp.SetTextureIcon(this.m_SelectCloth, CShopManager.GetIconPath(this.m_CurShowCloth.configID), this.org_m_SelectCloth);
      // The gem icon and level are loaded only for a cloth whose EmbedGemId is non-zero.
      if (!this.m_JewelTagDone && this.m_CurShowCloth.property.GetInt("EmbedGemId", 0) != 0)
      {
        this.m_JewelTagDone = CMiscHelp.SetTextureIcon(this.m_JewelTag, CShopManager.GetIconPath(this.m_CurShowCloth.property.GetInt("EmbedGemId", 0)), this.org_m_JewelTag);
        this.m_JewelLevel.text = MagicWorkShopConfig.GetInstance().GetJewelDataByJewId(this.m_CurShowCloth.property.GetInt("EmbedGemId", 0)).Level.ToString();
      }
    }
    if (!this.isNeedRotate || !(this.dsRole != null))
      return;
    // 72 degrees per second, wrapped every 5 seconds, is one full turn per 5 s; for example, 6.5 s
    // after the start gives 1.5 × 72 = 108 degrees.
    this.m_Rotation = 72f * ((Time.timeSinceLevelLoad - this.m_StartTime) % 5f);
    this.dsRole.transform.localRotation = Quaternion.Euler(0.0f, this.m_Rotation, 0.0f);
  }

  private void OnCloseBtn(GameObject go)
  {
    // Resets the manager's selection state before returning to the main workshop page.
    this.Clear();
    CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MagicWorkShopMain);
    MagicWorkShopMainManager.GetInstance().IsNeedShowHandBookBtn.Data = true;
  }

  private void Clear()
  {
    MagicWorkShopMainManager.GetInstance().GetCurCallBack = (MagicWorkShopMainManager.OnConfirmChooseCloth) null;
    MagicWorkShopMainManager.GetInstance().GetCurrentSavedServerID = -1;
    MagicWorkShopMainManager.GetInstance().isChooseCloth = false;
    MagicWorkShopMainManager.GetInstance().CurrenChooseClothType = ChooseClothType.None;
    MagicWorkShopMainManager.GetInstance().CurrentSavedClothServerID = -1;
  }

  private void OnSelectCloth(GameObject go)
  {
    MagicWorkShopMainManager.GetInstance().CurrenChooseClothType = ChooseClothType.chooseUpgradeCloth;
    MagicWorkShopMainManager.GetInstance().isChooseCloth = true;
    CMyPackageManager.GetInstance().MainType = 2;
    // SubType ends up as -1 in both branches.
    if (CItemManager.GetInstance().GetItemByServerId(MagicWorkShopMainManager.GetInstance().GetCurrentSavedServerID) != null)
      CMyPackageManager.GetInstance().SubType = -1;
    else
      CMyPackageManager.GetInstance().SubType = -1;
    AudioClip audioClip = IResourceManager.GetInstance().GetAudioClip("midi/belterio-button01");
    CRoot.GetInstance().GetSoundManager().PlayOnce(audioClip);
    // Opens the chooser only when at least one item passes FiltrateItemData with cd; otherwise it
    // shows a message box.
    int choosableCount = CMyPackageManager.GetInstance().GetTotalCount(2, 0, new CItemManager.CheckItemByProperty(MagicWorkShopMainManager.GetInstance().FiltrateItemData), this.cd);
    if (choosableCount > 0)
    {
      CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MagicWorkShopChooseItem);
    }
    else
    {
      string text = CTextHelp.GetInstance().GetText("ClothNotFlood", "");
      CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, text, (OnMsgBoxClkCallBack) null);
    }
  }

  private void ShowSelectCloth(bool bConfirmed)
  {
    // Ignores the callback unless the package view is still on main type 2, which OnSelectCloth
    // sets.
    if (CMyPackageManager.GetInstance().MainType != 2)
      return;
    CItemData itemByServerId = CItemManager.GetInstance().GetItemByServerId(MagicWorkShopMainManager.GetInstance().GetCurrentSavedServerID);
    this.m_CurShowCloth = itemByServerId;
    // Resetting both flags makes Update reload the icons for the newly chosen cloth.
    this.m_ClothTextureDone = false;
    this.m_JewelTagDone = false;
    if (bConfirmed)
    {
      if (this.m_CurShowCloth != null)
      {
        this.m_ClothTextureDone = CMiscHelp.SetTextureIcon(this.m_SelectCloth, CShopManager.GetIconPath(itemByServerId.configID), this.org_m_SelectCloth);
        CMiscHelp.SetActive(this.m_label, false);
        CMiscHelp.SetActive(this.m_SelectCloth, true);
        // The material list comes back through the GetMaterialCfg watcher,
        // OnUpSetMaterialListChange.
        MagicWorkShopConfig.GetInstance().RequestUpstepMaterial(this.m_CurShowCloth.serverID);
        CMiscHelp.SetActive(this.m_DisactiveUpgradeBtn, false);
        CMiscHelp.SetActive(this.m_ActiveUpgradeBtn, true);
        if (this.m_CurShowCloth.property.GetInt("EmbedGemId", 0) != 0)
        {
          CMiscHelp.SetActive(this.m_JewelTag, true);
          CMiscHelp.SetActive(this.m_JewelLevel, true);
        }
        else
        {
          CMiscHelp.SetActive(this.m_JewelTag, false);
          CMiscHelp.SetActive(this.m_JewelLevel, false);
        }
        if (this.model_Role != null)
        {
          this.model_Role.ResumeSubModels();
          this.model_Role.GetRoleEffect().ClearAll();
        }
        this.dsRole = Object.FindObjectOfType<DanceScoreRole>();
        if (this.dsRole != null)
        {
          this.dsRole.transform.localRotation = Quaternion.identity;
          int partIdByClothConfigId = CItemManager.GetInstance().GetPartIDByClothConfigID(this.m_CurShowCloth.configID);
          // Moves and spins the preview only when the part changes. Going from 0 to 80 pushes it
          // 10 units along its local Z axis, going from 80 to 5 restores RoleRootPos, and going
          // from 80 to 81 leaves it pushed.
          if (this.lastPreviewCateGory != partIdByClothConfigId)
          {
            if (this.lastPreviewCateGory == 80 || this.lastPreviewCateGory == 81)
            {
              this.lastPreviewCateGory = partIdByClothConfigId;
              if (partIdByClothConfigId != 80 && partIdByClothConfigId != 81)
                this.dsRole.transform.position = this.RoleRootPos;
            }
            else
            {
              this.lastPreviewCateGory = partIdByClothConfigId;
              if (partIdByClothConfigId == 80 || partIdByClothConfigId == 81)
                this.dsRole.transform.Translate(new Vector3(0.0f, 0.0f, 10f));
              else
                this.dsRole.transform.position = this.RoleRootPos;
            }
            this.dsRole.ShowAvatarInPos(this.m_AvatarCenter, partIdByClothConfigId);
            this.m_StartTime = Time.timeSinceLevelLoad;
            this.isNeedRotate = true;
          }
        }
        MagicWorkShopMainManager.GetInstance().ChangeCurSelectClothPart(this.m_CurShowCloth.serverID);
      }
    }
    else
    {
      // With no confirmed cloth, the page returns to its empty state: disabled button, placeholder
      // label, and cleared cells.
      CMiscHelp.SetActive(this.m_DisactiveUpgradeBtn, true);
      CMiscHelp.SetActive(this.m_ActiveUpgradeBtn, false);
      CMiscHelp.SetActive(this.m_SelectCloth, false);
      CMiscHelp.SetActive(this.m_label, true);
      CMiscHelp.SetActive(this.m_JewelTag, false);
      CMiscHelp.SetActive(this.m_JewelLevel, false);
      for (int index = 0; index < this.m_UpgradeMaterial.Length; ++index)
        this.m_UpgradeMaterial[index].Clear();
      MagicWorkShopMainManager.GetInstance().RestoreMainRoleEffect();
    }
  }

  private void OnHelpBtn(GameObject go)
  {
    CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MagicWorkShopUpgradeHelp);
  }

  private void OnShowUpgradeHelpTips(GameObject go)
  {
    // The tip window reports its visibility through OnHelpPanelVisibleChanged.
    PageTipsManager.GetInstance().ShowTipWnd(enumPersonPage.PersonPage_MagicWorkShopUpgrade, new OnTipsWndVisibleChanged(this.OnHelpPanelVisibleChanged));
  }

  private void OnHelpPanelVisibleChanged(bool isHide)
  {
    if (this.m_CurShowCloth != null)
    {
      // The avatar is shown only while a cloth is selected and the help panel is hidden.
      CMiscHelp.SetAvatarVisible(!isHide);
    }
    else
    {
      CMiscHelp.SetAvatarVisible(false);
    }
  }

  private void OnUpgradeBtn(GameObject go)
  {
    if (this.upgradeMaterial_List == null)
    {
      // A null list is taken to mean either that the gem is at max level or that the materials
      // have not arrived; the max level is read from text, with a default of "8".
      int jevelLevelById = MagicWorkShopConfig.GetInstance().GetJevelLevelById(this.m_CurShowCloth.property.GetInt("EmbedGemId", 0));
      int maxLevel = int.Parse(CTextHelp.GetInstance().GetText("MaxUpgradeLevel", "8"));
      if (jevelLevelById >= maxLevel)
      {
        string text = CTextHelp.GetInstance().GetText("NotNeedUpgrade", "");
        CMiscHelp.SetAvatarVisible(false);
        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, text, new OnMsgBoxClkCallBack(this.ChangeAvatarVisible));
      }
      else
      {
        string text = CTextHelp.GetInstance().GetText("UpgradeMaterialNotReveive", "");
        CMiscHelp.SetAvatarVisible(false);
        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, text, new OnMsgBoxClkCallBack(this.ChangeAvatarVisible));
      }
    }
    else
    {
      // Only cells that have a list entry are checked, and each lacking cell adds a description
      // and its cost.
      for (int index = 0; index < this.upgradeMaterial_List.Count; ++index)
      {
        if (!this.m_UpgradeMaterial[index].material_Enough)
        {
          string objname = this.m_UpgradeMaterial[index].gameObject.name;
          int materialLackNum = this.m_UpgradeMaterial[index].material_LackNum;
          string curLackMaterialDes = this.GetCurLackMaterialDes(objname, materialLackNum);
          // Cost is unit price times the lacking count; for example, a price of 20 with 3 lacking
          // adds 60.
          this.totalPrice += this.m_UpgradeMaterial[index].material_unitPrice * materialLackNum;
          this.costDesc.Add(curLackMaterialDes);
        }
      }
      if (this.costDesc.Count > 0)
      {
        string text = CTextHelp.GetInstance().GetText("MagicMaterialLack", "");
        string str = "";
        // Entries are joined with "、" and the last one ends with ","; two entries A and B give
        // "A、B,".
        for (int index = 0; index < this.costDesc.Count; ++index)
        {
          if (index < this.costDesc.Count - 1)
            str = str + this.costDesc[index] + "、";
          else
            str = str + this.costDesc[index] + ",";
        }
        string descr = string.Format(text, str, this.totalPrice.ToString());
        CMiscHelp.SetAvatarVisible(false);
        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, descr, new OnMsgBoxClkCallBack(this.QuickPay));
      }
      else
        MagicWorkShopMainManager.GetInstance().RequestUpgrade(this.m_CurShowCloth.serverID);
    }
  }

  private string GetCurLackMaterialDes(string Objname, int propLackAmount)
  {
    // Maps cell object names "icon 1" to "icon 4" to text keys; any other name, "icon 5" included,
    // gives an empty string.
    string str = Objname;
    if (str != null)
    {
      switch (str)
      {
        case "icon 1":
          return CTextHelp.GetInstance().GetText("MagicPowder", "") + "x" + propLackAmount.ToString();
        case "icon 2":
          return CTextHelp.GetInstance().GetText("MagicCrystal", "") + "x" + propLackAmount.ToString();
        case "icon 3":
          return CTextHelp.GetInstance().GetText("MagicElement", "") + "x" + propLackAmount.ToString();
        case "icon 4":
          return CTextHelp.GetInstance().GetText("MagicSpring", "") + "x" + propLackAmount.ToString();
      }
    }
    return "";
  }

  private void QuickPay(bool bConfirmed, CDataArray useData)
  {
    if (bConfirmed)
    {
      // DCash must be strictly greater than the total, so a balance equal to the price goes to the
      // recharge prompt.
      bool flag = IHelp.GetMainRole().GetNetProperty().GetInt("DCash", 0) > this.totalPrice;
      if (flag)
      {
        CMiscHelp.SetAvatarVisible(true);
        MagicWorkShopMainManager.GetInstance().RequestUpgrade(this.m_CurShowCloth.serverID);
      }
      else
      {
        string descr = string.Format(CTextHelp.GetInstance().GetText("905"), this.totalPrice);
        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, descr, new OnMsgBoxClkCallBack(this.Recharge));
      }
    }
    else
      CMiscHelp.SetAvatarVisible(true);
    // Runs on both answers, so the next upgrade press starts from an empty list and a total of 0.
    this.costDesc.Clear();
    this.totalPrice = 0;
  }

  private void Recharge(bool bConfirmed, CDataArray useData)
  {
    if (bConfirmed)
    {
      // Returns without opening recharge when CanDo refuses diamonds.
      if (!CurrencyGetManager.CanDo(enumCurrencyType.DIAMOND))
        return;
      CRechargeManager.GetInstance().RequestFrom = CRechargeManager.enumRequestFrom.RechargeUI;
      CInputStatistics.Increase(SIT.AddDiamond);
      CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Recharge);
      CRechargeConfig.RequestRecharegeAdditonalInfo();
    }
    else
      CMiscHelp.SetAvatarVisible(true);
  }

  private void EnterShop(bool bConfirmed, CDataArray useData)
  {
    if (!bConfirmed)
      return;
    if (this.dsRole != null)
      this.dsRole.transform.localRotation = Quaternion.Euler(0.0f, 180f, 0.0f);
    this.Clear();
    Camera uiCamera = IHelp.GetUICamera();
    if (!(null != uiCamera))
      return;
    // Sends "major|sub" category ids; DontRequireReceiver avoids an error when no object handles
    // the message.
    uiCamera.SendMessage("OnClkToShopToSpecialType", ((int)enumMajorCategory.GEM_SUIT).ToString() + "|" + ((int)enumSubCategory.GEMSUIT).ToString(), SendMessageOptions.DontRequireReceiver);
  }

  private void OnUpSetMaterialListChange(IEventBase et)
  {
    // Clears the request flag first, so OnRequestGetMaterialCfg will not ask again.
    MagicWorkShopMainManager.GetInstance().bNeedGetMaterialCfg.Data = false;
    if (this.m_CurShowCloth == null)
      return;
    // All five cells are cleared before refilling, so cells beyond the new list's length stay
    // empty.
    for (int index = 0; index < this.m_UpgradeMaterial.Length; ++index)
      this.m_UpgradeMaterial[index].Clear();
    this.upgradeMaterial_List = MagicWorkShopConfig.GetInstance().GetMaterialList(this.m_CurShowCloth.serverID);
    if (this.upgradeMaterial_List == null)
      return;
    for (int index = 0; index < this.upgradeMaterial_List.Count; ++index)
      this.m_UpgradeMaterial[index].SetItemDetail(this.upgradeMaterial_List[index]);
  }

  private void OnRequestGetMaterialCfg(IEventBase et)
  {
    // Asks again only for a shown cloth with a real server id, and only while the manager flags
    // that a request is needed.
    if (this.m_CurShowCloth == null || this.m_CurShowCloth.serverID == -1 || !MagicWorkShopMainManager.GetInstance().bNeedGetMaterialCfg.Data)
      return;
    MagicWorkShopConfig.GetInstance().RequestUpstepMaterial(this.m_CurShowCloth.serverID);
  }

  private void OnWearCloth(IEventBase et)
  {
    // Reacts only when the worn config id matches the cloth shown on this page.
    if (this.m_CurShowCloth == null || this.m_CurShowCloth.configID != MagicWorkShopMainManager.GetInstance().GetCurrentClothConfigId().Data)
      return;
    int partIdByClothConfigId = CItemManager.GetInstance().GetPartIDByClothConfigID(this.m_CurShowCloth.configID);
    MagicWorkShopMainManager.GetInstance().ShowAvatarPart(this.m_CurShowCloth.serverID, partIdByClothConfigId, ChooseClothType.chooseUpgradeCloth);
  }

  private void CurChooseClothIsMaxLevel(IEventBase et)
  {
    if (this.m_CurShowCloth == null)
      return;
    if (MagicWorkShopMainManager.GetInstance().IsAlreadyMaxLevel.Data)
    {
      // Both labels get the same text.
      this.effectDesc1.text = CTextHelp.GetInstance().GetText("ClothIsMaxLevel", "");
      this.effectDesc2.text = CTextHelp.GetInstance().GetText("ClothIsMaxLevel", "");
    }
    else
    {
      this.effectDesc1.text = CTextHelp.GetInstance().GetText("ClothIsNotMaxLevel", "");
      this.effectDesc2.text = CTextHelp.GetInstance().GetText("ClothIsNotMaxLevel", "");
    }
  }

  private void ChangeAvatarVisible(bool bConfirmed, CDataArray useData)
  {
    // Restores the avatar whatever button the user pressed.
    CMiscHelp.SetAvatarVisible(true);
  }
}
