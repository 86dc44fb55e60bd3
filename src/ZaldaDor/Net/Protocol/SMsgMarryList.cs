/*
 * Server message listing one page of marriage rooms. Deserial reads four int headers, then one
 * MarryInfo per room in the exact order its fields are declared: room data, then the first user,
 * then the second user. The room count comes from the wire, so it is bounded by the bytes left
 * before the array is allocated.
 */
namespace ZaldaDor.Net.Protocol
{
    public class SMsgMarryList : INetMsgBaseS2C
    {
        public int nTotalPage;            //无页数上限时的时候此处为－1;
		public int nCurPage;            //当前页
        public int nRoomNum;            //一页中实际的房间数
        public int nParamNum;            //参数个数
        /// <summary>
        /// Because this is a struct, the array holds the records inline and Pop can fill each field
        /// in place.
        /// </summary>
        public struct MarryInfo
        {
            public int roomId;   //房间id
            public string roomName; //房间名
            public int roomState;  //房间状态 0－未开始,1-开始<没人>, 2-开始<有人聊> 3-有人要求接吻 4-互相认为对方媚力值足够高 5-有人要求求婚 6-举行婚礼中 7-婚礼结束
            public int pwd;      //密码
            public int createTime; //创建时间
            public int leftTime;   //维持时间，如果是0永久创建
            public int lookCur;    //当前围观人数
            public int lookMax; //围观上限
            public long userId1;  // 新郎 或 女方
            public string userName1; //用户昵称
            public int sex1;         //性别 ： 0男  1女
            public long userPhoto1;     //徽章值
            public int vip1;            //vip等级
            public int headBox1;  //头像道具ID
            public long userId2;   // 新娘 或 男方

            public string userName2;
            public int sex2;         //性别 ： 0男  1女
            public long userPhoto2;     //徽章值
            public int vip2;            //vip等级
            public int headBox2;  //头像道具ID
        };
        public MarryInfo[] arrMarryInfo;
        public override enumS2C GetS2CMsgID()
        {
            return enumS2C.SERVER_MARRYLIST;
        }
        public override void Deserial(byte[] buffer, int nStart, int len)
        {
            Help.Pop(buffer, ref nStart, ref nTotalPage);   //无页数上限时的时候此处为－1;
            Help.Pop(buffer, ref nStart, ref nCurPage);     //当前页
            Help.Pop(buffer, ref nStart, ref nRoomNum);     //一页中实际的房间数
            Help.Pop(buffer, ref nStart, ref nParamNum);    //参数个数
            // Each room needs several fields, so a count above the bytes left is treated as an
            // empty page. With 84 bytes left, a count of 5000 becomes 0 rather than allocating
            // 5000 records.
            if (nRoomNum < 0 || nRoomNum > buffer.Length - nStart)
            {
                nRoomNum = 0;
            }
            arrMarryInfo = new MarryInfo[nRoomNum];
            // An empty page still leaves arrMarryInfo as a zero-length array, never null.
            if (nRoomNum == 0) return;
            for (int i = 0; i < nRoomNum; ++i)
            {
                // ref arrMarryInfo[i].roomId refers to the field inside the array element itself,
                // so Pop writes into the stored record and not a copy. Any change to this read
                // order against the server's layout would misread every later field.
                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].roomId);      //房间id
                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].roomName);      //房间名
                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].roomState);      //房间状态 0－未开始,1-开始<没人>, 2-开始<有人聊>
                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].pwd);      //密码
                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].createTime);      //创建时间
                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].leftTime);      //维持时间，如果是0永久创建
                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].lookCur);      //当前围观人数
                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].lookMax);      //围观上限

                // The first user's six fields are followed directly by the second user's six, in
                // the same layout.
                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].userId1);     //第一人的id 可能是新娘 或 新郎
                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].userName1); 
                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].sex1);  
                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].userPhoto1);   
                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].vip1);  
                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].headBox1);
                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].userId2);

                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].userName2);
                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].sex2);  
                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].userPhoto2);   
                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].vip2);  
                Help.Pop(buffer, ref nStart, ref arrMarryInfo[i].headBox2);   
            }
        }
    }
}
