/*
 * Holds one scroll item's active flag, logic index and maximum count, which the scroll views set.
 * Setting a different logic index, or any maximum count, sends OnLogicIndexChanged to the item's
 * GameObject, with no error if nothing handles it.
 */
using UnityEngine;

public class DMCDScrollViewItem : MonoBehaviour
{
    bool m_bActive;
    int m_logicIndex;
    int m_MaxCount;
    void Awake()
    {
        m_bActive = false;
        m_logicIndex = -100;
        m_MaxCount = 1000;
    }

    public bool IsActive()
    {
        return m_bActive;
    }

    public void SetActiveItem(bool b)
    {
        m_bActive = b;
    }

    public int GetLogicIndex()
    {
        return m_logicIndex;
    }

    public void SetLogicIndex(int index)
    {
        int logicaValue = m_logicIndex;
        m_logicIndex = index;
        if (index != logicaValue)
        {
            gameObject.SendMessage("OnLogicIndexChanged", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void SetMaxItemCount(int val)
    {
        m_MaxCount = val;
        gameObject.SendMessage("OnLogicIndexChanged", SendMessageOptions.DontRequireReceiver);
    }

    public int GetMaxItemCount()
    {
        return m_MaxCount;
    }
}
