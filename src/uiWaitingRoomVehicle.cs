/*
 * Lets the player pick other roles in the scene and send them a vehicle invite. OnPageInit binds
 * the buttons and list and stores the single static instance that ShowWnd uses; ShowWnd does
 * nothing before that. ShowWnd clears each role's "IsChoose" flag and generates one list item per
 * role except index 0. The row items toggle those flags, and Invite collects them.
 */
using ZaldaDor;
using ZaldaDor.Framework.Scene;
using UnityEngine;
using ZaldaDor.Framework.Misc;


public class uiWaitingRoomVehicle : MonoBehaviour
{
    private DMListView m_uiList;
    private static uiWaitingRoomVehicle s_instance;

    public void OnPageInit()
    {
        Transform btnClose = transform.Find("rootMin/BtnClose");
        if (null != btnClose)
        {
            UIEventListener.Get(btnClose.gameObject).onClick += OnClkClose;
        }

        Transform btnInvite = transform.Find("rootMin/BtnInvite");
        if (null != btnInvite)
        {
            UIEventListener.Get(btnInvite.gameObject).onClick += OnClkInvite;
        }

        m_uiList = CMiscHelp.GetChildComponent<DMListView>(this.transform, "list");

        s_instance = this;
    }

    public static void ShowWnd()
    {
        if (null == s_instance)
        {
            return;
        }

        s_instance.gameObject.SetActive(true);

        if (null != s_instance.m_uiList)
        {
            int i = 0;
            ISceneBaseObj roleObj = null;
            // Walks the scene roles by index until GetRoleObj returns null, resetting each
            // selection flag to 0.
            while((roleObj = IHelp.GetSceneManager().GetRoleObj(i++)) != null)
            {
                roleObj.GetUserProperty().Add("IsChoose", 0);
            }

            int roleNum = IHelp.GetSceneManager().GetRoleNum();
            // roleNum-1 items are generated, because each row shows role index+1 and skips index
            // 0.
            s_instance.m_uiList.GenerateItemList(roleNum - 1);
        }
    }

    void OnDestroy() 
    {
        // Clears the static reference so ShowWnd does not reach a destroyed object.
        s_instance = null;
    }

    private void OnClkClose(GameObject go)
    {
        gameObject.SetActive(false);
    }

    void OnClkInvite(GameObject go)
    {
        BetterList<long> idList = new BetterList<long>();
        int i = 0;
        ISceneBaseObj roleObj = null;
        while((roleObj = IHelp.GetSceneManager().GetRoleObj(i++)) != null)
        {
            // The main role is left out of the invite even if it is flagged.
            if (roleObj.GetUserProperty().GetInt("IsChoose", 0) != 0
                && roleObj.GetUserId() != IHelp.GetMainRole().GetUserId())
            {
                idList.Add(roleObj.GetUserId());
            }
        }
        // With no one selected the window stays open and nothing is sent.
        if (idList.size != 0)
        {
            CRoleVehicleLogic.SendInvitePartner(idList);
            gameObject.SetActive(false);
        }
    }
};
