// Stand-in for the game's servers: experience, levels and their awards (see CGameServer).
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // The experience a song danced to its end gives each dancer.
    const int SONG_EXPERIENCE = 100;
    // The awards of each level from 2 up: type (1 everyone, 2 members), goods, count, days.
    static readonly int[][] s_LevelAwards = { new int[] { 1, 30001, 2, 7 }, new int[] { 1, 10001, 1, 7 }, new int[] { 2, 80101, 1, 0 } };

    void RegisterLevelAwards()
    {
        m_CustomHandlers[(int)CustomClient.CustomClient_LeveLUp_Award_List] = OnLevelAwardList;
    }

    /// <summary>
    /// Count, then each award: type, level, goods, count, days.
    /// </summary>
    void OnLevelAwardList(CServerLink link, List<object> units)
    {
        int levels = LevelExperience().Length;
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_LeveLUp_Award_List, (levels - 1) * s_LevelAwards.Length };
        for (int level = 2; level <= levels; ++level)
        {
            foreach (int[] a in s_LevelAwards)
            {
                reply.AddRange(new object[] { a[0], level, a[1], a[2], a[3] });
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    // The experience that takes a role to each level from 1 (text/levelCfg: role levels).
    static int[] LevelExperience()
    {
        return ReadInts("levelCfg.xml", "/level/role/l", "exp");
    }

    // A text file of the main language (data's text/FILE).
    static XmlDocument TextFile(string file)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(Path.Combine(EngineHost.DataPath, "Localization", "CN_SIMPLIFIED", "text", file));
        return doc;
    }

    // An attribute of each row of a text file (data's text/FILE).
    static int[] ReadInts(string file, string rows, string attribute)
    {
        List<int> values = new List<int>();
        foreach (XmlElement l in TextFile(file).SelectNodes(rows))
        {
            values.Add(int.Parse(l.GetAttribute(attribute)));
        }
        return values.ToArray();
    }

    /// <summary>
    /// Adds experience; each level gained pays its awards for everyone into the bag and the role
    /// hears its new level.
    /// </summary>
    void GainExperience(long userID, int experience)
    {
        CAccount acc = FindUser(userID);
        int[] need = LevelExperience();
        acc.Experience += experience;
        for (; acc.Level < need.Length && acc.Experience >= need[acc.Level]; ++acc.Level)
        {
            foreach (int[] a in s_LevelAwards)
            {
                if (1 == a[0])
                {
                    AddToBag(userID, a[1], a[2]);
                    m_Links.FindAll(l => l.UserID == userID).ForEach(l => SendItem(l, a[1]));
                }
            }
        }
        SendTo(userID, Props(Msg(enumS2C.SERVER_OBJECT_PROPERTY).Long(userID), "Level", acc.Level));
    }
}
