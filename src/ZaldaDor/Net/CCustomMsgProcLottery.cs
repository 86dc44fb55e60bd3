/*
 * Routes each lottery server reply to its handler. The wheel replies go to CLottery and the draw,
 * shop, exchange and reward replies go to CLotteryNew, each passed unchanged except the wheel
 * result, whose fields are read here.
 */
using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Lottery wheel and treasure draw replies, handed to CLottery and CLotteryNew.
    /// </summary>
    public static class CCustomMsgProcLottery
    {
        public static void OnFreshLotteryTickets(CDataArray msg)
        {
            CLottery.GetInstance().RefreshLotteryUI(msg);
        }

        public static void OnFreshAwardCostConfig(CDataArray msg)
        {
            CLottery.GetInstance().RefreshLotteryConfig(msg);
        }

        public static void OnFreshLotteryGetInfo(CDataArray msg)
        {
            CLottery.GetInstance().RefreshAwardGetInfo(msg);
        }

        /// <summary>
        /// Dice index, award id and lottery count; a missing one counts as a failed draw.
        /// </summary>
        public static void OnFreshLotteryResult(CDataArray msg)
        {
            int pos = 0;
            // pos is raised before each read, so the fields come from indexes 1, 2 and 3 and index
            // 0 is never read here. Arguments run left to right, so the count is index 3.
            int diceIdx = msg.GetInt(++pos, -1);
            int awardId = msg.GetInt(++pos, -1);
            CLottery.GetInstance().FreshLotteryResult(diceIdx, awardId, msg.GetInt(++pos, -1));
        }

        public static void RefreshLotteryData(CDataArray msg)
        {
            CLotteryNew.GetInstance().RefreshLotteryData(msg);
        }

        public static void FreshLotteryResult(CDataArray msg)
        {
            CLotteryNew.GetInstance().FreshLotteryResult(msg);
        }

        public static void FreshLotteryShopData(CDataArray msg)
        {
            CLotteryNew.GetInstance().FreshLotteryShopData(msg);
        }

        public static void ExchangeResult(CDataArray msg)
        {
            CLotteryNew.GetInstance().ExchangeResult(msg);
        }

        public static void ReceiveReward(CDataArray msg)
        {
            CLotteryNew.GetInstance().ReceiveRewardResult(msg);
        }
    }
}
