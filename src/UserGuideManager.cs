/*
 * Drives a step-by-step tutorial overlay that highlights one UI control at a time and waits for
 * the player to click it. OnPageInit caches child nodes of the guide prefab, registers the
 * singleton and wires the hint paging arrows, and StartUserGuide then turns target polling on.
 * While the guide is valid and nothing is hooked, Update asks CUserGuideHelp for the current
 * sub-step and resolves its click path. _BeginHookBtnMsg then swaps the target's click handlers
 * for OnClickFocusBtn and shows the arrow, an optional background and the hint text. A click
 * restores the control through _EndHookBtnMsg, replays its saved handlers and advances to the next
 * sub-step, which the following Update picks up.
 */
using ZaldaDor;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using System;
using System.Collections;
using UnityEngine;

public class UserGuideManager : MonoBehaviour
{
	/// <summary>
	/// Set by OnPageInit; until then the static StartUserGuide and EndUserGuide calls do nothing.
	/// </summary>
	public static UserGuideManager Instance;

	/// <summary>
	/// Prefixes FindClkTarget strips to resolve a path under the UI camera; this one has no
	/// trailing separator, so the leftover leading '/' is trimmed, while the next one already ends
	/// with '/'.
	/// </summary>
	private const string PATH_UI_CAMERA_0 = "UI Root/Camera";

	private const string PATH_UI_CAMERA_1 = "UI Root (2D)/Camera/";

	private bool isPageInit;

	private Transform m_transParent;

	private Transform m_transBG;

	/// <summary>
	/// Template arrow; only its clone mArrowBak is ever placed on hooked controls.
	/// </summary>
	private GameObject mArrow;

	/// <summary>
	/// Clone made once on the first hook, then reparented onto each hooked control and moved off it
	/// again when unhooked.
	/// </summary>
	private GameObject mArrowBak;

	private Transform mMMD;

	private UILabel mTextLabel;

	private GameObject mBtnPre;

	private GameObject mBtnNext;

	private UIAnchor guidePageUIAnchor;

	private Transform anchorCenter;

	/// <summary>
	/// Click handlers the hooked control had before hooking; _EndHookBtnMsg puts them back.
	/// </summary>
	private Delegate[] m_listCachedDelegate;

	/// <summary>
	/// Disabled while hooked so it does not fire by itself; OnClickFocusBtn sends its OnClick by
	/// hand after unhooking.
	/// </summary>
	private UIButtonMessage m_btnMsgCached;

	private Transform mOldParent;

	/// <summary>
	/// Control currently hooked; null means Update keeps polling for the next target.
	/// </summary>
	private GameObject mClickUI;

	private Vector3 mClickOldPos;

	/// <summary>
	/// Only a panel that hooking added is tracked here, so unhooking never destroys a panel the
	/// control already had.
	/// </summary>
	private UIPanel mAddedPanel;

	private CGuideSubStep mData;

	private int mTextIndex;

	/// <summary>
	/// Hint pages of the current sub-step, split on '|'; mTextIndex is the page on screen.
	/// </summary>
	private string[] mTextArr;

	private enumPersonPage lastPage;

	private bool m_bGuideValid;

	/// <summary>
	/// Player level recorded by SetLevelUp; CheckLevelOpenData resets it to -1.
	/// </summary>
	private int mLevelSet = -1;

	/// <summary>
	/// Runs once; later calls return at once. All lookups are paths inside this prefab, so renaming
	/// a child node breaks them. Both paging arrows start hidden until a multi-page hint shows
	/// them.
	/// </summary>
	public void OnPageInit()
	{
		if (!this.isPageInit)
		{
			this.isPageInit = true;
			this.lastPage = CWndController.GetInstance().LastActivePage;
			this.m_transParent = base.transform.Find("Camera/parent");
			this.m_transBG = base.transform.Find("Camera/uiRootBoth");
			this.mArrow = base.transform.Find("Camera/arrow").gameObject;
			this.mMMD = base.transform.Find("Camera/AnchorCenter/GuidePage");
			this.mTextLabel = CMiscHelp.GetChildComponent<UILabel>(base.transform, "Camera/AnchorCenter/GuidePage/other/Label");
			this.mBtnPre = base.transform.Find("Camera/AnchorCenter/GuidePage/Arrow/leftArrow").gameObject;
			this.mBtnNext = base.transform.Find("Camera/AnchorCenter/GuidePage/Arrow/rightArrow").gameObject;
			this.guidePageUIAnchor = CMiscHelp.GetChildComponent<UIAnchor>(base.transform, "Camera/PanelGuidePage/Stretch/Anchor");
			this.anchorCenter = base.transform.Find("Camera/AnchorCenter");
			// Keeps the guide alive across scene loads so one tutorial can span several scenes.
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			UserGuideManager.Instance = this;
			CUserGuideHelp.GetInstance();
			if (null != this.mBtnPre)
			{
				this.mBtnPre.SetActive(false);
				UIEventListener preListener = UIEventListener.Get(this.mBtnPre);
				// Delegate.Combine appends OnClickPreText instead of replacing any handler the
				// arrow already has.
				preListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(preListener.onClick, new UIEventListener.VoidDelegate(this.OnClickPreText));
			}
			if (null != this.mBtnNext)
			{
				this.mBtnNext.SetActive(false);
				UIEventListener nextListener = UIEventListener.Get(this.mBtnNext);
				nextListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(nextListener.onClick, new UIEventListener.VoidDelegate(this.OnClickNextText));
			}
		}
	}

