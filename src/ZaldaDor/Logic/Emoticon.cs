/*
 * Describes each emoticon and plays its frame animation. EmotionUnit holds the level, index and
 * text key from the config, plus a list of EmotionAnim frames parsed from XML. Its OnTick maps
 * elapsed time to a frame, which then sets the sprite, restores the base position and scale, and
 * applies rotation and vertical movement. The caller keeps one EmotionAnimState per displayed
 * transform, storing the last frame index and the starting position and scale. A frame can
 * therefore tell when it has just become active and restore the base pose.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Logic;

namespace ZaldaDor.Logic
{
public class EmotionAnimState {
    public int m_lastIndex;
    public Vector3 m_posOrg;
    public Vector3 m_scaleOrg;
    public EmotionAnimState(Transform trans) {
        // Starting at -1 makes the first tick that finds a frame count as a frame change.
        this.m_lastIndex = -1;
        this.m_posOrg = trans.localPosition;
        this.m_scaleOrg = trans.localScale;
    }
}

public class EmotionUnit {
    public int EmotionLevel { get; private set;}
    private string m_orgName;
    private string m_id;
    public string EmotionName {
        get{
            // Localized through CTextHelp only when both id and name are non-empty; otherwise the
            // raw name, possibly null, is returned.
            if (!String.IsNullOrEmpty(this.m_id) && !String.IsNullOrEmpty(this.m_orgName)) {
                return CTextHelp.GetInstance().GetText(this.m_orgName);
            }
            return this.m_orgName;
        }
    }

    public void Init(int level, string id, string name) {
        this.EmotionLevel = level;
        this.m_id = id;
        this.m_orgName = name;
    }

    public bool IfExistAnim() {
        if (null == this.m_listVal || 0 == this.m_listVal.Count) {
            return false;
        }
        return true;
    }

    List<EmotionAnim> m_listVal;
    /// <summary>
    /// Sum of all frame times, or -1 when any frame time is negative or there is one node; values
    /// at or below 0.001 turn off looping.
    /// </summary>
    private float m_timeTotal;

    public void OnTick(EmotionAnimState stateVal, Transform transVal, float timeVal) {
        if (null == this.m_listVal || 0 == this.m_listVal.Count) {
            return;
        }
        int nAnimIndex = -1;
        float tickOffsetTime = -1.0f;
        float sumTickTime = 0.0f;
        if (0.001f < this.m_timeTotal) {
            // Loops the clock: frames of 0.5 and 0.5 give a total of 1.0, so time 2.7 becomes 0.7,
            // selecting frame 1 at offset 0.2.
            timeVal %= this.m_timeTotal;
        }
        for (int index = 0; index < m_listVal.Count; index++) {
            EmotionAnim anim = m_listVal[index];
            // A frame with negative time holds from its start onward, and the search stops there;
            // its offset is the time since it began.
            if (0.0f > anim.m_Time) {
                nAnimIndex = index;
                tickOffsetTime = timeVal - sumTickTime;
                break;
            }
            sumTickTime += anim.m_Time;
            if (timeVal < sumTickTime) {
                nAnimIndex = index;
                tickOffsetTime = timeVal - sumTickTime + anim.m_Time;
                break;
            }
        }
        // nAnimIndex stays -1 when no frame covers the time; nothing is ticked, and the next
        // covering frame counts as a change.
        bool bAnimIndexChange = ((nAnimIndex != stateVal.m_lastIndex) ? true : false);
        stateVal.m_lastIndex = nAnimIndex;
        if (0 <= nAnimIndex) {
            m_listVal[nAnimIndex].OnTick(stateVal, transVal, bAnimIndexChange, tickOffsetTime);
        }
    }

    public void ParseAnimList(XmlNodeList animNodelist) {
        // animCount counts every child node, including non-elements, so one comment node plus one
        // frame still skips the single-node rule below.
        int animCount = animNodelist.Count;
        if (0 >= animCount) {
            return;
        }
        this.m_timeTotal = 0.0f;
        m_listVal = new List<EmotionAnim>();
        for (int i = 0; i < animCount; i++) {
            XmlElement animElem = animNodelist.Item(i) as XmlElement;
            if (null != animElem) {
                EmotionAnim anim = new EmotionAnim();
                anim.ParseXml(animElem);
                m_listVal.Add(anim);
                // Once any frame is open-ended, the total stays -1 for the rest of the list.
                if ((this.m_timeTotal < -0.5f) || (anim.m_Time < -0.5f)) {
                    this.m_timeTotal = -1.0f;
                } else {
                    this.m_timeTotal += anim.m_Time;
                }
            }
        }
        if (1 == animCount) {
            this.m_timeTotal = -1.0f;
        }
    }

    private class EmotionAnim {
        public float m_Time;
        private string m_SpriteName;
        private Vector2 m_moveY;
        private float m_fmoveYTick;
        private Vector2 m_rotateRange;
        private float m_rotateTime;
        public EmotionAnim() {
            this.m_SpriteName = "";
            this.m_Time = -1f;
        }
        public void OnTick(EmotionAnimState stateVal, Transform transVal, bool isFirst, float timeVal) {
            // Runs only when the frame has just become active: it sets the sprite, resets scale
            // and position, and for rotating frames centres the pivot, zeroes the collider's x and
            // y, and takes the resulting position as the new base.
            if (isFirst)
            {
                UISprite nguiSprite = transVal.GetComponent<UISprite>();
                
                if (!string.IsNullOrEmpty(this.m_SpriteName) && null != nguiSprite)
                {
                    nguiSprite.spriteName = this.m_SpriteName;
                }
                transVal.localScale = stateVal.m_scaleOrg;
                transVal.localPosition = stateVal.m_posOrg;
                if ((0.0f < this.m_rotateTime) && (null != nguiSprite))
                {
                    nguiSprite.pivot = UIWidget.Pivot.Center;
                    BoxCollider collider = transVal.GetComponent<BoxCollider>();
                    if (null != collider)
                    {
                        Vector3 col = collider.center;
                        col.x = 0;
                        col.y = 0;
                        collider.center = col;
                    }
                    
                    stateVal.m_posOrg = transVal.localPosition;
                }
            }

            if (0.0f < m_rotateTime)
            {
                // Passes the fraction of the rotateTime cycle (0 to 1) and the two configured
                // angles to CMathHelp.GetPingPong, and uses the result as the Z angle in degrees.
                float tick = CMathHelp.GetPingPong(this.m_rotateRange.x, this.m_rotateRange.y, (timeVal % m_rotateTime) / m_rotateTime);
                transVal.localRotation = Quaternion.Euler(0.0f, 0.0f, tick);
            }

            if (0.0f < m_fmoveYTick)
            {
                // With moveTime 2 and timeVal 3 the fraction is 0.5; the result is added to the
                // stored base y.
                float tickOffset = (timeVal % m_fmoveYTick) / m_fmoveYTick;
                float tick = CMathHelp.GetPingPong(this.m_moveY.x, this.m_moveY.y, tickOffset);
                CMiscHelp.SetObjectPositionY(transVal.gameObject, stateVal.m_posOrg.y + tick);
            }
           
        }



        /// <summary>
        /// Missing time, moveTime or rotateTime default to -1, which leaves the frame open-ended or
        /// turns the effect off.
        /// </summary>
        public void ParseXml(XmlElement animElem) {
            this.m_SpriteName = CMiscHelp.GetXmlElemString(animElem, "sprite");
            this.m_Time = CMiscHelp.GetXmlElemFloat(animElem, "time", -1f);

            this.m_fmoveYTick = CMiscHelp.GetXmlElemFloat(animElem, "moveTime", -1f);
            if (0.0f < this.m_fmoveYTick)
            {
                String moveY = CMiscHelp.GetXmlElemString(animElem, "moveY");
                // Expects exactly two comma-separated floats, as "0,5" giving (0, 5); any other
                // form logs an error and turns movement off.
                String[] range = string.IsNullOrEmpty(moveY) ? null : moveY.Split(',');
                if (null != range && 2 == range.Length)
                {
                    this.m_moveY = Vector2.zero;
                    if (!CMiscHelp.ToFloat(range[0], ref this.m_moveY.x) || !CMiscHelp.ToFloat(range[1], ref this.m_moveY.y))
                    {
                        Debug.LogError("[Parse tickTimeY Error]");
                        this.m_fmoveYTick = -1f;
                    }
                }
                else
                {
                    Debug.LogError("[Parse tickTimeY Error]");
                    this.m_fmoveYTick = -1f;
                }
            }
            this.m_rotateTime = CMiscHelp.GetXmlElemFloat(animElem, "rotateTime", -1f);
            if (0.0f < this.m_rotateTime)
            {
                String rotateStr = CMiscHelp.GetXmlElemString(animElem, "rotation");
                // Same two-value rule for the rotation angles; a bad pair turns rotation off.
                String[] range = string.IsNullOrEmpty(rotateStr) ? null : rotateStr.Split(',');
                if (null != range && 2 == range.Length)
                {
                    this.m_rotateRange = Vector2.zero;
                    if (!CMiscHelp.ToFloat(range[0], ref this.m_rotateRange.x) || !CMiscHelp.ToFloat(range[1], ref this.m_rotateRange.y))
                    {
                        Debug.LogError("[Parse Rorate Error]");
                        this.m_rotateTime = -1f;
                    }
                }
                else
                {
                    Debug.LogError("[Parse Rorate Error]");
                    this.m_rotateTime = -1f;
                }
            }
        }
    }
}
}
