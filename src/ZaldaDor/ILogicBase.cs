using System.Collections.Generic;

namespace ZaldaDor
{
    /// <summary>
    /// Node of the logic tree under CRoot: update, paint and reset run on the node, then on its
    /// children in the order they were added.
    /// </summary>
    public class ILogicBase
    {
        List<ILogicBase> m_Children = new List<ILogicBase>();
        float m_fTime = 0f;

        // Seconds this node has been updated for.
        public float Tell()
        {
            return m_fTime;
        }

        public void AddChild(ILogicBase child)
        {
            if (!m_Children.Contains(child))
            {
                m_Children.Add(child);
            }
        }

        public void RemoveChild(ILogicBase child)
        {
            m_Children.Remove(child);
        }

        public void RemoveChildren()
        {
            m_Children.Clear();
        }

        // Children may add or remove nodes while they run, so each pass walks a copy.
        public void Update(float fDeltaTime)
        {
            m_fTime += fDeltaTime;
            OnUpdate();
            foreach (ILogicBase child in m_Children.ToArray())
            {
                child.Update(fDeltaTime);
            }
        }

        public void Paint()
        {
            OnPaint();
            foreach (ILogicBase child in m_Children.ToArray())
            {
                child.Paint();
            }
            OnPaintEnd();
        }

        public void Reset()
        {
            OnReset();
            foreach (ILogicBase child in m_Children.ToArray())
            {
                child.Reset();
            }
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnPaint()
        {
        }

        protected virtual void OnPaintEnd()
        {
        }

        protected virtual void OnReset()
        {
        }
    }
}
