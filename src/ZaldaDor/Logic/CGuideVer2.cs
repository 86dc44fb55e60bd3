/*
 * A singleton that holds the current guide task id and shows a guide step. The task id starts at
 * GuideTaskID.Count. ShowGuideStep acts only in the personal and waitingroom levels. There it gets
 * the guide window, activates it and passes the given task id to its OnShowGuideStepProc handler.
 * The TaskID property is not read by ShowGuideStep.
 */
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Level;
using UnityEngine;

namespace ZaldaDor.Logic
{
public class CGuideVer2{
	private GuideTaskID m_TaskID;

	public GuideTaskID TaskID
	{
		set { m_TaskID = value; }
		get { return m_TaskID; }
	}

    CGuideVer2()
    {
		m_TaskID = GuideTaskID.Count;
	}

	private static CGuideVer2 s_Instance;
	public static CGuideVer2 GetInstance()
	{
		if (s_Instance == null)
		{
			s_Instance = new CGuideVer2();
		}
		return s_Instance;
	}

	public void ShowGuideStep( int taskID )
	{
		if( ( false == CLevelManager.GetInstance().IsLevel( "personal" ) ) &&
			( false == CLevelManager.GetInstance().IsLevel( "waitingroom" ) ) )
		{
			return;
		}

		GameObject TaskWnd = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_GuideVer2);
		if (null != TaskWnd)
		{
			TaskWnd.gameObject.SetActive(true);
			// With DontRequireReceiver, nothing is reported when no component on the window
			// handles the message.
			TaskWnd.SendMessage("OnShowGuideStepProc", taskID, SendMessageOptions.DontRequireReceiver);
		}
	}
}
}
