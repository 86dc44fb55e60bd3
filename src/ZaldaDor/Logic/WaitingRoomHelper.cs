/*
 * Static helper for the waiting room and the marriage room. It shows or hides room windows found
 * under the UI camera and answers questions about room roles from networked scene and role
 * properties. It sends room change requests by pushing values into a CDataArray and flushing it.
 * Random music and stage picks are made locally and go out through the same request methods.
 * StartWatchPropertyChange hooks OnPropertyChanged to property keys, and each change only raises a
 * static dirty flag that UI code reads and resets through the properties below.
 * StopWatchPropertyChange must unregister the same keys.
 */
using System;
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.DanceMode;

namespace ZaldaDor.Logic
{
	/// <summary>
	/// All members are static, so the dirty flags and cached modifier lists last for the whole
	/// process. State from one room carries into the next unless something resets it.
	/// </summary>
	public class WaitingRoomHelper
	{
        /// <summary>
        /// Raises IsUIVisibleChanged first, so the flag is set even when the camera or window is
        /// missing. It then shows or hides the waiting room window and enables or disables scene
        /// roles by index. Roles whose Hide property is 1 are skipped, so a hidden role is not
        /// switched back on.
        /// </summary>
        public static void SetWaitingRoomUIVisible(bool bShow)
        {
            IsUIVisibleChanged = true;

            Camera uiCamera = IHelp.GetUICamera();
            Transform wndTrans = (null != uiCamera) ? uiCamera.transform.FindChild("Wnd_WaitingRoom") : null;
            GameObject wnd = (null != wndTrans) ? wndTrans.gameObject : null;
            if (null != wnd)
            {
                wnd.SetActive(bShow);
            }

            ISceneBaseObj role = null;
            // The scan stops at the first index for which GetRoleObj returns null, so no role
            // after that index is reached.
            for (int i = 0; null != (role = IHelp.GetSceneManager().GetRoleObj(i)); ++i)
            {
                if (1 == role.GetNetProperty().GetInt("Hide", 0))
                {
                    continue;
                }

                role.SetEnable(bShow);

            }
        
        }

        /// <summary>
        /// Does the same window lookup for the marriage room window only. Roles are not touched and
        /// IsUIVisibleChanged is not set.
        /// </summary>
        public static void SetMarryRoomUIVisible(bool bShow)
        {
            Camera uiCamera = IHelp.GetUICamera();
            Transform wndTrans = (null != uiCamera) ? uiCamera.transform.FindChild("Wnd_WaittingMarriage") : null;
            GameObject wnd = (null != wndTrans) ? wndTrans.gameObject : null;
            if (null != wnd)
            {
                wnd.SetActive(bShow);
            }
        }

        /// <summary>
        /// Used as a guard. It is true only when the main role's ReadyState is 1 and that role is
        /// not the room owner, and in that case it also shows a hint to cancel ready first. The
        /// owner always gets false, whatever its ReadyState.
        /// </summary>
        public static bool IsInReadyState()
        {
            bool bState = (1 == IHelp.GetMainRole().GetNetProperty().GetInt("ReadyState", 0) && !IsRoomOwner());

            if (bState)
            {
                CMiscHelp.ShowMessageHint("Please_Cancel_Ready_Before", true);
            }

            return bState;

        }


        /// <summary>
        /// Asks the waiting room window's uiWaitingRoom component to hide its settings. It returns
        /// quietly when the camera, window or component is absent.
        /// </summary>
        public static void SetVisibleInvatie()
        {
            Camera uiCamera = IHelp.GetUICamera();
            Transform wnd = (null != uiCamera) ? uiCamera.transform.FindChild("Wnd_WaitingRoom") : null;
            if (wnd == null)
                return;

            uiWaitingRoom script =  wnd.GetComponent<uiWaitingRoom>();
            if (script == null)
                return;

            script.HideSettings();
        }

