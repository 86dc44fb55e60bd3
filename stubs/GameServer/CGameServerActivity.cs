// Stand-in for the game's servers: activities, their awards and the daily sign-in (see CGameServer).
using System;
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // Activities on offer: id, name, list (2) or own entry (1: 5, the online award, has the lobby's icon); 6 is the daily first win, 9 the sign-in;
    // 38 and 100-102 take their page from activityCfg's template (grades by count, single award, grades by recharge, adverts); -1 stands for activities to come.
    static readonly int[] s_ActivityIDs = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 14, 18, 22, 25, 38, 48, 49, 50, 52, 100, 101, 102, -1 };
    static readonly string[] s_ActivityNames = { "Gift code", "First recharge", "New player", "Login award", "Online award", "First win", "Double award", "Month card",
        "Sign in", "Level award", "Valentine", "New year eve", "Day recharge", "In guild", "Cumulative recharge", "Fast level", "Wishes", "Gift package",
        "Rebate", "Keep login", "Duobao discount", "Welcome gift", "Recharge gifts", "News", "More to come" };
    // The activity page's tabs (eActivtyType) by the activities' kind: highlights, for new players, for a new server, special (festivals, wishes, discounts).
    static readonly int[][] s_ActivityTabs = { new int[] { 1, 2, 8, 9, 14, 101, 102 }, new int[] { 3, 4, 5, 6, 10, 25, 50, 100 },
        new int[] { 18, 22, 48, 49, -1 }, new int[] { 7, 11, 12, 38, 52 } };
    // Awards paid only against a recharge (nothing is paid here): never given.
    static readonly int[] s_RechargeAwards = { 2, 8, 14, 22, 48, 49, 101 };
    // The goods (goods, count, days) that the activities' data lists and their claims pay.
    static readonly int[] s_AwardGoods = { FIRST_WIN_GOODS, 1, 7 };
    // Wishes (38): the wishes a grade needs, and its goods (goods, count, days).
    static readonly int[] s_WishGrades = { 1, 10 };
    static readonly int[][] s_WishGoods = { new int[] { SIGN_GOODS, 1, 999 }, s_AwardGoods };
    // Activities whose data lists no goods: a claim is recorded and pays nothing.
    static readonly int[] s_NoGoods = { 7, 11, 12, 52, 102, -1 };
    // Make-up sign-ins a role has.
    const int MAKE_UPS = 2;
    static readonly int[] s_OnlineMinutes = { 0, 10, 30, 60, 120 };
    // The login award's grades: days logged in.
    const int LOGIN_GRADES = 3;
    const int FIRST_WIN_GOODS = 10001;
    // A sign-in's goods: the daily one's one, the month's day rows' as many as the days signed, for these days.
    const int SIGN_GOODS = 30001, SIGN_ROWS = 5, SIGN_DAYS = 7;
    // The first online grade pays diamonds (award goods 5, CItemBase.DiamondID).
    const int ONLINE_DIAMONDS = 100;
    const string GIFT_CODE = "DANCE2026";
    // The gift bag the code gives (text/giftbag's section).
    const string GIFT_CODE_BAG = "30001";
    // The gift bags the stand-in pays, as text/giftbag holds them: goods, count, days (999 for ever), sex (0 male, 1 female, 2 either).
    static readonly Dictionary<string, int[][]> s_GiftBags = new Dictionary<string, int[][]>
    {
        { "30001", new int[][] { new int[] { 10001, 1, 7, 2 }, new int[] { 30001, 2, 999, 2 } } },
        { "30002", new int[][] { new int[] { 10700001, 1, 30, 0 }, new int[] { 20700001, 1, 30, 1 } } }
    };

    // Per role: the activities whose award it has taken today, and the days it has signed in.
    Dictionary<long, HashSet<int>> m_Claimed = new Dictionary<long, HashSet<int>>();
    Dictionary<long, List<DateTime>> m_SignDays = new Dictionary<long, List<DateTime>>();
    Dictionary<long, HashSet<DateTime>> m_LoginDays = new Dictionary<long, HashSet<DateTime>>();
    Dictionary<long, HashSet<DateTime>> m_MadeUpDays = new Dictionary<long, HashSet<DateTime>>();

    void RegisterActivities()
    {
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_GET_ACTIVITY_LIST] = OnActivityList;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_GET_ACTIVITY_DATA] = OnActivityData;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_RECEIVE_ACTIVITY_AWARD] = OnActivityAward;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_GET_VIP_GIFT] = OnVipGift;
    }

    HashSet<int> Claimed(long userID)
    {
        return PerRole(m_Claimed, userID);
    }

    HashSet<DateTime> LoginDays(long userID)
    {
        return PerRole(m_LoginDays, userID);
    }

    List<DateTime> SignDays(long userID)
    {
        return PerRole(m_SignDays, userID);
    }

    /// <summary>
    /// Count, then per activity: id, award type 3 (always shown), valid start and end, display
    /// type (2 listed, 1 own entry), activity type (its tab), six start and six end time fields, name, description.
    /// </summary>
    void OnActivityList(CServerLink link, List<object> units)
    {
        DateTime now = DateTime.Now;
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_MSG_GET_ACTIVITY_LIST_ACK, s_ActivityIDs.Length };
        for (int i = 0; i < s_ActivityIDs.Length; ++i)
        {
            int tab = Array.FindIndex(s_ActivityTabs, t => Array.IndexOf(t, s_ActivityIDs[i]) >= 0);
            reply.AddRange(new object[] { s_ActivityIDs[i], 3, 1, 0, 5 == s_ActivityIDs[i] ? 1 : 2, tab });
            reply.AddRange(new object[] { now.Year, now.Month, now.Day, 0, 0, 0 });
            reply.AddRange(new object[] { now.Year, now.Month, now.Day, 23, 59, 59 });
            reply.Add(s_ActivityNames[i]);
            reply.Add(-1 == s_ActivityIDs[i] ? "New activities are on their way." : s_ActivityNames[i]);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// The activity's data after its id, as its detail class reads it; awards only paid against a
    /// recharge stay closed, as nothing here is ever paid. Gift code: the code, 1 if used, type, its
    /// gift bag (an unknown code gets no data). First win: state (1 may take, 0 taken),
    /// a spare field, goods, count, days. Sign-in: 1 if signed today, days signed, award count, goods.
    /// Month card: days left (-1: no card, a recharge good), state, its days, goods. Wishes: wishes made, each grade's
    /// wishes and 1 if taken, its goods. Recharge gifts: recharged (nothing), each grade's amount. News: none (adverts in activityCfg).
    /// </summary>
    void OnActivityData(CServerLink link, List<object> units)
    {
        int id = units.Count > 1 && units[1] is int ? (int)units[1] : 0;
        bool taken = Claimed(link.UserID).Contains(id);
        object[] goods = Array.ConvertAll<int, object>(s_AwardGoods, g => g);
        object[] data = null;
        switch (id)
        {
            case 1:
                string key = units.Count > 2 ? units[2] as string ?? "" : "";
                if (GIFT_CODE != key)
                {
                    // An unknown code is refused with the client's own text, as a hint.
                    link.Send(Msg(enumS2C.SERVER_SYSTEM_INFO).Short(0).Short(0).Str("Activity_InValid_GiftKey").Byte(0));
                    return;
                }
                data = new object[] { key, Claimed(link.UserID).Contains(key.GetHashCode()) ? 1 : 0, 1, GIFT_CODE_BAG };
                break;
            case 2:
                data = Join(new object[] { 0f, 0, 0L, 0L }, goods, goods, goods, new object[] { 0 });
                break;
            case 3:
            case 18:
                data = Join(new object[] { taken ? 2 : 1, 1 }, goods);
                break;
            case 6:
                data = Join(new object[] { taken ? 0 : 1, 0 }, goods);
                break;
            case 4:
                // The grade reached (days logged in, less one), the grades (0 if taken), then each grade's goods.
                data = new object[] { LoginDays(link.UserID).Count - 1, LOGIN_GRADES };
                for (int grade = 0; grade < LOGIN_GRADES; ++grade)
                {
                    data = Join(data, new object[] { Claimed(link.UserID).Contains(4000 + grade) ? 0 : 1 });
                }
                data = Join(data, new object[] { LOGIN_GRADES });
                for (int grade = 0; grade < LOGIN_GRADES; ++grade)
                {
                    data = Join(data, new object[] { 1 }, goods);
                }
                break;
            case 5:
                // Minutes online, then five grades (minutes needed, 1 if taken), then each grade's goods.
                int minutes = (int)(DateTime.Now - link.Since).TotalMinutes;
                data = new object[] { minutes, 5 };
                foreach (int need in s_OnlineMinutes)
                {
                    data = Join(data, new object[] { need, Claimed(link.UserID).Contains(5000 + need) ? 1 : 0 });
                }
                data = Join(data, new object[] { 5 });
                foreach (int need in s_OnlineMinutes)
                {
                    data = Join(data, new object[] { 1 }, 0 == need ? new object[] { ZaldaDor.Logic.CItemBase.DiamondID, ONLINE_DIAMONDS, 0 } : goods);
                }
                break;
            case 7:
                data = new object[] { id, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, "00:00", "23:59", 1, 3600 };
                break;
            case 8:
                data = Join(new object[] { -1, 0, 30 }, goods);
                break;
            case 38:
                data = new object[] { Wishes(link.UserID)[2], s_WishGrades.Length };
                for (int grade = 0; grade < s_WishGrades.Length; ++grade)
                {
                    data = Join(data, new object[] { s_WishGrades[grade], Claimed(link.UserID).Contains(38000 + grade) ? 1 : 0 });
                }
                data = Join(data, new object[] { s_WishGrades.Length });
                foreach (int[] wish in s_WishGoods)
                {
                    data = Join(data, new object[] { 1, wish[0], wish[1], wish[2] });
                }
                break;
            case 100:
                data = Join(new object[] { taken ? 0 : 1, 1 }, goods);
                break;
            case 101:
                data = Join(new object[] { 0f, 2, 10f, 0, 100f, 0, 2, 1 }, goods, new object[] { 1, SIGN_GOODS, 10, 999 });
                break;
            case 102:
                data = new object[0];
                break;
            case 9:
                List<DateTime> days = SignDays(link.UserID);
                data = new object[] { days.Contains(DateTime.Today) ? 1 : 0, days.Count, 1, SIGN_GOODS, 1, SIGN_DAYS };
                break;
            case 13:
                List<DateTime> signed = SignDays(link.UserID);
                data = new object[] { signed.Contains(DateTime.Today) ? 1 : 0, signed.Count, 0, DateTime.Today.Month, SIGN_ROWS };
                for (int day = 1; day <= SIGN_ROWS; ++day)
                {
                    data = Join(data, new object[] { day, 0, 0, 1, 1, SIGN_GOODS, day, SIGN_DAYS, 0 });
                }
                data = Join(data, new object[] { MAKE_UPS - PerRole(m_MadeUpDays, link.UserID).Count });
                break;
            case 10:
            case 25:
                data = Join(new object[] { 2, 1, taken ? 1 : 0, 1, 1 }, goods, new object[] { 10, 0, 0, 1 }, goods);
                break;
            case 11:
            case 12:
            case 52:
                data = new object[] { taken ? 1 : 0 };
                break;
            case 14:
                data = Join(new object[] { 0, 1 }, goods);
                break;
            case 22:
                data = new object[] { 0f, 1, 100f, 2, FIRST_WIN_GOODS + ";1|" };
                break;
            case 48:
                data = Join(new object[] { 0, 68, 0, 1 }, goods);
                break;
            case 49:
                data = new object[] { 1, 0, 0, 10, 7 };
                break;
            case 50:
                data = Join(new object[] { 2, 1, taken ? 2 : 1, 2, 0, 6, 2 }, new object[] { 1 }, goods, new object[] { 1 }, goods);
                break;
        }
        if (data != null)
        {
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(Join(new object[] { (int)CustomServer.CustomServer_MSG_GET_ACTIVITY_DATA_ACK, id }, data)));
        }
    }

    // Puts a gift bag's goods for the role's sex into its bag, for their days.
    void PayGiftBag(CServerLink link, string bag)
    {
        CAccount acc = FindUser(link.UserID);
        foreach (int[] goods in s_GiftBags[bag])
        {
            if (2 == goods[3] || (null != acc && acc.Sex == goods[3]))
            {
                AddToBag(link.UserID, goods[0], goods[1]);
                PerRole(m_ItemDays, link.UserID)[goods[0]] = goods[2];
                SendItem(link, goods[0]);
            }
        }
    }

    static object[] Join(params object[][] parts)
    {
        List<object> all = new List<object>();
        foreach (object[] p in parts)
        {
            all.AddRange(p);
        }
        return all.ToArray();
    }

    /// <summary>
    /// Id, result (1 given, 0 refused), new state (the level or value claimed). An award is given
    /// once: a second claim is refused; a gift code once per code (its bag's goods into the bag), an unknown code is refused;
    /// sign-in once a day, a make-up (op 1) after it signs the latest day missed while the role has make-ups;
    /// a wishes grade (its index) once the role has made its wishes; an award paid against a recharge never (nothing is paid here).
    /// A sign-in, a wishes grade, a login grade, an online grade and an award whose data lists goods pay them into the bag, with the item notice.
    /// </summary>
    void OnActivityAward(CServerLink link, List<object> units)
    {
        int id = units.Count > 1 && units[1] is int ? (int)units[1] : 0;
        object ext = units.Count > 2 ? units[2] : 0;
        bool bGiven = false;
        if (1 == id)
        {
            bGiven = GIFT_CODE == ext as string && Claimed(link.UserID).Add(GIFT_CODE.GetHashCode());
            if (bGiven)
            {
                PayGiftBag(link, GIFT_CODE_BAG);
            }
        }
        else if (5 == id)
        {
            // An online grade: its index; given once, when the role has been online long enough.
            int grade = ext is int ? (int)ext : -1;
            bGiven = grade >= 0 && grade < s_OnlineMinutes.Length && (DateTime.Now - link.Since).TotalMinutes >= s_OnlineMinutes[grade]
                && Claimed(link.UserID).Add(5000 + s_OnlineMinutes[grade]);
            CAccount acc = FindUser(link.UserID);
            if (bGiven && 0 == grade && null != acc)
            {
                acc.Diamond += ONLINE_DIAMONDS;
                SendMoney(link, acc);
            }
            else if (bGiven && grade > 0)
            {
                PayGoods(link, s_AwardGoods);
            }
        }
        else if (4 == id)
        {
            // A login grade: its index; given once, when the role has logged in on that many days.
            int grade = ext is int ? (int)ext : -1;
            bGiven = grade >= 0 && grade < LOGIN_GRADES && grade < LoginDays(link.UserID).Count && Claimed(link.UserID).Add(4000 + grade);
            if (bGiven)
            {
                PayGoods(link, s_AwardGoods);
            }
        }
        else if (13 == id && 1 == (ext as int? ?? 0))
        {
            List<DateTime> days = SignDays(link.UserID);
            HashSet<DateTime> madeUp = PerRole(m_MadeUpDays, link.UserID);
            DateTime missed = DateTime.Today;
            while (days.Contains(missed))
            {
                missed = missed.AddDays(-1);
            }
            bGiven = days.Contains(DateTime.Today) && madeUp.Count < MAKE_UPS && madeUp.Add(missed);
            if (bGiven)
            {
                days.Add(missed);
            }
        }
        else if (9 == id || 13 == id)
        {
            bGiven = !SignDays(link.UserID).Contains(DateTime.Today);
            if (bGiven)
            {
                SignDays(link.UserID).Add(DateTime.Today);
            }
        }
        else if (38 == id)
        {
            int grade = ext is int ? (int)ext : -1;
            bGiven = grade >= 0 && grade < s_WishGrades.Length && Wishes(link.UserID)[2] >= s_WishGrades[grade] && Claimed(link.UserID).Add(38000 + grade);
            if (bGiven)
            {
                PayGoods(link, s_WishGoods[grade]);
            }
        }
        else if (Array.IndexOf(s_ActivityIDs, id) >= 0 && Array.IndexOf(s_RechargeAwards, id) < 0)
        {
            bGiven = Claimed(link.UserID).Add(id);
            if (bGiven && Array.IndexOf(s_NoGoods, id) < 0)
            {
                // The goods its data lists.
                PayGoods(link, s_AwardGoods);
            }
        }
        if (bGiven && (9 == id || 13 == id))
        {
            // A sign-in (or make-up) pays the goods its data lists: the daily one's, or the month's row of the days signed.
            int row = 9 == id ? 1 : SignDays(link.UserID).Count;
            if (row <= SIGN_ROWS)
            {
                PayGoods(link, SIGN_GOODS, row, SIGN_DAYS);
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_MSG_RECEIVE_ACTIVITY_AWARD_ACK, id, bGiven ? 1 : 0, ext is int || ext is float ? ext : 0));
        if (bGiven && 13 == id)
        {
            // The client takes a make-up off on any sign-in it is given: the month's days again, as they stand.
            OnActivityData(link, new List<object> { units[0], id });
        }
    }

    /// <summary>
    /// A VIP tier's gift: the tier, then 0 if given or a reason. Tiers come from recharge, which never
    /// passes here, so no role has one and every request is refused (1).
    /// </summary>
    void OnVipGift(CServerLink link, List<object> units)
    {
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_GET_VIP_GIFT_RESULT, Arg(units, 1), 1));
    }
}
