/*
 * Drives one cell of the personal package grid: it finds its child widgets once, binds to an item
 * through a main type, sub type and index, and draws icon, name, gem slot, quality, fashion value,
 * count and validity from the package managers. OnPageInit must run before SetPkgItemIndex,
 * because binding touches the cached widgets; SetPkgItemIndex then calls OnInit for a full redraw
 * and OnMouseOut to reset the background. Update re-reads the item every frame and rebinds when
 * its config id changes. The press and button handlers use the same three keys to look the item up
 * again and send equip, use, compose, recycle or renew requests.
 */
using UnityEngine;
using System;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;

/// <summary>
/// Widget fields are filled by OnPageInit. The three key fields set by SetPkgItemIndex are the only
/// link to item data, which each method fetches again from the managers rather than keeping a copy.
/// </summary>
public class ScenePersonalPkgItem : MonoBehaviour {
	private GameObject m_UIRoot;
	private UITexture m_TextureIcon;
	private UILabel m_Fashion;
	private UILabel m_LabelName;
	private GameObject m_IfEquip;
	private UISprite m_BackGround;
	private UILabel m_LabelDayLeft;
	private UILabel m_LabelCount;
	private GameObject m_FashionTag;
	private GameObject m_BtnUse;
	private GameObject m_BtnDetail;
	private GameObject m_BtnRecycle;
	private GameObject m_BtnRenew;
	private GameObject m_ActiveRoot;
	private GameObject[] m_QualitySign;
    private Transform m_BtnCompose;
    private Transform m_ComposeTag;

	void Awake()
	{
		//init
		if (!m_bIsInit)
		{
			// Until SetPkgItemIndex has run, the keys are -1. If binding happens before Awake,
			// m_bIsInit keeps those keys from being reset here.
			m_configId = -1;
			m_index = -1;
			m_subType = -1;
			m_mainType = -1;
			m_bTextureDone = false;
		}

		// Awake runs before OnPageInit has filled m_QualitySign, so the signs are cleared here
		// only when the array already exists.
		if (null != m_QualitySign)
			SetQuality(ItemQuality.COUNT);//只用来清除品质标志
	}

	/// <summary>
	/// False until the item texture has loaded; while it stays false, Update calls LoadImage again
	/// every frame.
	/// </summary>
	bool m_bTextureDone;
	int m_subType;
	int m_mainType;
	int m_index;
	int m_configId;
	/// <summary>
	/// Set by SetPkgItemIndex so that a later Awake leaves the bound keys alone.
	/// </summary>
	private bool m_bIsInit = false;
    /// <summary>
    /// Makes OnPageInit run its child lookups only once per object.
    /// </summary>
    private bool isPageInit = false;
	#region 宝石孔
	Transform CanEmbed;
	UITexture jewelIcon;
	UILabel jewelLevel;
	bool m_jewelIconDone = false;
	/// <summary>
	/// Original gem icon scale, passed to SetTextureIcon so each gem texture is shown at that same
	/// scale.
	/// </summary>
	Vector3 org_m_jewelIcon;
	#endregion

	#region corner  -1.3.0新增    key info change
	Transform m_CornerTagList;
	Transform m_CornerNewRoot;
	#endregion