        /// <summary>
        /// Destroys the view card subwindow if it exists under the UI camera; otherwise nothing
        /// happens.
        /// </summary>
        public static void SetVisibleViewCard()
        {
            Camera uiCamera = IHelp.GetUICamera();
            Transform wnd = (null != uiCamera) ? uiCamera.transform.FindChild("SubWnd_ViewCard") : null;
            if (wnd == null)
                return;

            CMiscHelp.Destroy(wnd.gameObject);
        }

        /// <summary>
        /// Toggles the MainUI/bg child of the waiting room window, reached through its
        /// uiWaitingRoom component.
        /// </summary>
        public static void SetBackGroundShow( bool isShow)
        {
            Camera uiCamera = IHelp.GetUICamera();
            Transform wnd = (null != uiCamera) ? uiCamera.transform.FindChild("Wnd_WaitingRoom") : null;
            if (wnd == null)
                return;

            uiWaitingRoom script = wnd.GetComponent<uiWaitingRoom>();
            if (script == null)
                return;

            script.transform.Find("MainUI/bg").gameObject.SetActive(isShow);
        }

        /// <summary>
        /// Sends a message holding only this single value, with no room or player data.
        /// </summary>
        public static void StartDance()
        {
            CDataArray data = new CDataArray();
            data.Push(1093);
            data.Flush();
        }

		/// <summary>
		/// Checks the main role's own user id through the overload below.
		/// </summary>
		public static bool IsRoomOwner()
		{
			return IsRoomOwner(IHelp.GetMainRole().GetUserId());
		}

        /// <summary>
        /// A user is busy only when found in the scene with a nonzero NoResponseFlag. An unknown
        /// user id gives false.
        /// </summary>
        public static bool IsBusy(long user_id)
        {
            ISceneRole role = IHelp.GetSceneManager().FindRoleByUserID(user_id);

            return (null != role) && (0 != role.GetNetProperty().GetInt("NoResponseFlag", 0));
        }

		/// <summary>
		/// A nonzero scene RoomHost decides alone, and only that exact user id gets true. When
		/// RoomHost is 0, the code falls back to the role's own IsRoomHost property, and a role not
		/// in the scene gives false.
		/// </summary>
		public static bool IsRoomOwner(long user_id)
        {
            long hostUserId = IHelp.GetSceneManager().GetSceneNetProperty().GetLong("RoomHost", 0L);
            if (0 != hostUserId)
            {
                if (hostUserId != user_id)
                {
                    return false;
                }

                return true;
            }

            //形象俱乐部属性不需要同步，因此通过玩家本身的属性来判断
            ISceneRole role = IHelp.GetSceneManager().FindRoleByUserID(user_id);
            return null != role && (0 != role.GetNetProperty().GetInt("IsRoomHost", 0));
        }

