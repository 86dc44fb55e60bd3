/*
 * Shows one fruit's icon and payout ratio in the help list. OnPageInit caches the two widgets
 * once, and SetData copies the sprite name and formats the ratio into the FMHelp_Ratio_Unit text,
 * ignoring null info.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;


public class UIHelpCell_Usual : MonoBehaviour
{
    // 图标
    private UISprite m_FruitIcon;
    // 赔率
    private UILabel m_FruiteRatio;

    // for embeded do not direct use
    private bool m_isPageInit;

    public void OnPageInit()
    {
        if (true == m_isPageInit)
            return;
        m_isPageInit = true;

        m_FruitIcon = base.transform.FindChild("root/icon").GetComponent<UISprite>();
        m_FruiteRatio = base.transform.FindChild("root/ratio").GetComponent<UILabel>();
    }

    public void SetData(CFruitBaseInfo info)
    {
        if (null == info)
            return;

        m_FruitIcon.spriteName = info.spriteName;
        m_FruiteRatio.text = string.Format(CTextHelp.GetInstance().GetText("FMHelp_Ratio_Unit"), info.ratio);
    }
}