    public void OnPageInit()
    {
        // Repeat calls return at once, so grid code can call this before every bind.
        if (!isPageInit)
        {
            isPageInit = true;
            //init
            m_UIRoot = transform.Find("itemUIRoot").gameObject;
            m_TextureIcon = transform.Find("itemUIRoot/icon").GetComponent<UITexture>() as UITexture;
            m_Fashion = transform.Find("itemUIRoot/Label_Fashion/Label_FashionNunStatic").GetComponent<UILabel>() as UILabel;
            m_LabelName = transform.Find("itemUIRoot/Label_Name").GetComponent<UILabel>() as UILabel;
            m_IfEquip = transform.Find("itemUIRoot/Equiped").gameObject;
            m_BackGround = transform.Find("itemUIRoot/Background").GetComponent<UISprite>() as UISprite;

            m_LabelDayLeft = transform.Find("itemUIRoot/Label_DayLeft").GetComponent<UILabel>() as UILabel;
            m_LabelCount = transform.Find("itemUIRoot/Label_Count").GetComponent<UILabel>() as UILabel;
            m_FashionTag = transform.Find("itemUIRoot/Label_Fashion").gameObject;
            m_BtnUse = transform.Find("itemUIRoot/activeRoot/Btn_use").gameObject;
            m_BtnDetail = transform.Find("itemUIRoot/activeRoot/Btn_detail").gameObject;
            m_BtnRecycle = CMiscHelp.GetChildGameObject(transform, "itemUIRoot/activeRoot/Btn_recycle");
            m_BtnRenew = transform.Find("itemUIRoot/activeRoot/Btn_shopcart").gameObject;
            m_BtnCompose = CMiscHelp.GetChildComponent<Transform>(transform, "itemUIRoot/activeRoot/Btn_compose");
            m_ComposeTag = CMiscHelp.GetChildComponent<Transform>(transform, "itemUIRoot/compose");
            m_ActiveRoot = transform.Find("itemUIRoot/activeRoot").gameObject;
            // Holds the signs for quality values 2 to 5 in that order, which is why SetQuality
            // indexes it with quality minus 2.
            m_QualitySign = new GameObject[4] {
			transform.Find("itemUIRoot/quality/q2").gameObject,
			transform.Find("itemUIRoot/quality/q3").gameObject,
			transform.Find("itemUIRoot/quality/q4").gameObject,
			transform.Find("itemUIRoot/quality/q5").gameObject,
		};
            //宝石孔
            jewelIcon = CMiscHelp.GetChildComponent<UITexture>(transform, "itemUIRoot/magic/Jewel");
            CanEmbed = CMiscHelp.GetChildComponent<Transform>(transform, "itemUIRoot/magic/CanEmbed");
            jewelLevel = CMiscHelp.GetChildComponent<UILabel>(transform, "itemUIRoot/magic/label");
            // Read right after the lookup, before any gem texture has been applied to the icon.
            org_m_jewelIcon = jewelIcon.transform.localScale;

            m_CornerNewRoot = CMiscHelp.GetChildComponent<Transform>(transform, "itemUIRoot/CornerIconList/NewTag");
            m_CornerTagList = CMiscHelp.GetChildComponent<Transform>(transform, "itemUIRoot/CornerIconList");
            // The new-tag effect sits under the NewTag node; Update toggles it by screen position.
            m_newTagEffectRoot = CMiscHelp.GetChildComponent<Transform>(transform, "itemUIRoot/CornerIconList/NewTag/1200");;
        
        }

    }
	/// <summary>
	/// Binds the cell to a package slot and redraws it. The texture flag is cleared so the new
	/// item's icon is loaded instead of keeping the old one.
	/// </summary>
	public void SetPkgItemIndex(int mainType, int subType, int index)
	{
		m_index = index;
		m_subType = subType;
		m_mainType = mainType;
		m_bTextureDone = false;
		m_bIsInit = true;
		// The icon stays hidden until OnInit has set a texture or placeholder; when the slot is
		// empty it stays hidden.
		m_TextureIcon.gameObject.SetActive(false);
		OnInit();
		// Resets the background to the unselected sprite and hides the button menu, so a rebound
		// cell never looks selected.
		OnMouseOut();
	}

