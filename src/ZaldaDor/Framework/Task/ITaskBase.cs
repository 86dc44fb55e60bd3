using System.Collections.Generic;

namespace ZaldaDor.Framework.Task
{
    /// <summary>
    /// Set of requests still waiting for the server's answer, so one is not sent twice.
    /// </summary>
    public class ITaskBase<T>
    {
        HashSet<T> m_Tasks = new HashSet<T>();

        public void AddTask(T id)
        {
            m_Tasks.Add(id);
        }

        public void RemoveTask(T id)
        {
            m_Tasks.Remove(id);
        }

        public bool IsProcessing(T id)
        {
            return m_Tasks.Contains(id);
        }
    }
}
