/*
 * Static helpers around the main role's currencies. Balances are read from the net properties
 * GCash, DCash, BindCash and Tili, and currency windows are found under the UI camera. A check
 * decides whether an amount can be paid; when a gold, diamond or energy check fails, a
 * confirm/cancel box is shown. The button pressed reaches a private callback that first forwards
 * the choice to the caller's OnCheckResultCallback, held in one shared static. If the player
 * confirmed and CanDo allows it in the current level, the callback then opens the exchange,
 * recharge or energy page. Because that static holds a single callback, a later check replaces it
 * even if an earlier box is still open.
 */
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Level;


namespace ZaldaDor.Logic
{
	public class CurrencyGetManager
	{
        /// <summary>
        /// Receives whether the player pressed confirm in the shortfall box.
        /// </summary>
        public delegate void OnCheckResultCallback(bool bConfirmed);
        /// <summary>
        /// Set by every four-argument CheckCurrencyState call, including to null, and read by the
        /// three confirm callbacks.
        /// </summary>
        private static OnCheckResultCallback s_CheckResultCallback = null;

		/// <summary>
		/// All four units share the same prefab path and name.
		/// </summary>
		private static CurrencyUnit s_Gold = new CurrencyUnit("Prefab/uiCurrencyGet", "uiCurrencyGet");
		public static CurrencyUnit Gold { get { return s_Gold; } private set { s_Gold = value; } }
		private static CurrencyUnit s_Diamond = new CurrencyUnit("Prefab/uiCurrencyGet", "uiCurrencyGet");
		public static CurrencyUnit Diamond { get { return s_Diamond; } private set { s_Diamond = value; } }
		private static CurrencyUnit s_BindDiamond = new CurrencyUnit("Prefab/uiCurrencyGet", "uiCurrencyGet");
		public static CurrencyUnit BindDiamond { get { return s_BindDiamond; } private set { s_BindDiamond = value; } }
		private static CurrencyUnit s_Energy = new CurrencyUnit("Prefab/uiCurrencyGet", "uiCurrencyGet");
		public static CurrencyUnit Energy { get { return s_Energy; } private set { s_Energy = value; } }

		/// <summary>
		/// Finds "currencyUI" under the room window for the waitingroom and marriage levels; any
		/// other level, or a missing UI camera, yields null.
		/// </summary>
		public static Transform CurrencyUISimple
		{
			get
			{
				Transform ret = null;
				Camera cam = IHelp.GetUICamera();
				if (null != cam)
				{
					switch (CLevelManager.GetInstance().loadedLevelName)
					{
						case "waitingroom":
							ret = cam.transform.Find("Wnd_WaitingRoom/currencyUI");
							break;

						case "marriage":
							ret = cam.transform.Find("Wnd_WaittingMarriage/currencyUI");
							break;

						default:
							break;
					}
				}
				return ret;
			}
		}

		/// <summary>
		/// Destroys the gold, diamond and bind-diamond units; the fields keep their references.
		/// </summary>
		public static void Clear()
		{
			if (null != s_Gold)
			{
				s_Gold.Destroy();
			}
			if (null != s_Diamond)
			{
				s_Diamond.Destroy();
			}
			if (null != s_BindDiamond)
			{
				s_BindDiamond.Destroy();
			}
		}

		/// <summary>
		/// Flags every unit to resync its data; no values are read here.
		/// </summary>
		public static void RefreshAll()
		{
			if (null != s_Gold)
				s_Gold.IsNeedSynchData = true;
			if (null != s_Diamond)
				s_Diamond.IsNeedSynchData = true;
			if (null != s_Energy)
				s_Energy.IsNeedSynchData = true;
			if (null != s_BindDiamond)
				s_BindDiamond.IsNeedSynchData = true;
		}

		/// <summary>
		/// GCash is read as a long and the other balances as ints widened to long; an unlisted type
		/// returns 0.
		/// </summary>
		public static long GetFeeCount(enumCurrencyType type)
		{
			long val = 0;

			switch (type)
			{
				case enumCurrencyType.GOLD:
					val = IHelp.GetMainRole().GetNetProperty().GetLong("GCash");
					break;

				case enumCurrencyType.DIAMOND:
					val = IHelp.GetMainRole().GetNetProperty().GetInt("DCash");
					break;

				case enumCurrencyType.ENERGY:
					val = IHelp.GetMainRole().GetNetProperty().GetInt("Tili");
					break;

				case enumCurrencyType.BINDDIAMOND:
					val = IHelp.GetMainRole().GetNetProperty().GetInt("BindCash");
					break;

				default:
					break;
			}

			return val;
		}