	/// <summary>
	/// HideBG also clears m_bGuideValid and unhooks the current target, so Update stops polling
	/// even if the object is reactivated.
	/// </summary>
	public static void EndUserGuide()
	{
		if (!(null == UserGuideManager.Instance))
		{
			UserGuideManager.Instance.gameObject.SetActive(false);
			UserGuideManager.Instance.HideBG();
			CMiscHelp.SetActive(UserGuideManager.Instance.mMMD, false);
		}
	}

	/// <summary>
	/// The next Update after this call looks up and hooks the current sub-step's target.
	/// </summary>
	public static void StartUserGuide()
	{
		if (!(null == UserGuideManager.Instance))
		{
			UserGuideManager.Instance.gameObject.SetActive(true);
			UserGuideManager.Instance.m_bGuideValid = true;
		}
	}

	/// <summary>
	/// The order matters: the button message is captured before _EndHookBtnMsg clears it, and
	/// onClick is invoked after it rebuilds the list, so the control's own handlers run instead of
	/// this one. Advancing the sub-step last lets the next Update hook the following target.
	/// </summary>
	private void OnClickFocusBtn(GameObject go)
	{
		CMiscHelp.SetActive(this.mArrowBak, false);
		CMiscHelp.SetLayer(go, "ui");
		UIButtonMessage btnMsg = this.m_btnMsgCached;
		this._EndHookBtnMsg();
		UIEventListener listener = UIEventListener.Get(this.mClickUI);
		// Overrides the parent that _EndHookBtnMsg just gave the arrow.
		this.mArrowBak.transform.parent = this.m_transParent;
		// With mClickUI null and the guide still valid, Update resumes polling.
		this.mClickUI = null;
		if (listener.onClick != null)
		{
			listener.onClick(go);
		}
		if (null != btnMsg)
		{
			btnMsg.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			btnMsg = null;
		}
		CUserGuideHelp.GetInstance().InvokNextSubStep();
	}

	/// <summary>
	/// Unhooks and stops polling but leaves the guide object active, unlike EndUserGuide.
	/// </summary>
	public void HideBG()
	{
		this.m_bGuideValid = false;
		this._EndHookBtnMsg();
		this.mClickUI = null;
	}

	/// <summary>
	/// Leaves nothing hooked when there is no main step, the player is below TriggerLevel, no
	/// sub-step exists, or the target is missing or inactive; Update retries next frame. A
	/// TriggerLevel of 0 or less never blocks, while TriggerLevel 5 at level 3 waits.
	/// </summary>
	private void _OnCheckUI()
	{
		CGuideMainStep currentMainStep = CUserGuideHelp.GetInstance().GetCurrentMainStep();
		if (currentMainStep == null)
		{
			return;
		}
		if (currentMainStep.TriggerLevel > 0 && currentMainStep.TriggerLevel > IHelp.GetMainRole().GetNetProperty().GetInt("Level", 0))
		{
			return;
		}
		this.mData = CUserGuideHelp.GetInstance().GetCurrentSubStep();
		if (this.mData == null)
		{
			return;
		}
		// clickPath2 is only tried when clickPath resolves to nothing.
		GameObject target = UserGuideManager.FindClkTarget(this.mData.clickPath);
		if (null == target)
		{
			target = UserGuideManager.FindClkTarget(this.mData.clickPath2);
		}
		// An inactive target is not hooked, so a step pointing into a closed window waits until it
		// opens.
		if (null != target && target.activeInHierarchy)
		{
			this.mClickUI = target;
			this._BeginHookBtnMsg();
		}
	}

