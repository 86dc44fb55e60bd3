using UnityEngine;
using ZaldaDor.Logic;

/// <summary>
/// One row of the guild member list: name, level, duty, contribution and online state.
/// </summary>
public class uiMemberListCell : MonoBehaviour
{
    public void SetData(CMemberData data)
    {
        transform.Find("name").GetComponent<UILabel>().text = data.Name;
        transform.Find("level").GetComponent<UILabel>().text = data.Level.ToString();
        transform.Find("duty").GetComponent<UILabel>().text = CGuildManager.GetInstance().GetDutyName(data.Duty);
        transform.Find("contribute").GetComponent<UILabel>().text = data.ConValue.ToString();
        transform.Find("online").gameObject.SetActive(data.IsOnline);
        CVipManager.SetVipLevel(transform.Find("vip").GetComponent<UISprite>(), data.VipLevel);
    }
}
