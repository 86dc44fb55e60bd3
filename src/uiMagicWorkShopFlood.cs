/*
 * The page lets the player pick a cloth item and a gem material, previews them on an avatar, and
 * sends a flood request that combines the two. OnPageInit caches widgets and binds buttons, and
 * OnPageShow registers ShowSelectItem as the manager's selection callback and prepares a preview
 * model. ShowSelectItem stores the chosen cloth or material in static fields, and Update polls
 * those fields every frame until their icons load. OnFloodBtn compares the cloth's embedded gem
 * with the chosen one before it requests a flood. Saved server IDs and the choose type live on
 * MagicWorkShopMainManager; Clear resets them, and OnPageHide undoes the avatar and watcher setup.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Resource;

using System.Xml.Serialization;


public class uiMagicWorkShopFlood : IMonoBase
{
	/// <summary>
	/// Cloth whose icon and gem Update displays. OnPageInit sets it to null and ShowSelectItem
	/// replaces it on each cloth selection, even an unconfirmed one.
	/// </summary>
	static public CItemData m_CurShowCloth;
	/// <summary>
	/// Material set by ShowSelectItem's material branch. Update reads its configID for the icon and
	/// level, and the flood requests send its serverID.
	/// </summary>
	static public CPropItem m_CurUseMaterial;

	Transform m_label;
	UITexture m_SelectCloth;
	Transform disactiveJewelBtn;
	Transform activeJewelBtn;
	Transform disactiveRemoveJewelBtn;
	Transform activeRemoveJewelBtn;
	Transform disactiveFloodBtn;
	Transform activeFloodBtn;
	Transform disactiveDisplay;
	Transform activeDisplay;
	UITexture m_JewelTag;
	UILabel m_JewelLevel;
	UILabel m_DisplayLabel;
	UITexture m_DisplayTex;
	/// <summary>
	/// Each Done flag holds the result of SetTextureIcon, so a failed load is retried on every
	/// frame until it returns true. ShowSelectItem clears the flags so a new selection reloads its
	/// icons.
	/// </summary>
	bool m_ClothTextureDone;
	bool m_JewelTagDone;
	bool m_CurMaterialDone;
	/// <summary>
	/// Filter passed to GetTotalCount when counting clothes. It is built once in OnPageInit with
	/// the single value pushed there.
	/// </summary>
	CDataArray cd;
	/// <summary>
	/// Widget scales are captured at init and handed to SetTextureIcon on every icon load.
	/// </summary>
	Vector3 org_m_SelectCloth;
	Vector3 org_m_JewelTag;
	Vector3 org_m_DisplayTex;
	GameObject m_topUi;

	Transform m_AvatarCenter;

	Transform m_MainAvatarCenter; // 主角的位置
	Vector3 RoleRootPos;  // 主舞者原始位置
	ISceneRole model_Role;
	/// <summary>
	/// Part ID of the last previewed cloth. It starts at 0, and ShowSelectItem compares against it
	/// to decide whether to move and re-show the avatar.
	/// </summary>
	int lastPreviewCateGory;
	/// <summary>
	/// Rotation state: while isNeedRotate is set, Update spins dsRole based on the time elapsed
	/// since m_StartTime.
	/// </summary>
	bool isNeedRotate;
	float m_StartTime;
	float m_Rotation;
	/// <summary>
	/// Found again with FindObjectOfType in ShowSelectItem and OnPageHide, so it can be null until
	/// a cloth is confirmed.
	/// </summary>
	DanceScoreRole dsRole;

	public override void OnPageInit()
	{
		// 初始化一些UI节点
		disactiveJewelBtn = disactiveJewelBtn = CMiscHelp.GetChildComponent<Transform>(transform,
			"uiRootMin/MFQ/BSButton/button");
		activeJewelBtn = activeJewelBtn = CMiscHelp.GetChildComponent<Transform>(transform,
			"uiRootMin/MFQ/BSButton/button 1");
		disactiveRemoveJewelBtn = disactiveRemoveJewelBtn = CMiscHelp.GetChildComponent<Transform>(transform,
			"uiRootMin/MFQ/YCBSButton/button 1");
		activeRemoveJewelBtn = activeRemoveJewelBtn = CMiscHelp.GetChildComponent<Transform>(transform,
			"uiRootMin/MFQ/YCBSButton/button 2");
		disactiveFloodBtn = disactiveFloodBtn = CMiscHelp.GetChildComponent<Transform>(transform,
			"uiRootMin/MFQ/GZButton/button 2");
		activeFloodBtn = activeFloodBtn = CMiscHelp.GetChildComponent<Transform>(transform,
			"uiRootMin/MFQ/GZButton/button 3");
		m_JewelTag = m_JewelTag = CMiscHelp.GetChildComponent<UITexture>(transform,
			"uiRootMin/MFQ/MFQ/icon/icon 1/icon");
		m_JewelLevel = m_JewelLevel = CMiscHelp.GetChildComponent<UILabel>(transform,
			"uiRootMin/MFQ/MFQ/icon/icon 1/label");
		disactiveDisplay = disactiveDisplay = CMiscHelp.GetChildComponent<Transform>(transform,
			"uiRootMin/icon/GZWZSButton/ZSbutton");
		activeDisplay = activeDisplay = CMiscHelp.GetChildComponent<Transform>(transform,
			"uiRootMin/icon/GZWZSButton/ZSbutton 1");
		m_DisplayTex = m_DisplayTex = CMiscHelp.GetChildComponent<UITexture>(transform,
			"uiRootMin/icon/GZWZSButton/ZSbutton 1/icon 3");
		m_DisplayLabel = m_DisplayLabel = CMiscHelp.GetChildComponent<UILabel>(transform,
			"uiRootMin/icon/GZWZSButton/ZSbutton 1/label 1");


		BindBtnClk("uiRootMin/Helpbutton", OnShowFloodHelpTips);

		BindBtnClk("uiRootMin/Closebutton", OnCloseBtn);
		BindBtnClk("uiRootMin/MFQ/MFQ", OnSelectCloth);
		BindBtnClk("uiRootMin/MFQ/BSButton/button 1", OnJewelBtn);
		BindBtnClk("uiRootMin/MFQ/GZButton/button 3", OnFloodBtn);
		BindBtnClk("uiRootMin/MFQ/YCBSButton/button 2", OnRemoveJewelBtn);
		m_label = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/MFQ/MFQ/label");
		m_SelectCloth = CMiscHelp.GetChildComponent<UITexture>(transform, "uiRootMin/MFQ/MFQ/icon/icon");

		// 只显示 穿戴道具的信息
		cd = new CDataArray();
		cd.Push(999);

		// Registering for F_UPDATE is what makes Update run each frame for this page.
		CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);

		m_AvatarCenter = CMiscHelp.GetChildComponent<Transform>(this.transform, "uiRootMin/AvatarCenter");

		Camera curUICamera = IHelp.GetUICamera();
		// Stays null when there is no UI camera or no AvatarCenter child; OnPageHide passes it to
		// ShowAvatarInPos and SetActive as is.
		m_MainAvatarCenter = ((null != curUICamera) ? curUICamera.transform.Find("AvatarCenter") : null);
		// This local shadows the field and is used here only to record RoleRootPos, which
		// OnPageHide and the sock handling restore later.
		DanceScoreRole dsRole = FindObjectOfType<DanceScoreRole>();
		RoleRootPos = Vector3.zero;
		if (dsRole != null)
		{
			RoleRootPos = dsRole.transform.position;
		}

		// The scales are captured before any icon is assigned, so every later load uses the
		// prefab's own scale.
		org_m_SelectCloth = m_SelectCloth.transform.localScale;
		org_m_JewelTag = m_JewelTag.transform.localScale;
		org_m_DisplayTex = m_DisplayTex.transform.localScale;

		m_CurShowCloth = null;
	}

	public override void OnPageShow()
	{
		// The callback must be registered before the saved-cloth replay below, which calls it
		// through this same property.
		MagicWorkShopMainManager.GetInstance().GetCurCallBack = ShowSelectItem;

		// 设置为不随机播放动作
		IdleActionManager.GetInstance().IsRandomAinEnable = false;

		// 先监听 wearItemConfigID的改变
		MagicWorkShopMainManager.GetInstance().GetCurrentClothConfigId().AddWatcher(OnWearCloth);
		CMiscHelp.SetAvatarVisible(true);

		// 复制一个avatar出来,而不是主角自身的avatar
		int sex = IHelp.GetMainRole().GetSex();
		// A sex of 0 passes true to SwitchShowModel.
		model_Role = shopModel.GetInstance().SwitchShowModel(0 == sex, true);
		shopModel.GetInstance().SetShowAvatarTarget(model_Role.GetUserId());
		model_Role.SetEnable(true);
		// If the model is not ready, it is not submitted, parented or hidden here, but it is still
		// handed to the manager below.
		if (model_Role.IsReady())
		{
			model_Role.SubmitToScene();
			model_Role.SetName(shopModel.GetInstance().IsMainRoleActive() ? "mainRole" : "roleModel");
			Transform tran = model_Role.GetTransform();
			if (tran != null)
			{
				ScenePersonalMainRole curAvaAtar = FindObjectOfType<ScenePersonalMainRole>();
				tran.parent = (null != curAvaAtar) ? curAvaAtar.transform : transform;
				tran.localPosition = Vector3.zero;
				tran.localRotation = Quaternion.identity;
				// The copy gets a 10 degree yaw and is then hidden; the saved-cloth branch below
				// resets the rotation and shows it again.
				tran.Rotate(new Vector3(0f, 10f, 0f));
				model_Role.ResetIdleAnim();
				CMiscHelp.SetActive(tran, false);
			}
		}
		MagicWorkShopMainManager.GetInstance().SetMagicWorkShopModel(model_Role);
		// When the page reopens with a saved cloth (an ID other than -1), the selection is
		// replayed as confirmed. MainType 2 is set first so ShowSelectItem takes its cloth branch.
		if (MagicWorkShopMainManager.GetInstance().CurrentSavedClothServerID != -1
			&& MagicWorkShopMainManager.GetInstance().GetCurCallBack != null)
		{
			CMyPackageManager.GetInstance().MainType = 2;
			MagicWorkShopMainManager.GetInstance().GetCurCallBack.Invoke(true);
			model_Role.GetTransform().localRotation = Quaternion.identity;
			CMiscHelp.SetActive(model_Role.GetTransform(), true);
		}
	}

	public override void Update()
	{
		if (m_CurShowCloth != null)
		{
			if (!m_ClothTextureDone)
			{
				m_ClothTextureDone = CMiscHelp.SetTextureIcon(
					m_SelectCloth, CShopManager.GetIconPath((int)m_CurShowCloth.configID), org_m_SelectCloth);
			}
			// The gem icon is loaded only while the cloth's EmbedGemId is nonzero. The level label
			// is rewritten on each attempt until the icon reports done.
			if (!m_JewelTagDone && m_CurShowCloth.property.GetInt("EmbedGemId", 0) != 0)
			{
				m_JewelTagDone = CMiscHelp.SetTextureIcon(
					m_JewelTag, CShopManager.GetIconPath(
					m_CurShowCloth.property.GetInt("EmbedGemId", 0)), org_m_JewelTag);
				int jewelLevel = 
				MagicWorkShopConfig.GetInstance().GetJewelDataByJewId(m_CurShowCloth.property.GetInt("EmbedGemId", 0)).Level;
				m_JewelLevel.text = jewelLevel.ToString();
			}
		}
		
		// The material level label is rewritten on every frame and left empty when no jewel data
		// matches the configID.
		if (m_CurUseMaterial != null)
		{
			JewelData JewelData = MagicWorkShopConfig.GetInstance().GetJewelDataByJewId(m_CurUseMaterial.configID);
			m_DisplayLabel.text = (JewelData != null) ? JewelData.Level.ToString() : "";
			
			if (!m_CurMaterialDone)
			{
				m_CurMaterialDone = CMiscHelp.SetTextureIcon(
					m_DisplayTex, CShopManager.GetIconPath(m_CurUseMaterial.configID), org_m_DisplayTex);
			}
		}

		if (isNeedRotate)
		{
			if (dsRole != null)
			{
				// Time since the start is wrapped into a 5-second period and scaled by 72, giving
				// one full 360 degree turn each period. Example: 6.5 s elapsed gives 1.5, so the
				// angle is 108 degrees.
				m_Rotation = 72f * ((Time.timeSinceLevelLoad - m_StartTime) % 5f);
				dsRole.transform.localRotation = Quaternion.Euler(0, m_Rotation, 0);
			}
		}
	}



	public override void OnPageHide()
	{
		base.OnDestroy();
		// The dancer is looked up again and moved back to its recorded root, then shown at the
		// main avatar center and turned to face 180 degrees.
		dsRole = FindObjectOfType<DanceScoreRole>();
		if (dsRole != null)
		{
			dsRole.transform.position = RoleRootPos;
			dsRole.ShowAvatarInPos(m_MainAvatarCenter);
			CMiscHelp.SetActive(m_MainAvatarCenter, true);
			dsRole.transform.localRotation = Quaternion.Euler(0, 180f, 0);
		}

		IdleActionManager.GetInstance().IsRandomAinEnable = true;
		MagicWorkShopMainManager.GetInstance().GetCurrentClothConfigId().RemoveWatcher(OnWearCloth);
		// The watcher is removed before the config ID is zeroed, so OnWearCloth does not react to
		// the reset.
		MagicWorkShopMainManager.GetInstance().GetCurrentClothConfigId().Data = 0;
		if (model_Role != null)
			model_Role.ResumeSubModels();
		MagicWorkShopMainManager.GetInstance().RestoreMainRoleEffect();
	}

	void OnSelectCloth(GameObject go)
	{
		// The choose type and flag are set on the manager before the chooser opens, and Clear
		// undoes them.
		MagicWorkShopMainManager.GetInstance().CurrenChooseClothType = ChooseClothType.chooseFloodCloth;
		MagicWorkShopMainManager.GetInstance().isChooseCloth = true;
		CMyPackageManager.GetInstance().MainType = 2; // 物品背包
		CItemData Item = CItemManager.GetInstance().GetItemByServerId(MagicWorkShopMainManager.GetInstance().CurrentSavedClothServerID);
		if (Item != null)
		{
			CMyPackageManager.GetInstance().SubType = -1;
		}
		else
		{
			CMyPackageManager.GetInstance().SubType = -1;
		}
		AudioClip audioClip = IResourceManager.GetInstance().GetAudioClip("midi/belterio-button01");
		CRoot.GetInstance().GetSoundManager().PlayOnce(audioClip);
		// Counts clothes in main type 2, subtype 0 through FiltrateItemData and cd. A count of
		// zero offers the shop through EnterShopItem instead of opening the chooser.
		int totalCount = CMyPackageManager.GetInstance().GetTotalCount(
			2,
			0,
			MagicWorkShopMainManager.GetInstance().FiltrateItemData,
			cd);
		if (totalCount > 0)
		{
			CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MagicWorkShopChooseItem);
		}
		else
		{
			string msgText = CTextHelp.GetInstance().GetText("ClothNotEnough");
			CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, msgText, EnterShopItem);
		}
	}

	void OnCloseBtn(GameObject go)
	{
		AudioClip audioClip = IResourceManager.GetInstance().GetAudioClip("midi/belterio-button01");
		CRoot.GetInstance().GetSoundManager().PlayOnce(audioClip);
		// Saved manager state is cleared before returning to the main workshop page, so reopening
		// this page does not replay an old cloth.
		Clear();
		CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MagicWorkShopMain);
		MagicWorkShopMainManager.GetInstance().IsNeedShowHandBookBtn.Data = true;
	}

	void Clear()
	{
		// Every saved server ID goes back to -1, which is the value OnPageShow checks before
		// replaying a selection.
		MagicWorkShopMainManager.GetInstance().GetCurCallBack = null;
		MagicWorkShopMainManager.GetInstance().GetCurrentSavedServerID = -1;
		MagicWorkShopMainManager.GetInstance().isChooseCloth = false;
		MagicWorkShopMainManager.GetInstance().CurrenChooseClothType = ChooseClothType.None;
		MagicWorkShopMainManager.GetInstance().CurrentSavedClothServerID = -1;
		MagicWorkShopMainManager.GetInstance().CurrentSavedJewelServerID = -1;
	}

	// 显示当前选中道具
	void ShowSelectItem(bool bConfirmed)
	{
		// The package MainType picks the branch: 2 means a cloth was chosen, while a nonzero
		// MainType with SubType 33 means a gem material, matching what OnJewelBtn sets.
		if (CMyPackageManager.GetInstance().MainType == 2)
		{
			CItemData Item = CItemManager.GetInstance().GetItemByServerId(
				MagicWorkShopMainManager.GetInstance().GetCurrentSavedServerID);
			m_CurShowCloth = Item;

			m_ClothTextureDone = false;
			m_JewelTagDone = false;

			// Only a confirmed choice with a found item fills the panel. The icon flags above are
			// cleared either way.
			if (bConfirmed)
			{
				if (m_CurShowCloth != null)
				{
					CMiscHelp.SetActive(m_label, false);
					CMiscHelp.SetActive(m_SelectCloth, true);
					CMiscHelp.SetActive(activeJewelBtn, true);
					CMiscHelp.SetActive(disactiveJewelBtn, false);

					if (m_CurShowCloth.property.GetInt("EmbedGemId", 0) != 0)
					{
						CMiscHelp.SetActive(m_JewelTag, true);
						CMiscHelp.SetActive(m_JewelLevel, true);
						CMiscHelp.SetActive(activeRemoveJewelBtn, true);
						CMiscHelp.SetActive(disactiveRemoveJewelBtn, false);
					}
					else
					{
						CMiscHelp.SetActive(m_JewelTag, false);
						CMiscHelp.SetActive(m_JewelLevel, false);
						CMiscHelp.SetActive(activeRemoveJewelBtn, false);
						CMiscHelp.SetActive(disactiveRemoveJewelBtn, true);
					}

					if (model_Role != null)
					{
						model_Role.ResumeSubModels();
						model_Role.GetRoleEffect().ClearAll();
					}

					dsRole = FindObjectOfType<DanceScoreRole>();
					if (dsRole != null)
					{
						dsRole.transform.localRotation = Quaternion.identity;
						int partId = CItemManager.GetInstance().GetPartIDByClothConfigID(m_CurShowCloth.configID);
						// The avatar is moved only when the part changes. Example: from 0 to
						// LEsock it shifts 10 units forward; from LEsock to RIsock it stays
						// shifted; from either sock to another part it returns to RoleRootPos.
						if (lastPreviewCateGory != partId)
						{
							if (lastPreviewCateGory == (int)Category.Cate_LEsock || lastPreviewCateGory == (int)Category.Cate_RIsock)
							{
								lastPreviewCateGory = partId;
								if (partId != (int)Category.Cate_LEsock && partId != (int)Category.Cate_RIsock)
								{
									// 复原root节点的位置
									if (dsRole != null)
										dsRole.transform.position = RoleRootPos;
								}
							}
							else
							{
								lastPreviewCateGory = partId;
								if (partId == (int)Category.Cate_LEsock || partId == (int)Category.Cate_RIsock)
								{
									// Translate is relative, which is why it runs only when coming
									// from a non-sock part; otherwise the offset would build up.
									dsRole.transform.Translate(new Vector3(0f, 0f, 10f));
								}
								else
								{
									dsRole.transform.position = RoleRootPos;
								}
							}
							// After the reposition, the part is framed at this page's avatar
							// center and the spin restarts from angle 0.
							dsRole.ShowAvatarInPos(m_AvatarCenter, partId);
							m_StartTime = Time.timeSinceLevelLoad;
							isNeedRotate = true;
						}
					}

					MagicWorkShopMainManager.GetInstance().ChangeCurSelectClothPart(m_CurShowCloth.serverID);
					
				}
			}
			else
			{
				// An unconfirmed cloth choice returns every widget, including the flood and
				// material display, to its empty state, stops the spin and restores the main role
				// effect.
				CMiscHelp.SetActive(m_SelectCloth, false);
				CMiscHelp.SetActive(m_label, true);
				CMiscHelp.SetActive(activeJewelBtn, false);
				CMiscHelp.SetActive(disactiveJewelBtn, true);
				CMiscHelp.SetActive(m_JewelTag, false);
				CMiscHelp.SetActive(m_JewelLevel, false);
				CMiscHelp.SetActive(disactiveRemoveJewelBtn, true);
				CMiscHelp.SetActive(activeRemoveJewelBtn, false);
				CMiscHelp.SetActive(activeDisplay, false);
				CMiscHelp.SetActive(disactiveDisplay, true);
				CMiscHelp.SetActive(activeFloodBtn, false);
				CMiscHelp.SetActive(disactiveFloodBtn, true);
				MagicWorkShopMainManager.GetInstance().RestoreMainRoleEffect();

				isNeedRotate = false;
				if (dsRole != null)
				{
					dsRole.transform.localRotation = Quaternion.identity;
				}
			}
		}
		else if(CMyPackageManager.GetInstance().MainType != 0
			&& CMyPackageManager.GetInstance().SubType == 33)
		{
			if (model_Role != null)
			{
				model_Role.GetRoleEffect().ClearAll();
			}
			// The material is looked up by the same saved server ID that the cloth branch uses.
			CPropItem curPropItem = CPropManager.GetInstance().GetPropItem(
				MagicWorkShopMainManager.GetInstance().GetCurrentSavedServerID);
			m_CurUseMaterial = curPropItem;
			if (bConfirmed)
			{
				if (m_CurUseMaterial != null)
				{
					CMiscHelp.SetActive(activeFloodBtn, true);
					CMiscHelp.SetActive(disactiveFloodBtn, false);
					CMiscHelp.SetActive(activeDisplay, true);
					CMiscHelp.SetActive(disactiveDisplay, false);
					
					m_CurMaterialDone = false;

					// 显示角色框架
					CMiscHelp.SetAvatarVisible(true);

					// 显示预览
					MagicWorkShopMainManager.GetInstance().ShowEffectPreview(
						MagicWorkShopMainManager.GetInstance().CurrentSavedClothServerID,
						m_CurUseMaterial.configID);
				}
			}
			else
			{
				CMiscHelp.SetActive(activeFloodBtn, false);
				CMiscHelp.SetActive(disactiveFloodBtn, true);
				CMiscHelp.SetActive(activeDisplay, false);
				CMiscHelp.SetActive(disactiveDisplay, true);

				if (m_CurShowCloth != null)
				{
					CMiscHelp.SetAvatarVisible(true);
				}
				// A material ID of -1 previews the saved cloth without any gem effect.
				MagicWorkShopMainManager.GetInstance().ShowEffectPreview(
					MagicWorkShopMainManager.GetInstance().CurrentSavedClothServerID, -1);
			}
		}
	}

	void OnShowFloodHelpTips(GameObject go)
	{
		PageTipsManager.GetInstance().ShowTipWnd(enumPersonPage.PersonPage_MagicWorkShopFlood,
			OnHelpPanelVisibleChanged);
	}
	void OnHelpPanelVisibleChanged(bool isHide)
	{
		// The avatar is shown only when a cloth is chosen and the help panel is hidden.
		if (m_CurShowCloth != null)
		{
			CMiscHelp.SetAvatarVisible(!isHide);
		}
		else
		{
			CMiscHelp.SetAvatarVisible(false);
		}
	}

	void OnRemoveJewelBtn(GameObject go)
	{
		// The flag is set before the remove page opens; OnFloodBtn clears it.
		MagicWorkShopMainManager.GetInstance().RequestRemoveJewel = true;
		CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MagicRemove);
	}

	void OnJewelBtn(GameObject go)
	{
		// These type values are the ones ShowSelectItem's material branch tests for when the
		// chooser calls back.
		CMyPackageManager.GetInstance().MainType = 4;
		CMyPackageManager.GetInstance().SubType = 33;

		int itemCount = CMyPackageManager.GetInstance().GetTotalCount(
			CMyPackageManager.GetInstance().MainType,
			CMyPackageManager.GetInstance().SubType,
			MagicWorkShopMainManager.GetInstance().FiltratePropData, null);
		if (itemCount <= 0)
		{
			string msgText = CTextHelp.GetInstance().GetText("MaterialNotEnough");
			// The avatar is hidden while the message box is open; EnterShopProp shows it again on
			// cancel.
			CMiscHelp.SetAvatarVisible(false);
			CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, msgText,
				EnterShopProp);
		}
		else
		{
			CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MagicWorkShopChooseItem);
		}
	}

	// 按确定是卸下宝石
	void RemoveJewel(bool bConfirmed, CDataArray useData)
	{
		if (bConfirmed)
		{
			// A material ID of 0 is sent for removal.
			MagicWorkShopMainManager.GetInstance().RequestFlood(m_CurShowCloth.serverID, 0);
		}

		// 显示角色框架
		CMiscHelp.SetAvatarVisible(true);
	}

	void EnterShopItem(bool bConfirmed, CDataArray useData)
	{
		if (bConfirmed)
		{
			if (dsRole != null)
			{
				dsRole.transform.localRotation = Quaternion.Euler(0, 180f, 0);
			}

			// Saved state is cleared only when going to the cloth shop. EnterShopProp keeps the
			// saved cloth.
			Clear();
			Camera curUICamera = IHelp.GetUICamera();
			if (null != curUICamera)
				curUICamera.SendMessage("OnClkToShopToSpecialType", "2|0", SendMessageOptions.DontRequireReceiver);
		}
	}


	void EnterShopProp(bool bConfirmed, CDataArray useData)
	{
		if (bConfirmed)
		{
			if (dsRole != null)
			{
				dsRole.transform.localRotation = Quaternion.Euler(0, 180f, 0);
			}

			Camera curUICamera = IHelp.GetUICamera();
			if (null != curUICamera)
				curUICamera.SendMessage("OnClkToShopToSpecialType",
					"4|33", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			// 显示角色框架
			CMiscHelp.SetAvatarVisible(true);
		}
	}

	void ForceFlood(bool bConfirmed, CDataArray useData)
	{
		// Reached only through the differing-gem-type prompt, so confirming floods with a gem of
		// another type.
		if (bConfirmed)
		{
			MagicWorkShopMainManager.GetInstance().RequestFlood(
				m_CurShowCloth.serverID,
				m_CurUseMaterial.serverID);
			AfterRequestFlood();
		}

		// 显示角色框架
		CMiscHelp.SetAvatarVisible(true);
	}

	// 点击洪流按钮
	void OnFloodBtn(GameObject go)
	{
		MagicWorkShopMainManager.GetInstance().RequestRemoveJewel = false;
		// Rules: a cloth with no gem floods at once; a gem of the same type must have a strictly
		// higher level (worn 3, chosen 3 is rejected, chosen 4 floods); a different type asks for
		// confirmation through ForceFlood.
		if (m_CurShowCloth.property.GetInt("EmbedGemId", 0) == 0)
		{
			MagicWorkShopMainManager.GetInstance().RequestFlood(
				m_CurShowCloth.serverID,
				m_CurUseMaterial.serverID);
			AfterRequestFlood();
		}
		else
		{
			int usedJewelType = MagicWorkShopConfig.GetInstance().GetJewelDataByJewId(m_CurUseMaterial.configID).Type;
			int usedJewelLevel = MagicWorkShopConfig.GetInstance().GetJewelDataByJewId(m_CurUseMaterial.configID).Level;
			int weaedJewelType = MagicWorkShopConfig.GetInstance().GetJewelDataByJewId(
				m_CurShowCloth.property.GetInt("EmbedGemId", 0)).Type;
			int wearedJewelLevel = MagicWorkShopConfig.GetInstance().GetJewelDataByJewId(
				m_CurShowCloth.property.GetInt("EmbedGemId", 0)).Level;
			if (usedJewelType == weaedJewelType)
			{
				if (usedJewelLevel > wearedJewelLevel)
				{
					MagicWorkShopMainManager.GetInstance().RequestFlood(
						m_CurShowCloth.serverID,
						m_CurUseMaterial.serverID);
					AfterRequestFlood();
				}
				else
				{
					string msgText = CTextHelp.GetInstance().GetText("JewelLevelDeficient");
					CMiscHelp.SetAvatarVisible(false);
					CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, msgText,
						ChangeAvatarVisible);
					// The controls are reset even when the level check fails, so the player has to
					// pick the material again.
					AfterRequestFlood();
				}
			}
			else
			{
				string msgText = CTextHelp.GetInstance().GetText("JewelTypeDiffent");
				CMiscHelp.SetAvatarVisible(false);
				CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, msgText,
					ForceFlood);
			}
		}
	}

	void ChangeAvatarVisible(bool bConfirmed, CDataArray useData)
	{
		CMiscHelp.SetAvatarVisible(true);
	}

	void AfterRequestFlood()
	{
		// Disables flooding and clears the saved jewel ID, while m_CurUseMaterial keeps its last
		// value.
		CMiscHelp.SetActive(activeFloodBtn, false);
		CMiscHelp.SetActive(disactiveFloodBtn, true);
		CMiscHelp.SetActive(activeDisplay, false);
		CMiscHelp.SetActive(disactiveDisplay, true);
		MagicWorkShopMainManager.GetInstance().CurrentSavedJewelServerID = -1;
	}

	void OnWearCloth(IEventBase et)
	{
		if (m_CurShowCloth == null)
		{
			return;
		}
		// The part is redrawn only when the watched config ID equals the cloth shown here, which
		// ignores changes for other items.
		if (m_CurShowCloth.configID == MagicWorkShopMainManager.GetInstance().GetCurrentClothConfigId().Data)
		{
			int partId = CItemManager.GetInstance().GetPartIDByClothConfigID(m_CurShowCloth.configID);
			MagicWorkShopMainManager.GetInstance().ShowAvatarPart(
				m_CurShowCloth.serverID,
				partId, ChooseClothType.chooseFloodCloth);
		}
	}
}
