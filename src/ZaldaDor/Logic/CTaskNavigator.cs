/*
 * Runs a task's navigation action, chosen by a numeric type. Go builds the handler map on first
 * use and checks the handler's EnableOpen. It then either runs the handler directly or, when the
 * handler is limited to the personal level and the player is elsewhere, asks for confirmation with
 * the type stored in a data array. The confirm callback reads that type back, runs the handler,
 * then leaves the current room.
 */
using ZaldaDor.DanceMode;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Misc;
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    public class CTaskNavigator
    {
        public static bool Go(int navType)
        {
            if (null == m_NavigatorLib) Init();
            ITaskNavigatorBase handler = null;
            // An unknown type or a null handler returns false and does nothing.
            if ( !m_NavigatorLib.TryGetValue( navType, out handler ) || null == handler ) return false;

            if (!handler.EnableOpen()) return false;

            if (handler.OnlyPersonalLevel()) 
            {
                //我们要判断是否在主大厅
                if (CLevelManager.GetInstance().IsLevel("personal"))                {
                    handler.OnTaskNavigator();
                }
                else 
                {
                    CDataArray context = new CDataArray();
                    context.Push(navType);
                    // Go returns true here even though the handler runs only later, if the player
                    // confirms.
                    CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel,
                              "waitingRoom_quit_confirm_tips",
                              OnQuitConfirmCallBack, context);
                }
              
            }
            else handler.OnTaskNavigator();

            return true;
        }

        /// <summary>
        ///  确定退出等待室的回调函数
        /// </summary>
        static void OnQuitConfirmCallBack(bool bConfirmed, CDataArray userData)
        {
            if (!bConfirmed)
            {
                return;
            }
            // Go pushed the type at index 0. A missing array yields -1, which has no handler.
            int navType = null!=userData ? userData.GetInt(0, -1) : -1;
            ITaskNavigatorBase handler = null;
            if (!m_NavigatorLib.TryGetValue(navType, out handler) || null == handler) return;

            //偷龙转凤
            //因为现在快速加入里面有一个OnFreshView，/和新的任务页面冲突，
            handler.OnTaskNavigator();

            //1.离开等待室
            CLeveluprewardConfig.GetInstance().SetCurrentOutLev();
            // If the card view window is open, it is destroyed. Otherwise the network state is
            // switched to waiting for the lobby login, unless it is already in that state, and a
            // packet is sent.
            Camera uiCamera = CRoot.GetInstance().GetCamera().GetUICamera();
            Transform root_card = null != uiCamera ? uiCamera.transform.Find("SubWnd_ViewCard") : null;
            if (null != root_card)
            {
                CMiscHelp.Destroy(root_card.gameObject);
            }
            else
            {
                if (enumNetState.enumNetStateWaittingLoginLobby != CRoot.GetInstance().GetNetControl().GetNetState())
                {
                    CRoot.GetInstance().GetNetControl().SetNetState(enumNetState.enumNetStateWaittingLoginLobby);
                    CDataArray account = new CDataArray();
                    account.Push(100);
                    account.Flush();
                }
            }
            
        }

        static void Init()
        {
            // Calling Init again keeps the map and replaces the handler under each key from 1 to
            // 16 with a new one.
            if (null == m_NavigatorLib) m_NavigatorLib = new Dictionary<int, ITaskNavigatorBase>();
            m_NavigatorLib[1] = new CNavigatorItem_1();
            m_NavigatorLib[2] = new CNavigatorItem_2();
            m_NavigatorLib[3] = new CNavigatorItem_3();
            m_NavigatorLib[4] = new CNavigatorItem_4();
            m_NavigatorLib[5] = new CNavigatorItem_5();
            m_NavigatorLib[6] = new CNavigatorItem_6();
            m_NavigatorLib[7] = new CNavigatorItem_7();
            m_NavigatorLib[8] = new CNavigatorItem_8();
            m_NavigatorLib[9] = new CNavigatorItem_9();
            m_NavigatorLib[10] = new CNavigatorItem_10();
            m_NavigatorLib[11] = new CNavigatorItem_11();
            m_NavigatorLib[12] = new CNavigatorItem_12();
            m_NavigatorLib[13] = new CNavigatorItem_13();
            m_NavigatorLib[14] = new CNavigatorItem_14();
            m_NavigatorLib[15] = new CNavigatorItem_15();
            m_NavigatorLib[16] = new CNavigatorItem_16();
        }

        static Dictionary<int, ITaskNavigatorBase>  m_NavigatorLib;
    }
}
