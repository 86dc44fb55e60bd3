/*
 * Scrolls the entries of a clipped panel along one axis by moving one child container. Pointer
 * input, flick inertia and rebound drive that container each frame. Entries are copies of a
 * template resource parented to the container. ReCalculate lays them out end to end and derives
 * the container's scroll limits. OnSendPosChanged turns the container position into a 0-to-1 step,
 * notifies receivers through SendMessage, and hides or recycles entries that leave the view. Setup
 * runs once in OnInitSubUI, which several public move and count methods also call, so they work
 * before Start; with isCommonItemList set, a few entries stand in for totalCount data rows and are
 * re-indexed as they scroll.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Localization;

/// <summary>
/// Positions along the axis of travel are in this object's local space. Setup rescales the panel's
/// clip range and this transform once by the screen scale factors.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class DMListView : MonoBehaviour
{
	/// <summary>
	/// When true, the list is pooled: m_listChildren holds only a handful of entries, totalCount is
	/// the data count, and each entry's data index comes from DMListViewItem.GetIndex rather than
	/// its list position.
	/// </summary>
	public bool isCommonItemList;
	/// <summary>
	/// Template resource path, used whenever a call passes no path of its own.
	/// </summary>
	public string m_childPath;
	public GameObject m_ReceiveTarget;
	/// <summary>
	/// Called with fStep after every position change; m_ReceiveTarget also gets "OnMouseUp" with
	/// fStep when a press is released.
	/// </summary>
	public string m_ReceiveProcName;
	public GameObject m_ActiveReceiver;
	/// <summary>
	/// Called with (press x, press y, active index) whenever the active entry changes; the index is
	/// -1 when none is active.
	/// </summary>
	public string m_ActiveReceiverName;
	public GameObject m_ClickReceiver;
	/// <summary>
	/// Called with (press x, press y, pressed index) when a press starts inside the panel, and with
	/// this name plus "Close" on each frame of inertial scrolling.
	/// </summary>
	public string m_ClickProcName;
	/// <summary>
	/// When true, SetActive on the already active index runs again and resends OnActive and the
	/// active-changed message.
	/// </summary>
	public bool m_bEnableActiveMulti;
	/// <summary>
	/// Shared by every list: the instance whose panel the pointer is pressing inside, or null.
	/// </summary>
	public static DMListView activeDMList;
	private DMListView.Type m_Type;
	public DMProcessBar m_ProcessBar;
	/// <summary>
	/// Data row count for a pooled list, set by GenerateItemList; GetCount reports it only while
	/// entries exist.
	/// </summary>
	private int totalCount;
	/// <summary>
	/// The template's inactive length times the screen scale on the axis of travel; a pooled list
	/// uses it to size its scroll range.
	/// </summary>
	private float perItemLength;
	/// <summary>
	/// Accumulates frame time so inertia slows down in steps of 0.1 seconds.
	/// </summary>
	private float _timeCounter;
	/// <summary>
	/// Normalized container position between the limits, or -1 when the range is too small to
	/// scroll.
	/// </summary>
	private float fStep;
	public UIPanel m_panel;
	/// <summary>
	/// Entry transforms in layout order; for a pooled list the order changes as entries are
	/// recycled.
	/// </summary>
	private List<Transform> m_listChildren;
	/// <summary>
	/// The container that scrolls. It stays null until OnInitSubUI runs, and a non-null value marks
	/// setup as done.
	/// </summary>
	public GameObject m_controler;
	public bool m_CanMove;
	/// <summary>
	/// Scroll limits for the container's position on the axis of travel; ReCalculate sets them.
	/// </summary>
	private float m_fPosMin;
	private float m_fPosMax;
	/// <summary>
	/// Index of the active entry, -1 for none; data index in a pooled list, list position
	/// otherwise.
	/// </summary>
	private int m_nActiveIndex;
	private bool m_bEnableDrag;
	/// <summary>
	/// True from a press that starts inside the panel until its release.
	/// </summary>
	private bool m_bClkingInside;
	/// <summary>
	/// Signed displacement from the press point with the largest magnitude per axis. It decides
	/// between click and drag and sets the flick speed.
	/// </summary>
	private Vector2 m_MaxOffset;
	private Vector2 m_ClkPos;
	/// <summary>
	/// Entry under the press point, or -1; selected on release if the press counts as a click.
	/// </summary>
	private int m_ClkedIndex;
	/// <summary>
	/// Time.timeSinceLevelLoad when the press began, used to time the flick.
	/// </summary>
	private float m_fMoveTimeLabor;
	/// <summary>
	/// Inertial speed of the container in units per second; any value within 0.001 of zero counts
	/// as stopped.
	/// </summary>
	private float m_fMoveSpeed;
	private bool m_bTargetEnable;
	/// <summary>
	/// Snap position computed by OnDragMoving when inertia stops, clamped to the limits.
	/// </summary>
	private float m_fTargetPos;
	/// <summary>
	/// Container position when the press began; dragging sets the position to this plus the pointer
	/// offset.
	/// </summary>
	private float m_ClikingRootPos;

	/// <summary>
	/// Allows drags and inertia to pass a limit by up to reboundDistance; OnDrag then pulls the
	/// container back.
	/// </summary>
	public bool isCanRebound = true;
	/// <summary>
	/// With WhenDragging, the process bar stays hidden while the entry count is at or below this
	/// value.
	/// </summary>
	public int m_PageSize = 2;
	private DMListView.Allign m_Allign = DMListView.Allign.Min;
	private DMListView.ShowCondition m_ShowCondition = DMListView.ShowCondition.WhenDragging;
	/// <summary>
	/// Extra pooled entries created beyond the number that fit in the view.
	/// </summary>
	private int preloadNumb = 4;
	/// <summary>
	/// Speed taken off the inertia every 0.1 seconds; any remaining speed below this value drops to
	/// zero.
	/// </summary>
	private float slowDownSpeed = 100f;
	/// <summary>
	/// Multiplier applied to the flick speed on release.
	/// </summary>
	private float speedUp = 1f;
	/// <summary>
	/// Units per second at which an overscrolled container moves back toward the limit.
	/// </summary>
	private float reboundSpeed = 250f;
	private float reboundDistance = 100f;

	/// <summary>
	/// Min scales both axes by the smaller screen factor and uses a FillKeepingRatio stretch. Both
	/// scales each axis by its own factor.
	/// </summary>
	public enum Allign
	{
		Both = 0,
		Min = 1,
	}

	/// <summary>
	/// With WhenDragging, LateUpdate shows the process bar only while a press or inertia lasts;
	/// Always leaves the bar untouched.
	/// </summary>
	public enum ShowCondition
	{
		Always = 0,
		WhenDragging = 1,
	}

	/// <summary>
	/// Vertical stacks entries downward and scrolls on y; Horizontal places them rightward and
	/// scrolls on x.
	/// </summary>
	public enum Type
	{
		Vertical = 0,
		Horizontal = 1,
	}

	/// <summary>
	/// Clears the shared field only when this instance holds it, so disabling one list does not
	/// release another.
	/// </summary>
	private void TrySetDisactiveDMList()
	{
		if (this == activeDMList)
		{
			activeDMList = null;
		}
	}

	private void OnDisable()
	{
		TrySetDisactiveDMList();
	}

	private void OnDestroy()
	{
		TrySetDisactiveDMList();
	}

	/// <summary>
	/// An invoker on the template takes precedence: if present, its parameter is used and the
	/// component is not consulted. A missing template or value gives 1.
	/// </summary>
	public float GetOrgItemActiveLength()
	{
		GameObject org = GetChildItemOrg();
		if (null == org)
		{
			return 1f;
		}
		UIMonoInvoker invoker = org.GetComponent<UIMonoInvoker>();
		if (null != invoker)
		{
			object val = invoker.GetParamVal("DMListViewItem", "m_ActiveLength");
			if (val == null)
			{
				return 1f;
			}
			return (float)val;
		}
		DMListViewItem item = org.GetComponent<DMListViewItem>();
		if (null != item)
		{
			return item.m_ActiveLength;
		}
		return 1f;
	}

	/// <summary>
	/// Same lookup as GetOrgItemActiveLength, reading the inactive length instead.
	/// </summary>
	public float GetOrgItemDisactiveLength()
	{
		GameObject org = GetChildItemOrg();
		if (null == org)
		{
			return 1f;
		}
		UIMonoInvoker invoker = org.GetComponent<UIMonoInvoker>();
		if (null != invoker)
		{
			object val = invoker.GetParamVal("DMListViewItem", "m_DisactiveLength");
			if (val == null)
			{
				return 1f;
			}
			return (float)val;
		}
		DMListViewItem item = org.GetComponent<DMListViewItem>();
		if (null != item)
		{
			return item.m_DisactiveLength;
		}
		return 1f;
	}

	public GameObject GetChildItemOrg()
	{
		return GetChildItemOrg((string)null);
	}

	/// <summary>
	/// A non-empty forcePath wins over m_childPath; with both empty, null is returned.
	/// </summary>
	public GameObject GetChildItemOrg(string forcePath)
	{
		GameObject org = null;
		if (!string.IsNullOrEmpty(forcePath))
		{
			org = IHelp.GetResManager().GetGameObj(forcePath);
		}
		else if (!string.IsNullOrEmpty(m_childPath))
		{
			org = IHelp.GetResManager().GetGameObj(m_childPath);
		}
		return org;
	}

	public void SetEnumInfo(DMListView.Type type, DMListView.Allign allign)
	{
		SetEnumInfo(type, allign, DMListView.ShowCondition.WhenDragging);
	}

	/// <summary>
	/// OnInitSubUI reads the type and alignment once, so changing them after setup leaves the
	/// container's cross-axis offset and stretch style unchanged. The scale getters read m_Allign
	/// on every call.
	/// </summary>
	public void SetEnumInfo(DMListView.Type type, DMListView.Allign allign, DMListView.ShowCondition condition)
	{
		m_Type = type;
		m_Allign = allign;
		m_ShowCondition = condition;
	}

	/// <summary>
	/// A minimum of 0 and a maximum of 0.0001 do not exceed the 0.0001 threshold in
	/// OnSendPosChanged, so fStep reads -1 until ReCalculate sets real limits.
	/// </summary>
	private void Awake()
	{
		m_bEnableDrag = true;
		m_listChildren = new List<Transform>();
		m_nActiveIndex = -1;
		m_ClkedIndex = -1;
		m_ClikingRootPos = 0f;
		m_bClkingInside = false;
		m_MaxOffset = Vector2.zero;
		m_ClkPos = Vector2.zero;
		m_fMoveTimeLabor = 0f;
		m_fMoveSpeed = 0f;
		m_fPosMin = 0f;
		m_fPosMax = 0.0001f;
		m_bTargetEnable = false;
		m_controler = null;
	}

	private void CreateControler()
	{
		m_controler = new GameObject();
		m_controler.layer = LayerMask.NameToLayer("ui");
		m_controler.name = "Controler";
		m_controler.transform.parent = transform;
	}

	/// <summary>
	/// The clip range and local position are multiplied by the scale factors here. The null check
	/// on the container makes this run once per instance, so the scaling is never applied twice.
	/// Example: at 1920x1280 with Min, the factor is 2 and a clip of (0,0,800,400) becomes
	/// (0,0,1600,800).
	/// </summary>
	private void OnInitSubUI()
	{
		if (null != m_controler)
		{
			return;
		}
		m_CanMove = false;
		m_panel = GetComponent<UIPanel>();
		float scaleX = GetLocalScaleX();
		float scaleY = GetLocalScaleY();
		if (m_controler == null)
		{
			CreateControler();
		}
		Vector3 pos = Vector3.zero;
		// The container is centred on the clip range across the axis of travel; ReCalculate sets
		// its position along that axis.
		if (m_Type == DMListView.Type.Vertical)
		{
			pos.x = m_panel.clipRange.x * scaleX;
		}
		else
		{
			pos.y = m_panel.clipRange.y * scaleY;
		}
		m_controler.transform.localPosition = pos;
		m_controler.transform.localRotation = Quaternion.identity;
		m_controler.transform.localScale = Vector3.one;
		UIStretch stretch = m_controler.AddComponent<UIStretch>();
		stretch.style = DMListView.Allign.Min == m_Allign ? UIStretch.Style.FillKeepingRatio : UIStretch.Style.Both;
		stretch.relativeSize = new Vector2(0.001041667f, 0.0015625f);
		stretch.panelContainer = null;
		Vector4 clip = m_panel.clipRange;
		clip.x = clip.x * scaleX;
		clip.y = clip.y * scaleY;
		clip.z = clip.z * scaleX;
		clip.w = clip.w * scaleY;
		m_panel.clipRange = clip;
		Vector3 localPos = transform.localPosition;
		localPos.x = localPos.x * scaleX;
		localPos.y = localPos.y * scaleY;
		transform.localPosition = localPos;
	}

	private void Start()
	{
		OnInitSubUI();
	}

	/// <summary>
	/// The first entry lines up with the view's top edge at the vertical minimum, or with its left
	/// edge at the horizontal maximum, because horizontal limits run from right minus content to
	/// left.
	/// </summary>
	public void MoveToBegin()
	{
		if (m_controler == null)
		{
			OnInitSubUI();
		}
		if (m_Type == DMListView.Type.Vertical)
		{
			MoveToPos(m_fPosMin);
			return;
		}
		MoveToPos(m_fPosMax);
	}

	public void MoveToEnd()
	{
		if (m_controler == null)
		{
			OnInitSubUI();
		}
		if (m_Type == DMListView.Type.Vertical)
		{
			MoveToPos(m_fPosMax);
			return;
		}
		MoveToPos(m_fPosMin);
	}

	/// <summary>
	/// Records the container position so that EndHoldPos can restore it, for example around a
	/// rebuild. With no container or no entries, posResult is left untouched and false is returned.
	/// </summary>
	public bool BeginHoldPos(ref float posResult)
	{
		if (null == m_controler || GetCount() == 0)
		{
			return false;
		}
		if (m_Type == DMListView.Type.Vertical)
		{
			posResult = m_controler.transform.localPosition.y;
		}
		else
		{
			posResult = m_controler.transform.localPosition.x;
		}
		return true;
	}

	/// <summary>
	/// The saved position is clamped to the current limits, and MoveToPos clears the active entry
	/// as it restores it.
	/// </summary>
	public void EndHoldPos(float pos)
	{
		MoveToPos(pos);
	}

	public void MoveToIndex(int idx)
	{
		if (m_controler == null)
		{
			OnInitSubUI();
		}
		if (null == m_controler)
		{
			return;
		}
		if (idx <= 0)
		{
			MoveToBegin();
			return;
		}
		if (idx >= GetCount())
		{
			MoveToEnd();
			return;
		}
		// The offset is the sum of the lengths of the preceding entries, scaled, and clamped to
		// the limits. A pooled list holds only a few entries, all of one length, so it counts the
		// first one's length once per preceding data index.
		float length = 0f;
		for (int i = 0; i < idx; i++)
		{
			DMListViewItem item = m_listChildren[isCommonItemList ? 0 : i].GetComponent<DMListViewItem>();
			length += item.GetLength();
		}
		float target;
		if (m_Type == DMListView.Type.Vertical)
		{
			float scaleY = GetLocalScaleY();
			target = Mathf.Clamp(m_fPosMin + length * scaleY, m_fPosMin, m_fPosMax);
		}
		else
		{
			float scaleX = GetLocalScaleX();
			target = Mathf.Clamp(m_fPosMax - length * scaleX, m_fPosMin, m_fPosMax);
		}
		MoveToPos(target);
	}

	/// <summary>
	/// Every programmatic move goes through here. Reset drops any press in progress and deactivates
	/// the active entry through SetActive(-1); then receivers and the process bar get the new step.
	/// </summary>
	private void MoveToPos(float pos)
	{
		Vector3 localPos = m_controler.transform.localPosition;
		if (m_Type == DMListView.Type.Vertical)
		{
			localPos.y = Mathf.Clamp(pos, m_fPosMin, m_fPosMax);
		}
		else
		{
			localPos.x = Mathf.Clamp(pos, m_fPosMin, m_fPosMax);
		}
		m_controler.transform.localPosition = localPos;
		Reset();
		OnSendPosChanged();
	}

	/// <summary>
	/// Steps the container by the first entry's length from wherever it is now, without aligning to
	/// entry edges. Needs the container and at least one entry.
	/// </summary>
	public void MoveToNextIndex()
	{
		Vector3 localPos = m_controler.transform.localPosition;
		DMListViewItem item = m_listChildren[0].GetComponent<DMListViewItem>();
		float target;
		if (m_Type == DMListView.Type.Vertical)
		{
			float scaleY = GetLocalScaleY();
			target = Mathf.Clamp(localPos.y + item.GetLength() * scaleY, m_fPosMin, m_fPosMax);
		}
		else
		{
			float scaleX = GetLocalScaleX();
			target = Mathf.Clamp(localPos.x - item.GetLength() * scaleX, m_fPosMin, m_fPosMax);
		}
		MoveToPos(target);
	}

	/// <summary>
	/// Mirror of MoveToNextIndex, stepping back by one entry length.
	/// </summary>
	public void MoveToPreIndex()
	{
		Vector3 localPos = m_controler.transform.localPosition;
		DMListViewItem item = m_listChildren[0].GetComponent<DMListViewItem>();
		float target;
		if (m_Type == DMListView.Type.Vertical)
		{
			float scaleY = GetLocalScaleY();
			target = Mathf.Clamp(localPos.y - item.GetLength() * scaleY, m_fPosMin, m_fPosMax);
		}
		else
		{
			float scaleX = GetLocalScaleX();
			target = Mathf.Clamp(localPos.x + item.GetLength() * scaleX, m_fPosMin, m_fPosMax);
		}
		MoveToPos(target);
	}

	/// <summary>
	/// While drag is off, OnDrag zeroes inertia every frame and ignores the pointer.
	/// </summary>
	public void EnableDrag(bool bEnable)
	{
		m_bEnableDrag = bEnable;
		if (!m_bEnableDrag)
		{
			TrySetDisactiveDMList();
		}
	}

	/// <summary>
	/// SetActive(-1) also deactivates the current entry and notifies m_ActiveReceiver, unless the
	/// container does not exist yet.
	/// </summary>
	public void Reset()
	{
		m_bClkingInside = false;
		m_fMoveSpeed = 0f;
		m_MaxOffset = Vector2.zero;
		m_ClkPos = Vector2.zero;
		m_ClkedIndex = -1;
		SetActive(-1);
	}

	private void SendActiveChanged()
	{
		if (null != m_ActiveReceiver && !string.IsNullOrEmpty(m_ActiveReceiverName))
		{
			// z carries the active index as a float, so -1 means none.
			m_ActiveReceiver.SendMessage(m_ActiveReceiverName, new Vector3(m_ClkPos.x, m_ClkPos.y, m_nActiveIndex), SendMessageOptions.DontRequireReceiver);
		}
	}

	public void SetActive(int nIndex)
	{
		if (m_controler == null)
		{
			return;
		}
		// Repeating the current index does nothing unless m_bEnableActiveMulti is set. In that
		// case the old entry is not deactivated, and the same entry gets SetActive(true) and
		// OnActive again.
		if (m_nActiveIndex == nIndex && !m_bEnableActiveMulti)
		{
			return;
		}
		Transform oldChild = GetChild(m_nActiveIndex);
		if (null != oldChild && m_nActiveIndex != nIndex)
		{
			DMListViewItem oldItem = oldChild.GetComponent<DMListViewItem>();
			if (null != oldItem)
			{
				oldItem.SetActive(false);
			}
			oldChild.SendMessage("OnDisactive", SendMessageOptions.DontRequireReceiver);
		}
		Transform newChild = GetChild(nIndex);
		if (null != newChild)
		{
			DMListViewItem newItem = newChild.GetComponent<DMListViewItem>();
			if (null != newItem)
			{
				newItem.SetActive(true);
			}
			newChild.SendMessage("OnActive", SendMessageOptions.DontRequireReceiver);
		}
		m_nActiveIndex = nIndex;
		SendActiveChanged();
		// Entry lengths are read again through GetLength after the change. A pooled list skips
		// re-layout and keeps its fixed spacing.
		if (!isCommonItemList)
		{
			ReCalculate();
		}
	}

	/// <summary>
	/// A pooled list matches the entry's own data index, so rows whose entry is not currently
	/// instantiated return null. Otherwise the index is a list position.
	/// </summary>
	public Transform GetChild(int nIndex)
	{
		if (m_listChildren == null || 0 > nIndex)
		{
			return null;
		}
		if (isCommonItemList)
		{
			foreach (Transform child in m_listChildren)
			{
				DMListViewItem item = child.GetComponent<DMListViewItem>();
				if (item != null && item.GetIndex() == nIndex)
				{
					return child;
				}
			}
			return null;
		}
		if (m_listChildren.Count <= nIndex)
		{
			return null;
		}
		return m_listChildren[nIndex];
	}

	public int GetCount()
	{
		if (isCommonItemList)
		{
			if (m_listChildren != null && m_listChildren.Count != 0)
			{
				return totalCount;
			}
			return 0;
		}
		if (m_listChildren == null)
		{
			return 0;
		}
		return m_listChildren.Count;
	}

	public void SetCount(int nCount)
	{
		SetCount(nCount, "", new string[] { "" });
	}

	public void SetCount(int nCount, string ChildResPath)
	{
		SetCount(nCount, ChildResPath, new string[] { "" });
	}

	public void SetCount(int nCount, params string[] CustomItemName)
	{
		SetCount(nCount, "", CustomItemName);
	}

	/// <summary>
	/// A count of zero or less removes everything. Growing appends copies from ChildResPath;
	/// shrinking removes from the end, so 5 entries set to 3 lose entries 3 and 4. Then the first
	/// entries get the non-empty names given, and the default single empty name renames nothing.
	/// </summary>
	public void SetCount(int nCount, string ChildResPath, params string[] CustomItemName)
	{
		if (0 >= nCount)
		{
			DeleteAll();
			return;
		}
		OnInitSubUI();
		int count = GetCount();
		if (count != nCount)
		{
			if (count - nCount < 0)
			{
				Increase(nCount - count, ChildResPath);
			}
			else
			{
				Remove(count - nCount);
			}
		}
		for (int i = 0; i < nCount && i < CustomItemName.Length; i++)
		{
			if (!string.IsNullOrEmpty(CustomItemName[i]))
			{
				m_listChildren[i].gameObject.name = CustomItemName[i];
			}
		}
	}

	public void GenerateItemList(int _count)
	{
		GenerateItemList(_count, "");
	}

	/// <summary>
	/// Builds a pooled list: only enough entries to fill the view plus preloadNumb are instantiated
	/// for _count rows. It does not set isCommonItemList itself. If the template is missing,
	/// totalCount is still set but no entries are created.
	/// </summary>
	public void GenerateItemList(int _count, string ChildResPath)
	{
		DeleteAll();
		totalCount = _count;
		OnInitSubUI();
		float itemLength = -1f;
		GameObject org = GetChildItemOrg(ChildResPath);
		if (null == org)
		{
			itemLength = 1f;
		}
		UIMonoInvoker invoker = null != org ? org.GetComponent<UIMonoInvoker>() : null;
		if (null != invoker)
		{
			object val = invoker.GetParamVal("DMListViewItem", "m_DisactiveLength");
			itemLength = val != null ? (float)val : 1f;
		}
		else if (null != org)
		{
			DMListViewItem orgItem = org.GetComponent<DMListViewItem>();
			if (null != orgItem)
			{
				itemLength = orgItem.m_DisactiveLength;
			}
		}
		float viewLength;
		if (m_Type == DMListView.Type.Vertical)
		{
			// The entry length is scaled on the axis of travel, as ReCalculate lays it out.
			perItemLength = itemLength * GetLocalScaleY();
			viewLength = m_panel.clipRange.w;
		}
		else
		{
			perItemLength = itemLength * GetLocalScaleX();
			viewLength = m_panel.clipRange.z;
		}
		// Example: vertical, template length 80, scale 1, clip height 400 gives 400 / 80 + 4 = 9
		// entries; with only 6 rows, 6 are created.
		int createCount = (int)(viewLength / perItemLength) + preloadNumb;
		if (_count < createCount)
		{
			createCount = _count;
		}
		for (int i = 0; null != org && i < createCount; i++)
		{
			GameObject itemObj = CMiscHelp.Instantiate(org) as GameObject;
			string path = string.IsNullOrEmpty(ChildResPath) ? m_childPath : ChildResPath;
			// Applies the page text set up for the template path to the new copy before it is
			// parented.
			CUITextConfig.GetInstance().InitPageTextByPath(path, itemObj);
			itemObj.name = "item" + i.ToString();
			itemObj.transform.parent = m_controler.transform;
			itemObj.transform.localPosition = new Vector3(0f, 0f, -0.1f);
			itemObj.transform.localScale = Vector3.one;
			itemObj.transform.localRotation = Quaternion.identity;
			DMListViewItem item = itemObj.GetComponent<DMListViewItem>();
			if (null != item && createCount <= _count)
			{
				item.SetIndex(i);
			}
			m_listChildren.Add(itemObj.transform);
		}
		ReCalculate();
	}

	public void Increase(int AddCount)
	{
		Increase(AddCount, "");
	}

	/// <summary>
	/// New copies are named and indexed after the existing ones, so adding 2 to 3 gives item3 and
	/// item4 with indices 3 and 4. Re-layout runs even when no template was found.
	/// </summary>
	public void Increase(int AddCount, string ChildResPath)
	{
		if (m_listChildren == null)
		{
			return;
		}
		OnInitSubUI();
		int oldCount = m_listChildren.Count;
		GameObject org = GetChildItemOrg(ChildResPath);
		for (int i = 0; null != org && i < AddCount; i++)
		{
			GameObject itemObj = CMiscHelp.Instantiate(org) as GameObject;
			string path = string.IsNullOrEmpty(ChildResPath) ? m_childPath : ChildResPath;
			CUITextConfig.GetInstance().InitPageTextByPath(path, itemObj);
			itemObj.name = "item" + (i + oldCount).ToString();
			itemObj.transform.parent = m_controler.transform;
			itemObj.transform.localPosition = new Vector3(0f, 0f, -0.1f);
			itemObj.transform.localScale = Vector3.one;
			itemObj.transform.localRotation = Quaternion.identity;
			DMListViewItem item = itemObj.GetComponent<DMListViewItem>();
			if (null != item)
			{
				item.SetIndex(i + oldCount);
			}
			m_listChildren.Add(itemObj.transform);
		}
		ReCalculate();
	}

	/// <summary>
	/// The count is clamped to 0 through the list size and taken from the end.
	/// </summary>
	public void Remove(int removeCount)
	{
		if (m_listChildren == null)
		{
			return;
		}
		OnInitSubUI();
		int count = m_listChildren.Count;
		removeCount = Mathf.Max(0, Mathf.Min(count, removeCount));
		if (0 < removeCount)
		{
			RemoveRange(count - removeCount, removeCount);
		}
	}

	/// <summary>
	/// Example: 6 entries, start 1, count 2. Entries 1 and 2 are destroyed, entries 3 to 5 shift
	/// into slots 1 to 3 with new indices, and the last two slots are cut. A start past the end is
	/// clamped to the last entry.
	/// </summary>
	public void RemoveRange(int indexStart, int removeCount)
	{
		if (m_listChildren == null)
		{
			return;
		}
		OnInitSubUI();
		int count = m_listChildren.Count;
		if (0 >= count)
		{
			return;
		}
		indexStart = Mathf.Clamp(indexStart, 0, count - 1);
		removeCount = Mathf.Max(0, Mathf.Min(removeCount, count - indexStart));
		if (0 >= removeCount)
		{
			return;
		}
		for (int i = 0; i < removeCount; i++)
		{
			if (null != m_listChildren[indexStart + i])
			{
				CMiscHelp.Destroy(m_listChildren[indexStart + i].gameObject);
				m_listChildren[indexStart + i] = null;
			}
		}
		int moveCount = count - removeCount - indexStart;
		for (int i = 0; i < moveCount; i++)
		{
			m_listChildren[indexStart + i] = m_listChildren[indexStart + i + removeCount];
			DMListViewItem item = m_listChildren[indexStart + i].GetComponent<DMListViewItem>();
			if (null != item)
			{
				item.SetIndex(indexStart + i);
			}
		}
		m_listChildren.RemoveRange(count - removeCount, removeCount);
		// Pressed and active entries after the range moved down with it.
		if (m_ClkedIndex >= indexStart + removeCount)
		{
			m_ClkedIndex -= removeCount;
		}
		if (m_nActiveIndex >= indexStart + removeCount)
		{
			m_nActiveIndex -= removeCount;
		}
		ReCalculate();
	}

	/// <summary>
	/// The explicit active-changed message after Reset makes receivers hear index -1 even when
	/// SetActive returned early because no container exists yet.
	/// </summary>
	public void DeleteAll()
	{
		if (m_listChildren == null)
		{
			return;
		}
		for (int i = 0; i < m_listChildren.Count; i++)
		{
			if (null != m_listChildren[i])
			{
				CMiscHelp.Destroy(m_listChildren[i].gameObject);
			}
		}
		m_listChildren.Clear();
		ReCalculate();
		Reset();
		m_nActiveIndex = -1;
		SendActiveChanged();
	}

	/// <summary>
	/// Following entries are renamed and re-indexed one lower first, so names keep matching list
	/// positions. The pressed and active indices are adjusted the same way; only deleting the
	/// active entry sends an active-changed message.
	/// </summary>
	public bool Delete(int nIndex)
	{
		if (0 > nIndex || m_listChildren.Count <= nIndex)
		{
			return false;
		}
		for (int i = nIndex + 1; i < m_listChildren.Count; i++)
		{
			m_listChildren[i].gameObject.name = "item" + (i - 1).ToString();
			DMListViewItem item = m_listChildren[i].GetComponent<DMListViewItem>();
			if (null != item)
			{
				item.SetIndex(i - 1);
			}
		}
		CMiscHelp.Destroy(m_listChildren[nIndex].gameObject);
		m_listChildren.RemoveAt(nIndex);
		if (m_ClkedIndex == nIndex)
		{
			m_ClkedIndex = -1;
		}
		else if (m_ClkedIndex > nIndex)
		{
			m_ClkedIndex--;
		}
		if (m_nActiveIndex == nIndex)
		{
			m_nActiveIndex = -1;
			SendActiveChanged();
		}
		else if (m_nActiveIndex > nIndex)
		{
			m_nActiveIndex--;
		}
		ReCalculate();
		return true;
	}

	public void AutoLayout()
	{
	}

	/// <summary>
	/// Places entries end to end from the container's origin, in unscaled local units, and compares
	/// the scaled content length with the view. Example: clip centre 0, height 400 gives top 200
	/// and bottom -200. Three entries of 100 at scale 1 (300) lock the list at 200, while six (600)
	/// give limits 200 to 400, so scrolling up 200 brings the last entry to the bottom edge.
	/// </summary>
	private void ReCalculate()
	{
		if (null == m_panel)
		{
			return;
		}
		float scaleX = GetLocalScaleX();
		float scaleY = GetLocalScaleY();
		float scale = m_Type == DMListView.Type.Vertical ? scaleY : scaleX;
		float offset = 0f;
		float maxLength = 0f;
		for (int i = 0; i < m_listChildren.Count; i++)
		{
			DMListViewItem item = m_listChildren[i].GetComponent<DMListViewItem>();
			if (null == item)
			{
				IHelp.GetLogManager().Log("[Error]:Can't Find DMListViewItem Index :" + i.ToString());
			}
			else
			{
				Vector3 pos = Vector3.zero;
				float length = item.GetLength();
				maxLength = Mathf.Max(length, maxLength);
				if (m_Type == DMListView.Type.Vertical)
				{
					pos.x = 0f;
					pos.y = offset;
					offset -= length;
				}
				else
				{
					pos.y = 0f;
					pos.x = offset;
					offset += length;
				}
				m_listChildren[i].localPosition = pos;
			}
		}
		offset = Mathf.Abs(offset);
		if (m_Type == DMListView.Type.Vertical)
		{
			float bottom = m_panel.clipRange.y - 0.5f * m_panel.clipRange.w;
			float top = m_panel.clipRange.y + 0.5f * m_panel.clipRange.w;
			Vector3 pos = m_controler.transform.localPosition;
			if (scale * offset < m_panel.clipRange.w)
			{
				m_CanMove = false;
				m_fPosMin = top;
				m_fPosMax = top;
				pos.y = top;
			}
			else
			{
				m_CanMove = true;
				m_fPosMin = top;
				if (!isCommonItemList)
				{
					m_fPosMax = bottom + scale * offset;
				}
				else
				{
					// A pooled list sizes its range for all totalCount rows, not just the
					// instantiated entries.
					m_fPosMax = bottom + perItemLength * totalCount;
				}
				pos.y = Mathf.Clamp(pos.y, m_fPosMin, m_fPosMax);
			}
			m_controler.transform.localPosition = pos;
		}
		else
		{
			float left = m_panel.clipRange.x - 0.5f * m_panel.clipRange.z;
			float right = m_panel.clipRange.x + 0.5f * m_panel.clipRange.z;
			Vector3 pos = m_controler.transform.localPosition;
			if (scale * offset < m_panel.clipRange.z)
			{
				m_CanMove = false;
				m_fPosMin = left;
				m_fPosMax = left;
				pos.x = left;
			}
			else
			{
				m_CanMove = true;
				if (!isCommonItemList)
				{
					m_fPosMin = right - scale * offset;
				}
				else
				{
					m_fPosMin = right - perItemLength * totalCount;
				}
				m_fPosMax = left;
				pos.x = Mathf.Clamp(pos.x, m_fPosMin, m_fPosMax);
			}
			m_controler.transform.localPosition = pos;
		}
		OnSendPosChanged();
	}

	/// <summary>
	/// Runs input, then inertia, then the end step, which reports no movement. OnDrag reports
	/// movement on every frame while drag is enabled and entries exist, so receivers are notified
	/// nearly every frame.
	/// </summary>
	private void LateUpdate()
	{
		if (null == m_panel)
		{
			return;
		}
		bool moved = false;
		if (OnDrag())
		{
			moved = true;
		}
		if (OnDragMoving())
		{
			moved = true;
		}
		if (OnDragMovingEnd())
		{
			moved = true;
		}
		// A handler reached through SendMessage during input may destroy this list; Unity's
		// overloaded comparison then makes this check false.
		if (moved && this != null)
		{
			OnSendPosChanged();
		}
		if (DMListView.ShowCondition.WhenDragging == m_ShowCondition && null != m_ProcessBar)
		{
			// Counts instantiated entries, so a pooled list compares its pool size, not
			// totalCount, with the page size.
			int count = m_listChildren.Count;
			if (count <= m_PageSize)
			{
				m_ProcessBar.gameObject.SetActive(false);
				return;
			}
			m_ProcessBar.gameObject.SetActive(!IsFinishDrag() || m_bClkingInside);
		}
	}

	/// <summary>
	/// Converts the clip range from a centred, y-up space into a top-left, y-down screen rect.
	/// Example: a 960x640 screen, panel at the origin and an 800x400 clip give x from 80 to 880 and
	/// y from 120 to 520. Pointer positions tested against it must use the same convention.
	/// </summary>
	private Rect GetPanelScreenRect()
	{
		Vector3 panelPos = CMiscHelp.GetLocalPositionReal(m_panel.transform);
		Rect rect = default(Rect);
		rect.width = m_panel.clipRange.z;
		rect.height = m_panel.clipRange.w;
		rect.center = new Vector2(0.5f * Screen.width + panelPos.x + m_panel.clipRange.x, 0.5f * Screen.height - panelPos.y - m_panel.clipRange.y);
		return rect;
	}

	/// <summary>
	/// Returns -1 for a point outside the panel. Entries are stacked from the panel's leading edge,
	/// shifted back by how far the container has scrolled. Example: top 120, scrolled 50, entries
	/// of 100 at scale 1 start at 70, so y 200 lands in entry 1 (170 to 270).
	/// </summary>
	private int CalcClkItem(Vector2 pos)
	{
		float scaleX = GetLocalScaleX();
		float scaleY = GetLocalScaleY();
		Rect rect = GetPanelScreenRect();
		if (!rect.Contains(pos))
		{
			return -1;
		}
		float start;
		if (m_CanMove)
		{
			start = m_Type == DMListView.Type.Vertical ? rect.y - (m_controler.transform.localPosition.y - m_fPosMin) : rect.x + m_controler.transform.localPosition.x - m_fPosMax;
		}
		else
		{
			start = m_Type == DMListView.Type.Vertical ? rect.y : rect.x;
		}
		float scale = m_Type == DMListView.Type.Vertical ? scaleY : scaleX;
		float itemStart = start;
		float clickPos = m_Type == DMListView.Type.Vertical ? pos.y : pos.x;
		if (!isCommonItemList)
		{
			for (int i = 0; i < m_listChildren.Count; i++)
			{
				DMListViewItem item = m_listChildren[i].GetComponent<DMListViewItem>();
				float itemEnd = itemStart + scale * item.GetLength();
				if (itemStart <= clickPos && itemEnd > clickPos)
				{
					return i;
				}
				itemStart = itemEnd;
			}
		}
		else
		{
			// In a pooled list, each entry's far edge is placed (index + 1) lengths past start,
			// and the first entry in list order whose far edge passes the point is returned as a
			// data index.
			for (int i = 0; i < m_listChildren.Count; i++)
			{
				DMListViewItem item = m_listChildren[i].GetComponent<DMListViewItem>();
				float itemEnd = start + scale * item.GetLength() * (item.GetIndex() + 1);
				if (itemStart <= clickPos && itemEnd > clickPos)
				{
					return item.GetIndex();
				}
			}
		}
		return -1;
	}

	private bool OnDragMovingEnd()
	{
		return false;
	}

	private bool IsFinishDrag()
	{
		return m_listChildren.Count == 0 || (0.001f >= m_fMoveSpeed && -0.001f <= m_fMoveSpeed);
	}

	/// <summary>
	/// Stops inertia as soon as the container is past a limit and leaves the return to OnDrag's
	/// rebound. Example: starting at 650, the speed drops by 100 every 0.1 s to 50 and is then
	/// zeroed, so a flick coasts for about 0.6 seconds.
	/// </summary>
	private bool OnDragMoving()
	{
		if (IsFinishDrag())
		{
			return false;
		}
		if (m_Type == DMListView.Type.Vertical)
		{
			if (m_controler.transform.localPosition.y > m_fPosMax || m_controler.transform.localPosition.y < m_fPosMin)
			{
				m_fMoveTimeLabor = 0f;
				m_fMoveSpeed = 0f;
				return false;
			}
		}
		else if (m_controler.transform.localPosition.x > m_fPosMax || m_controler.transform.localPosition.x < m_fPosMin)
		{
			m_fMoveTimeLabor = 0f;
			m_fMoveSpeed = 0f;
			return false;
		}
		_timeCounter += Time.deltaTime;
		if (_timeCounter > 0.1f)
		{
			_timeCounter = 0f;
			if (m_fMoveSpeed > 0f)
			{
				m_fMoveSpeed -= slowDownSpeed;
			}
			else if (m_fMoveSpeed < 0f)
			{
				m_fMoveSpeed += slowDownSpeed;
			}
			if (System.Math.Abs(m_fMoveSpeed) < slowDownSpeed)
			{
				m_fMoveSpeed = 0f;
			}
		}
		float delta = m_fMoveSpeed * Time.deltaTime;
		Vector3 pos = m_controler.transform.localPosition;
		if (m_Type == DMListView.Type.Vertical)
		{
			if (isCanRebound)
			{
				pos.y = Mathf.Clamp(pos.y + delta, m_fPosMin - reboundDistance, m_fPosMax + reboundDistance);
			}
			else
			{
				pos.y = Mathf.Clamp(pos.y + delta, m_fPosMin, m_fPosMax);
			}
		}
		else if (isCanRebound)
		{
			pos.x = Mathf.Clamp(pos.x + delta, m_fPosMin - reboundDistance, m_fPosMax + reboundDistance);
		}
		else
		{
			pos.x = Mathf.Clamp(pos.x + delta, m_fPosMin, m_fPosMax);
		}
		// On the frame the speed reaches zero, the scrolled distance in unscaled units picks the
		// entry it falls in. The snap goes to that entry's start if less than half of it is
		// scrolled past, else to its end. Example: entries of 100 and 130 scrolled snap to 100.
		if (0.001f >= m_fMoveSpeed && -0.001f <= m_fMoveSpeed)
		{
			float scale = m_Type == DMListView.Type.Vertical ? GetLocalScaleY() : GetLocalScaleX();
			float itemEnd = 0f;
			float scrolled = m_Type == DMListView.Type.Vertical ? pos.y - m_fPosMin : m_fPosMax - pos.x;
			scrolled /= scale;
			for (int i = 0; i < m_listChildren.Count; i++)
			{
				DMListViewItem item = m_listChildren[i].GetComponent<DMListViewItem>();
				if (null == item)
				{
					continue;
				}
				float itemStart = itemEnd;
				itemEnd += item.GetLength();
				if (itemStart <= scrolled && itemEnd >= scrolled)
				{
					float inside = scrolled - itemStart;
					m_bTargetEnable = true;
					float snap = 0.5f * item.GetLength() > inside ? itemStart : itemEnd;
					if (m_Type == DMListView.Type.Vertical)
					{
						m_fTargetPos = m_fPosMin + snap * scale;
					}
					else
					{
						m_fTargetPos = m_fPosMax - snap * scale;
					}
					m_fTargetPos = Mathf.Clamp(m_fTargetPos, m_fPosMin, m_fPosMax);
					break;
				}
			}
		}
		m_controler.transform.localPosition = pos;
		if (null != m_ClickReceiver)
		{
			m_ClickReceiver.SendMessage(m_ClickProcName + "Close", SendMessageOptions.DontRequireReceiver);
		}
		return true;
	}

	/// <summary>
	/// Returns false only when drag is off or the list is empty; every other path returns true. It
	/// handles rebound, press start, dragging and release in that order within one frame.
	/// </summary>
	private bool OnDrag()
	{
		if (!m_bEnableDrag || m_listChildren.Count == 0)
		{
			m_fMoveSpeed = 0f;
			m_bTargetEnable = false;
			return false;
		}
		if (m_Type == DMListView.Type.Vertical)
		{
			// Overscroll moves back by reboundSpeed times frame time; 100 units at 250 per second
			// take about 0.4 seconds.
			if (m_controler.transform.localPosition.y > m_fPosMax)
			{
				m_controler.transform.localPosition += Vector3.down * Time.deltaTime * reboundSpeed;
			}
			if (m_controler.transform.localPosition.y < m_fPosMin)
			{
				m_controler.transform.localPosition += Vector3.up * Time.deltaTime * reboundSpeed;
			}
		}
		else
		{
			if (m_controler.transform.localPosition.x > m_fPosMax)
			{
				m_controler.transform.localPosition += Vector3.left * Time.deltaTime * reboundSpeed;
			}
			if (m_controler.transform.localPosition.x < m_fPosMin)
			{
				m_controler.transform.localPosition += Vector3.right * Time.deltaTime * reboundSpeed;
			}
		}
		Rect rect = GetPanelScreenRect();
		Vector2 mousePos = Vector2.zero;
		// A non-negative result from the input helper counts as pressed.
		bool pressed = 0 <= CInputHelp.GetMousePosition(false, ref mousePos);
		if (pressed)
		{
			bool hoverOutside = false;
			// A press over a hovered widget that is neither this list, its parent, nor one of
			// their descendants is treated as no press, so widgets covering the panel do not start
			// a drag.
			if (null != UICamera.hoveredObject)
			{
				Transform hovered = UICamera.hoveredObject.transform;
				for (; null != hovered; hovered = hovered.parent)
				{
					if (hovered == transform || hovered == transform.parent)
					{
						break;
					}
				}
				if (null == hovered)
				{
					hoverOutside = true;
				}
			}
			pressed = !hoverOutside;
		}
		bool inside = pressed && rect.Contains(mousePos);
		if (inside)
		{
			activeDMList = this;
		}
		else
		{
			TrySetDisactiveDMList();
		}
		if (m_bClkingInside && !pressed)
		{
			// A release counts as a click only if the pointer never strayed more than 20 scaled
			// pixels on either axis. The entry is selected only when no inertia is running.
			bool isClick = 20f * CAppOSHelp.GetScale() >= Mathf.Abs(m_MaxOffset.x) && 20f * CAppOSHelp.GetScale() >= Mathf.Abs(m_MaxOffset.y);
			if (isClick && -1 != m_ClkedIndex && IsFinishDrag())
			{
				SetActive(m_ClkedIndex);
			}
			float offset = m_Type == DMListView.Type.Vertical ? -m_MaxOffset.y : m_MaxOffset.x;
			m_bTargetEnable = false;
			// The flick speed is the farthest offset over the press duration, clamped to 0.05 to 2
			// seconds and ±650 scaled units. Example at scale 1: 100 px in 0.2 s gives 500, below
			// 600, so it is dropped. 150 px gives 750, clamped to 650, which keeps coasting.
			float duration = Mathf.Clamp(Time.timeSinceLevelLoad - m_fMoveTimeLabor, 0.05f, 2f);
			m_fMoveTimeLabor = 0f;
			float speed = Mathf.Clamp(offset / duration, -650f * CAppOSHelp.GetScale(), 650f * CAppOSHelp.GetScale());
			if (System.Math.Abs(speed) > System.Math.Abs(m_fMoveSpeed))
			{
				m_fMoveSpeed = speed;
			}
			if (System.Math.Abs(m_fMoveSpeed) < 600f * CAppOSHelp.GetScale())
			{
				m_fMoveSpeed = 0f;
			}
			m_fMoveSpeed *= speedUp;
			m_bTargetEnable = false;
			m_bClkingInside = false;
			AutoLayout();
			m_MaxOffset.x = 0f;
			m_MaxOffset.y = 0f;
			m_ClkedIndex = -1;
			if (m_ReceiveTarget != null)
			{
				m_ReceiveTarget.SendMessage("OnMouseUp", fStep, SendMessageOptions.DontRequireReceiver);
			}
			return true;
		}
		if (pressed)
		{
			m_bTargetEnable = false;
			// Only a press that starts inside the panel begins a drag; sliding in from outside
			// does not.
			if (!m_bClkingInside && inside)
			{
				m_bClkingInside = true;
				m_ClkPos = new Vector2(mousePos.x, mousePos.y);
				m_MaxOffset = Vector2.zero;
				m_ClikingRootPos = m_Type == DMListView.Type.Vertical ? m_controler.transform.localPosition.y : m_controler.transform.localPosition.x;
				m_ClkedIndex = CalcClkItem(m_ClkPos);
				m_fMoveTimeLabor = Time.timeSinceLevelLoad;
				if (null != m_ClickReceiver && !string.IsNullOrEmpty(m_ClickProcName))
				{
					m_ClickReceiver.SendMessage(m_ClickProcName, new Vector3(m_ClkPos.x, m_ClkPos.y, m_ClkedIndex), SendMessageOptions.DontRequireReceiver);
				}
				return true;
			}
			if (m_bClkingInside)
			{
				float offsetX = mousePos.x - m_ClkPos.x;
				float offsetY = mousePos.y - m_ClkPos.y;
				m_MaxOffset.x = Mathf.Abs(m_MaxOffset.x) < Mathf.Abs(offsetX) ? offsetX : m_MaxOffset.x;
				m_MaxOffset.y = Mathf.Abs(m_MaxOffset.y) < Mathf.Abs(offsetY) ? offsetY : m_MaxOffset.y;
				Vector3 pos = m_controler.transform.localPosition;
				if (m_Type == DMListView.Type.Vertical)
				{
					float dragY = m_ClkPos.y - mousePos.y;
					// A 10-pixel dead zone on the axis of travel keeps small jitter during a tap
					// from moving the list.
					if (10f <= Mathf.Abs(dragY))
					{
						pos.y = m_ClikingRootPos + dragY;
						if (isCanRebound)
						{
							pos.y = Mathf.Clamp(pos.y, m_fPosMin - reboundDistance, m_fPosMax + reboundDistance);
						}
						else
						{
							pos.y = Mathf.Clamp(pos.y, m_fPosMin, m_fPosMax);
						}
					}
				}
				else
				{
					float dragX = mousePos.x - m_ClkPos.x;
					if (10f <= Mathf.Abs(dragX))
					{
						pos.x = m_ClikingRootPos + dragX;
						if (isCanRebound)
						{
							pos.x = Mathf.Clamp(pos.x, m_fPosMin - reboundDistance, m_fPosMax + reboundDistance);
						}
						else
						{
							pos.x = Mathf.Clamp(pos.x, m_fPosMin, m_fPosMax);
						}
					}
				}
				// With the pointer back exactly on the press point, the container is not written
				// and inertia is cleared.
				if (mousePos == m_ClkPos)
				{
					m_fMoveSpeed = 0f;
				}
				else
				{
					m_controler.transform.localPosition = pos;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Example: limits 200 to 400 and position 250 give a step of 0.25. Horizontally the maximum is
	/// the start of the list, so the step reads 1 at the first entry and 0 at the end.
	/// </summary>
	private void OnSendPosChanged()
	{
		float range = m_fPosMax - m_fPosMin;
		if (0.0001f < range)
		{
			if (m_Type == DMListView.Type.Vertical)
			{
				fStep = (m_controler.transform.localPosition.y - m_fPosMin) / range;
			}
			else
			{
				fStep = (m_controler.transform.localPosition.x - m_fPosMin) / range;
			}
		}
		else
		{
			fStep = -1f;
		}
		if (null != m_ReceiveTarget && !string.IsNullOrEmpty(m_ReceiveProcName))
		{
			m_ReceiveTarget.SendMessage(m_ReceiveProcName, fStep, SendMessageOptions.DontRequireReceiver);
		}
		if (null != m_ProcessBar)
		{
			m_ProcessBar.SetStep(fStep);
		}
		if (m_listChildren.Count == 0)
		{
			return;
		}
		float scaleX = GetLocalScaleX();
		float scaleY = GetLocalScaleY();
		float viewMin;
		float viewMax;
		if (m_Type == DMListView.Type.Vertical)
		{
			viewMax = m_panel.clipRange.y + 0.5f * m_panel.clipRange.w;
			viewMin = m_panel.clipRange.y - 0.5f * m_panel.clipRange.w;
		}
		else
		{
			viewMin = m_panel.clipRange.x - 0.5f * m_panel.clipRange.z;
			viewMax = m_panel.clipRange.x + 0.5f * m_panel.clipRange.z;
		}
		float rootPos = m_Type == DMListView.Type.Vertical ? m_controler.transform.localPosition.y : m_controler.transform.localPosition.x;
		for (int i = 0; i < m_listChildren.Count; i++)
		{
			DMListViewItem item = m_listChildren[i].GetComponent<DMListViewItem>();
			if (null == item)
			{
				IHelp.GetLogManager().Log("[Error]:Can't Find DMListViewItem Index :" + i.ToString());
				continue;
			}
			float itemMin;
			float itemMax;
			if (m_Type == DMListView.Type.Vertical)
			{
				itemMax = item.transform.localPosition.y * scaleY + rootPos;
				itemMin = itemMax - item.GetLength() * scaleY;
			}
			else
			{
				itemMin = item.transform.localPosition.x * scaleX + rootPos;
				itemMax = itemMin + item.GetLength() * scaleX;
			}
			// In a normal list, entries wholly outside the view are deactivated. On reactivation
			// each entry is sent OnActive or OnDisactive again to match the current active index.
			if (!isCommonItemList)
			{
				if (itemMin > viewMax || itemMax < viewMin)
				{
					m_listChildren[i].gameObject.SetActive(false);
				}
				else
				{
					bool wasActive = m_listChildren[i].gameObject.activeSelf;
					m_listChildren[i].gameObject.SetActive(true);
					if (!wasActive)
					{
						m_listChildren[i].gameObject.SendMessage(m_nActiveIndex == i ? "OnActive" : "OnDisactive", SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			else
			{
				// Pooled recycling works on y. When the first entry's bottom is more than one
				// length above the view, it moves below the last entry. Example: length 100 and
				// last at -800 give -900, data index 9, moved only if totalCount exceeds 9.
				// Because this sits inside the per-entry loop, one call can recycle several
				// entries.
				DMListViewItem firstItem = m_listChildren[0].GetComponent<DMListViewItem>();
				float firstBottom = firstItem.transform.localPosition.y * scaleY + rootPos - firstItem.GetLength() * scaleY;
				float upperLimit = viewMax + firstItem.GetLength() * scaleY;
				if (firstBottom > upperLimit)
				{
					Transform first = firstItem.transform;
					float newY = m_listChildren[m_listChildren.Count - 1].localPosition.y - firstItem.GetLength();
					Vector3 newPos = new Vector3(first.localPosition.x, newY, first.localPosition.z);
					int newIndex = System.Math.Abs((int)(newPos.y / firstItem.GetLength()));
					if (newIndex < totalCount)
					{
						m_listChildren.Remove(first);
						first.localPosition = newPos;
						m_listChildren.Add(first);
						firstItem.SetIndex(newIndex);
						first.name = "item" + newIndex.ToString();
					}
				}
				DMListViewItem lastItem = m_listChildren[m_listChildren.Count - 1].GetComponent<DMListViewItem>();
				float lastTop = lastItem.transform.localPosition.y * scaleY + rootPos;
				float lowerLimit = viewMin - lastItem.GetLength() * scaleY;
				// The converse: when the last entry's top is more than one length below the view,
				// it moves above the first. Example: first at -300 gives -200, index -2, stored as
				// 2; a positive result would be above row 0 and is skipped.
				if (lastTop < lowerLimit)
				{
					Transform last = lastItem.transform;
					float newY = m_listChildren[0].localPosition.y + lastItem.GetLength();
					Vector3 newPos = new Vector3(last.localPosition.x, newY, last.localPosition.z);
					int newIndex = (int)(newPos.y / lastItem.GetLength());
					if (newIndex <= 0)
					{
						newIndex = System.Math.Abs(newIndex);
						m_listChildren.Remove(last);
						last.localPosition = newPos;
						m_listChildren.Insert(0, last);
						lastItem.SetIndex(newIndex);
						last.name = "item" + newIndex.ToString();
					}
				}
			}
		}
	}

	/// <summary>
	/// Screen factors against a 960x640 reference. Example: at 1280x720, x is 1.333 and y 1.125;
	/// Min returns 1.125 for both axes, while Both returns 1.333 here.
	/// </summary>
	private float GetLocalScaleX()
	{
		float scaleX = Screen.width / 960f;
		if (DMListView.Allign.Min == m_Allign)
		{
			float scaleY = Screen.height / 640f;
			return Mathf.Min(scaleX, scaleY);
		}
		return scaleX;
	}

	/// <summary>
	/// Mirror of GetLocalScaleX, with the 640 height as the primary factor.
	/// </summary>
	private float GetLocalScaleY()
	{
		float scaleY = Screen.height / 640f;
		if (DMListView.Allign.Min == m_Allign)
		{
			float scaleX = Screen.width / 960f;
			return Mathf.Min(scaleX, scaleY);
		}
		return scaleY;
	}
}