	/// <summary>
	/// Full redraw from the item in the bound slot. An empty slot hides the whole cell. Clothing
	/// gets a name, gem slot and new tag; other items get an empty name here, which Update fills
	/// from prop config.
	/// </summary>
	void OnInit()
	{
		m_bTextureDone = false;
		CItemBase itemData = CMyPackageManager.GetInstance().GetItemData(m_mainType, m_subType, m_index);
		if (itemData == null)
		{
			m_UIRoot.SetActive(false);
			return;
		}
		m_configId = itemData.configID;

		m_UIRoot.SetActive(true);
		m_ActiveRoot.SetActive(false);
		// LoadImage returns false while the texture is missing, and Update then keeps retrying.
		if (!m_bTextureDone)
		{
			m_bTextureDone = LoadImage(m_configId);
		}
		m_TextureIcon.gameObject.SetActive(true);

		//如果是部件
		if (CShopManager.IsClothing(m_configId))
		{
			//宝石
			CMiscHelp.SetActive(CanEmbed, false);
			CMiscHelp.SetActive(jewelIcon, false);
			CMiscHelp.SetActive(jewelLevel, false);

            

			m_LabelName.text = CShopConfig.GetInstance().GetName(m_configId);
			#region 宝石
			// Gem logic applies only to embeddable clothing whose validation is at least 999;
			// otherwise the gem widgets stay hidden from the reset above unless a gem is set
			// below.
			if(CShopConfig.GetInstance().CanEmbed_Gem(m_configId) && itemData.validation >= 999)
			{
				int partID = CItemManager.GetInstance().GetPartIDByClothConfigID(m_configId);
				bool canEmbedPart = true;
				// Part ids 2, 7, 13, 15, 80 and 81 keep canEmbedPart true; any other part hides
				// all gem widgets.
				switch(partID)
				{
					case 2:
						{
							break;
						}
					case 7:
						{
							break;
						}
					case 13:
						{
							break;
						}
					case 15:
						{
							break;
						}
					case 80:
						{
							break;
						}
					case 81:
						{
							break;
						}
					default:
						{
							CMiscHelp.SetActive(CanEmbed, false);
							CMiscHelp.SetActive(jewelIcon, false);
							CMiscHelp.SetActive(jewelLevel, false);
							canEmbedPart = false;
							break;
						}
				}
				
				// An embeddable part with EmbedGemId 0 shows the empty-socket marker only.
				if(canEmbedPart && itemData.property.GetInt("EmbedGemId", 0) == 0)
				{
					CMiscHelp.SetActive(CanEmbed, true);
					CMiscHelp.SetActive(jewelIcon, false);
					CMiscHelp.SetActive(jewelLevel, false);
				}
				
			}
			#endregion

			// Only Tag 8 shows the new corner tag.
			if(itemData.Tag == 8)
				CMiscHelp.SetActive(m_CornerNewRoot, true);
			else
				CMiscHelp.SetActive(m_CornerNewRoot, false);

		}
		else
		{
			CMiscHelp.SetActive(m_CornerNewRoot, false);
			m_LabelName.text = "";
		}
		// A set gem overrides the branch above: its icon and level show and the empty-socket
		// marker is hidden. If no jewel data is found, the level label keeps its previous text.
		if(itemData.property.GetInt("EmbedGemId", 0) != 0)
		{
		   m_jewelIconDone = CMiscHelp.SetTextureIcon(jewelIcon,CShopManager.GetIconPath(itemData.property.GetInt("EmbedGemId", 0)),org_m_jewelIcon); 

			//获取宝石的等级
			JewelData d = MagicWorkShopConfig.GetInstance().GetJewelDataByJewId(itemData.property.GetInt("EmbedGemId",0));
			if(d != null)
			{
				int i = d.Level;
				jewelLevel.text = i.ToString();
			}

			CMiscHelp.SetActive(jewelLevel, true);
			CMiscHelp.SetActive(jewelIcon, true);
			CMiscHelp.SetActive(CanEmbed, false);
		}
		else
		{
			CMiscHelp.SetActive(jewelIcon, false);
			CMiscHelp.SetActive(jewelLevel, false);
		}

		m_LabelCount.gameObject.SetActive(false);
		// Main types 2, 3 and 5 show the fashion value; other types hide it.
		if (2 == m_mainType || 3 == m_mainType || 5 == m_mainType)
		{
			m_FashionTag.SetActive(true);
			FreshFashion(itemData.fashionStarValue);
		}
		else
			m_FashionTag.SetActive(false);


		m_LabelCount.gameObject.SetActive(false);
		CMyPackageManager.GetInstance().SetValidationDesc(m_LabelDayLeft, itemData.validation);
		SetQuality(itemData.quality);
	}

