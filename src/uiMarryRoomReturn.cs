/*
 * Polls the network state every frame. Once it reports the lobby is logged on, it hides the UI
 * camera's Panel, tears down scene objects, sequences, resources and PVE mode, resets the root and
 * loads the loading scene aimed at "personal".
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Resource;
using ZaldaDor;
using ZaldaDor.Net;

public class uiMarryRoomReturn : MonoBehaviour{
	private void Update()
	{
		if (enumNetState.enumNetStateLogonLobby == CRoot.GetInstance().GetNetControl().GetNetState())
		{
            

			Camera uiCamera = IHelp.GetUICamera();
            Transform panelTransform = null != uiCamera ? uiCamera.transform.Find("Panel") : null;
			CMiscHelp.SetActive(panelTransform, false);
			
			// 销毁场景中的所有对象
			IHelp.GetSceneManager().DestroyAll(true);
			
			// 销毁所有的剧情
			CRoot.GetInstance().GetMovieSystem().DelSequenceAll();
			
			// 释放资源
			IResourceManager.ForceClearAll();
			
			// 关闭PVE模式
			CPveManager.GetInstance().StopPveMode();
			
			// 重置指定内容
			CRoot.GetInstance().Reset();
			
			// 设置
			CRoot.GetInstance().SetLoadingSceneName("personal");
			
			IHelp.DoLoadLevel("loading");
		}
	}
}
