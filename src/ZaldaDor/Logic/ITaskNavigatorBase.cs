/*
 * Defines the navigation handlers that CTaskNavigator runs by type. Each handler states whether it
 * is limited to the personal level and what it does. EnableOpen lets a handler refuse to start and
 * allows it by default. EnterDanceRoom builds the list of dance modes to match from a play mode
 * and a key mode, sets a common room type and starts quick join. The handlers here either call it
 * or open a UI page, depending on the current level.
 */
using ZaldaDor.DanceMode;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Misc;
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaDor.Logic
{
    public abstract class ITaskNavigatorBase
    {
        public abstract bool OnlyPersonalLevel();
        public abstract void OnTaskNavigator();

        public virtual bool EnableOpen() { return true; }

        protected void ShowTargetUI(enumPersonPage pageID)
        {
            CWndController.GetInstance().ShowUI(pageID);
        }

        protected void EnterDanceRoom(ENUM_PLAY_MODE playMode, ENUM_KEY_MODE keyMode) 
        {
            // PLAY_MODE_MAX is turned into PLAY_MODE_SCORE before the branches below.
            if (ENUM_PLAY_MODE.PLAY_MODE_MAX == playMode) playMode = ENUM_PLAY_MODE.PLAY_MODE_SCORE;

            // The mode list is cleared first, so modes from an earlier quick join are not kept.
            CRoomMananger.GetInstance().ClearCurModeList();
            if (ENUM_PLAY_MODE.PLAY_MODE_MAX == playMode)
            {
                if (ENUM_KEY_MODE.KEY_MODE_MAX == keyMode)
                {
                    List<int> allMode = CRoomMananger.GetInstance().GetALlMode();
                    for (int i = 0; i < allMode.Count; ++i)
                    {
                        CRoomMananger.GetInstance().SetCurModeList(allMode[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < 5; ++i)
                    {
                        CRoomMananger.GetInstance().SetCurModeList(CDanceModeManager.MakeDanceMode((int)keyMode, i));
                    }
                }
            }
            else
            {
                if (ENUM_KEY_MODE.KEY_MODE_MAX == keyMode)
                {
                    // With a specific play mode and KEY_MODE_MAX, modes for key indexes 0, 1 and 2
                    // with that play mode are added.
                    for (int i = 0; i < 3; ++i)
                    {
                        CRoomMananger.GetInstance().SetCurModeList(CDanceModeManager.MakeDanceMode(i, (int)playMode));
                    }
                }
                else
                {
                    // When both modes are given, exactly one mode is added.
                    CRoomMananger.GetInstance().SetCurModeList(CDanceModeManager.MakeDanceMode((int)keyMode, (int)playMode));
                }
            }

            // The room type and mode list are set before QuickJoin is called.
            CRoomMananger.GetInstance().CurRoomType = CRoomMananger.RoomType.RoomType_Common;
            CRoomMananger.GetInstance().QuickJoin();
        }
    }

    //打开快速加入页面。
    public class CNavigatorItem_1 : ITaskNavigatorBase
    {
        public override bool OnlyPersonalLevel() { return false; }
        public override void OnTaskNavigator()
        {
            if (CLevelManager.GetInstance().IsLevel("personal"))
            {
                // Traced through EnterDanceRoom, both MAX values give play mode SCORE with key
                // indexes 0 to 2.
                EnterDanceRoom(ENUM_PLAY_MODE.PLAY_MODE_MAX, ENUM_KEY_MODE.KEY_MODE_MAX);
            }
        }
    }

    //打开商城的购买页面
    public class CNavigatorItem_2 : ITaskNavigatorBase
    {
        public override bool OnlyPersonalLevel() { return false; }
        public override bool EnableOpen() {

            // Opening is allowed in the personal level, or in the waiting room only while the
            // player is not in the ready state.
            if (CLevelManager.GetInstance().IsLevel("personal")) return true;
            return CLevelManager.GetInstance().IsLevel("waitingroom") && !WaitingRoomHelper.IsInReadyState();
        }
        public override void OnTaskNavigator()
        {
            if (CLevelManager.GetInstance().IsLevel("personal"))
            {
                ShowTargetUI(enumPersonPage.PersonPage_Shop);
            }
            else if (CLevelManager.GetInstance().IsLevel("waitingroom"))
            {
                //打开等房间的商店
                Camera uiCamera = IHelp.GetUICamera();
                Transform waittingroom = null != uiCamera ? uiCamera.transform.Find("Wnd_WaitingRoom") : null;
                uiWaitingRoom wi = (null != waittingroom) ? waittingroom.GetComponent<uiWaitingRoom>() : null;
                if (null != wi)
                {
                    // With DontRequireReceiver, no error is raised if no component handles
                    // OpenShop.
                    wi.SendMessage("OpenShop", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    //打开社交页面
    public class CNavigatorItem_3 : ITaskNavigatorBase
    {
        public override bool OnlyPersonalLevel() { return false; }
        public override void OnTaskNavigator()
        {
            if (CLevelManager.GetInstance().IsLevel("personal"))
            {
                ShowTargetUI(enumPersonPage.PersonPage_Chat);
            }
            else if (CLevelManager.GetInstance().IsLevel("waitingroom") || CLevelManager.GetInstance().IsLevel("marriage"))
            {
                // In the waiting room and marriage levels, this switches the waiting room chat
                // instead of opening the chat page.
                uiWaitingRoomChat.ChangeWaittingRoomChat();
            }
        }
    }


    //进入所有的黑白炫酷
    public class CNavigatorItem_4 : ITaskNavigatorBase
    {
        public override bool OnlyPersonalLevel() { return false; }
        public override void OnTaskNavigator()
        {
            if (CLevelManager.GetInstance().IsLevel("personal"))
            {
                // With play mode MAX and key mode PAOPAO, EnterDanceRoom adds only the mode for
                // PAOPAO with SCORE.
                EnterDanceRoom(ENUM_PLAY_MODE.PLAY_MODE_MAX, ENUM_KEY_MODE.KEY_MODE_PAOPAO);
            }
        }
    }
}
