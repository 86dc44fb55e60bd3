/*
 * Plays animations for registered emoticon icons: each entry pairs an icon transform with its
 * emotion unit, its own animation state and the level time at registration, and every frame the
 * unit is ticked with the seconds elapsed since then.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 表情动画
/// </summary>
public class uiChatEmotionAnim : MonoBehaviour
{
    class stEmotionData
    {
        public Transform m_transVal;
        public ZaldaDor.Logic.EmotionUnit m_unitVal;
        public ZaldaDor.Logic.EmotionAnimState m_state;
        public float m_startTime;
    }

    List<stEmotionData> m_listEmotion = new List<stEmotionData>();

    public void PushEmotionAnim( Transform transVal, ZaldaDor.Logic.EmotionUnit unitVal )
    {
        stEmotionData data = new stEmotionData();
        data.m_transVal = transVal;
        data.m_unitVal = unitVal;
        data.m_state = new ZaldaDor.Logic.EmotionAnimState(transVal);
        data.m_startTime = Time.timeSinceLevelLoad;

        m_listEmotion.Add(data);
    }

    void Update()
    {
        float curTime = Time.timeSinceLevelLoad;

        // The count is read once, so entries added during this loop wait until the next frame.
        int nCnt = m_listEmotion.Count;
        stEmotionData data;
        for (int i = 0; i < nCnt; i++)
        {
            data = m_listEmotion[i];
            data.m_unitVal.OnTick(data.m_state, data.m_transVal, curTime - data.m_startTime);
        }
    }
}
