/*
 * Fills one list row from a CJoinRequstData by child object names, and sends the row's user id to
 * the guild manager to accept or refuse the request.
 */
using UnityEngine;
using ZaldaDor.Logic;

/// <summary>
/// One request to join the guild, with buttons to let the role in or turn it away.
/// </summary>
public class uiJoinRequstListCell : MonoBehaviour
{
    /// <summary>
    /// SetData keeps this because the click handlers are given only the clicked object.
    /// </summary>
    private long m_UserID;

    public void SetData(CJoinRequstData data)
    {
        m_UserID = data.UserID;
        transform.Find("name").GetComponent<UILabel>().text = data.UserName;
        transform.Find("level").GetComponent<UILabel>().text = data.UserLevel.ToString();
        transform.Find("fashion").GetComponent<UILabel>().text = data.FashionVal.ToString();
        transform.Find("popularity").GetComponent<UILabel>().text = data.PopularityVal.ToString();
        CVipManager.SetVipLevel(transform.Find("vip").GetComponent<UISprite>(), data.VipLevel);
        // onClick is assigned rather than added to, so a reused row that gets SetData again swaps
        // its handlers instead of stacking them.
        UIEventListener.Get(transform.Find("btnAgree").gameObject).onClick = OnClkAgree;
        UIEventListener.Get(transform.Find("btnRefuse").gameObject).onClick = OnClkRefuse;
    }

    void OnClkAgree(GameObject go)
    {
        CGuildManager.GetInstance().ProcessJoinInRequest(m_UserID, true);
    }

    void OnClkRefuse(GameObject go)
    {
        CGuildManager.GetInstance().ProcessJoinInRequest(m_UserID, false);
    }
}
