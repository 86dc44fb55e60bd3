/*
 * Drives the waiting-room dance mode picker: two key modes, each with a group of four play-mode
 * cells. OnPageInit finds the tab and group nodes and binds the cells once; OnInitUI then copies
 * the room's current modes from scene net properties into CDanceModeManager and displays them.
 * Button clicks are dispatched by object name to _OnChangeDanceMode, which writes only the local
 * key and play mode, hides everything and shows the chosen group, its tab state and one selected
 * cell. The OK button sends a change request when CDanceModeManager.IsNeedChangeDanceMode is set
 * and closes the page either way.
 */
using ZaldaDor;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using System.Collections.Generic;
using UnityEngine;

public class uiChooseMode : MonoBehaviour
{
	private GameObject m_rootPaopaoMode;

	private Transform m_paopaoActive;

	private Transform m_paopaoDisactive;

	private GameObject m_rootClassicalMode;

	private Transform m_classicalActive;

	private Transform m_classicalDisactive;

	private uiDanceModeCell m_cellPaopaoSection;

	private uiDanceModeCell m_cellPaopaoHeart;

	private uiDanceModeCell m_cellPaopaoScore;

	private uiDanceModeCell m_cellPaopaoBattle;

	private uiDanceModeCell m_cellClassicalSection;

	private uiDanceModeCell m_cellClassicalScore;

	private uiDanceModeCell m_cellClassicalBattle;

	private uiDanceModeCell m_cellClassicalHeart;

	private bool m_isPageInit;

	/// <summary>
	/// Runs once. Child paths are fixed to this prefab, so renaming a node leaves its field null.
	/// </summary>
	public void OnPageInit()
	{
		if (!this.m_isPageInit)
		{
			this.m_isPageInit = true;
			this.m_rootPaopaoMode = base.transform.Find("uiRootMin/anchorCenter/PaopaoModel").gameObject;
			this.m_paopaoActive = base.transform.Find("uiRootMin/anchorLeft/paopaoBtn/paopaoBtnOn");
			this.m_paopaoDisactive = base.transform.Find("uiRootMin/anchorLeft/paopaoBtn/paopaoBtn");
			this.m_rootClassicalMode = base.transform.Find("uiRootMin/anchorCenter/jingdianModel").gameObject;
			this.m_classicalActive = base.transform.Find("uiRootMin/anchorLeft/jingdianBtn/jingdianBtnOn");
			this.m_classicalDisactive = base.transform.Find("uiRootMin/anchorLeft/jingdianBtn/jingdianBtn");
			this._BindModeChooseRes("uiRootMin/anchorCenter/PaopaoModel/btnModePaopaoNormal", ref this.m_cellPaopaoSection);
			this._BindModeChooseRes("uiRootMin/anchorCenter/PaopaoModel/btnModePaopaoHeart", ref this.m_cellPaopaoHeart);
			this._BindModeChooseRes("uiRootMin/anchorCenter/PaopaoModel/btnModePaopaoCrown", ref this.m_cellPaopaoScore);
			this._BindModeChooseRes("uiRootMin/anchorCenter/PaopaoModel/btnModePaopaoBattle", ref this.m_cellPaopaoBattle);
			this._BindModeChooseRes("uiRootMin/anchorCenter/jingdianModel/btnModeClassicalNormal", ref this.m_cellClassicalSection);
			this._BindModeChooseRes("uiRootMin/anchorCenter/jingdianModel/btnModeCrownlNormal", ref this.m_cellClassicalScore);
			this._BindModeChooseRes("uiRootMin/anchorCenter/jingdianModel/btnModeClassicalBattle", ref this.m_cellClassicalBattle);
			this._BindModeChooseRes("uiRootMin/anchorCenter/jingdianModel/btnModeClassicalHeart", ref this.m_cellClassicalHeart);
			// Starts on the Paopao tab with PLAY_MODE_MAX, letting _OnChangeDanceMode pick the
			// play mode from the room's current modes.
			this._OnChangeDanceMode(ENUM_KEY_MODE.KEY_MODE_PAOPAO, ENUM_PLAY_MODE.PLAY_MODE_MAX);
		}
	}

	public void OnInitUI()
	{
		// Missing KeyMode or PlayMode properties read as 0 and are cast straight to the enums.
		CDanceModeManager.KeyMode = (ENUM_KEY_MODE)IHelp.GetSceneManager().GetSceneNetProperty().GetInt("KeyMode", 0);
		CDanceModeManager.PlayMode = (ENUM_PLAY_MODE)IHelp.GetSceneManager().GetSceneNetProperty().GetInt("PlayMode", 0);
		this._OnChangeDanceMode(CDanceModeManager.KeyMode, CDanceModeManager.PlayMode);
	}

