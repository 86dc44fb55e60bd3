/*
 * Server reply of type SERVER_ENTRY_MARRYROOM: Deserial reads one int result code starting at
 * nStart.
 */
namespace ZaldaDor.Net.Protocol
{
    public class SMsgEntryMARRYRoom : INetMsgBaseS2C
    {
        public int nResult;
        public override enumS2C GetS2CMsgID()
        {
            return enumS2C.SERVER_ENTRY_MARRYROOM;
        }
        public override void Deserial(byte[] buffer, int nStart, int len)
        {
            Help.Pop(buffer, ref nStart, ref nResult);
        }
    };
}