    /// <summary>
    /// Runs every frame to redraw what can change while the cell is visible: new-tag effect, name,
    /// count, gem slot, equip mark, validity and corner tags. It also picks up a pending compose
    /// result for the active item.
    /// </summary>
    void Update()
    {
        // The effect is on only while world y lies strictly between -0.8 and 0.5; for example y
        // 0.2 shows it and y 0.6 hides it.
        if (transform.position.y > -0.8f && transform.position.y < 0.5f)
        {
            CMiscHelp.SetActive(m_newTagEffectRoot, true);
        }
        else {
            CMiscHelp.SetActive(m_newTagEffectRoot, false);
        }
        CItemBase itemData = CMyPackageManager.GetInstance().GetItemData(m_mainType, m_subType, m_index);
        if (itemData == null)
        {
            m_UIRoot.SetActive(false);
            return;
        }

        //保证item里面数据一致 解决有时候数据不同步导致的bug
        if (m_configId != itemData.configID)
        {
            SetPkgItemIndex(m_mainType, m_subType, m_index);
            return;
        }

        // Non-clothing items take their name from local prop config, with a single space as the
        // fallback text.
        bool isNotPropMainType = !CShopManager.IsClothing(itemData.configID);
        if (isNotPropMainType && CPropManager.GetLocalProperty(itemData.configID) != null)
            m_LabelName.text = CPropManager.GetLocalProperty(itemData.configID).GetWideStr("name", " ");

        if (isNotPropMainType)
        {

            CPropItem pkgItem = CPropManager.GetInstance().GetItem(m_subType, m_index);
            if (pkgItem != null && pkgItem.property != null)
            {
                // A count of 0 or less clears the label; the label is shown whenever the prop
                // entry exists.
                int count = pkgItem.property.GetInt("Amount", 0);
                if (count > 0)
                {
                    //是不是合成卡
                    CDataProperty property = CPropManager.GetLocalProperty(itemData.configID);
                    // Compose cards show count over the needed fragments, such as 3/10. With no
                    // fragment entry, the label keeps its earlier text.
                    if (property != null && property.GetInt("compose", 0) == 1)
                    {
                        int fragment;
                        if (CFragmentManager.GetInstance().GetClothFragment().TryGetValue(itemData.configID, out fragment))
                        {
                            m_LabelCount.text = count + "/" + fragment;
                        }

                    }
                    else
                    {
                        // Other props show the amount as x3 for a count of 3.
                        m_LabelCount.text = "x" + count;
                    }
                }
                else
                {
                    m_LabelCount.text = "";
                }
                m_LabelCount.gameObject.SetActive(true);
            }
            CMiscHelp.SetActive(m_CornerNewRoot, false);
        }
        else
        {
            //宝石孔
            #region
            if (CShopConfig.GetInstance().CanEmbed_Gem(itemData.configID))
            {
                if (itemData.validation >= 999)
                {
                    int partID = CItemManager.GetInstance().GetPartIDByClothConfigID(m_configId);
                    bool canEmbedPart = true;
                    switch (partID)
                    {
                        case 2:
                            {
                                break;
                            }
                        case 7:
                            {
                                break;
                            }
                        case 13:
                            {
                                break;
                            }
                        case 15:
                            {
                                break;
                            }
                        case 80:
                            {
                                break;
                            }
                        case 81:
                            {
                                break;
                            }
                        default:
                            {
                                CMiscHelp.SetActive(CanEmbed, false);
                                CMiscHelp.SetActive(jewelIcon, false);
                                CMiscHelp.SetActive(jewelLevel, false);
                                canEmbedPart = false;
                                break;
                            }
                    }

                    if (canEmbedPart && itemData.property.GetInt("EmbedGemId", 0) == 0)
                    {
                        CMiscHelp.SetActive(CanEmbed, true);
                        CMiscHelp.SetActive(jewelIcon, false);
                        CMiscHelp.SetActive(jewelLevel, false);
                    }

                }
                else
                {
                    CMiscHelp.SetActive(CanEmbed, false);
                    CMiscHelp.SetActive(jewelIcon, false);
                    CMiscHelp.SetActive(jewelLevel, false);
                }

            }
            #endregion

            if (itemData.property.GetInt("EmbedGemId", 0) != 0)
            {
                m_jewelIconDone = CMiscHelp.SetTextureIcon(jewelIcon, CShopManager.GetIconPath(itemData.property.GetInt("EmbedGemId", 0)), org_m_jewelIcon);

                //获取宝石的等级
                JewelData d = MagicWorkShopConfig.GetInstance().GetJewelDataByJewId(itemData.property.GetInt("EmbedGemId", 0));
                // Unlike OnInit, a missing jewel entry shows level 0 here.
                int i =0;
                if (d != null)
                {
                     i = d.Level;
                     
                }
                jewelLevel.text = i.ToString();


                CMiscHelp.SetActive(jewelIcon, true);
                CMiscHelp.SetActive(jewelLevel, true);
                CMiscHelp.SetActive(CanEmbed, false);
            }
            else
            {
                CMiscHelp.SetActive(jewelIcon, false);
                CMiscHelp.SetActive(jewelLevel, false);
            }

            if (itemData.Tag == 8)
                CMiscHelp.SetActive(m_CornerNewRoot, true);
            else
                CMiscHelp.SetActive(m_CornerNewRoot, false);
        }

       


        // The equipped mark shows only when equipState is 1.
        m_IfEquip.SetActive(1 == itemData.equipState);
        if (!m_bTextureDone)
        {
            m_bTextureDone = LoadImage(itemData.configID);
        }
        CMyPackageManager.GetInstance().SetValidationDesc(m_LabelDayLeft, itemData.validation);

        // The flag is cleared before ShowDress, so the active cell consumes the compose result
        // only once.
        if (CFragmentManager.GetInstance().IsComposeFormulaReceived && CItemManager.GetInstance().GetActiveItem() == m_index)
        {
            CFragmentManager.GetInstance().IsComposeFormulaReceived = false;
            ShowDress();
        }

        // Corner tags are hidden while the open menu shows the renew button and come back when
        // either is hidden.
        if (m_ActiveRoot.activeSelf && m_BtnRenew.activeSelf)//续费条要求动态
        {
            ControyUiWhenActiveItem(true);
        }
        else
        {
            ControyUiWhenActiveItem(false);
        }
    }

