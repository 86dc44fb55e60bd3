using System.Collections.Generic;
using UnityEngine;

namespace ZaldaDor.Framework.Misc
{
    /// <summary>
    /// A row or column of icons: the places the icons stand at first are the slots, and
    /// Rearrange moves the shown icons into the first slots in the align direction, in the order
    /// they were added, so hidden ones leave no gap.
    /// </summary>
    public class CIconAlign
    {
        enumAlignType m_Type;
        List<Transform> m_Icons = new List<Transform>();
        List<Vector3> m_Slots = new List<Vector3>();

        public CIconAlign(enumAlignType type)
        {
            m_Type = type;
        }

        public void AddObject(Transform[] icons)
        {
            foreach (Transform icon in icons)
            {
                m_Icons.Add(icon);
                if (null != icon)
                {
                    m_Slots.Add(icon.localPosition);
                }
            }
            m_Slots.Sort((a, b) => Order(a).CompareTo(Order(b)));
        }

        public void Rearrange()
        {
            int slot = 0;
            foreach (Transform icon in m_Icons)
            {
                if (null != icon && icon.gameObject.activeSelf)
                {
                    icon.localPosition = m_Slots[slot++];
                }
            }
        }

        // Position along the align direction, first slot lowest.
        float Order(Vector3 pos)
        {
            switch (m_Type)
            {
                case enumAlignType.R2L:
                    return -pos.x;
                case enumAlignType.T2B:
                    return -pos.y;
                case enumAlignType.B2T:
                    return pos.y;
                default:
                    return pos.x;
            }
        }
    }
}
