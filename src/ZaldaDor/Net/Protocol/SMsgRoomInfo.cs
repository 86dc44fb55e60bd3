/*
 * Server message describing one room. Deserial reads a result byte first and stops if it is 1.
 * Otherwise it reads the room header, clamps the music level, and reads one MemberInfo per counted
 * male and female member.
 */
namespace ZaldaDor.Net.Protocol
{
    public class SMsgRoomInfo : INetMsgBaseS2C
    {
        public byte nResult;            //是否结果可用 ： 
        public long nOwnerId;             //拥有者ID：
        public int nRoomType;           //房间类型：普通房间，命令房间
        public int nRoomId;             //房间ID:
        public string strRoomName;      //房间名:
        public int nRoomState;          //房间状态:  1-准备中 2-进行中
        public int nMaleNum;            //男生个数
        public int nFemaleNum;          //女生个数
        public int nNeedPwd;            //是否需要密码：    1-需要 0-不需要
        public int nPlayMode;           //游戏模式:      1-自由训练  2-高手之路  3-闯关模式 4-友好点歌
        public int nMusicId;            //音乐ID:
        public int nMusicLevel;         //音乐难易程度：   0-简单 1-正常   2-困难
        public int nRandomRange;        //随机范围
        public int nKeyMode;            //按键模式：
        public long nMasterId;            //擂主id：
        public int nRoomScene;          //房间场景
        public int nRoomMainType;       //房间主类型
        public struct MemberInfo
        {
            public long _nUserId;       //用户Id
            public string _strNickName; //昵称
            public int _nSex;           //性别
            public int _nLv;            //等级
            public int _nVipLv;         // VIP等级
            public int _nMemberLV;      //是否房主标志
        }
        public MemberInfo[] arrInfo;//成员数组
        public override enumS2C GetS2CMsgID()
        {
            return enumS2C.SERVER_ROOM_INFO;
        }
        public override void Deserial(byte[] buffer, int nStart, int len)
        {
            Help.Pop( buffer, ref nStart, ref nResult);
            // On a result of 1 nothing else is read, so every later field and arrInfo keep
            // whatever values they already had.
            if (nResult == 1)
                return;
            Help.Pop(buffer, ref nStart, ref nOwnerId);
            Help.Pop( buffer, ref nStart, ref nRoomType);
            Help.Pop( buffer, ref nStart, ref nRoomId);
            Help.Pop(buffer, ref nStart, ref strRoomName, 32);  //拷贝房间名                
            Help.Pop(buffer, ref nStart, ref nRoomState);
            Help.Pop( buffer, ref nStart, ref nMaleNum);
            Help.Pop( buffer, ref nStart, ref nFemaleNum);
            Help.Pop( buffer, ref nStart, ref nNeedPwd);
            Help.Pop( buffer, ref nStart, ref nPlayMode);
            Help.Pop( buffer, ref nStart, ref nMusicId);
            Help.Pop( buffer, ref nStart, ref nMusicLevel);
            Help.Pop( buffer, ref nStart, ref nRandomRange);
            Help.Pop( buffer, ref nStart, ref nKeyMode);
            Help.Pop( buffer, ref nStart, ref nMasterId);
            Help.Pop( buffer, ref nStart, ref nRoomScene);
            Help.Pop( buffer, ref nStart, ref nRoomMainType);

            // This forces the level into 0 to 2, so a wire value of 5 becomes 2 and -1 becomes 0.
            nMusicLevel = UnityEngine.Mathf.Clamp(nMusicLevel, 0, 2);

            // The counts are summed as long so that two large values cannot wrap. For example,
            // int.MaxValue plus 1 stays 2147483648 here instead of turning negative.
            long nMemberNum = (long)nMaleNum + nFemaleNum;
            // Negative counts, or a total larger than the bytes left, give no members, which
            // bounds the allocation by the remaining payload.
            if (nMaleNum < 0 || nFemaleNum < 0 || nMemberNum > buffer.Length - nStart)
            {
                nMemberNum = 0;
            }
            arrInfo = new MemberInfo[nMemberNum];
            for (int i = 0; i < arrInfo.Length; ++i)
            {
                // Members are read in the struct's field order, except that no VIP level is on the
                // wire between the level and the member flag.
                Help.Pop(buffer, ref nStart, ref arrInfo[i]._nUserId);
                Help.Pop(buffer, ref nStart, ref arrInfo[i]._strNickName);
                Help.Pop(buffer, ref nStart, ref arrInfo[i]._nSex);
                Help.Pop(buffer, ref nStart, ref arrInfo[i]._nLv);
                arrInfo[i]._nVipLv = 0;//用的时候再重新赋值
                Help.Pop(buffer, ref nStart, ref arrInfo[i]._nMemberLV);
            }
        }
        
    };
}