	/// <summary>
	/// Negative validity counts as expired and 0 counts as valid.
	/// </summary>
	bool IsOutDate(int validTime)
	{
		if (validTime >= 0)
			return false;
		return true;
	}

	/// <summary>
	/// Sets the item icon and returns true once the resource exists. Until then it shows the wait
	/// texture spun by load time and returns false, so callers try again on the next frame.
	/// </summary>
	bool LoadImage(int configId)
	{
        string path = CShopManager.GetIconPath(configId);
		UnityEngine.Object obj = IResourceManager.GetInstance().CreateResource(path, true);
		if (null != obj)
		{
			Texture2D tex = (Texture2D)obj;
			m_TextureIcon.mainTexture = tex;
			m_TextureIcon.transform.localEulerAngles = new Vector3(0, 0, 0);
			return true;
		}
		else
		{
			Texture2D iconTex = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
			if (null != iconTex)
			{
				m_TextureIcon.mainTexture = iconTex;
				//材料旋转表示
				float time = Time.timeSinceLevelLoad;
				// Uses the fractional second f and gives 360 - 360f degrees, one full turn per
				// second; at time 12.25, f is 0.25 and the angle is 270.
				time = 360 - 360 * (time - (Mathf.Floor(time)));
				m_TextureIcon.transform.localEulerAngles = new Vector3(0, 0, time);
			}
		}
		return false;
	}

	/// <summary>
	/// Hides every quality sign and then shows the one matching destLevel.
	/// </summary>
	void SetQuality(ItemQuality destLevel)
	{
		int i = 0;
		for (int j = m_QualitySign.Length; i < j; i++)
		{
			CMiscHelp.SetActive(m_QualitySign[i].gameObject, false);
		}

		int nQuality = (int)destLevel;
		// Only values 2 to 5 show a sign; for example quality 4 shows index 2, which is q4, and 1
		// or 6 leaves all hidden.
		if (nQuality <= 1 || nQuality >= 6)
			return;

		CMiscHelp.SetActive(m_QualitySign[nQuality - 2].gameObject, true);
	}

	/// <summary>
	/// A negative value leaves the label's previous text.
	/// </summary>
	void FreshFashion(int fashion)
	{
		if (0 > fashion)
			return;
		m_Fashion.text = fashion.ToString();
	}

	/// <summary>
	/// For main type 4 only, tries the item on the avatar. A non-clothing config id is accepted
	/// only if it maps through a fragment formula to its target item.
	/// </summary>
	void ShowDress()
	{
		if (m_mainType == 4)
		{
			CPropItem item = CPropManager.GetInstance().GetItem(m_subType, m_index);
			if (item == null)
				return;
			int clothConfigId = item.configID;
			if (!CShopManager.IsClothing(clothConfigId))
			{
				// Integer division takes the leading digits; for example 80123 / 10000 is 8, so it
				// goes on to the formula lookup.
				if ((clothConfigId / 10000) != 8)
				{
					return;
				}
				CFormula formula = CFragmentManager.GetInstance().GetFormula(clothConfigId);
				if (formula == null)
					return;
				clothConfigId = formula.TargetItemID;
			}
			CShopManager.GetInstance().TryOn(clothConfigId);
			shopModel.GetInstance().AutoPushAndClearUnused(clothConfigId);
		}

		return;
	}

