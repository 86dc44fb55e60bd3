/*
 * Shows one row of the player's own draw history: rank, time, the fruits paid in, the result, and
 * the gold and score counts. OnPageInit caches the widgets once and records the template icon's
 * position as the center of the paid-fruit strip. SetData lays out the paid fruits, then shows
 * either a single fruit icon with a description or a text-only result, depending on how many fruit
 * types the result has. Paid-fruit icons are children of the payed root, reused by name or cloned
 * from the template, and spread symmetrically around that center.
 */
using UnityEngine;
using System.Collections.Generic;

using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

public class UIHistoryCell_Self : MonoBehaviour
{
    // 玩家的历史局数
    private UILabel m_uiIndex;
    // 玩家的历史时间
    private UILabel m_uiTime;
    // 小于1的倍率水果显示列表根节点
    private Transform m_uiPayedRoot;
    // 小于1的倍率水果显示列表模板节点
    private Transform m_uiPayed;
    // 水果结果单水果显示节点
    private Transform m_uiResultSingle;
    // 水果结果多水果显示节点
    private UILabel m_uiResultSpecial;
    // 水果结果输金币数
    private UILabel m_uiGoldCount;
    // 水果结果得分数
    private UILabel m_uiScoreCount;
    // 小于1的倍率水果团的位置记录
    Vector3 m_OriginalPos = Vector3.zero;

    // for embeded do not direct use
    private bool m_isPageInit;

    public void OnPageInit()
    {
        if (true == m_isPageInit)
            return;
        m_isPageInit = true;

        m_uiIndex = base.transform.FindChild("root/index").GetComponent<UILabel>();
        m_uiTime = base.transform.FindChild("root/time").GetComponent<UILabel>();
        m_uiPayedRoot = base.transform.FindChild("root/payed");
        m_uiPayed = base.transform.FindChild("root/payed/xiaoyu");
        m_uiResultSingle = base.transform.FindChild("root/result/single");
        m_uiResultSpecial = base.transform.FindChild("root/result/special").GetComponent<UILabel>();
        m_uiGoldCount = base.transform.FindChild("root/gold").GetComponent<UILabel>();
        m_uiScoreCount = base.transform.FindChild("root/score").GetComponent<UILabel>();

        // Recorded once at init; every icon position in SetPayedInfo is an offset from this point.
        m_OriginalPos = m_uiPayed.transform.localPosition;
    }

    public void SetData(int index, CFruitMachineHistoryUnit unit)
    {
        if (null == unit)
            return;

        m_uiIndex.text = (index + 1).ToString();
        m_uiTime.text = unit.time;

        SetPayedInfo(unit.PayedFruitSpriteList);

        List<int> resultTypeList = CFruitMachineCtrllor.GetInstance().GetResultFruitTypeList(unit.resultID, unit.goldCount);
        int resultCount = resultTypeList.Count;
        // One fruit type shows the icon node, several show the text label, and zero hides both.
        CMiscHelp.SetActive(m_uiResultSingle, (1 == resultCount));
        CMiscHelp.SetActive(m_uiResultSpecial, (1 < resultCount));

        string resultName = CFruitMachineCtrllor.GetInstance().GetResultName(unit.resultID, unit.goldCount);
        if (1 == resultCount)
        {
            // 设置图标
            UISprite icon = m_uiResultSingle.FindChild("icon").GetComponent<UISprite>();
            if (null != icon)
            {
                CFruitBaseInfo fruit = CFruitMachineConfig.GetInstance().GetFruitInfo(resultTypeList[0]);
                // An unknown fruit type clears the sprite name.
                icon.spriteName = (null != fruit) ? fruit.spriteName : "";
            }
            // 设置描述
            m_uiResultSingle.FindChild("desc").GetComponent<UILabel>().text = resultName;
        }
        else if (1 < resultCount)
        {
            m_uiResultSpecial.text = resultName;
        }

        m_uiGoldCount.text = CMiscHelp.ToCacheFormatFull(unit.goldCount);
        m_uiScoreCount.text = unit.scoreCount.ToString();
    }

