/*
 * Static handlers that pass each family reply from the server straight to the CFamilyManager
 * singleton, making one manager call per reply and holding no state of their own. The break-up
 * handler ignores its message and looks up the main role's user id to make that request.
 */
using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Family (sworn kin) replies, handed to CFamilyManager.
    /// </summary>
    public static class cbFamily
    {
        /// <summary>
        /// Each handler passes the message unread, so CFamilyManager parses its layout.
        /// </summary>
        public static void OnFamilyDataUpdata(CDataArray msg)
        {
            CFamilyManager.GetInstance().FreshFamilyData(msg);
        }

        public static void OnFamilyPingDataUpdata(CDataArray msg)
        {
            CFamilyManager.GetInstance().FreshPingData(msg);
        }

        public static void OnFamilyPingResult(CDataArray msg)
        {
            CFamilyManager.GetInstance().OnPingResult(msg);
        }

        public static void OnFaimlyAddSuccess(CDataArray msg)
        {
            CFamilyManager.GetInstance().OnFamilyConclude(msg);
        }

        public static void OnSameGeneraTionSelected(CDataArray msg)
        {
            CFamilyManager.GetInstance().OnSelectedUpdata(msg);
        }

        /// <summary>
        /// After a break-up the player's own family is asked for again.
        /// </summary>
        public static void OnFaimlyBrokenSuccess(CDataArray msg)
        {
            CFamilyManager.GetInstance().RequsetFamilyInfo(IHelp.GetMainRole().GetUserId());
        }
    }
}
