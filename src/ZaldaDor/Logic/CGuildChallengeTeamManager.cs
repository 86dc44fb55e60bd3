/*
 * Keeps a local list of waiting teams and their members for the guild challenge lobby, edits it as
 * members join or leave, and tells uiGuildChallengeTeam to redraw after each change. Creating,
 * entering and showing room details go through CRoomMananger, while exit and dismiss requests are
 * sent as CDataArray messages. The instance field my is the member used when a call names no
 * member. A team's size is held in teamPlayerCount next to its member list, so the two must change
 * together.
 */
using ZaldaDor.Framework.Misc;
using System.Collections.Generic;
namespace ZaldaDor.Logic
{
    public class WaitTeamData {
        public int teamId;//房间ID
        public string teamName;//房间名字
        /// <summary>
        /// Kept by hand beside teamMemberList; JoinWaitTeam checks this count, not the list size.
        /// </summary>
        public int teamPlayerCount;//房间内人数
        /// <summary>
        /// Set only by the constructor; joining and leaving do not update it.
        /// </summary>
        public bool isFull;//满否
        public List<TeamMember> teamMemberList;

        public WaitTeamData()
        {
            this.teamMemberList = new List<TeamMember>();
        }

        public WaitTeamData(int teamId, string teamName, int teamPlayerCount, bool isFull)
        {
            this.teamId = teamId;
            this.teamName = teamName;
            this.teamPlayerCount = teamPlayerCount;
            this.isFull = isFull;
            this.teamMemberList = new List<TeamMember>();
        }
    }

    public class TeamMember {
        public int memberId;//队员ID
        public string memberName;//队员名字
        public int memberLevel;//队员等级
        public int memberSex;//队员性别
        public bool isLeader;//是不是队长否

        public TeamMember()
        {
        }

        public TeamMember(int memberId, string memberName, int memberLevle, int memberSex, bool isLeader)
        {
            this.memberId = memberId;
            this.memberName = memberName;
            this.memberLevel = memberLevle;
            this.memberSex = memberSex;
            this.isLeader = isLeader;
        }
    }

    public class CGuildChallengeTeamManager
    {
        private static CGuildChallengeTeamManager s_Instance;
        private List<WaitTeamData> waitTeamDataList;
        //自己的信息
        public TeamMember my = new TeamMember(16233, "测试机本人", 25, 1, false);
        /// <summary>
        /// Set to false in the constructor, and no method of this class changes it.
        /// </summary>
        public bool isInTeam;

        private CGuildChallengeTeamManager()
        {
            this.waitTeamDataList = new List<WaitTeamData>();
            this.isInTeam = false;
        }