    private void SetPayedInfo(List<string> list)
    {
        int listCount = list.Count;

        // The icon scale depends on how many fruits were paid and is read from config.
        float scale = CFruitMachineConfig.GetInstance().GetFruitIconSize(listCount);

        CMiscHelp.SetObjectScale(m_uiPayed.gameObject, scale, scale);

        // Hides the template and every earlier icon, so when the cell is reused, icons left from a
        // row with more fruits stay hidden.
        CMiscHelp.SetActive(m_uiPayed.gameObject, false);

        foreach (Transform child in m_uiPayedRoot)
            CMiscHelp.SetActive(child.gameObject, false);

        int rightIndex;
        int leftIndex;
        int i;
        GameObject obj;
        Vector3 pos;

        if (0 == (listCount % 2))
        {
            // For an even count, the first half goes left and the second half right, each half a
            // step from the center, where the step s is the template's x scale. With 4 icons,
            // rightIndex starts at 2, so the icons land at -1.5s and -0.5s; as rightIndex drops to
            // 0 and climbs again, the rest land at +0.5s and +1.5s.
            rightIndex = listCount / 2;
            leftIndex = listCount / 2;

            for (i = 0; i < listCount; ++i)
            {
                obj = GetFruitObject(list[i]);
                CMiscHelp.SetActive(obj, true);
                obj.transform.parent = m_uiPayedRoot;

                pos = m_OriginalPos;

                if (i < leftIndex)
                {
                    // 左边排序
                    pos.x = m_OriginalPos.x - m_uiPayed.transform.localScale.x * (rightIndex - 0.5f);
                    obj.transform.localPosition = pos;
                    rightIndex--;
                }

                if (i >= leftIndex)
                {
                    // 右边排序 
                    pos.x = m_OriginalPos.x + m_uiPayed.transform.localScale.x * (rightIndex + 0.5f);
                    obj.transform.localPosition = pos;
                    rightIndex++;
                }

                obj.transform.localPosition = pos;
                // Reused and cloned icons alike get the template's current scale.
                obj.transform.localScale = m_uiPayed.transform.localScale;
            }
        }
        else
        {
            // For an odd count, the middle icon sits on the center. With 5 icons, leftIndex starts
            // at 2, so i=0 and i=1 land at -2s and -s, and i=2 stays at the center. i=3 and i=4
            // raise rightIndex to 3 and 4 and land at +s and +2s.
            leftIndex = listCount / 2;
            rightIndex = listCount / 2;

            for (i = 0; i < listCount; ++i)
            {
                obj = GetFruitObject(list[i]);
                CMiscHelp.SetActive(obj, true);
                obj.transform.parent = m_uiPayedRoot;

                pos = m_OriginalPos;
                if (i < rightIndex)
                {
                    // 左边排序
                    pos.x = m_OriginalPos.x - m_uiPayed.transform.localScale.x * leftIndex;
                    obj.transform.localPosition = pos;
                    leftIndex--;
                }

                if (i > rightIndex) // 这里之所以要让i>rightIndex 而不是>=,是让leftIndex和rightIndex的距离为1
                {
                    // 右边排序 
                    rightIndex++;
                    pos.x = m_OriginalPos.x + m_uiPayed.transform.localScale.x * (rightIndex - listCount / 2);
                    obj.transform.localPosition = pos;
                }

                obj.transform.localPosition = pos;
                obj.transform.localScale = m_uiPayed.transform.localScale;
            }
        }
    }


    private GameObject GetFruitObject(string fruitName)
    {
        Transform findObj = m_uiPayedRoot.FindChild(fruitName);
        // An icon already named after the fruit is reused; otherwise the template is cloned, and
        // the caller parents the clone under the root.
        GameObject go = (null != findObj) ? findObj.gameObject : GameObject.Instantiate(m_uiPayed.gameObject) as GameObject;
        go.transform.localPosition = Vector3.zero;
        go.transform.name = fruitName;
        // The sprite name equals the fruit name, so the child's name also serves as the lookup key
        // on later calls.
        go.GetComponent<UISprite>().spriteName = fruitName;

        return go;
    }

}