        /// <summary>
        /// True when user_id equals RoomHostId1 or RoomHostId2. Both default to 0 when unset, so a
        /// user_id of 0 matches in that case.
        /// </summary>
        public static bool IsCouple(long user_id)
        {
            long userId1 = IHelp.GetSceneManager().GetSceneNetProperty().GetLong("RoomHostId1", 0L);
            long userId2 = IHelp.GetSceneManager().GetSceneNetProperty().GetLong("RoomHostId2", 0L);
            if (userId1 != user_id && userId2 != user_id)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The second pushed value is the int value of type, the same slot that the music, scene
        /// and mode requests fill with 2, 1 and 3. Only room names are checked for sensitive words;
        /// a hit shows a hint and nothing is sent.
        /// </summary>
        public static void RequestChangeRoomInfo(enumChangeRoomInfoType type, string appendParam)
        {
            // Relies on ChangeScene being the lowest valid value and Count the end marker;
            // anything outside that range is dropped without a message.
            if (type < enumChangeRoomInfoType.ChangeScene || type >= enumChangeRoomInfoType.Count)
            {
                return;
            }

            // check sensitive name
            if (enumChangeRoomInfoType.ChangeRoomName == type && CSensitiveWordManager.GetInstance().IfExistSensitiveWord(appendParam))
            {
                CMsgManager.GetInstance().PushHintUseTextHelp("Room_Invalid_Name_Exist_Sensitive_Word", true);
                return;
            }

            CDataArray data = new CDataArray();
            data.Push((int)DataProtoType.net_modify_property_player);
            data.Push((int)type);
            data.Push(appendParam);
            data.Flush();
        }

        /// <summary>
        /// Sends second value 2 followed by music id, difficulty, star level and random range.
        /// Right after sending, it records on CSongManager whether the range was random and marks
        /// the random pick as successful, without waiting for any reply.
        /// </summary>
        public static void RequestChangeDanceMusic(int musicID, int difficuty, int starLevel, enumRandomMusicRange appendParam4)
        {
            CDataArray data = new CDataArray();
            data.Push((int)DataProtoType.net_modify_property_player);
            data.Push(2);
            data.Push(musicID);
            data.Push(difficuty);
            data.Push(starLevel);
            data.Push((int)appendParam4);
            data.Flush();

            CSongManager.GetInstance().IsRandomLocal = (enumRandomMusicRange.None != appendParam4);
            CSongManager.GetInstance().IsRandomSuccess = true;
        }

        /// <summary>
        /// Sends second value 1, then the scene id, then -1 for a random scene or 0 for a chosen
        /// one. DanceSceneManager's local random flags are set right after sending.
        /// </summary>
        public static void RequestChangeDanceScene(int sceneID, bool isRandomScene)
        {
            CDataArray data = new CDataArray();
            data.Push((int)DataProtoType.net_modify_property_player);
            data.Push(1);
            data.Push(sceneID);
            data.Push(isRandomScene ? -1 : 0);
            data.Flush();

            DanceSceneManager.IsRandomLocal = isRandomScene;
            DanceSceneManager.IsRandomSuccess = true;
        }

        /// <summary>
        /// Sends second value 3, then the local play mode and the local key mode, in that order.
        /// </summary>
        public static void RequestChangeDanceMode()
        {
            CDataArray data = new CDataArray();
            data.Push((int)DataProtoType.net_modify_property_player);
            data.Push(3);
            data.Push((int)CDanceModeManager.LocalPlayMode);
            data.Push((int)CDanceModeManager.LocalKeyMode);
            data.Flush();
        }

        /// <summary>
        /// Draws a random song from the selected song group and retries while GetSongId returns a
        /// negative id. It then sends the song with a difficulty and that difficulty's star level
        /// through RequestChangeDanceMusic.
        /// </summary>
        public static void SendRandomDanceMusic()
        {
            // Counts draws for this call only; resetting it here makes the retry limit apply per
            // call.
            s_CnterRandomMusic = 0;

            // random music range, generate all music id.
            enumRandomMusicRange range = CSongManager.GetInstance().RandomRange;

            int groupSize = CSongManager.GetInstance().GetGroupSize((int)CSongManager.GetInstance().SelectedGroup);
            int musicid = -1;
            // At most five draws are made, and the fifth ends the loop with a log entry. An empty
            // group skips the loop, so musicid stays -1.
            while (groupSize > 0 && musicid < 0)
            {
                // Unity's int Random.Range excludes its upper bound, so index runs from 0 to
                // groupSize - 1.
                int index = UnityEngine.Random.Range(0, groupSize);
                index = Mathf.Clamp(index, 0, groupSize - 1);

                musicid = CSongManager.GetInstance().GetSongId((int)CSongManager.GetInstance().SelectedGroup, index);

                if ((++s_CnterRandomMusic) >= 5)
                {
                    IHelp.GetLogManager().LogFile("Random music, music id is invalid.");
                    break;
                }
            }

            // Difficulty stays 0 when the room's RoomLvType is 1. Any other value gets a random
            // level of 0, 1 or 2, which is cast to enumDifficutyLevel for the star lookup.
            int level = 0;
            int roomLv = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("RoomLvType", 0);
            if (1 != roomLv)
            {
                level = UnityEngine.Random.Range(0, 3);
                level = Mathf.Clamp(level, 0, 2);
            }
            int musicStarLevel = CMusicManager.GetInstance().GetMusicDifficutyStar(musicid, (enumDifficutyLevel)level);
            RequestChangeDanceMusic(musicid, level, musicStarLevel, range);
        }

        /// <summary>
        /// Picks a random stage other than the current one and sends it as a random scene change.
        /// </summary>
        public static void SendRandomDanceScene()
        {
            // random dance scene, get all index, sub stage number, sub one for the current stage model.
            int currentStage = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("StageModel", -1) - 1;
            // Example: StageModel 5 gives currentStage 4, so scene id 4 is left out. A missing
            // StageModel defaults to -1, which gives -2 and excludes nothing. Table index 0 is
            // never offered, and ids of 0 or below are skipped.
            List<int> indexStage = new List<int>();
            int count = DanceSceneManager.GetInstance().GetSceneCount();
            for (int i = 1; i < count; ++i)
            {
                int sceneID = DanceSceneManager.GetInstance().GetSceneID(i);
                if (0 < sceneID && currentStage != sceneID)
                {
                    indexStage.Add(sceneID);
                }
            }

            // random get a scene
            int sceneid = 1;
            // When no scene qualifies, scene id 1 is sent, still flagged as random.
            if (0 < indexStage.Count)
            {
                int index = UnityEngine.Random.Range(0, indexStage.Count);
                index = Mathf.Clamp(index, 0, indexStage.Count - 1);
                sceneid = indexStage[index];
            }
            RequestChangeDanceScene(sceneid, true);
        }

        /// <summary>
        /// Copies the scene's KeyMode and PlayMode into CDanceModeManager's static state even when
        /// labelMode is null. The label text comes from the key Room_Dance_Mode_ plus the combined
        /// mode number. Heart play mode gets one tint and every other play mode gets another.
        /// </summary>
        public static void SetModeInfo(UILabel labelMode)
        {
            CDanceModeManager.KeyMode = (ENUM_KEY_MODE)IHelp.GetSceneManager().GetSceneNetProperty().GetInt("KeyMode", 0);
            CDanceModeManager.PlayMode = (ENUM_PLAY_MODE)IHelp.GetSceneManager().GetSceneNetProperty().GetInt("PlayMode", 0);

            if (null != labelMode)
            {
                int mode = CDanceModeManager.MakeDanceMode((int)CDanceModeManager.KeyMode, (int)CDanceModeManager.PlayMode);
                labelMode.text = CTextHelp.GetInstance().GetText("Room_Dance_Mode_" + mode);

                if (ENUM_PLAY_MODE.PLAY_MODE_HEART == CDanceModeManager.PlayMode)
                {
                    labelMode.color = new Color(1.0f, 0.855f, 0.8667f, 1.0f);
                }
                else
                {
                    labelMode.color = new Color(0.255f, 1.0f, 0.8667f, 1.0f);
                }
            }
        }

        /// <summary>
        /// Reads the random range, music id and level from scene properties, with defaults 0, -1
        /// and 1. It formats them with the key mode last stored in CDanceModeManager, so calling
        /// SetModeInfo first keeps that key mode current.
        /// </summary>
        public static void SetMusicInfo(UILabel infoHost)
        {
            int randommusicid = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("RandomMusicId", 0);
            int musicid = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("MusicId", -1);
            int musiclevel = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("MusicLevel", 1);
            SetMusicInfo(infoHost, (enumRandomMusicRange)randommusicid, musicid, (enumDifficutyLevel)musiclevel, CDanceModeManager.KeyMode);
        }

        /// <summary>
        /// Writes either a random range caption or a colored difficulty followed by the music name.
        /// A null label does nothing.
        /// </summary>
        public static void SetMusicInfo(UILabel infoHost, enumRandomMusicRange randomRange, int musicID, enumDifficutyLevel diffLevel, ENUM_KEY_MODE keyMode)
        {
            if (null == infoHost)
            {
                return;
            }
            // Any random range takes precedence over the music id. The key uses the absolute
            // value, so range values -2 and 2 both read random_music_range_2.
            if (enumRandomMusicRange.None != randomRange)
            {
                string idKey = "random_music_range_" + Mathf.Abs((int)randomRange);
                infoHost.text = CTextHelp.GetInstance().GetText(idKey);
                return;
            }

            // An unknown music id clears the label.
            CMusicDescription info = CMusicManager.GetInstance().GetMusicDescription(musicID);
            if (info == null)
            {
                infoHost.text = "";
                return;
            }

            // Classic key mode takes its star count from the song's BPM and ignores diffLevel.
            // Otherwise level 0 uses the easy stars, Hard uses the hard stars, and any other level
            // uses the normal stars.
            int diffcut = 1;

            if (ENUM_KEY_MODE.KEY_MODE_CLASSICS == keyMode)
            {
                diffcut = CMusicManager.GetInstance().GetClassicalKeyStarCount(info._Bpm);
            }
            else if(0 == diffLevel)
            {
                diffcut = info._StarEasy;
            }
            else if (enumDifficutyLevel.Hard == diffLevel)
            {
                diffcut = info._StarHard;
            }
            else
            {
                diffcut = info._StarNormal;
            }

            // Star counts up to 3 get the first color, 4 to 6 the second, and above 6 the third.
            // For example, a 5-star song takes the middle color.
            string starColor = string.Empty;
            if (diffcut <= 3)
            {
                starColor = "b6f94d";
            }
            else if (diffcut > 3 && diffcut <= 6)
            {
                starColor = "33beff";
            }
            else
            {
                starColor = "ff4bac";
            }

            // The bracketed hex and [-] are NGUI label color markup. Only the difficulty caption
            // and star count are colored; the music name after the space keeps the label's own
            // color.
            infoHost.text = "[" + starColor + "][" + CTextHelp.GetInstance().GetText("music_difficulty_level") + diffcut + "][-] " + info._MusicName;
        }

        // give a gift to others, modifiers
        public static string GetSenderModifier()
        {
            // The list is filled on first use from the pipe-separated text under
            // send_gift_modifier_sender. If that text is empty, the list stays empty, each later
            // call tries the load again, and an empty string is returned.
            if (0 == s_GiftModifierSender.Count)
            {
                InitModifierLib(CTextHelp.GetInstance().GetText("send_gift_modifier_sender", ""), ref s_GiftModifierSender);
            }

            if (0 == s_GiftModifierSender.Count)
            {
                return "";
            }

            return s_GiftModifierSender[CMathHelp.RandomRange(0, s_GiftModifierSender.Count - 1)];
        }

        // recieve a gift, modefiers
        public static string GetReceiverModifier()
        {
            // Uses the same lazy load and empty-string fallback as the sender list, with the text
            // under send_gift_modifier_receiver.
            if (0 == s_GiftModifierReceiver.Count)
            {
                InitModifierLib(CTextHelp.GetInstance().GetText("send_gift_modifier_receiver", ""), ref s_GiftModifierReceiver);
            }

            if (0 == s_GiftModifierReceiver.Count)
            {
                return "";
            }
            return s_GiftModifierReceiver[CMathHelp.RandomRange(0, s_GiftModifierReceiver.Count - 1)];
        }

        /// <summary>
        /// Splits on '|' and appends each non-empty piece, so "a||b" adds a and b. A null or empty
        /// group adds nothing. It never clears the list, so callers load only while the list is
        /// empty.
        /// </summary>
        private static void InitModifierLib(string modifierGroup, ref List<string> modifierContainer)
        {
            if (string.IsNullOrEmpty(modifierGroup))
            {
                return;
            }

            string[] modifierList = modifierGroup.Split('|');
            for (int i = 0, len = modifierList.Length; i < len; ++i)
            {
                if (string.IsNullOrEmpty(modifierList[i]))
                {
                    continue;
                }
                modifierContainer.Add(modifierList[i]);
            }
        }

        /// <summary>
        /// Resets the selected role and most dirty flags and turns IsShowCurrentUI on before
        /// registering OnPropertyChanged. The room owner, ready state, UI visibility and marriage
        /// room flags keep their earlier values.
        /// </summary>
        public static void StartWatchPropertyChange()
        {
            CurrentSelectRole = 0;
            IsNeedRefreshRoomID = false;
            IsNeedRefreshRoomName = false;
            IsNeedRefreshRoomPwd = false;
            IsNeedRefreshMusicName().Data = false;
            IsNeedRefreshSceneName().Data = false;
            IsRoomTopCard = false;
            IsNeedRefreshDanceMode().Data = false;
            s_IsNeedRefreshTeamID = false;
            s_IsShowCurrentUI = true;

            // Room-wide keys are watched on the scene properties, and the last four player keys on
            // the main role's properties.
            IHelp.GetSceneManager().GetSceneNetProperty().RegisterWatchKey("RoomName", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().RegisterWatchKey("RoomPwd", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().RegisterWatchKey("MusicId", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().RegisterWatchKey("MusicLevel", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().RegisterWatchKey("StageModel", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().RegisterWatchKey("RoomHost", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().RegisterWatchKey("RandomMusicId", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().RegisterWatchKey("RandomStageModel", OnPropertyChanged); 
            IHelp.GetSceneManager().GetSceneNetProperty().RegisterWatchKey("KeyMode", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().RegisterWatchKey("PlayMode", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().RegisterWatchKey("TopCardTime", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().RegisterWatchKey("WatchNum", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().RegisterWatchKey("WatchNumMax", OnPropertyChanged);
            IHelp.GetMainRole().GetNetProperty().RegisterWatchKey("RoomId", OnPropertyChanged);
            IHelp.GetMainRole().GetNetProperty().RegisterWatchKey("IsRoomHost", OnPropertyChanged);
            IHelp.GetMainRole().GetNetProperty().RegisterWatchKey("ReadyState", OnPropertyChanged);
            IHelp.GetMainRole().GetNetProperty().RegisterWatchKey("TeamId", OnPropertyChanged);
        }

        /// <summary>
        /// Must unregister exactly the keys Start registered, on the same property sets; any key
        /// left out here stays hooked to OnPropertyChanged.
        /// </summary>
        public static void StopWatchPropertyChange()
        {
            IHelp.GetSceneManager().GetSceneNetProperty().UnRegisterWatchKey("RoomName", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().UnRegisterWatchKey("RoomPwd", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().UnRegisterWatchKey("MusicId", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().UnRegisterWatchKey("MusicLevel", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().UnRegisterWatchKey("StageModel", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().UnRegisterWatchKey("RoomHost", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().UnRegisterWatchKey("RandomMusicId", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().UnRegisterWatchKey("RandomStageModel", OnPropertyChanged); 
            IHelp.GetSceneManager().GetSceneNetProperty().UnRegisterWatchKey("KeyMode", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().UnRegisterWatchKey("PlayMode", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().UnRegisterWatchKey("TopCardTime", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().UnRegisterWatchKey("WatchNum", OnPropertyChanged);
            IHelp.GetSceneManager().GetSceneNetProperty().UnRegisterWatchKey("WatchNumMax", OnPropertyChanged);
            IHelp.GetMainRole().GetNetProperty().UnRegisterWatchKey("RoomId", OnPropertyChanged);
            IHelp.GetMainRole().GetNetProperty().UnRegisterWatchKey("IsRoomHost", OnPropertyChanged);
            IHelp.GetMainRole().GetNetProperty().UnRegisterWatchKey("ReadyState", OnPropertyChanged);
            IHelp.GetMainRole().GetNetProperty().UnRegisterWatchKey("TeamId", OnPropertyChanged);
        }

		/// <summary>
		/// Only raises flags and never clears them or updates the UI itself. Several keys share one
		/// flag, and a host change raises the owner flag plus the music and scene name flags. Keys
		/// not listed are ignored.
		/// </summary>
		private static void OnPropertyChanged(string propKey)
		{
            if (string.IsNullOrEmpty(propKey))
            {
                return;
            }

            switch (propKey)
            {
                case "RoomId":
                    {
                        IsNeedRefreshRoomID = true;
                        break;
                    }
                case "RoomName":
                    {
                        IsNeedRefreshRoomName = true;
                        break;
                    }
                case "RoomPwd":
                    {
                        IsNeedRefreshRoomPwd = true;
                        break;
                    }
                case "TopCardTime":
                    {
                        IsRoomTopCard = true;
                        break;
                    }
                case "MusicId":
                case "MusicLevel":
                case "RandomMusicId":
                    {
                        IsNeedRefreshMusicName().Data = true;
                        break;
                    }
                case "StageModel":
                case "RandomStageModel":
                    {
                        IsNeedRefreshSceneName().Data = true;
                        break;
                    }
                case "RoomHost":
                case "IsRoomHost":
                    {
                        IsNeedRefreshRoomOwner = true;

                        IsNeedRefreshMusicName().Data = true;
                        IsNeedRefreshSceneName().Data = true;
                        break;
                    }
                case "ReadyState":
                    {
                        s_IsNeedRefreshReadyState = true;
                        break;
                    }
                case "KeyMode":
                case "PlayMode":
                    {
                        IsNeedRefreshDanceMode().Data = true;
                        break;
                    }
                case "TeamId":
                    {
                        s_IsNeedRefreshTeamID = true;
                        break;
                    }
                case "RoomHostId1":
                    {
                        IsNeedRefreshMarryRoomName = true;
                        break;
                    }
                
                case "RoomHostId2":
                    {
                        IsNeedRefreshMarryRoomName = true;
                        break;
                    }

                case "WatchNum":
                    {
                        IsNeedRefreshMarryRoomWatchNum = true;
                        break;
                    }

                case "WatchNumMax":
                    {
                        IsNeedRefreshMarryRoomWatchMax = true;
                        break;
                    }
            }
		}

        /// <summary>
        /// Reset to 0 by StartWatchPropertyChange; nothing else here reads or writes it.
        /// </summary>
        public static long CurrentSelectRole
        { get; set; }

        public static bool IsNeedRefreshRoomID
        {
            get
            {
                return s_IsNeedRefreshRoomID; 
            }
            set
            {
                s_IsNeedRefreshRoomID = value;
            }
        }

        public static bool IsNeedRefreshRoomName
        {
            get 
            {
                return s_IsNeedRefreshRoomName;
            }
            set
            {
                s_IsNeedRefreshRoomName = value;
            }
        }

        public static bool IsNeedRefreshRoomPwd
        {
            get
            {
                return s_IsNeedRefreshRoomPwd;
            }
            set
            {
                s_IsNeedRefreshRoomPwd = value;
            }
        }

        /// <summary>
        /// Raised when TopCardTime changes and reset by StartWatchPropertyChange.
        /// </summary>
        public static bool IsRoomTopCard
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the shared CDataModelBool object, so setting Data on the result changes the flag
        /// for every reader.
        /// </summary>
        public static CDataModelBool IsNeedRefreshMusicName()
        {
            return s_IsNeedRefreshMusicName;
        }

        public static CDataModelBool IsNeedRefreshSceneName()
        {
            return s_IsNeedRefreshSceneName;
        }

        public static bool IsNeedRefreshRoomOwner
        {
            get
            {
                return s_IsNeedRefreshRoomOwner;
            }
            set
            {
                s_IsNeedRefreshRoomOwner = value;
            }
        }

        public static bool IsNeedRefreshReadyState
        {
            get
            {
                return s_IsNeedRefreshReadyState;
            }
            set
            {
                s_IsNeedRefreshReadyState = value;
            }
        }

        /// <summary>
        /// Set to true by every call of SetWaitingRoomUIVisible, whether showing or hiding, and
        /// cleared only through this setter.
        /// </summary>
        public static bool IsUIVisibleChanged
        {
            get
            {
                return s_IsUIVisibleChanged;
            }
            set
            {
                s_IsUIVisibleChanged = value;
            }
        }
        public static CDataModelBool IsNeedRefreshDanceMode()
        {
            return s_IsNeedRefreshDanceMode;
        }

        public static bool IsNeedRefreshTeamID
        {
            get
            {
                return s_IsNeedRefreshTeamID;
            }
            set
            {
                s_IsNeedRefreshTeamID = value;
            }
        }

        public static bool IsNeedRefreshMarryRoomName
        {
            get
            {
                return s_IsNeedRefreshMarryRoomName;
            }
            set
            {
                s_IsNeedRefreshMarryRoomName = value;
            }
        }

        public static bool IsNeedRefreshMarryRoomWatchNum
        {
            get
            {
                return s_IsNeedRefreshMarryRoomWatchNum;
            }
            set
            {
                s_IsNeedRefreshMarryRoomWatchNum = value;
            }
        }

        public static bool IsNeedRefreshMarryRoomWatchMax
        {
            get
            {
                return s_IsNeedRefreshMarryRoomWatchMax;
            }
            set
            {
                s_IsNeedRefreshMarryRoomWatchMax = value;
            }
        }

        /// <summary>
        /// The getter returns false while the main role is in the shop or bag state, even when the
        /// stored flag is true. The setter stores the value as given. The field starts false, and
        /// StartWatchPropertyChange sets it true.
        /// </summary>
        public static bool IsShowCurrentUI
        {
            get
            {
                if (s_IsShowCurrentUI)
                {
                    enumState roleState = (enumState)CStateManager.GetInstance().GetRoleState(IHelp.GetMainRole().GetUserId());
                    if (enumState.enumState_Shop == roleState || enumState.enumState_Bag == roleState)
                    {
                        return false;
                    }
                }

                return s_IsShowCurrentUI;
            }

            set
            {
                s_IsShowCurrentUI = value;
            }
        }
        /// <summary>
        /// These wrapped flags are created once and handed out by the accessor methods above;
        /// nothing here replaces them.
        /// </summary>
        private static CDataModelBool s_IsNeedRefreshMusicName = new CDataModelBool();

        private static CDataModelBool s_IsNeedRefreshSceneName = new CDataModelBool();
        private static CDataModelBool s_IsNeedRefreshDanceMode = new CDataModelBool();
        /// <summary>
        /// Gift modifier caches that are filled lazily and never cleared here.
        /// </summary>
        private static List<string> s_GiftModifierSender = new List<string>();
        private static List<string> s_GiftModifierReceiver = new List<string>();
        private static bool s_IsNeedRefreshRoomID = false;
        private static bool s_IsNeedRefreshRoomName = false;
        private static bool s_IsNeedRefreshRoomPwd = false;
        private static bool s_IsNeedRefreshRoomOwner = false;
        private static bool s_IsNeedRefreshReadyState = false;
        private static bool s_IsUIVisibleChanged = false;
        private static bool s_IsNeedRefreshTeamID = false;

        private static bool s_IsShowCurrentUI = false;
        private static bool s_IsNeedRefreshMarryRoomName = false;
        private static bool s_IsNeedRefreshMarryRoomWatchNum = false;
        private static bool s_IsNeedRefreshMarryRoomWatchMax = false;
        private static int s_CnterRandomMusic = 0;
    }
}
