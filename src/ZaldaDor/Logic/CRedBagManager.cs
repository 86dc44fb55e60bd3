/*
 * Sends red-bag and guild-info requests and turns the server's replies into records cached by ID.
 * Each Request method with no message argument pushes a command and its arguments. The Receive
 * methods, RequestGetMyRedbagData and RequestMyGuildBaseInfo read replies field by field from
 * position 1. Result, info and guild records replace any older entry with the same ID, and result
 * and info records get a flag set true on every parse. The Get…ByID methods return null for IDs
 * not yet received.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Framework.Scene;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Built by ReceiveRedBagResult from three ints, which also sets IsRefreshResult to true.
    /// </summary>
    public class RedBagResult
    {
        public int RedbagID;
        public int Result;
        public int AlreadyGet;
        public bool IsRefreshResult;
    }
    /// <summary>
    /// One claimer's row inside a RedBagInfo, read as eight fields in this order: UserId,
    /// GetCoinNum, IsBest, GetTime, UserSex, UserName, UserPhoto, UserHeadBox.
    /// </summary>
    public class RedBagUserInfo
    {
        public string GetTime = "";
        public long UserId;
        public string UserName = "";
        public int GetCoinNum;
        public int IsBest;
        public int UserSex;
        public long UserPhoto;
        public int UserHeadBox;
    }
    /// <summary>
    /// Built by ReceiveRedBagInfo; Count holds the row count from the reply, and userInfo gets that
    /// many rows.
    /// </summary>
    public class RedBagInfo
    {
        public int RedbagID;
        public int IsRedbagOver;
        public int TotalCoinNum;
        public int RedbagNum;
        public int SpendTime;
        public long SendUserID;
        public int SendUserSex;
        public long SendPhoto;
        public int SendHeadBox;
        public int Count;
        public string RedbagDesc = "";
        public string SendName = "";
        public List<RedBagUserInfo> userInfo = new List<RedBagUserInfo>();
        public int Parms;
        public bool IsNeedRefresh;
    }
    /// <summary>
    /// One reply with personal totals; RequestGetMyRedbagData appends a new one to redbagMine on
    /// each call.
    /// </summary>
    public class RedBagMine
    {
        public int GetCoinNum;
        public int SendCoinNum;
        public int RedbagSum;
    }
    public class GuildBaseInfo
    {
        public int GuildID;
        public int GuildLV;
        public int GuildCurNum;
    }
    public class CRedBagManager : IMonoCtrllor
    {
        public static CRedBagManager s_Instance;
        // Where a red bag is sent: to the world channel or to the guild.
        public enum RedbagType
        {
            World = 1,
            Guild = 2,
        }
        public bool IsSendRedbagType { get; set; }

        /// <summary>
        /// Keyed by bag ID and filled only by ReceiveRedBagResult.
        /// </summary>
        public Dictionary<int, RedBagResult> redbagResult = new Dictionary<int, RedBagResult>();
        public Dictionary<int, RedBagInfo> redbagInfo = new Dictionary<int, RedBagInfo>();
        public Dictionary<int, GuildBaseInfo> guildbaseInfo = new Dictionary<int, GuildBaseInfo>();
        public List<RedBagMine> redbagMine = new List<RedBagMine>();
        /// <summary>
        /// Backing field for RedBagID, and public as well, so both names read and write the same
        /// value.
        /// </summary>
        public int redbagId;
        public int RedBagID
        {
            get { return redbagId; }
            set { redbagId = value; }
        }
        private int getcoin;
        public string GuildInfo { get; set; }
        public int GetCoin
        {
            get { return getcoin; }
            set { getcoin = value; }
        }
        private int sendcoin;
        public int SendCoin
        {
            get { return sendcoin; }
            set { sendcoin = value; }
        }

        public static CRedBagManager GetInstance()
        {
            if (s_Instance != null)
            {
                return s_Instance;
            }
            s_Instance = new CRedBagManager();
            return s_Instance;
        }

        public void RequestSendRedBag(int redbagType, int redbagSum, int redbagNum, string desc)
        {
            // Requests with fewer than 1 bag or a total under 100 are dropped without sending: 100
            // split into 5 is sent, but 99 is not.
            if (redbagNum < 1 || redbagSum < 100)
            {
                return;
            }
            CDataArray msg = new CDataArray();
            msg.Push((int)enumCommand.CSRED_BAG_REQ);
            msg.Push(redbagType);
            msg.Push(redbagSum);
            msg.Push(redbagNum);
            msg.Push(desc);
            msg.Flush();

        }
        public void RequestOpenRedBag(int redbagID)
        {
            // Only negative IDs are rejected; 0 is sent.
            if (redbagID < 0)
            {
                return;
            }
            CDataArray msg = new CDataArray();
            msg.Push((int)enumCommand.CSOPEN_RED_BAG);
            msg.Push(redbagID);
            msg.Flush();
        }
        public void RequestGetRedBag(int redbagID)
        {
            if (redbagID < 0)
            {
                return;
            }
            CDataArray msg = new CDataArray();
            msg.Push((int)enumCommand.CSGET_RED_BAG);
            msg.Push(redbagID);
            msg.Flush();
        }
        public void RequestGetRedBagInfo(int redbagID)
        {
            if (redbagID < 0)
            {
                return;
            }
            CDataArray msg = new CDataArray();
            msg.Push((int)enumCommand.CSGET_RED_BAG_INFO);
            msg.Push(redbagID);
            msg.Flush();
        }
        public void RequestGetRedBagMine()
        {
            CDataArray msg = new CDataArray();
            msg.Push((int)enumCommand.CSRED_BAG_MINE);
            msg.Flush();
        }
        public void RequestGetMyGuildInfo()
        {
            CDataArray msg = new CDataArray();
            msg.Push((int)enumCommand.CSGUILD_BASE_INFO);
            msg.Flush();
        }

        /// <summary>
        /// The reply holds the bag ID, the result and the already-got value at positions 1 to 3.
        /// </summary>
        public void ReceiveRedBagResult(CDataArray cd)
        {
            int index = 0;
            RedBagResult res = new RedBagResult();

            res.RedbagID = cd.GetInt(++index, 0);
            res.Result = cd.GetInt(++index, 0);
            res.AlreadyGet = cd.GetInt(++index, 0);

            res.IsRefreshResult = true;

            // A new record replaces any older one for the same bag, so only the latest result is
            // kept.
            if (!redbagResult.ContainsKey(res.RedbagID))
            {
                redbagResult.Add(res.RedbagID, res);
            }
            else
            {
                redbagResult[res.RedbagID] = res;
            }
        }

        /// <summary>
        /// Returns null when no result for that bag has been received.
        /// </summary>
        public RedBagResult GetRedBagResultByID(int redbagId)
        {
            if (redbagResult.ContainsKey(redbagId))
            {
                return redbagResult[redbagId];
            }
            return null;
        }
        public RedBagInfo GetRedBagInfoByID(int redbagId)
        {
            if (redbagInfo.ContainsKey(redbagId))
            {
                return redbagInfo[redbagId];
            }
            return null;
        }
        public GuildBaseInfo GetGuildBaseInfoByID(int guildId)
        {
            if (guildbaseInfo.ContainsKey(guildId))
            {
                return guildbaseInfo[guildId];
            }
            return null;
        }
        /// <summary>
        /// Positions 1 to 11 hold the bag header, 12 the row count and 13 an extra value kept in
        /// Parms. Rows follow at eight fields each, so row 0 is read from 14 to 21 and row 1 from
        /// 22 to 29.
        /// </summary>
        public void ReceiveRedBagInfo(CDataArray cd)
        {
            int index = 0;
            RedBagInfo res = new RedBagInfo();
            res.RedbagID = cd.GetInt(++index, 0);
            res.IsRedbagOver = cd.GetInt(++index, 0);
            res.TotalCoinNum = cd.GetInt(++index, 0);
            res.RedbagNum = cd.GetInt(++index, 0);
            res.SpendTime = cd.GetInt(++index, 0);
            res.RedbagDesc = cd.GetWideStr(++index, "");
            res.SendUserID = cd.GetLong(++index, 0);
            res.SendUserSex = cd.GetInt(++index, 0);
            res.SendName = cd.GetWideStr(++index, "");
            res.SendPhoto = cd.GetLong(++index, 0);
            res.SendHeadBox = cd.GetInt(++index, 0);
            int length = cd.GetInt(++index, 0);
            int parms = cd.GetInt(++index, 0);

            res.Count = length;
            res.Parms = parms;
            // A count of 0 or less reads no rows.
            for (int i = 0; i < length; i++)
            {
                RedBagUserInfo resMore = new RedBagUserInfo();
                resMore.UserId = cd.GetLong(++index, 0);
                resMore.GetCoinNum = cd.GetInt(++index, 0);
                resMore.IsBest = cd.GetInt(++index, 0);
                resMore.GetTime = cd.GetWideStr(++index, "");
                resMore.UserSex = cd.GetInt(++index, 0);
                resMore.UserName = cd.GetWideStr(++index, "");
                resMore.UserPhoto = cd.GetLong(++index, 0);
                resMore.UserHeadBox = cd.GetInt(++index, 0);

                res.userInfo.Add(resMore);
            }
            // Remove then Add replaces an older record for the same bag with the fresh one.
            if (redbagInfo.ContainsKey(res.RedbagID))
            {
                redbagInfo.Remove(res.RedbagID);
                redbagInfo.Add(res.RedbagID, res);
            }
            else
            {
                redbagInfo.Add(res.RedbagID, res);
            }
            // Set after storing, but on the same object, so the stored record carries the flag.
            res.IsNeedRefresh = true;
        }

        /// <summary>
        /// Each call appends to redbagMine, which this class never trims, while GetCoin and
        /// SendCoin keep only the latest totals.
        /// </summary>
        public void RequestGetMyRedbagData(CDataArray cd)
        {
            int index = 0;
            RedBagMine rm = new RedBagMine();

            rm.GetCoinNum = cd.GetInt(++index, 0);
            rm.SendCoinNum = cd.GetInt(++index, 0);
            rm.RedbagSum = cd.GetInt(++index, 0);

            redbagMine.Add(rm);
            GetCoin = rm.GetCoinNum;
            SendCoin = rm.SendCoinNum;
        }
        /// <summary>
        /// Reads the guild ID, GuildLV and GuildCurNum values from positions 1 to 3.
        /// </summary>
        public void RequestMyGuildBaseInfo(CDataArray cd)
        {
            int index = 0;
            GuildBaseInfo gm = new GuildBaseInfo();

            gm.GuildID = cd.GetInt(++index, 0);
            gm.GuildLV = cd.GetInt(++index, 0);
            gm.GuildCurNum = cd.GetInt(++index, 0);

            // Keeps one entry per guild ID; later replies for the same guild replace it.
            if (!guildbaseInfo.ContainsKey(gm.GuildID))
            {
                guildbaseInfo.Add(gm.GuildID, gm);
            }
            else
            {
                guildbaseInfo[gm.GuildID] = gm;
            }
        }
    }
}
