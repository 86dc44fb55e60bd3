/*
 * Static handlers that read fruit-machine server messages and hand their fields, from index 1 on,
 * to controller singletons. OnMsgIsOpen, OnMsgIsFinished and OnMsgDrawResult move the state kept
 * by CFruitMachineCtrllor. OnMsgIsOpen reads that state first to learn which request it answers.
 * The other handlers pass the whole message on to the mall, history and big-winner managers.
 */
using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Fruit machine replies, handed to its controllers.
    /// </summary>
    public static class cbFruitMachine
    {
        /// <summary>
        /// Whether the machine takes the role (1) or not: the answer to a join or leave, else to
        /// the ready query.
        /// </summary>
        public static void OnMsgIsOpen(CDataArray msg)
        {
            CFruitMachineCtrllor ctrl = CFruitMachineCtrllor.GetInstance();
            // Any nonzero value at index 1 counts as open, so 1 and 2 both give true.
            bool bOpen = 0 != msg.GetInt(1, 0);
            // The same reply is read three ways. A pending join gets success or failure from
            // bOpen, a pending leave ends whatever bOpen says, and any other state only updates
            // IsEnable.
            switch (ctrl.GetFruitMachineState().Data)
            {
                case CFruitMachineCtrllor.enumFruitMachineState.State_SendServerJoin:
                    ctrl.GetFruitMachineState().Data = bOpen ? CFruitMachineCtrllor.enumFruitMachineState.State_ServerCallJoin_SUCCESS : CFruitMachineCtrllor.enumFruitMachineState.State_ServerCallJoin_FAILED;
                    break;
                case CFruitMachineCtrllor.enumFruitMachineState.State_SendServerLeave:
                    ctrl.GetFruitMachineState().Data = CFruitMachineCtrllor.enumFruitMachineState.State_ServerCallLeave;
                    break;
                default:
                    ctrl.IsEnable = bOpen;
                    break;
            }
        }

        public static void OnMsgIsFinished(CDataArray msg)
        {
            // Sets the state an answered leave sets, whatever state was set before and whatever
            // the message holds.
            CFruitMachineCtrllor.GetInstance().GetFruitMachineState().Data = CFruitMachineCtrllor.enumFruitMachineState.State_ServerCallLeave;
        }

        /// <summary>
        /// The result of a run, as CFruitIssueResult reads it; the gold shown is read again.
        /// </summary>
        public static void OnMsgDrawResult(CDataArray msg)
        {
            CFruitMachineCtrllor ctrl = CFruitMachineCtrllor.GetInstance();
            // The result is stored before the state becomes ServerResult, so code that reacts to
            // that state finds it already parsed.
            ctrl.GetFruitIssueResult().Parse(msg, 1);
            ctrl.GetFruitMachineState().Data = CFruitMachineCtrllor.enumFruitMachineState.State_ServerResult;
            ctrl.IfNeedFreshGold().Data = true;
        }

        public static void OnMsgFMShopData(CDataArray msg)
        {
            CFruitMachineIntegralMallCtrllor.GetInstance().ParseMallData(msg, 1);
        }

        public static void OnMsgFMPopularityPrizeData(CDataArray msg)
        {
            CFruitMachineIntegralMallCtrllor.GetInstance().ParsePrizeData(msg, 1);
        }

        public static void OnMsgFMHistoryAll(CDataArray msg)
        {
            CFruitMachineHistoryCtrllor.GetInstance().ResponseHistoryAll(msg);
        }

        public static void OnMsgFMHistorySelf(CDataArray msg)
        {
            CFruitMachineHistoryCtrllor.GetInstance().ResponseHistorySelf(msg);
        }

        public static void OnMsgBigWinnerData(CDataArray msg)
        {
            BigWinnerManager.GetInstance().PushList(msg);
        }
    }
}