		/// <summary>
		/// Searches the UI camera's children recursively for the window component matching the
		/// type; returns null when there is no camera, no match, or an unlisted type.
		/// </summary>
		public static MonoBehaviour GetLogicScript(enumCurrencyType currencyType)
		{
			Camera cam = IHelp.GetUICamera();
			if (null == cam)
				return null;

			switch (currencyType)
			{
				case enumCurrencyType.GOLD:
					uiMyGoldWnd GoldScript = null;
					CMiscHelp.GetChildComponentRecursively<uiMyGoldWnd>(cam.transform, ref GoldScript);
					return GoldScript;
			
				case enumCurrencyType.DIAMOND:
					uiMyDiamondWnd DiamondScript = null;
					CMiscHelp.GetChildComponentRecursively<uiMyDiamondWnd>(cam.transform, ref DiamondScript);
					return DiamondScript;

				case enumCurrencyType.BINDDIAMOND:
					uiMyBindDiamondWnd BindDiamondScript = null;
					CMiscHelp.GetChildComponentRecursively<uiMyBindDiamondWnd>(cam.transform, ref BindDiamondScript);
					return BindDiamondScript;

				case enumCurrencyType.ENERGY:
					uiMyEnergyWnd EnergyScript = null;
					CMiscHelp.GetChildComponentRecursively<uiMyEnergyWnd>(cam.transform, ref EnergyScript);
					return EnergyScript;

				default:
					break;
			}
			return null;
		}

		//根据类型验证笔记本中充值货币的可行性
		public static bool CanDo(enumCurrencyType type)
		{
			// Always allowed in the personal and marriage levels.
			if (CLevelManager.GetInstance().IsLevel("personal") || CLevelManager.GetInstance().IsLevel("marriage"))
				return true;

			// In the waiting room it is allowed for the room owner or when ReadyState is 0; a
			// missing property reads as -1 and fails.
			if (CLevelManager.GetInstance().IsLevel("waitingroom") && (WaitingRoomHelper.IsRoomOwner() || IHelp.GetMainRole().GetNetProperty().GetInt("ReadyState", -1) == 0))
				return true;

			// Otherwise a per-type hint key is chosen; BINDDIAMOND has no case and falls through
			// to the "???" key below.
			string tip = "";
			switch(type)
			{
				case enumCurrencyType.GOLD:
					tip = "increase_gold_only_allowed_in_lobby";
					break;

				case enumCurrencyType.DIAMOND:
					tip = "increase_diamond_only_allowed_in_lobby";
					break;

				case enumCurrencyType.ENERGY:
					tip = "increase_energy_only_allowed_in_lobby";
					break;
			}

			if (string.IsNullOrEmpty(tip))
				tip = "???";

			// The hint is shown before refusing, so callers only need the false result.
			CMiscHelp.ShowMessageHint(tip, true);
			return false;
		}

		/// <summary>
		/// Checks diamonds whenever needDiamond &gt; 0, otherwise gold: (100, 5) checks 5 diamonds
		/// only, (100, 0) checks 100 gold.
		/// </summary>
		public static bool CheckCurrencyState(int needGold, int needDiamond)
		{
			enumCurrencyType type = enumCurrencyType.GOLD;
			int val = needGold;
			if (needDiamond > 0)
			{
				type = enumCurrencyType.DIAMOND;
				val = needDiamond;
			}
			return CheckCurrencyState(type, val);
		}

		/// <summary>
		/// Passing a null callback also clears any callback stored by an earlier check.
		/// </summary>
		public static bool CheckCurrencyState(enumCurrencyType currencyType, long needCount)
		{
			return CheckCurrencyState(currencyType, needCount, null, "");
		}

		public static bool CheckCurrencyState(enumCurrencyType currencyType, int needCount)
		{
			return CheckCurrencyState(currencyType, needCount, null, "");
		}

		public static bool CheckCurrencyState(enumCurrencyType currencyType, int needCount, string tipContent)
		{
			return CheckCurrencyState(currencyType, needCount, null, tipContent);
		}

		/// <summary>
		/// Long-amount variant; an empty tipContent selects a default text key per currency, and an
		/// unlisted type returns false.
		/// </summary>
		public static bool CheckCurrencyState(enumCurrencyType currencyType, long needCount, OnCheckResultCallback cbConfirm, string tipContent)
		{
			bool bRet = false;
			s_CheckResultCallback = cbConfirm;
			switch (currencyType)
			{
				case enumCurrencyType.GOLD:
					bRet = _CheckCurrencyStateInternal(IHelp.GetMainRole().GetNetProperty().GetLong("GCash"), needCount, string.IsNullOrEmpty(tipContent) ? "send_equipment_need_more_money_gold" : tipContent, _OnDoConfirmGoldCallBack);
					break;

				case enumCurrencyType.DIAMOND:
					bRet = _CheckCurrencyStateInternal(IHelp.GetMainRole().GetNetProperty().GetInt("DCash"), needCount, string.IsNullOrEmpty(tipContent) ? "send_equipment_need_more_money_diamond" : tipContent, _OnDoConfirmDiamondCallBack);
					break;

				case enumCurrencyType.BINDDIAMOND:
					// Bind diamond uses the two-argument check, so a shortfall shows no box and
					// the stored callback is never called.
					bRet = _CheckCurrencyStateInternal(IHelp.GetMainRole().GetNetProperty().GetInt("BindCash"), needCount);
					break;

				case enumCurrencyType.ENERGY:
					bRet = _CheckCurrencyStateInternal(IHelp.GetMainRole().GetNetProperty().GetInt("Tili"), needCount, string.IsNullOrEmpty(tipContent) ? "send_equipment_need_more_money_energy" : tipContent, _OnDoConfirmEnergyCallBack);
					break;

				default:
					break;
			}
			return bRet;
		}