        public static CGuildChallengeTeamManager GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CGuildChallengeTeamManager();
            }
            return s_Instance;
        }

        public void AddWaitTeamDataList(WaitTeamData data)
        {
            this.waitTeamDataList.Add(data);
        }

        public void ClreaWaitTeamDataList()
        {
            this.waitTeamDataList.Clear();
        }

        //获得等待队伍的数据队列
        public List<WaitTeamData> GetWaitTeamData()
        {
            // Returns the list itself, so the UI reads the same objects that the join and leave
            // methods edit.
            return this.waitTeamDataList;
        }

        /// <summary>
        /// 创建队伍
        /// </summary>
        public void RequestCreateTeam()
        {
            // The room type is set first so it is already in place when CreateRoom runs.
            CRoomMananger.GetInstance().CurRoomType = CRoomMananger.RoomType.RoomType_Common;   
            CRoomMananger.GetInstance().CreateRoom("", "", false, 1);
        }

        public void RequestTeamDetail(int roomId)
        {
            CRoomMananger.RoomInfo roomInfo = CRoomMananger.GetInstance().GetRoomInfoByRoomId(roomId);
            // Whatever CRoomMananger returns for the ID is passed straight to the team UI.
            uiGuildChallengeTeam.GetInstence().ShowTeamDetail(roomInfo);
        }

        public void RequestJoinTeam(int _teamId)
        {
            CRoomMananger.GetInstance().EntryRoom(1, _teamId, "");
        }

        public void RequestExitTeam(int memberId)
        {
            CDataArray msg = new CDataArray();
            msg.Push(1111111111111);//不管是队长退出还是队员退出发的都是这个命令
            msg.Push(memberId);//退出队伍的队员ID
            msg.Flush();
        }

        /// <summary>
        /// Sends the same command value as RequestExitTeam, followed by a team ID instead of a
        /// member ID.
        /// </summary>
        public void RequestDismissTeam(int _teamId)
        {
            CDataArray msg = new CDataArray();
            msg.Push(1111111111111);
            msg.Push(_teamId);
            msg.Flush();
        }

        public void RequestGetTeamList()
        {

        }

        public bool JoinWaitTeam(TeamMember teamMember, WaitTeamData waitTeamData)
        {
            // A team with 3 members counts as full; a null team passed in by the overloads below
            // throws here.
            if (3 == waitTeamData.teamPlayerCount)
            {
                return false;
            }
            waitTeamData.teamMemberList.Add(teamMember);
            // List and count grow together; e.g. a team at 2 accepts one more and reaches 3, after
            // which every further join returns false.
            waitTeamData.teamPlayerCount++;
            global::uiGuildChallengeTeam.GetInstence().RefreshData();
            return true;
        }

        public bool JoinWaitTeam(TeamMember teamMember,int waitTeamId)
        {
            // Find returns null when no team has that ID, and the call below then throws.
            WaitTeamData waitTeamData = this.waitTeamDataList.Find(wtdl => wtdl.teamId == waitTeamId);
            return JoinWaitTeam(teamMember, waitTeamData);
        }

        public bool JoinWaitTeam(int waitTeamId)
        {
            WaitTeamData waitTeamData = this.waitTeamDataList.Find(wtdl => wtdl.teamId == waitTeamId);
            // Joins with the shared my member rather than one passed in.
            return JoinWaitTeam(my, waitTeamData);
        }

        public void LeaveWaitTeam(int waitTeamId)
        {
            WaitTeamData waitTeamData = this.waitTeamDataList.Find(wtdl => wtdl.teamId == waitTeamId);
            // Removes by reference, so this takes out the very my object that JoinWaitTeam added,
            // then lowers the count by one.
            waitTeamData.teamMemberList.Remove(my);
            waitTeamData.teamPlayerCount--;
            global::uiGuildChallengeTeam.GetInstence().RefreshData();
        }

        public void RemoveWaitTeam(int waitTeamId, int memberId)
        {
            WaitTeamData waitTeamData = this.waitTeamDataList.Find(wtdl => wtdl.teamId == waitTeamId);
            // This local my hides the field and holds the member with memberId in that team.
            TeamMember my = waitTeamData.teamMemberList.Find(rM => rM.memberId == memberId);
            waitTeamData.teamMemberList.Remove(my);
            waitTeamData.teamPlayerCount--;
            global::uiGuildChallengeTeam.GetInstence().RefreshData();
        }

        public void CreateTeam()
        {
            // Unlike RequestCreateTeam, this does not set the room type, and it uses the
            // three-argument CreateRoom with a fixed name.
            CRoomMananger.GetInstance().CreateRoom("name", "", false);
        }

        public void DeleteTeam(int waitTeamId)
        {
            WaitTeamData waitTeamData = this.waitTeamDataList.Find(wtdl => wtdl.teamId == waitTeamId);
            // Removes the team, clears the leader flag on my, then refreshes the UI list and runs
            // the UI's delete callback, in that order.
            waitTeamDataList.Remove(waitTeamData);
            my.isLeader = false;
            global::uiGuildChallengeTeam.GetInstence().RefreshData();
            global::uiGuildChallengeTeam.GetInstence().DeleteTeamBack();
        }

        public void Test()
        {
            // Replaces the whole list with four fixed teams, the last holding 3 members and marked
            // full, then refreshes the UI.
            waitTeamDataList.Clear();
            WaitTeamData data1 = new WaitTeamData(10011, "房间1", 1, false);
            data1.teamMemberList.Add(new TeamMember(1, "熄灯撒", 20, 1, true));
            WaitTeamData data2 = new WaitTeamData(10012, "房间2", 2, false);
            data2.teamMemberList.Add(new TeamMember(1231, "熄灯倒萨撒", 25, 1, true));
            data2.teamMemberList.Add(new TeamMember(1223, ".，规范", 25, 1, false));
            WaitTeamData data3 = new WaitTeamData(10013, "房间3", 2, false);
            data3.teamMemberList.Add(new TeamMember(1213, "更改试试", 25, 1, true));
            data3.teamMemberList.Add(new TeamMember(2122, ".，噢噢发女", 25, -1, false));
            WaitTeamData data4 = new WaitTeamData(10014, "房间3", 3, true);
            data4.teamMemberList.Add(new TeamMember(1623, "更改试试", 25, 1, true));
            data4.teamMemberList.Add(new TeamMember(1422, ".哦了啊啊", 25, -1, false));
            data4.teamMemberList.Add(new TeamMember(1452, ".哦了啊啊", 25, -1, false));
            waitTeamDataList.Add(data1);
            waitTeamDataList.Add(data2);
            waitTeamDataList.Add(data3);
            waitTeamDataList.Add(data4);
            global::uiGuildChallengeTeam.GetInstence().RefreshData();
        }
    }
}
