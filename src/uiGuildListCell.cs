using UnityEngine;
using ZaldaDor.Logic;

/// <summary>
/// One row of the guild list: the guild at the row's index (name, level, owner, members). The row
/// chosen makes its guild the active one, which the list's detail and join act on.
/// </summary>
public class uiGuildListCell : MonoBehaviour
{
    CGuild m_Guild;

    void Awake()
    {
        // The list reuses rows: a row given a new index shows that guild.
        GetComponent<DMListViewItem>().indexChanged = IndexChanged;
    }

    void IndexChanged(int index)
    {
        m_Guild = CGuildManager.GetInstance().GetGuildByIndex(index);
        if (null == m_Guild || null == m_Guild.Data)
        {
            return;
        }
        transform.Find("name").GetComponent<UILabel>().text = m_Guild.Data.GuildName;
        transform.Find("level").GetComponent<UILabel>().text = m_Guild.Data.GuildLevel.ToString();
        transform.Find("owner").GetComponent<UILabel>().text = m_Guild.Data.OwnerName;
        transform.Find("members").GetComponent<UILabel>().text = m_Guild.Data.CurMemberCount + "/" + m_Guild.Data.MaxMemberCount;
    }

    void OnActive()
    {
        if (null != m_Guild)
        {
            CGuildManager.GetInstance().ActiveGuildID = m_Guild.GuildID;
        }
    }
}
