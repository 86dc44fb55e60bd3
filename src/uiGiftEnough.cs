/*
 * Fills the confirmation page for sending a gift the player already owns. OnPageInit caches three
 * labels, OnInit writes the owned count and the send text, and Update keeps the count label in
 * step with CPropManager every frame.
 */
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using UnityEngine;
using ZaldaDor;

//赠送礼物确认页面，道具足够

public class uiGiftEnough : MonoBehaviour {

	private UILabel m_GiftNum;
	private UILabel m_SendLabel;    // 赠送文字标签
	private UILabel m_NumName;

	/// <summary>
	/// Starts at -1 so the first Update writes the label, unless the amount itself is -1.
	/// </summary>
	private int m_lastOwnedCount;

	void Awake()
	{
		m_lastOwnedCount = -1;
	}

	public void OnPageInit()
	{
		m_GiftNum = transform.Find("price/Label_Mine1").GetComponent<UILabel>();
		m_SendLabel = transform.Find("text/Label_SendTarget").GetComponent<UILabel>();
		m_NumName = transform.Find("price/Label_Static").GetComponent<UILabel>();
	}

	void Update()
	{
		// The active gift's enum value is used directly as the prop ID.
		int nOwnedCount = CPropManager.GetInstance().GetPropAmount((int)CGiftManager.GetInstance().GetActiveGift());

		// The label is rewritten only when the count changes, not on every frame.
		if (nOwnedCount != m_lastOwnedCount)
		{
			m_lastOwnedCount = nOwnedCount;
			m_GiftNum.text = nOwnedCount.ToString();
		}
	}

	private void OnInit()
	{
		enumGift curGift = CGiftManager.GetInstance().GetActiveGift();
		m_GiftNum.text = CPropManager.GetInstance().GetPropAmount((int)curGift).ToString();
		
		//拥有
		m_NumName.text = CTextHelp.GetInstance().GetText("Wnd_Gift_NumName");
		// Format arguments are the gift name then the target player's name, as on the buy page.
		m_SendLabel.text = string.Format(CTextHelp.GetInstance().GetText("Wnd_Gift_Label_SendTarget"),CGiftManager.GetGiftTextName(curGift), CGiftManager.GetInstance().GetTargetName());
	}
}
