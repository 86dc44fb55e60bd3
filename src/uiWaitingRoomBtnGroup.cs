/*
 * Action buttons shown for one other player in the waiting room. Every click handler except
 * OnClkInteractive looks that player up again by the stored user id through the scene manager, and
 * stops without doing anything if the role is not found. SetRoleTarget must run before any click
 * so that m_userID names the player. OnPageInit must run before the interactive handlers, because
 * they toggle the btnRoot2 child it caches. Card and chat clicks pass the target to their managers
 * and open their pages, and a gift click only updates an already open gift page. Follow, kick and
 * interactive actions go to the server as a CDataArray whose first int is the request code, and
 * Flush sends it.
 */
using System;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Scene;

public class uiWaitingRoomBtnGroup : MonoBehaviour
{
    /// <summary>
    /// Child btnRoot2 that holds the interactive action buttons. OnClkInteractive shows it, and it
    /// is hidden again after an interactive request is sent.
    /// </summary>
    private Transform m_activeGroupBtn = null;
    /// <summary>
    /// User id of the player these buttons act on. It is 0 until SetRoleTarget is called.
    /// </summary>
    private long m_userID = 0;


    void Awake()
    {
        m_userID = 0;
    }

    public void OnPageInit()
    {
        m_activeGroupBtn = this.transform.Find("btnRoot2");
    }

    void Start()
    {
    }

    /// <summary>
    /// Only the user id is kept and obj is not stored, so each click looks the role up again and
    /// gets null for a player who has left the scene.
    /// </summary>
    public void SetRoleTarget(ISceneBaseObj obj, long userID)
    {
        m_userID = userID;
    }

    private void OnClkCard()
    {
        ISceneBaseObj target = ZaldaDor.IHelp.GetSceneManager().FindRoleByUserID(m_userID);
        if (null == target)
        {
            return;
        }
        long userID = target.GetUserId();
        // The card data request and the card target are set before the card sub-page is shown.
        // OnOpen is sent only if CreateDelayBindWnd returns a window, and the open time is then
        // recorded on uiWaitingRoom.
        logicCardManager.GetInstance().RequestCardInfo(userID, false);
        logicCardManager.GetInstance().SetTarget(userID);

        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_SubViewCard);
        var obj = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_SubViewCard);

        if (null == obj)
        {
            return;
        }
        obj.SendMessage("OnOpen", SendMessageOptions.DontRequireReceiver);
        uiWaitingRoom.SetActiveCardTime(Time.timeSinceLevelLoad);
    }

    private void OnClkChat()
    {
        ISceneBaseObj target = ZaldaDor.IHelp.GetSceneManager().FindRoleByUserID(m_userID);

        if (null == target)
        {
            return;
        }

        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Chat);
        // The private target id is set before the forced switch to the private channel.
        CChatManager.GetInstance().PrivateTargetID = m_userID;
        CChatManager.GetInstance().SwitchChannelForced(enumChatChannel.enumChatChannel_Private);
    }

    private void OnClkFocus()
    {
        ISceneBaseObj target = ZaldaDor.IHelp.GetSceneManager().FindRoleByUserID(m_userID);
        if (null == target)
        {
            return;
        }

        ZaldaDor.CDataArray data = new ZaldaDor.CDataArray();
        // Payload is the request code, then the target's user id.
        data.Push((int)ZaldaDor.Net.CustomClient.CustomClient_Add_Player_Focus);
        data.Push(((ISceneRole)target).GetUserId());
        data.Flush();

        // IsFocused is set to 1 on the main role's user property right after the request is
        // flushed, without waiting for any reply.
        IHelp.GetMainRole().GetUserProperty().Add("IsFocused", 1);
    }

    private void OnClkGift()
    {
        ISceneBaseObj target = ZaldaDor.IHelp.GetSceneManager().FindRoleByUserID(m_userID);
        if (null == target)
        {
            return;
        }

        // The gift target (display name, empty by default, and user id) is set only when the gift
        // page already exists. Otherwise the click does nothing.
        if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_Gift))
        {
            CGiftManager.GetInstance().SetTarget(target.GetNetProperty().GetWideStr("Name", ""), ((ISceneRole)target).GetUserId());
        }
    }

    private void OnClkInteractive()
    {
        m_activeGroupBtn.gameObject.SetActive(true);
    }

    private void OnClkKick()
    {
        ISceneBaseObj target = ZaldaDor.IHelp.GetSceneManager().FindRoleByUserID(m_userID);
        if (null == target)
        {
            return;
        }

        // Kick request is the request code followed by the stored user id.
        ZaldaDor.CDataArray data = new ZaldaDor.CDataArray();
        data.Push((int)ZaldaDor.Net.CustomClient.CustomClient_KICKOUT_PLAYER);
        data.Push(m_userID);
        data.Flush();
    }

    /// <summary>
    /// Each interactive handler passes a fixed action id and a single flag to SendInterActiveMsg.
    /// Kiss sends 0 for the flag, and the other two send 1.
    /// </summary>
    private void OnClickShakeHands()
    {
        this.SendInterActiveMsg("10001", 1);
    }

    private void OnClickHug()
    {
        this.SendInterActiveMsg("10002", 1);
    }

    private void OnClickKiss()
    {
        this.SendInterActiveMsg("10003", 0);
    }

    private void SendInterActiveMsg(string action_id, int is_single)
    {
        ISceneBaseObj target = ZaldaDor.IHelp.GetSceneManager().FindRoleByUserID(m_userID);
        if (null == target)
        {
            return;
        }
        // Both sexes default to 0 and select the clip pair for this action from
        // CMutualAnimManager. If either clip is missing, no request is sent.
        int targetSex = target.GetNetProperty().GetInt("Sex", 0);
        int mySex = ZaldaDor.IHelp.GetMainRole().GetNetProperty().GetInt("Sex", 0);

        AnimationClip fc = null;
        AnimationClip tc = null;
        CMutualAnimManager.GetInstance().GetMutualAnimClip(action_id, mySex, targetSex, ref fc, ref tc);

        if (null == tc || null == fc)
        {
            return;
        }

        // Play time is the longer clip plus one second, in whole seconds. Clips of 2.4 s and 3.1 s
        // give 3.1 + 1 = 4.1, which Convert.ToInt32 rounds to 4.
        float maxPlayTime = null != fc ? fc.length : 0.0f;
        maxPlayTime = Mathf.Max(maxPlayTime, (null != tc ? tc.length : 0.0f)) + 1.0f;

        // action_id must be numeric, since a non-numeric string makes Convert.ToInt32 throw.
        int iActionID = Convert.ToInt32(action_id);


        // Payload order is request code, target user id, action id, single flag, then play time in
        // seconds.
        ZaldaDor.CDataArray data = new ZaldaDor.CDataArray();
        data.Push((int)ZaldaDor.Net.CustomClient.CustomClient_START_INTERACTIVE_ACTIONS);
        data.Push(m_userID);
        data.Push(iActionID);
        data.Push(is_single);
        data.Push(Convert.ToInt32(maxPlayTime));

        data.Flush();

        // The interactive button group is hidden only after a request is sent. The early returns
        // above leave it open.
        m_activeGroupBtn.gameObject.SetActive(false);
    }

    private void DoTestAction(string action_name)
    {
        long mainRoleID = ZaldaDor.IHelp.GetMainRole().GetUserId();
        CMutualAnimManager.GetInstance().PlayMutualAnim(action_name, mainRoleID, m_userID);
    }
}
