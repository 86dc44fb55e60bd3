using ZaldaDor;
using ZaldaDor.Logic;

/// <summary>
/// Confession wall replies, handed to CoupleWallManager. Results are 1 on success.
/// </summary>
public static class cbCoupleWall
{
    /// <summary>
    /// A count, then each post in the order of CoupleWallInfoUnit's fields. The posts fill the
    /// wall's four lists: all, boys', girls' and the player's own.
    /// </summary>
    public static void OnReceiveCoupleWallInfo(CDataArray msg)
    {
        int pos = 0;
        int count = msg.GetInt(++pos, 0);
        CDataModelList[] lists = { new CDataModelList(), new CDataModelList(), new CDataModelList(), new CDataModelList() };
        for (int i = 0; i < count; ++i)
        {
            CoupleWallInfoUnit unit = new CoupleWallInfoUnit();
            unit.userID = msg.GetLong(++pos, 0);
            unit.userName = msg.GetWideStr(++pos, "");
            unit.voice_length = msg.GetInt(++pos, 0);
            unit.voice_url = msg.GetWideStr(++pos, "");
            unit.context = msg.GetWideStr(++pos, "");
            unit.restTime = msg.GetLong(++pos, 0);
            unit.cashType = msg.GetInt(++pos, 0);
            unit.highFlag = msg.GetInt(++pos, 0);
            unit.userLevel = msg.GetInt(++pos, 0);
            unit.photoID = msg.GetLong(++pos, 0);
            unit.sexID = msg.GetInt(++pos, 0);
            unit.vipLevel = msg.GetInt(++pos, 0);
            unit.memberLevel = msg.GetInt(++pos, 0);
            unit.state = msg.GetInt(++pos, 0);
            unit.bExpress = 0 != msg.GetInt(++pos, 0);
            lists[0].Add(unit);
            lists[0 == unit.sexID ? 1 : 2].Add(unit);
            if (unit.userID == IHelp.GetMainRole().GetUserId())
            {
                lists[3].Add(unit);
            }
        }
        for (int i = 0; i < lists.Length; ++i)
        {
            CoupleWallManager.GetInstance().SetCoupleWallDataMap(i, lists[i]);
        }
        CoupleWallManager.GetInstance().Set_CoupleWallNeedFreshUI(true);
    }

    // The wall is asked again once the player's post is gone.
    public static void OnReceiveDeleteInfoResult(CDataArray msg)
    {
        RequireWallOnSuccess(msg);
    }

    public static void OnReceivePublishInfoResult(CDataArray msg)
    {
        RequireWallOnSuccess(msg);
    }

    static void RequireWallOnSuccess(CDataArray msg)
    {
        if (1 == msg.GetInt(1, 0))
        {
            CoupleWallManager.GetInstance().RequireCoupleWallInfo();
        }
    }

    // A count, then each letter in the order of MessageLogInfoUnit's fields.
    public static void OnReceiveMessageLogInfo(CDataArray msg)
    {
        int pos = 0;
        int count = msg.GetInt(++pos, 0);
        CoupleWallManager.GetInstance().GetMessageLogDataList().Clear();
        for (int i = 0; i < count; ++i)
        {
            MessageLogInfoUnit unit = new MessageLogInfoUnit();
            unit.userID = msg.GetLong(++pos, 0);
            unit.userName = msg.GetWideStr(++pos, "");
            unit.context = msg.GetWideStr(++pos, "");
            unit.voice_length = msg.GetInt(++pos, 0);
            unit.voice_url = msg.GetWideStr(++pos, "");
            unit.process = msg.GetInt(++pos, 0);
            unit.userLevel = msg.GetInt(++pos, 0);
            unit.photoID = msg.GetLong(++pos, 0);
            unit.sexID = msg.GetInt(++pos, 0);
            unit.vipLevel = msg.GetInt(++pos, 0);
            unit.state = msg.GetInt(++pos, 0);
            unit.restTime = msg.GetLong(++pos, 0);
            CoupleWallManager.GetInstance().SetMessageLogDataList(unit);
        }
        CoupleWallManager.GetInstance().Set_MessageLogNeedFreshUI(true);
    }

    // The letters are asked again once one is answered or the read ones are cleared.
    public static void OnReceiveExpressResultData(CDataArray msg)
    {
        RequireLogOnSuccess(msg);
    }

    public static void OnReceiveClearAlreadyMessageLog(CDataArray msg)
    {
        RequireLogOnSuccess(msg);
    }

    static void RequireLogOnSuccess(CDataArray msg)
    {
        if (1 == msg.GetInt(1, 0))
        {
            CoupleWallManager.GetInstance().RequireMessageLogInfo();
        }
    }

    // A confession sent: the posts of its target show it as made.
    public static void OnReceiveExpressWork(CDataArray msg)
    {
        if (1 != msg.GetInt(1, 0))
        {
            return;
        }
        CDataModelList all = CoupleWallManager.GetInstance().GetCoupleWallDataListByIndex(0);
        for (int i = 0; i < all.GetCount(); ++i)
        {
            CoupleWallInfoUnit unit = (CoupleWallInfoUnit)all.GetValue(i);
            if (unit.userID == CoupleWallManager.GetInstance().curExpressTargetUserID)
            {
                unit.bExpress = true;
            }
        }
        CoupleWallManager.GetInstance().Set_CoupleWallNeedFreshUI(true);
    }
}