		/// <summary>
		/// Same switch for int amounts; the gold case widens to the long overload because GCash is
		/// read as a long.
		/// </summary>
		public static bool CheckCurrencyState(enumCurrencyType currencyType, int needCount, OnCheckResultCallback cbConfirm, string tipContent)
		{
			bool bRet = false;
			s_CheckResultCallback = cbConfirm;
			switch (currencyType)
			{
				case enumCurrencyType.GOLD:
					bRet = _CheckCurrencyStateInternal(IHelp.GetMainRole().GetNetProperty().GetLong("GCash"), needCount, string.IsNullOrEmpty(tipContent) ? "send_equipment_need_more_money_gold" : tipContent, _OnDoConfirmGoldCallBack);
					break;

				case enumCurrencyType.DIAMOND:
					bRet = _CheckCurrencyStateInternal(IHelp.GetMainRole().GetNetProperty().GetInt("DCash"), needCount, string.IsNullOrEmpty(tipContent) ? "send_equipment_need_more_money_diamond" : tipContent, _OnDoConfirmDiamondCallBack);
					break;

				case enumCurrencyType.BINDDIAMOND:
					bRet = _CheckCurrencyStateInternal(IHelp.GetMainRole().GetNetProperty().GetInt("BindCash"), needCount);
					break;

				case enumCurrencyType.ENERGY:
					bRet = _CheckCurrencyStateInternal(IHelp.GetMainRole().GetNetProperty().GetInt("Tili"), needCount, string.IsNullOrEmpty(tipContent) ? "send_equipment_need_more_money_energy" : tipContent, _OnDoConfirmEnergyCallBack);
					break;

				default:
					break;
			}
			return bRet;
		}

		/// <summary>
		/// True when needCount &lt;= ownedCount, so zero or negative needs always pass; otherwise
		/// shows the box and returns false, e.g. owned 50 and need 80 shows the box.
		/// </summary>
		private static bool _CheckCurrencyStateInternal(long ownedCount, long needCount, string tipContent, OnMsgBoxClkCallBack callback)
		{
			if (needCount <= ownedCount)
				return true;

			CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, tipContent, callback);
			return false;
		}

		private static bool _CheckCurrencyStateInternal(int ownedCount, int needCount, string tipContent, OnMsgBoxClkCallBack callback)
		{
			if (needCount <= ownedCount)
				return true;

			CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, tipContent, callback);
			return false;
		}

		/// <summary>
		/// Silent comparison used for bind diamond: a shortfall returns false with no box.
		/// </summary>
		private static bool _CheckCurrencyStateInternal(int ownedCount, int needCount)
		{
			if (needCount <= ownedCount)
				return true;

			return false;
		}

		private static bool _CheckCurrencyStateInternal(long ownedCount, long needCount)
		{
			if (needCount <= ownedCount)
				return true;

			return false;
		}

		//backcall
		private static void _OnDoConfirmGoldCallBack(bool bConfirmed, CDataArray userData)
		{
			if (null != s_CheckResultCallback)
			{
				s_CheckResultCallback(bConfirmed);
			}

			if (bConfirmed)
			{
				if (!CanDo(enumCurrencyType.GOLD))
					return;

				CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Exchange);
			}
		}

		/// <summary>
		/// Same order as the gold callback, ending on the recharge page.
		/// </summary>
		private static void _OnDoConfirmDiamondCallBack(bool bConfirmed, CDataArray userData)
		{
			if (null != s_CheckResultCallback)
			{
				s_CheckResultCallback(bConfirmed);
			}

			if (bConfirmed)
			{
				if (!CanDo(enumCurrencyType.DIAMOND))
					return;

				CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Recharge);
			}
		}

		/// <summary>
		/// Same order as the gold callback, ending on the energy page.
		/// </summary>
		private static void _OnDoConfirmEnergyCallBack(bool bConfirmd, CDataArray userData)
		{
			if (null != s_CheckResultCallback)
			{
				s_CheckResultCallback(bConfirmd);
			}

			if (bConfirmd)
			{
				if (!CanDo(enumCurrencyType.ENERGY))
					return;

				CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_EnergyValue);
			}
		}
	}
}
