/*
 * Server reply to room creation: Deserial reads a single int result code starting at nStart.
 */
namespace ZaldaDor.Net.Protocol
{
    public class SMsgCreateRoom : INetMsgBaseS2C
    {
        public int nResult;
        public override enumS2C GetS2CMsgID()
        {
            return enumS2C.SERVER_CREATE_ROOM;
        }
        public override void Deserial(byte[] buffer, int nStart, int len)
        {
            Help.Pop(buffer, ref nStart, ref nResult);
        }
    };
}