	/// <summary>
	/// Tries a global scene path first. If that fails and the path starts with a known camera
	/// prefix, the prefix is stripped and the rest is resolved under the UI camera. For example,
	/// "UI Root/Camera/btn" becomes "btn" after stripping.
	/// </summary>
	private static GameObject FindClkTarget(string strClickPath)
	{
		if (string.IsNullOrEmpty(strClickPath))
		{
			return null;
		}
		GameObject target = GameObject.Find(strClickPath);
		if (null == target)
		{
			Camera uICamera = IHelp.GetUICamera();
			if (null != uICamera)
			{
				string pathUnderCamera = string.Empty;
				if (strClickPath.StartsWith(UserGuideManager.PATH_UI_CAMERA_0))
				{
					pathUnderCamera = strClickPath.Substring(UserGuideManager.PATH_UI_CAMERA_0.Length, strClickPath.Length - UserGuideManager.PATH_UI_CAMERA_0.Length).TrimStart('/');
				}
				else if (strClickPath.StartsWith(UserGuideManager.PATH_UI_CAMERA_1))
				{
					// A path matching neither prefix leaves pathUnderCamera empty and the result
					// null. For example "UI Root (2D)/Camera/panel/btn" becomes "panel/btn".
					pathUnderCamera = strClickPath.Substring(UserGuideManager.PATH_UI_CAMERA_1.Length, strClickPath.Length - UserGuideManager.PATH_UI_CAMERA_1.Length);
				}
				Transform found = string.IsNullOrEmpty(pathUnderCamera) ? null : uICamera.transform.Find(pathUnderCamera);
				if (null != found)
				{
					target = found.gameObject;
				}
			}
		}
		return target;
	}

	/// <summary>
	/// The hint is hidden whenever no target is hooked or the hooked one became inactive; the hook
	/// itself stays until a click or HideBG.
	/// </summary>
	private void Update()
	{
		if (null == this.mClickUI)
		{
			CMiscHelp.SetActive(this.mMMD, false);
		}
		if (this.mClickUI != null && !this.mClickUI.activeInHierarchy)
		{
			CMiscHelp.SetActive(this.mMMD, false);
		}
		if (this.m_bGuideValid && !(null != this.mClickUI))
		{
			this._OnCheckUI();
		}
	}

	/// <summary>
	/// Refreshes the lock state at once only while the "personal" level is loaded.
	/// </summary>
	public void SetLevelUp()
	{
		this.mLevelSet = IHelp.GetMainRole().GetNetProperty().GetInt("Level", -1);
		if (CLevelManager.GetInstance().IsLevel("personal"))
		{
			this.CheckLevelOpenData();
		}
	}

	/// <summary>
	/// An entry is open when its record's Level is at most the player's level: Level 10 at player
	/// level 12 activates the entry, enables its collider, shows "label 1" and hides "label 2". A
	/// locked entry is not deactivated, only made unclickable with "label 2" showing. Records whose
	/// path is not found are skipped.
	/// </summary>
	public void CheckLevelOpenData()
	{
		// A missing Level property reads as -1, which locks every record with a Level of 0 or
		// more.
		int level = IHelp.GetMainRole().GetNetProperty().GetInt("Level", -1);
		Transform uiCameraTrans = IHelp.GetUICamera().transform;
		for (int i = 0; i < CUserGuideHelp.GetInstance().GetLevelLimitCount(); i++)
		{
			CUserLevelLimit levelLimitData = CUserGuideHelp.GetInstance().GetLevelLimitData(i);
			Transform entry = uiCameraTrans.FindChild(levelLimitData.UIPath);
			if (!(null == entry))
			{
				Transform openLabel = entry.Find("root/label 1");
				Transform lockedLabel = entry.Find("root/label 2");
				entry.Find("root/GameObjectIcon");
				bool isOpen = levelLimitData.Level <= level;
				if (isOpen)
				{
					CMiscHelp.SetActive(entry, true);
				}
				BoxCollider collider = entry.GetComponent<BoxCollider>();
				if (null != collider)
				{
					collider.enabled = isOpen;
				}
				CMiscHelp.SetActive(openLabel, isOpen);
				CMiscHelp.SetActive(lockedLabel, !isOpen);
			}
		}
		this.mLevelSet = -1;
	}

	public void Clear()
	{
		this.mData = null;
		this.mTextIndex = 0;
	}

