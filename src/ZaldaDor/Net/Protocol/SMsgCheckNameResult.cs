/*
 * Server reply to a name check: a result byte and, only when that byte is 0, a replacement name
 * read right after it.
 */
namespace ZaldaDor.Net.Protocol
{
    public class SMsgCheckNameResult : INetMsgBaseS2C
    {
        public byte result;
        public string new_name; //修改后的名字

        public override enumS2C GetS2CMsgID()
        {
            return enumS2C.SERVER_Check_Name;
        }

        public override void Deserial(byte[] buffer, int nStart, int len)
        {
             Help.Pop( buffer, ref nStart, ref result);
            if (result == 0)
            {
                Help.Pop(buffer, ref nStart, ref new_name); //修改后的名字
            }
        }
    };
}
