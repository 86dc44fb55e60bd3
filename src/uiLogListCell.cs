using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

/// <summary>
/// One line of the guild log: its time and the text of its kind filled with who did what.
/// </summary>
public class uiLogListCell : MonoBehaviour
{
    public void SetData(CLogData data)
    {
        transform.Find("time").GetComponent<UILabel>().text = data.OpTime;
        transform.Find("content").GetComponent<UILabel>().text = string.Format(CTextHelp.GetInstance().GetText("guild_log_" + data.OpType), data.Operator, data.Operatee, data.Params);
    }
}