	/// <summary>
	/// Shows the avatar and closes the preview first. Props of main types 4 and 5 toggle their
	/// equip state locally; clothing sends an equip request to the server after checking validity.
	/// </summary>
	void OnClkItem()
	{
        CMiscHelp.SetAvatarVisible(true);
        ScenePersonalWndMyPackage.GetInstance().SetYulanActive(false);
		if (m_mainType == 4 || m_mainType == 5)
		{
			CPropItem item = CPropManager.GetInstance().GetItem(m_subType, m_index);
			if (item == null)
				return;
            // For 61234, 61234 / 10000 is 6 and (1234) / 1000 is 1, so the room animation plays;
            // 62234 gives 2 and opens the preview instead.
            if (item.configID / 10000 == 6)
            {
                if (((item.configID % 10000) / 1000) == 1)
                {
                    PersonaliseConfig.GetInstance().PlayEnterRoomAnim(IHelp.GetMainRole(), item.configID);
                }
                else
                {
                    CMiscHelp.SetAvatarVisible(false);
                    ScenePersonalWndMyPackage.GetInstance().SetYulanActive(true);
                    ScenePersonalWndMyPackage.GetInstance().ShowYulan(item.configID);
                }
            }
           
			// A second click on an equipped prop removes it, so each click toggles.
			if (CPropEquipManager.GetInstance().IsPropInEquiped(item.configID))
			{
				CPropEquipManager.GetInstance().RemoveProp(item.configID, item.serverID);
			}
			else
			{
				CPropEquipManager.GetInstance().EquipProp(item.configID, item.serverID);
			}
		}
		else
		{
            CItemData data = CItemManager.GetInstance().GetItem(m_subType, m_index);
            if (null == data) return;
            // A missing ValidTime defaults to -1, which counts as expired, so nothing is sent.
            if (IsOutDate(data.property.GetInt("ValidTime", -1))) return;
            //没有清空
            if (CMyPackageManager.GetInstance().LeftTime > 0)
            {
                string content = CTextHelp.GetInstance().GetText("ChristmasTips");
                CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, content, new OnMsgBoxClkCallBack(RemoveCloth));
            }
            else
            {
                // The message is the equip command followed by the item's server id, sent by
                // Flush.
                CDataArray useData = new CDataArray();
                useData.Push((int)ZaldaDor.Net.CustomClient.CustomClient_WARE_ITEM_EQUIP);
                useData.Push(data.serverID);
                useData.Flush();

                Debug.Log("OnClkItem:" + data.serverID);
            }

            
		}
	}

    /// <summary>
    /// Confirm callback for the box in OnClkItem. On confirm it sends the same equip message for
    /// the current slot; the passed array is not read.
    /// </summary>
    void RemoveCloth(bool bConfirmed, CDataArray useData)
    {
        if (bConfirmed)
        {
            CItemData data = CItemManager.GetInstance().GetItem(m_subType, m_index);
            CDataArray sendData = new CDataArray();
            sendData.Push((int)ZaldaDor.Net.CustomClient.CustomClient_WARE_ITEM_EQUIP);
            sendData.Push(data.serverID);
            sendData.Flush();
        }
    }

	/// <summary>
	/// Use button for main type 4. Items without enableMultiUse are used one at a time at once;
	/// others open the amount window.
	/// </summary>
	void OnClkPropCart()
	{
		if (m_mainType != 4)
			return;

		CPropItem pikItem = CPropManager.GetInstance().GetItem(m_subType, m_index);
		if (null == pikItem)
			return;
		CDataProperty pro = CPropLocalConfig.GetInstance().GetProperty(pikItem.configID);
		int enableMulitUse = pro.GetInt("enableMultiUse", 0);
		//只允许使用
		if (enableMulitUse == 0)
		{
			OnClickUse(pikItem);
			return;
		}
		ScenePersonalWndMyPackage wnd = ScenePersonalWndMyPackage.GetInstance();
		if (null != wnd)
		{
			// The amount window gets the slot keys and the item's Amount as its upper value,
			// defaulting to 1.
			wnd.OpenAmountWnd(pikItem.configID, m_subType, m_index, 0, pikItem.property.GetInt("Amount", 1), m_LabelName.text, CShopManager.GetIconPath(pikItem.configID));
		}
		// The menu closes after the window opens, so a second press is needed to reopen it.
		m_ActiveRoot.SetActive(false);
	}

    /// <summary>
    /// Opens the recycle window for a main type 4 prop with its amount, current name text, icon
    /// path and server id, then closes the menu.
    /// </summary>
    void OnClickRecycle()
    {
        if (m_mainType != 4)
            return;

        CPropItem pikItem = CPropManager.GetInstance().GetItem(m_subType, m_index);
        if (null == pikItem)
            return;
        CDataProperty pro = CPropLocalConfig.GetInstance().GetProperty(pikItem.configID);
        int enableMulitUse = pro.GetInt("enableMultiUse", 0);
        int count = pikItem.property.GetInt("Amount", 1);
        ScenePersonalWndMyPackage wnd = ScenePersonalWndMyPackage.GetInstance();
        if (null != wnd)
        {
            wnd.OpenRecycleWnd(pikItem.configID, m_subType, m_index, 100, count, m_LabelName.text, CShopManager.GetIconPath(pikItem.configID), false, 0, pikItem.serverID);
        }
        m_ActiveRoot.SetActive(false);
    }

	/// <summary>
	/// Routes a prop to its use action: name-change cards open the rename window, config 10006
	/// sends its own request, and every other prop asks for one use.
	/// </summary>
	void OnClickUse(CPropItem pkgItem)
	{
		if (pkgItem == null)
			return;

		if (CChangeNameManager.GetInstance().IsChangeNameCard(pkgItem.configID))
		{
			enumItemID itemId = (enumItemID)pkgItem.configID;
            // The guild rename card is refused with a message unless the player manages the guild.
            if(itemId == enumItemID.Change_name_guild)
            {
                if(!CGuildManager.GetInstance().IsGuildMananger())
                {
                    CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, CTextHelp.GetInstance().GetText("ChangeNameGuild_No_power"));
                    return;
                }          
            }
			CChangeNameInfo ci = null;
			// Only the personal and guild cards have an initializer; any other rename card leaves
			// ci null and nothing opens.
			switch (itemId)
			{
				case enumItemID.Change_name_card:
					{
						ci = logicCardManager.GetInstance().ChangeNameInitializer;
					}break;
				case enumItemID.Change_name_guild:
					{
						ci = CGuildManager.GetInstance().ChangeNameInitializer;
					}break;
			}
            if (ci != null)
				CChangeNameManager.GetInstance().ShowChangeNameWnd(ci);
		}
        else if (pkgItem.configID == 10006)
        {
            // Config 10006 can only be used inside the waitingroom level; elsewhere a hint shows
            // and no request is sent.
            if (CLevelManager.GetInstance().IsLevel("waitingroom"))
            {
                CDataArray useData = new CDataArray();
                useData.Push((int)ZaldaDor.Net.CustomClient.CustomClient_Use_Top_Card);
                useData.Push(pkgItem.configID);
                useData.Flush();
                Debug.Log("Use top item!");
            }
            else
            {
                CMiscHelp.ShowMessageHint("CannotUseTopCard");
            }
        }
		else
		{
			// The last argument asks for a single use.
			CPropManager.RequestUseItem(false, pkgItem.serverID, 1);
		}	
	}

	/// <summary>
	/// Details for main types 4 and 5: config ids whose value divided by 10000 is 9 open the shop
	/// preview, and others open the package detail window.
	/// </summary>
	void OnClickDetail()
	{
        Debug.Log("OnClickDetail");
		if (m_mainType != 4 && m_mainType != 5)
			return;
		CPropItem item = CPropManager.GetInstance().GetItem(m_subType, m_index);
		if (item == null)
			return;
        if (9 == (item.configID/10000))
        {
            CShopManager.GetInstance().ItemPreview(item.configID);
            return;
        }

		ScenePersonalWndMyPackage wnd = ScenePersonalWndMyPackage.GetInstance();
		if (null != wnd)
		{
			wnd.ShowItemDetailWnd(item.configID);
		}
	}

	/// <summary>
	/// Requests a compose only when the owned Amount reaches needTotalCount; for example 7 of 10
	/// pushes the shortage hint instead.
	/// </summary>
	void OnClkCompose()
	{
		CItemBase itemBase = CMyPackageManager.GetInstance().GetItemData(m_mainType, m_subType, m_index);
		CPropItem item = CPropManager.GetInstance().GetItem(m_subType, m_index);
		int fragmentCount = item.property.GetInt("Amount", 0);
		CDataProperty pro = CPropManager.GetLocalProperty(itemBase.configID);
		int needCount = pro.GetInt("needTotalCount", 0);
		if (fragmentCount >= needCount)
		{
			CPropManager.GetInstance().RequestComposeCloth(itemBase.configID);
		}
		else
		{
			string hint = CTextHelp.GetInstance().GetText("ComposeMaterialNotEnough");
			CMsgManager.GetInstance().PushHint(hint);
		}	

	}

	/// <summary>
	/// Renew button: closes the menu first, ignores main type 4, then asks for renew info with the
	/// item's config and server ids.
	/// </summary>
	void OnClkShopCart()
	{
		ShowBtnMenu(false);
		if (m_mainType == 4)
			return;
		// Sub types 81 to 84 are held by the prop manager, and all others by the item manager.
		if (m_subType == 81 || m_subType == 82 || m_subType == 83 || m_subType == 84)
		{
			CPropItem aItem = CPropManager.GetInstance().GetItem(m_subType, m_index);
			if (null == aItem)
				return;
			shopRenewItem.RequestRenewItemInfo(aItem.configID, aItem.serverID);
			
		}
		else
		{
			CItemData aItem = CItemManager.GetInstance().GetItem(m_subType, m_index);
			if (null == aItem)
				return;

			shopRenewItem.RequestRenewItemInfo(aItem.configID, aItem.serverID);
		}
	}

	/// <summary>
	/// Press handler: applies the click and try-on, opens the menu and moves the selection
	/// highlight here.
	/// </summary>
	void OnItemPress()
	{
		OnClkItem();
		ShowDress();
		ShowBtnMenu(true);
		int activedItem = CItemManager.GetInstance().GetActiveItem();
		// The previously selected sibling, found through the parent group, is reset so only one
		// cell looks selected.
		if (-1 != activedItem && activedItem != m_index)
		{
			ScenePersonalPkgItemGroup group = transform.parent.GetComponent<ScenePersonalPkgItemGroup>();
			ScenePersonalPkgItem currentActiveItem = group.GetItem(activedItem);
			if (null != currentActiveItem)
			{
				currentActiveItem.OnMouseOut();
			}
		}
		CItemManager.GetInstance().SetActiveItem(m_index);
		m_BackGround.spriteName = "itemActive";
        // Sizes the background to the sprite's pixel size; innerUV width 0.125 on a 1024-wide
        // atlas gives 128.
        m_BackGround.transform.localScale = new Vector3(m_BackGround.innerUV.width * m_BackGround.atlas.texture.width, m_BackGround.innerUV.height * m_BackGround.atlas.texture.height, 1f);
	}

	void OnMouseOut()
	{
		ShowBtnMenu(false);
		m_BackGround.spriteName = "itemBackground";
        m_BackGround.transform.localScale = new Vector3(m_BackGround.innerUV.width * m_BackGround.atlas.texture.width, m_BackGround.innerUV.height * m_BackGround.atlas.texture.height, 1f);
	}

	/// <summary>
	/// Hiding needs no item lookup. Showing picks buttons by main type: 2, 3 and 5 get only renew
	/// when allowed; other types get detail, recycle, compose for compose cards and use when the
	/// prop allows it.
	/// </summary>
	void ShowBtnMenu(bool bVisible)
	{
		if (!bVisible)
		{
			m_ActiveRoot.SetActive(false);
			return;
		}

		CItemBase itemData = CMyPackageManager.GetInstance().GetItemData(m_mainType, m_subType, m_index);
		if (itemData == null)
		{
			m_ActiveRoot.SetActive(false);
			return;
		}

		if (2 == m_mainType || 3 == m_mainType || 5 == m_mainType)
		{
			m_ActiveRoot.SetActive(true);
			m_BtnDetail.SetActive(false);
			m_BtnUse.SetActive(false);
			// Renew shows only when the package manager allows it for this item, and the corner
			// tags follow that state.
			m_BtnRenew.SetActive(CMyPackageManager.IsEnableRenew(itemData));
			ControyUiWhenActiveItem(m_BtnRenew.activeSelf);//续费条要求动态

		}
		else
		{
			m_ActiveRoot.SetActive(true);
			m_BtnDetail.SetActive(true);
            m_BtnRecycle.SetActive(true);
			CMiscHelp.SetActive(m_BtnCompose, false);
			if (4 == m_mainType)
			{
				CDataProperty property = CPropManager.GetLocalProperty(itemData.configID);
				if (property.GetInt("compose", 0) == 1)
				{
					// The compose button is shown only for compose cards and hidden above for
					// every other item.
					CMiscHelp.SetActive(m_BtnCompose, true);
				}
			}

			CPropItem item = CPropManager.GetInstance().GetItem(m_subType, m_index);
			// Use shows only when the prop exists and reports itself usable.
			if (bVisible && item != null && item.IsEnableUsedActivie())
			{
				m_BtnUse.SetActive(true);
			}
			else
			{
				m_BtnUse.SetActive(false);
			}

			m_BtnRenew.SetActive(false);
		}
	}

	/// <summary>
	/// Corner tags are hidden while isActive is true and shown otherwise.
	/// </summary>
	void ControyUiWhenActiveItem(bool isActive)
	{
		if (isActive)
		{
			CMiscHelp.SetActive(m_CornerTagList,false);
		}
		else
		{
			CMiscHelp.SetActive(m_CornerTagList,true);
		}
	}

	/// <summary>
	/// Confirm callback for recycling: slots 0, 1 and 2 of userData are passed in the order 0, 2, 1
	/// to the recycle request.
	/// </summary>
	public void OnBuyToolResult(bool bConfirmed, CDataArray userData)
	{
		CPropItem item = CPropManager.GetInstance().GetItem(m_subType, m_index);
		if (bConfirmed)
		{
			int recycleConfigId = userData.GetInt(0, 0);
			int recycleName = userData.GetInt(1,0);
			int recycleSerialID = userData.GetInt(2,0);
			
			CPropManager.RequestRecycleItem(recycleConfigId,recycleSerialID,recycleName);
		}
	}


	#region singleton
	private static ScenePersonalPkgItem s_instance;
	/// <summary>
	/// Returns the cached static instance and creates one only on the first call.
	/// </summary>
	public static ScenePersonalPkgItem getinstance()
	{
		if (null != s_instance)
			return s_instance;

		s_instance = new ScenePersonalPkgItem();
		return s_instance;
	}
	#endregion
    /// <summary>
    /// Set in OnPageInit; toggled in Update according to the cell's y position.
    /// </summary>
    Transform m_newTagEffectRoot;
}
