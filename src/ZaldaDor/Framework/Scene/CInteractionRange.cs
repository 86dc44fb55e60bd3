/*
 * Stores clickable interaction areas in two levels, group ID to group and interaction ID to item,
 * and answers ray picks against them. Each item holds a center, a rotation and a list of
 * colliders, and counts as hit when any of its colliders reports a hit. A group returns the ID and
 * center of the first hit item, and the range returns the first hit found across groups together
 * with that group's ID; in both cases the first hit follows dictionary enumeration order. The
 * range also tracks one active group and swaps renderer materials between original and highlight
 * versions when that group changes.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Framework.Scene
{
    /// <summary>
    /// (交互区域中碰撞体类)
    /// </summary>
    public class CInteractionCliderItem
    {
        /// <summary>
        /// Point a role is moved to and placed at for this interaction; group picks also return it
        /// as the pick result.
        /// </summary>
        private Vector3 m_ptCenter;
        private Quaternion m_ptRotation;
        /// <summary>
        /// Null colliders are never added, so Intersect can call every entry without a check.
        /// </summary>
        private List<DMCliderBase> m_cliderList;

        public void Clear()
        {
            m_cliderList.Clear();
        }
        public void PushClider(DMCliderBase clider)
        {
            if (null != clider)
            {
                m_cliderList.Add(clider);
            }
        }
        public void SetCenter(Vector3 pt)
        {
            m_ptCenter = new Vector3(pt.x, pt.y, pt.z);
        }
        public Vector3 GetCenter()
        {
            return m_ptCenter;
        }
        public void SetRotation(Quaternion quat)
        {
            m_ptRotation = new Quaternion(quat.x, quat.y, quat.z, quat.w);
        }
        public Quaternion GetRotation()
        {
            return m_ptRotation;
        }
        public bool Intersect(Ray rayVal)
        {
            // Stops at the first collider that reports a hit; an item with no colliders never
            // hits.
            for (int i = 0; i < m_cliderList.Count; ++i)
            {
                if (m_cliderList[i].Intersect(rayVal))
                {
                    return true;
                }
            }
            return false;
        }
        public CInteractionCliderItem()
        {
            m_ptCenter = Vector3.zero;
            m_ptRotation = Quaternion.identity;
            m_cliderList = new List<DMCliderBase>();
        }
    }
    /// <summary>
    /// (碰撞美术格子中交互碰撞体类)
    /// </summary>
    public class CInteractionCliderGroup
    {
        /// <summary>
        /// One registered renderer object with its original material and a lazily built highlight
        /// material.
        /// </summary>
        private class CHightLightData
        {
            public GameObject m_go = null;
            public Material m_matOrg = null;
            public Material m_matHigh = null;
        };

        /// <summary>
        /// Keyed by interaction ID, the same ID that CInteractionEvent stores and looks up.
        /// </summary>
        private Dictionary<int, CInteractionCliderItem> m_listInterCliderItem;
        private List<CHightLightData> m_objList;

        public void Clear()
        {
            // Only the items are cleared; objects registered through PushGameObject stay in
            // m_objList.
            m_listInterCliderItem.Clear();
        }
        public int Intersect(Ray rayVal, ref Vector3 result)
        {
            // The returned point is the item's center, not the point where the ray met a collider.
            // On a miss -1 is returned and result is left unchanged.
            Dictionary<int, CInteractionCliderItem>.Enumerator erator = m_listInterCliderItem.GetEnumerator();
            while (erator.MoveNext())
            {
                if (erator.Current.Value.Intersect(rayVal))
                {
                    Vector3 pt = erator.Current.Value.GetCenter();
                    result.Set(pt.x, pt.y, pt.z);
                    return erator.Current.Key;
                }
            }
            return -1;
        }
        /// <summary>
        /// Get-or-create: an unknown index adds an empty item, so callers can then fill it with
        /// colliders, a center and a rotation.
        /// </summary>
        public CInteractionCliderItem InvokInteracionCliderItem(int index)
        {
            CInteractionCliderItem item = null;
            if (false == m_listInterCliderItem.TryGetValue(index, out item))
            {
                item = new CInteractionCliderItem();
                m_listInterCliderItem.Add(index, item);
            }
            return item;
        }
        /// <summary>
        /// Lookup only; unlike InvokInteracionCliderItem it returns null for an unknown ID instead
        /// of creating an item.
        /// </summary>
        public CInteractionCliderItem FindInteracionCliderItem(int InteractionID)
        {
            CInteractionCliderItem item = null;
            if (m_listInterCliderItem.TryGetValue(InteractionID, out item))
            {
                return item;
            }
            return null;
        }
        public CInteractionCliderGroup()
        {
            m_listInterCliderItem = new Dictionary<int, CInteractionCliderItem>();
            m_objList = new List<CHightLightData>();
        }

        //---------------------------------------------
        //(兼容早期代码)
        //---------------------------------------------
        public void PushGameObject(GameObject obj)
        {
            // Null objects and objects without a MeshRenderer are ignored; the renderer's shared
            // material is kept as the one to restore.
            MeshRenderer render = null != obj ? obj.GetComponent<MeshRenderer>() : null;
            if (null == render)
            {
                return;
            }
            CHightLightData data = new CHightLightData();
            data.m_go = obj;
            data.m_matOrg = render.sharedMaterial;
            data.m_matHigh = null;
            m_objList.Add(data);
        }
        public void HighLightGameObj(bool bHighLight)
        {
            for (int i = 0; i < m_objList.Count; ++i)
            {
                CHightLightData data = m_objList[i];
                if (bHighLight)
                {
                    // The highlight material is built once per object and reused: same shader as
                    // the original, or the fixed scene shader when the name is empty, with
                    // properties and main texture copied from the original.
                    if (null == data.m_matHigh)
                    {
                        string shaderName = null != data.m_matOrg.shader ? data.m_matOrg.shader.name : null;
                        if (string.IsNullOrEmpty(shaderName))
                        {
                            shaderName = "ZaldaDor/zScene/Solid/Base";
                        }
                        data.m_matHigh = new Material(CShaderHelp.FindShader(shaderName));
                        data.m_matHigh.CopyPropertiesFromMaterial(data.m_matOrg);
                        data.m_matHigh.mainTexture = data.m_matOrg.mainTexture;
                        if (data.m_matHigh.HasProperty("_Scale"))
                        {
                            // Raises _Scale by 0.46 over the original, so an original of 0.5
                            // becomes 0.96.
                            data.m_matHigh.SetFloat("_Scale", 0.46f + data.m_matOrg.GetFloat("_Scale"));
                        }
                    }
                    // Setting sharedMaterial assigns the stored material itself, without Unity
                    // creating a per-renderer copy as setting material would.
                    data.m_go.GetComponent<MeshRenderer>().sharedMaterial = data.m_matHigh;
                }
                else if (null != data && null != data.m_go)
                {
                    // Restores the material recorded by PushGameObject; the highlight material is
                    // kept for the next time.
                    data.m_go.GetComponent<MeshRenderer>().sharedMaterial = data.m_matOrg;
                }
            }
        }
    }
    /// <summary>
    /// (交互区域类)
    /// </summary>
    public class CInteractionRange
    {
        /// <summary>
        /// Active group ID; it starts at Common.INVALID_ID, so no group is highlighted at first.
        /// </summary>
        private int m_clkedGroup;
        private Dictionary<int, CInteractionCliderGroup> m_cliderGroup;

        public void Clear()
        {
            m_cliderGroup.Clear();
        }
        public int GetActiveGroup()
        {
            return m_clkedGroup;
        }
        public void SetActiveGroup(int clkedGroup)
        {
            // Repeating the same ID does nothing, so the highlight is not redone on repeated
            // selection.
            if(m_clkedGroup == clkedGroup)
            {
                return;
            }

            // Either group may not exist, such as the INVALID_ID start value, and is then skipped;
            // the new ID is stored even when no group exists for it.
            CInteractionCliderGroup prevGroup = FindInteracionCliderGroup(m_clkedGroup);
            if (null != prevGroup)
            {
                prevGroup.HighLightGameObj(false);
            }

            CInteractionCliderGroup curGroup = FindInteracionCliderGroup(clkedGroup);
            if ( null != curGroup)
            {
                curGroup.HighLightGameObj(true);
            }
            m_clkedGroup = clkedGroup;
        }
        public CInteractionCliderGroup FindInteracionCliderGroup(int groupID)
        {
            CInteractionCliderGroup group = null;
            if(m_cliderGroup.TryGetValue(groupID, out group))
            {
                return group;
            }
            return null;
        }
        /// <summary>
        /// Get-or-create counterpart of FindInteracionCliderGroup, used to build groups; it never
        /// returns null.
        /// </summary>
        public CInteractionCliderGroup GetInteracionCliderGroup(int groupID)
        {
            CInteractionCliderGroup group = null;
            if (false == m_cliderGroup.TryGetValue(groupID, out group))
            {
                group = new CInteractionCliderGroup();
                m_cliderGroup.Add(groupID, group);
            }
            return group;
        }
        /// <summary>
        /// Checks every group in turn; if two groups hold the same interaction ID, dictionary
        /// enumeration order decides which item is returned.
        /// </summary>
        public CInteractionCliderItem FindInteracionCliderItem(int InteractionID)
        {
            CInteractionCliderItem item = null;
            Dictionary<int, CInteractionCliderGroup>.Enumerator erator = m_cliderGroup.GetEnumerator();
            while (erator.MoveNext())
            {
                item = erator.Current.Value.FindInteracionCliderItem(InteractionID);
                if (null != item)
                {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// On a hit, result receives the item's center and clkGroup the group ID; on a miss -1 is
        /// returned and neither ref is written.
        /// </summary>
        public int Intersect(Ray rayVal, ref Vector3 result,ref int clkGroup)
        {
            int clkedIndex = -1;
            Dictionary<int, CInteractionCliderGroup>.Enumerator erator = m_cliderGroup.GetEnumerator();
            while (erator.MoveNext())
            {
                clkedIndex = erator.Current.Value.Intersect(rayVal, ref result);
                if (0 <= clkedIndex)
                {
                    clkGroup = erator.Current.Key;
                    return clkedIndex;
                }
            }
            return -1;
        }
        public CInteractionRange()
        {
            m_clkedGroup = Common.INVALID_ID;
            m_cliderGroup = new Dictionary<int, CInteractionCliderGroup>();
        }
    }
}
