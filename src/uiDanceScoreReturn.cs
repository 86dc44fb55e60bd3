using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Net;
using UnityEngine;
using ZaldaDor.Framework.Level;

/// <summary>
/// Leave button on the score screen. It asks the server to return to the lobby, and Update finishes
/// the scene change once the lobby is reached.
/// </summary>
public class uiDanceScoreReturn : MonoBehaviour 
{
    void Update()
    {
        // This polls every frame. Once the lobby logon state is reached, the match scene, movies,
        // resources, PVE mode and root state are all torn down. The loading scene is then loaded
        // with "personal" set as the scene to load after it.
        if (enumNetState.enumNetStateLogonLobby == CRoot.GetInstance().GetNetControl().GetNetState())
        {
            Camera oCamera = IHelp.GetUICamera();
            Transform pFadeInOutWnd = (null != oCamera) ? oCamera.transform.Find("Panel") : null;
            ZaldaDor.Framework.Misc.CMiscHelp.SetActive(pFadeInOutWnd, false);

            IHelp.GetSceneManager().DestroyAll(true);						//销毁场景
            CRoot.GetInstance().GetMovieSystem().DelSequenceAll();			//销毁影片
            IResourceManager.ForceClearAll();
            CPveManager.GetInstance().StopPveMode();
            CRoot.GetInstance().Reset();
            CRoot.GetInstance().SetLoadingSceneName("personal");
            IHelp.DoLoadLevel("loading");
        }
    }

    void OnClick()
    {
        // While the user guide locks the screen, the confirm dialog is skipped and the quit
        // proceeds at once.
        if (CUserGuideHelp.GetInstance().CheckScreenLocked())
        {
            OnQuitConfirmCallBack(true, null);
            return;
        }
        
        if (CQualifyingManager.GetInstance().IsQualifyingGame)
        {
            OnQuitQualifying();
        }else
        {
            ZaldaDor.Framework.Misc.CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, "waitingRoom_quit_confirm_tips", OnQuitConfirmCallBack);
        }
        
        
    }

    void OnQuitConfirmCallBack(bool bConfirmed, CDataArray userData)
    {
        if (!bConfirmed)
        {
            return;
        }
        // This sets which page opens after returning to the lobby.
        if (CQualifyingManager.GetInstance().IsQualifyingGame)
        {
            CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_Qualifying);
        }
        else if (CPveManager.GetInstance().IsPveMode())
        {
            // The page the PVE stage's own return opens (GameStagePVE): whichever of the two sees the lobby first tears the stage down.
            CRoot.GetInstance().SetOpenPage(PVE_MODE.PVE_MODE_PERSONAL == CPveManager.CurMode ? enumPersonPage.PersonPage_PVE : enumPersonPage.PersonPage_NewGuildChallenge);
        }
        else
        {
            CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_CreateRoom);
        }

        CLeveluprewardConfig.GetInstance().SetCurrentOutLev();
        Camera oCamera = CRoot.GetInstance().GetCamera().GetUICamera();
        Transform viewCard = (null != oCamera) ? oCamera.transform.Find("SubWnd_ViewCard") : null;
        // When the opponent card window is open, confirming only closes that window, and no lobby
        // request is sent.
        if (null != viewCard)
        {//弹出对手资料界面
            viewCard.parent = null;
            ZaldaDor.Framework.Misc.CMiscHelp.Destroy(viewCard.gameObject);
        }
        else
        {
            // The state check keeps request 100 from being sent twice while the lobby login is
            // already pending.
            if (enumNetState.enumNetStateWaittingLoginLobby != CRoot.GetInstance().GetNetControl().GetNetState())
            {
                CRoot.GetInstance().GetNetControl().SetNetState(enumNetState.enumNetStateWaittingLoginLobby);

                CDataArray aoBuffer = new CDataArray();
                aoBuffer.Push(100);
                aoBuffer.Flush();
            }
        }
    }

    /// <summary>
    /// A qualifying game leaves without confirmation. It loads the loading scene right away instead
    /// of waiting for Update to see the lobby state.
    /// </summary>
    void OnQuitQualifying()
    {
        CLeveluprewardConfig.GetInstance().SetCurrentOutLev();
        CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_Qualifying);
        if (enumNetState.enumNetStateWaittingLoginLobby != CRoot.GetInstance().GetNetControl().GetNetState())
        {
            CRoot.GetInstance().GetNetControl().SetNetState(enumNetState.enumNetStateWaittingLoginLobby);

            CDataArray aoBuffer = new CDataArray();
            aoBuffer.Push(100);
            aoBuffer.Flush();
        }
        
        CRoot.GetInstance().SetLoadingSceneName("personal");
        IHelp.DoLoadLevel("loading");
        
    }
    
	
}
