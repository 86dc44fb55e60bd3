/*
 * Fills one award cell with a description and an optional fruit icon. OnPageInit runs once and
 * caches the label, the sprite and the sprite's original atlas. When the fruit index has no config
 * entry, SetData shows the text left-aligned and removes the atlas. Otherwise it shows the text
 * right-aligned with the cached atlas and the fruit's sprite.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

public class UIHelpCell_Special_Column : MonoBehaviour
{
    private UILabel m_uiAwardDesc;
    private UISprite m_uiAwardIcon;
    private UIAtlas m_iconAtlas;

    // for embeded do not direct use
    private bool m_isPageInit;

    public void OnPageInit()
    {
        if (true == m_isPageInit)
            return;
        m_isPageInit = true;

        m_uiAwardDesc = base.transform.FindChild("desc").GetComponent<UILabel>();
        m_uiAwardIcon = base.transform.FindChild("icon").GetComponent<UISprite>();
        // The atlas is cached because SetData can set the sprite's atlas to null, and a reused
        // cell needs it back.
        m_iconAtlas = m_uiAwardIcon.atlas;
    }

    public void SetData(CFruitAwardInfo.AwardUnit info)
    {
        if (null == info)
            return;

        CFruitBaseInfo fruit = CFruitMachineConfig.GetInstance().GetFruitInfo(info.fruitIndex);
        if (null == fruit)
        {
            m_uiAwardDesc.pivot = UIWidget.Pivot.Left;
            m_uiAwardDesc.text = info.text;

            m_uiAwardIcon.atlas = null;
        }
        else
        {
            m_uiAwardDesc.pivot = UIWidget.Pivot.Right;
            m_uiAwardDesc.text = info.text;

            m_uiAwardIcon.atlas = m_iconAtlas;
            m_uiAwardIcon.spriteName = fruit.spriteName;
        }
    }
}
