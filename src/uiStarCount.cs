/*
 * Shows a star value as up to two digit sprites named "up_" plus the digit. OnPageInit finds the
 * tens and ones sprites from the first two entries of pathSet and must run before SetData, which
 * hides both and then shows only the digits the value needs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiStarCount : MonoBehaviour{
    UISprite m_Digital10;//十位
    UISprite m_Digital1;//个位

    public void OnPageInit(List<string> pathSet)
    {
        m_Digital10 = CMiscHelp.GetChildComponent<UISprite>(transform, _GetUIResPath(0, pathSet));
        m_Digital1 = CMiscHelp.GetChildComponent<UISprite>(transform, _GetUIResPath(1, pathSet));
        m_Digital10.holdScale = true;
        m_Digital1.holdScale = true;
    }

 
    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="fashionStarVal"></param>
    public void SetData(int fashionStarVal)
    {
        //默认2个格子都隐藏
        CMiscHelp.SetActive(m_Digital10.gameObject, false);
        CMiscHelp.SetActive(m_Digital1.gameObject, false);

        //小于1
        if (fashionStarVal <= 0)
        {
            // Zero or negative values show a single "up_0" in the first slot.
            CMiscHelp.SetActive(m_Digital10.gameObject, true);
            m_Digital10.spriteName = _GetDestResName(0);
        }
        //个位
        else if (fashionStarVal > 0 && fashionStarVal <= 9)
        {
            // A single digit also uses the tens slot, so 7 shows just "up_7" there; values above
            // 99 leave both slots hidden.
            CMiscHelp.SetActive(m_Digital10.gameObject, true);
            m_Digital10.spriteName = _GetDestResName(fashionStarVal);
        }
        else if (fashionStarVal > 9 && fashionStarVal <= 99)//十位
        {
            // Two digits are split by division and remainder: 47 shows "up_4" then "up_7".
            CMiscHelp.SetActive(m_Digital10.gameObject, true);
            CMiscHelp.SetActive(m_Digital1.gameObject, true);
            m_Digital10.spriteName = _GetDestResName(fashionStarVal / 10);
            m_Digital1.spriteName = _GetDestResName(fashionStarVal % 10);
        }       
    }

    private string _GetDestResName(int digital)
    {
        return "up_" + digital;
    }

    private string _GetUIResPath(int index, List<string> pathSet)
    {
        // An out-of-range index yields an empty path rather than throwing.
        if (index < 0 || index >= pathSet.Count)
        {
            return "";
        }
        return pathSet[index];
    }
}
