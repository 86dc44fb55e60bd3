using System;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Logic;

/// <summary>
/// Lover replies, handed to logicCardManager, CoupleCardManager and CLoveHisManager.
/// </summary>
public static class cbCouple
{
    // Raised when the card's lover state has come.
    public static event Action onRefeshIslover;

    // The state of the card's owner: 0 single, 1 lover, 2 partner.
    public static void OnResponseIsLover(CDataArray msg)
    {
        logicCardManager.GetInstance().Islover = msg.GetInt(1, 0);
        if (null != onRefeshIslover)
        {
            onRefeshIslover();
        }
    }

    // The couple's data, in the order of CoupleInfo's fields.
    public static void OnCoupleInfo(CDataArray msg)
    {
        int pos = 0;
        CoupleInfo info = new CoupleInfo();
        info.UserId1 = msg.GetLong(++pos, 0);
        info.Name1 = msg.GetWideStr(++pos, "");
        info.Vip1 = msg.GetInt(++pos, 0);
        info.Photo1 = msg.GetLong(++pos, 0);
        info.Sex1 = msg.GetInt(++pos, 0);
        info.MemeberLevel_1 = msg.GetInt(++pos, 0);
        info.HeadBox1 = msg.GetInt(++pos, 0);
        info.UserId2 = msg.GetLong(++pos, 0);
        info.Name2 = msg.GetWideStr(++pos, "");
        info.Vip2 = msg.GetInt(++pos, 0);
        info.Photo2 = msg.GetLong(++pos, 0);
        info.Sex2 = msg.GetInt(++pos, 0);
        info.MemeberLevel_2 = msg.GetInt(++pos, 0);
        info.HeadBox2 = msg.GetInt(++pos, 0);
        info.LoverLevel = msg.GetInt(++pos, 0);
        info.Qinmidu = msg.GetInt(++pos, 0);
        info.QinmiduDay = msg.GetInt(++pos, 0);
        info.QinmiDayMax = msg.GetInt(++pos, 0);
        info.LoveDay = msg.GetWideStr(++pos, "");
        info.LoveTag = msg.GetInt(++pos, 0);
        info.GiftMax = msg.GetInt(++pos, 0);
        info.QinmiMax = msg.GetInt(++pos, 0);
        info.RemoveTime = msg.GetInt(++pos, 0);
        info.TreeTag = msg.GetInt(++pos, 0);
        info.GiftDetail1 = msg.GetInt(++pos, -1);
        info.awardType1 = msg.GetInt(++pos, -1);
        info.GiftDetail2 = msg.GetInt(++pos, -1);
        info.awardType2 = msg.GetInt(++pos, -1);
        info.GiftDetail3 = msg.GetInt(++pos, -1);
        info.awardType3 = msg.GetInt(++pos, -1);
        info.mGiftTag = msg.GetInt(++pos, 0);
        info.num1 = msg.GetInt(++pos, 0);
        info.num2 = msg.GetInt(++pos, 0);
        info.num3 = msg.GetInt(++pos, 0);
        info.FirstRemoveUserId = msg.GetLong(++pos, 0);
        info.fruit = msg.GetInt(++pos, 0);
        info.partnerDay = msg.GetWideStr(++pos, "");
        info.canMarriage = msg.GetInt(++pos, 0);
        CoupleCardManager.GetInstance().CurCoupleInfo = info;
        CoupleCardManager.GetInstance().SetCoupleInf(info);
    }

    // Love added by the watering, the new love value, waterings today and the love level.
    public static void OnWaterInfo(CDataArray msg)
    {
        CoupleCardManager.GetInstance().SetCoupleWater(msg.GetInt(1, 0), msg.GetInt(2, 0), msg.GetInt(3, 0), msg.GetInt(4, 0));
    }

    // The break-up step, its time and the user who asked first.
    public static void OnReliveLoverInfo(CDataArray msg)
    {
        CoupleCardManager.GetInstance().ReliveLovers(msg.GetInt(1, 0), msg.GetInt(2, 0), msg.GetLong(3, 0));
    }

    // A count, then each entry's type, time, three texts and time stamp.
    public static void OnLoveLog(CDataArray msg)
    {
        int pos = 0;
        int count = msg.GetInt(++pos, 0);
        List<LoveHisData> list = new List<LoveHisData>();
        for (int i = 0; i < count; ++i)
        {
            LoveHisData data = new LoveHisData();
            data.type = msg.GetInt(++pos, 0);
            data.time = msg.GetWideStr(++pos, "");
            data.p1 = msg.GetWideStr(++pos, "");
            data.p2 = msg.GetWideStr(++pos, "");
            data.p3 = msg.GetWideStr(++pos, "");
            data.timestamp = msg.GetLong(++pos, 0);
            list.Add(data);
        }
        CLoveHisManager.GetInstance().SetLoveHisInfo(list);
    }

    // 1 when the couple gift was given, 0 when not.
    public static void OnGetGift(CDataArray msg)
    {
        CoupleCardManager.GetInstance().GiftResult(msg.GetInt(1, 0));
    }

    // Love added, the new love value and the love level.
    public static void AddLoveValue(CDataArray msg)
    {
        CoupleCardManager.GetInstance().AddLoveValueInitUI(msg.GetInt(1, 0), msg.GetInt(2, 0), msg.GetInt(3, 0));
    }
}