	/// <summary>
	/// Expects arr[0] to be a GameObject and arr[1] a path under the UI camera; destroys the former
	/// and activates the node at that path.
	/// </summary>
	private void onMoveComplete(ArrayList arr)
	{
		Transform uiCameraTrans = IHelp.GetUICamera().transform;
		GameObject movedObject = arr[0] as GameObject;
		string path = (string)arr[1];
		CMiscHelp.Destroy(movedObject);
		uiCameraTrans.FindChild(path).gameObject.SetActive(true);
		CUserGuideHelp.GetInstance().IsNeedRearrangeIcon = true;
	}

	/// <summary>
	/// With 3 pages at index 1, goes to index 0, hides Pre and shows Next.
	/// </summary>
	private void OnClickPreText(GameObject go)
	{
		if (this.mTextIndex > 0)
		{
			this.mTextIndex--;
			this.mTextLabel.text = this.mTextArr[this.mTextIndex];
			if (0 >= this.mTextIndex)
			{
				this.mBtnPre.SetActive(false);
			}
			if (this.mTextArr.Length > 1)
			{
				this.mBtnNext.SetActive(true);
			}
		}
	}

	/// <summary>
	/// With 3 pages at index 1, goes to index 2, the last one, hides Next and shows Pre.
	/// </summary>
	private void OnClickNextText(GameObject go)
	{
		if (this.mTextIndex < this.mTextArr.Length)
		{
			this.mTextIndex++;
			this.mTextLabel.text = this.mTextArr[this.mTextIndex];
			if (this.mTextIndex >= this.mTextArr.Length - 1)
			{
				this.mBtnNext.SetActive(false);
			}
			if (this.mTextArr.Length > 1)
			{
				this.mBtnPre.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Needs mClickUI and mData set, as _OnCheckUI does before calling it. The saved parent and
	/// position are what _EndHookBtnMsg restores.
	/// </summary>
	private void _BeginHookBtnMsg()
	{
		this.mOldParent = this.mClickUI.transform.parent;
		this.mClickOldPos = this.mClickUI.transform.localPosition;
		this.mAddedPanel = null;
		if (null == this.mClickUI.GetComponent<UIPanel>())
		{
			// The added UIPanel is destroyed again by _EndHookBtnMsg; a panel the control already
			// had is kept.
			this.mAddedPanel = this.mClickUI.AddComponent<UIPanel>();
		}
		// A forced step shows the background and moves the control to the "userguide" layer;
		// otherwise there is no background and the control stays on "ui".
		if (this.mData.isForce)
		{
			CMiscHelp.SetActive(this.m_transBG, true);
			CMiscHelp.SetLayer(this.mClickUI, "userguide");
		}
		else
		{
			CMiscHelp.SetActive(this.m_transBG, false);
			CMiscHelp.SetLayer(this.mClickUI, "ui");
		}
		if (string.IsNullOrEmpty(this.mData.text))
		{
			CMiscHelp.SetActive(this.mMMD, false);
		}
		else
		{
			CMiscHelp.SetActive(this.mMMD, true);
			// For example "Tap here|Then here" gives two pages: the first is shown, Next visible
			// and Pre hidden.
			this.mTextArr = this.mData.text.Split(new char[]
			{
				'|'
			});
			if (this.mTextArr.Length > 1)
			{
				this.mBtnNext.SetActive(true);
				this.mBtnPre.SetActive(false);
			}
			else
			{
				this.mBtnNext.SetActive(false);
				this.mBtnPre.SetActive(false);
			}
			this.mTextIndex = 0;
			this.mTextLabel.text = this.mTextArr[this.mTextIndex];
		}
		DMListView parentList = this.mClickUI.GetComponentInParent<DMListView>();
		if (null != parentList)
		{
			// Stops a parent list from scrolling the hooked control away. _EndHookBtnMsg turns
			// dragging back on.
			parentList.EnableDrag(false);
		}
		// Setting Transform.parent keeps the world position, which changes localPosition, so
		// textPos is applied again after reparenting.
		this.mMMD.localPosition = this.mData.textPos;
		if (string.IsNullOrEmpty(this.mData.textAnchor))
		{
			this.mMMD.parent = this.anchorCenter;
			this.mMMD.localPosition = this.mData.textPos;
		}
		else
		{
			this.mMMD.parent = this.guidePageUIAnchor.transform;
			this.guidePageUIAnchor.side = CMiscHelp.ConvertAnchorSideFromStr(this.mData.textAnchor);
			this.mMMD.localPosition = this.mData.textPos;
		}
		// Undone on unhook by restoring mClickOldPos, but only if a parent was saved.
		this.mClickUI.transform.localPosition += this.mData.clickOffset;
		// Pulls the control one unit below the background's z when it is not already lower:
		// background z 0 and control z 0 give control z -1.
		if (this.mClickUI.transform.localPosition.z >= this.m_transBG.localPosition.z)
		{
			Vector3 localPosition = this.mClickUI.transform.localPosition;
			localPosition.z = this.m_transBG.localPosition.z - 1f;
			this.mClickUI.transform.localPosition = localPosition;
		}
		if (null == this.mArrowBak)
		{
			this.mArrowBak = (CMiscHelp.Instantiate(this.mArrow) as GameObject);
		}
		this.mArrowBak.SetActive(true);
		this.mArrowBak.transform.parent = this.mClickUI.transform;
		this.mArrowBak.transform.localPosition = this.mData.arrowPos;
		this.mArrowBak.transform.localRotation = Quaternion.Euler(this.mData.arrowRotation);
		this.mArrowBak.transform.localScale = Vector3.one;
		this.mArrowBak.transform.FindChild("arrow").GetComponent<UISprite>().MakePixelPerfect();
		if (this.m_listCachedDelegate != null)
		{
			Debug.LogWarning("[Warning] => Exist Not None Of UserGuideManager Btn Msg!");
		}
		UIEventListener listener = UIEventListener.Get(this.mClickUI);
		this.m_listCachedDelegate = null;
		if (listener.onClick != null)
		{
			// The invocation list is copied before onClick is replaced outright, so only
			// OnClickFocusBtn runs until the guide click.
			this.m_listCachedDelegate = listener.onClick.GetInvocationList();
		}
		this.m_btnMsgCached = this.mClickUI.GetComponent<UIButtonMessage>();
		if (null != this.m_btnMsgCached)
		{
			this.m_btnMsgCached.enabled = false;
		}
		listener.onClick = new UIEventListener.VoidDelegate(this.OnClickFocusBtn);
		BoxCollider boxCollider = this.mClickUI.GetComponent<BoxCollider>();
		// A collider is added only when missing, sized from the sub-step, so an uncollided control
		// can still be clicked; it stays after unhooking.
		if (null == boxCollider)
		{
			boxCollider = this.mClickUI.AddComponent<BoxCollider>();
			boxCollider.center = this.mData.colliderCenter;
			boxCollider.size = this.mData.colliderSize;
		}
	}

	/// <summary>
	/// Reverses _BeginHookBtnMsg and does nothing when no control is hooked. Parent, position and
	/// layer are restored only if a parent was saved.
	/// </summary>
	private void _EndHookBtnMsg()
	{
		if (!(null == this.mClickUI))
		{
			UIPanel addedPanel = this.mAddedPanel;
			if (null != addedPanel)
			{
				UnityEngine.Object.Destroy(addedPanel);
				this.mAddedPanel = null;
			}
			if (null != this.mOldParent)
			{
				this.mClickUI.transform.parent = this.mOldParent;
				this.mClickUI.transform.localPosition = this.mClickOldPos;
				CMiscHelp.SetLayer(this.mClickUI, "ui");
			}
			DMListView parentList = this.mClickUI.GetComponentInParent<DMListView>();
			if (null != parentList)
			{
				parentList.EnableDrag(true);
			}
			CMiscHelp.SetActive(this.mMMD, false);
			CMiscHelp.SetActive(this.m_transBG, false);
			if (this.mArrowBak != null)
			{
				this.mArrowBak.SetActive(false);
				this.mArrowBak.transform.parent = this.m_transParent.parent;
			}
			UIEventListener listener = UIEventListener.Get(this.mClickUI);
			// onClick is cleared and rebuilt from the saved list; entries that are not
			// VoidDelegate are dropped.
			listener.onClick = null;
			if (this.m_listCachedDelegate != null)
			{
				for (int i = 0; i < this.m_listCachedDelegate.Length; i++)
				{
					UIEventListener.VoidDelegate voidDelegate = this.m_listCachedDelegate[i] as UIEventListener.VoidDelegate;
					if (voidDelegate != null)
					{
						listener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(listener.onClick, voidDelegate);
					}
				}
				this.m_listCachedDelegate = null;
			}
			if (null != this.m_btnMsgCached)
			{
				this.m_btnMsgCached.enabled = true;
				this.m_btnMsgCached = null;
			}
		}
	}
}
