/*
 * Shows a gift result's label, then destroys its own GameObject once the result's aniTime has
 * elapsed. OnDestroy cancels the pending timer and clears CGiftManager.isShow, however the object
 * is removed.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor;

public class uiGiftCheck : MonoBehaviour {

	public UILabel m_ShowLabel;
	
	// 显示并开始执行特效
	public void Init(CGiftResultInfo curGiftInfo)
	{
		if(curGiftInfo == null) return;
		if(m_ShowLabel)
		{
			m_ShowLabel.text = curGiftInfo.ShowLabel;
		}
		// Cancels any timer left by an earlier Init, so only one end callback stays pending.
		IHelp.GetEventManager().StopEvent(OnGetAnimEnd);
		IHelp.GetEventManager().PushOnce(curGiftInfo.aniTime,OnGetAnimEnd);
	}

	private void OnGetAnimEnd(bool firstCall, float fTimeDelta, int userData)
	{
		Destroy(gameObject);
	}

	private void OnShowNext()
	{
		Destroy(gameObject);
	}

	private void OnDestroy()
	{
		IHelp.GetEventManager().StopEvent(OnGetAnimEnd);
		CGiftManager.isShow = false;
	}
}
