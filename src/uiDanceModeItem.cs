/*
 * A toggle cell in the dance-mode selection grid. OnPageInit caches the name label and check mark
 * once, and OnInitUi then sets the label from the mode id and seeds IsChecked from the room
 * manager's current mode list. The check mark is never changed directly: Start, OnEnable and
 * OnClkCheck raise IsNeedUpdate, and the next Update applies IsChecked.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor;
using ZaldaDor.Logic;
using System.Collections.Generic;

public class uiDanceModeItem : MonoBehaviour
{
	/// <summary>
	/// uiDanceModeSelect.OnConfirm reads this to rebuild the current mode list.
	/// </summary>
	public bool IsChecked = true;
	UILabel m_ItemName;
	Transform m_CheckRoot;
	bool IsNeedUpdate = false;

	private bool isPageInit = false;
	public void OnPageInit() {
		if (!isPageInit) {
			isPageInit = true;
			m_ItemName = transform.Find("Name").GetComponent<UILabel>();
			m_CheckRoot = transform.Find("Check");
		}
	}

	void Start()
	{
		IsNeedUpdate = true;
	}

	void OnEnable()
	{
		IsNeedUpdate = true;
	}

	/// <summary>
	/// Stays -1 until OnInitUi assigns a mode.
	/// </summary>
	public int m_ModeId=-1;
	public void OnInitUi(int modeID)
	{
		// OnPageInit must have run first, or the label is still null.
		m_ItemName.text = CTextHelp.GetInstance().GetText("Room_Dance_Mode_"+modeID);
		List<int> modeList=CRoomMananger.GetInstance().GetCurModeList();
		if(modeList.Contains(modeID))
		{
			IsChecked=true;
		}
		else
		{
			IsChecked=false;
		}
		m_ModeId=modeID;
	}

    void Update()
    {
        if (IsNeedUpdate)
        {
            IsNeedUpdate = false;
            if (IsChecked)
            {
                SetChecked(true);
            }
            else
            {
                SetChecked(false);
            }
        }
    }

    void SetChecked(bool isChecked)
    {
        m_CheckRoot.gameObject.SetActive(IsChecked);
    }

    void OnClkCheck()
    {
        IsChecked = !IsChecked;
        IsNeedUpdate = true;
    }
}