	/// <summary>
	/// Dispatch is by object name, so a renamed button falls through and does nothing. Tab buttons
	/// pass PLAY_MODE_MAX to let _OnChangeDanceMode choose the play mode; "btnModeCrownlNormal" is
	/// the classical score cell.
	/// </summary>
	private void OnButtonClickProc(GameObject destObj)
	{
		if (!(null == destObj))
		{
			switch (destObj.name)
			{
			case "paopaoBtn":
				this._OnChangeDanceMode(ENUM_KEY_MODE.KEY_MODE_PAOPAO, ENUM_PLAY_MODE.PLAY_MODE_MAX);
				break;
			case "jingdianBtn":
				this._OnChangeDanceMode(ENUM_KEY_MODE.KEY_MODE_CLASSICS, ENUM_PLAY_MODE.PLAY_MODE_MAX);
				break;
			case "btnModePaopaoNormal":
				this._OnChangeDanceMode(ENUM_KEY_MODE.KEY_MODE_PAOPAO, ENUM_PLAY_MODE.PLAY_MODE_NORMAL);
				break;
			case "btnModePaopaoHeart":
				this._OnChangeDanceMode(ENUM_KEY_MODE.KEY_MODE_PAOPAO, ENUM_PLAY_MODE.PLAY_MODE_HEART);
				break;
			case "btnModePaopaoCrown":
				this._OnChangeDanceMode(ENUM_KEY_MODE.KEY_MODE_PAOPAO, ENUM_PLAY_MODE.PLAY_MODE_SCORE);
				break;
			case "btnModePaopaoBattle":
				this._OnChangeDanceMode(ENUM_KEY_MODE.KEY_MODE_PAOPAO, ENUM_PLAY_MODE.PLAY_MODE_BATTLE);
				break;
			case "btnModeClassicalNormal":
				this._OnChangeDanceMode(ENUM_KEY_MODE.KEY_MODE_CLASSICS, ENUM_PLAY_MODE.PLAY_MODE_NORMAL);
				break;
			case "btnModeCrownlNormal":
				this._OnChangeDanceMode(ENUM_KEY_MODE.KEY_MODE_CLASSICS, ENUM_PLAY_MODE.PLAY_MODE_SCORE);
				break;
			case "btnModeClassicalBattle":
				this._OnChangeDanceMode(ENUM_KEY_MODE.KEY_MODE_CLASSICS, ENUM_PLAY_MODE.PLAY_MODE_BATTLE);
				break;
			case "btnModeClassicalHeart":
				this._OnChangeDanceMode(ENUM_KEY_MODE.KEY_MODE_CLASSICS, ENUM_PLAY_MODE.PLAY_MODE_HEART);
				break;
			case "btnOK":
				// The flag is cleared before the request, and the page is hidden whether or not a
				// request was sent.
				if (CDanceModeManager.IsNeedChangeDanceMode)
				{
					CDanceModeManager.IsNeedChangeDanceMode = false;
					WaitingRoomHelper.RequestChangeDanceMode();
				}
				CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_WaitingRoomSetMode);
				break;
			}
		}
	}

	/// <summary>
	/// KEY_MODE_MAX is ignored outright. For a room set to PAOPAO and HEART, the classical tab
	/// gives CLASSICS and BATTLE, while the Paopao tab gives PAOPAO and HEART.
	/// </summary>
	private void _OnChangeDanceMode(ENUM_KEY_MODE destKeyMode, ENUM_PLAY_MODE destPlayMode)
	{
		if (ENUM_KEY_MODE.KEY_MODE_MAX != destKeyMode)
		{
			if (ENUM_PLAY_MODE.PLAY_MODE_MAX == destPlayMode)
			{
				// Switching to a different key mode than the room's picks PLAY_MODE_BATTLE; staying
				// on the room's key mode keeps the room's play mode.
				destPlayMode = (ENUM_PLAY_MODE)((destKeyMode != CDanceModeManager.KeyMode) ? (int)ENUM_PLAY_MODE.PLAY_MODE_BATTLE : (int)CDanceModeManager.PlayMode);
			}
			// Only the local choice changes here; the room's KeyMode and PlayMode are left as they
			// were.
			CDanceModeManager.LocalKeyMode = destKeyMode;
			CDanceModeManager.LocalPlayMode = destPlayMode;
			// Every group, tab sprite and cell is reset first so nothing from an earlier choice
			// stays visible or selected.
			CMiscHelp.SetActive(this.m_rootPaopaoMode, false);
			CMiscHelp.SetActive(this.m_paopaoActive, false);
			CMiscHelp.SetActive(this.m_paopaoDisactive, false);
			CMiscHelp.SetActive(this.m_rootClassicalMode, false);
			CMiscHelp.SetActive(this.m_classicalActive, false);
			CMiscHelp.SetActive(this.m_classicalDisactive, false);
			if (null != this.m_cellPaopaoSection)
			{
				this.m_cellPaopaoSection.OnUnselected();
			}
			if (null != this.m_cellPaopaoHeart)
			{
				this.m_cellPaopaoHeart.OnUnselected();
			}
			if (null != this.m_cellPaopaoScore)
			{
				this.m_cellPaopaoScore.OnUnselected();
			}
			if (null != this.m_cellPaopaoBattle)
			{
				this.m_cellPaopaoBattle.OnUnselected();
			}
			if (null != this.m_cellClassicalSection)
			{
				this.m_cellClassicalSection.OnUnselected();
			}
			if (null != this.m_cellClassicalScore)
			{
				this.m_cellClassicalScore.OnUnselected();
			}
			if (null != this.m_cellClassicalBattle)
			{
				this.m_cellClassicalBattle.OnUnselected();
			}
			if (null != this.m_cellClassicalHeart)
			{
				this.m_cellClassicalHeart.OnUnselected();
			}
			switch (destKeyMode)
			{
			// Shows the Paopao group with its "On" sprite plus the classical tab's plain sprite; a
			// play mode without a case below leaves no cell selected.
			case ENUM_KEY_MODE.KEY_MODE_PAOPAO:
				CMiscHelp.SetActive(this.m_rootPaopaoMode, true);
				CMiscHelp.SetActive(this.m_classicalDisactive, true);
				CMiscHelp.SetActive(this.m_paopaoActive, true);
				switch (destPlayMode)
				{
				case ENUM_PLAY_MODE.PLAY_MODE_NORMAL:
					if (null != this.m_cellPaopaoSection)
					{
						this.m_cellPaopaoSection.OnSelected();
					}
					break;
				case ENUM_PLAY_MODE.PLAY_MODE_HEART:
					if (null != this.m_cellPaopaoHeart)
					{
						this.m_cellPaopaoHeart.OnSelected();
					}
					break;
				case ENUM_PLAY_MODE.PLAY_MODE_SCORE:
					if (null != this.m_cellPaopaoScore)
					{
						this.m_cellPaopaoScore.OnSelected();
					}
					break;
				case ENUM_PLAY_MODE.PLAY_MODE_BATTLE:
					if (null != this.m_cellPaopaoBattle)
					{
						this.m_cellPaopaoBattle.OnSelected();
					}
					break;
				}
				break;
			// Mirror of the Paopao case, with the classical "On" sprite and the Paopao plain
			// sprite.
			case ENUM_KEY_MODE.KEY_MODE_CLASSICS:
				CMiscHelp.SetActive(this.m_rootClassicalMode, true);
				CMiscHelp.SetActive(this.m_classicalActive, true);
				CMiscHelp.SetActive(this.m_paopaoDisactive, true);
				switch (destPlayMode)
				{
				case ENUM_PLAY_MODE.PLAY_MODE_NORMAL:
					if (null != this.m_cellClassicalSection)
					{
						this.m_cellClassicalSection.OnSelected();
					}
					break;
				case ENUM_PLAY_MODE.PLAY_MODE_HEART:
					if (null != this.m_cellClassicalHeart)
					{
						this.m_cellClassicalHeart.OnSelected();
					}
					break;
				case ENUM_PLAY_MODE.PLAY_MODE_SCORE:
					if (null != this.m_cellClassicalScore)
					{
						this.m_cellClassicalScore.OnSelected();
					}
					break;
				case ENUM_PLAY_MODE.PLAY_MODE_BATTLE:
					if (null != this.m_cellClassicalBattle)
					{
						this.m_cellClassicalBattle.OnSelected();
					}
					break;
				}
				break;
			}
		}
	}

	/// <summary>
	/// An empty path leaves ctrlVar unchanged, and a missing component leaves it null, which
	/// _OnChangeDanceMode checks before each call. Every bound cell receives the child paths
	/// "root/selected" and "root/model".
	/// </summary>
	private void _BindModeChooseRes(string path, ref uiDanceModeCell ctrlVar)
	{
		if (!string.IsNullOrEmpty(path))
		{
			ctrlVar = CMiscHelp.GetChildComponent<uiDanceModeCell>(base.transform, path);
			if (!(null == ctrlVar))
			{
				List<string> list = new List<string>();
				list.Add("root/selected");
				list.Add("root/model");
				ctrlVar.OnPageInit(list);
			}
		}
	}
}
