/*
 * Maps task IDs to reward groups through one lazily created instance. Add creates a task's group
 * on its first unit and then hands the unit to the group's merge. Get by type and index first
 * finds the task at that position in CTaskManager, then looks up its ID here.
 */
using System.Collections.Generic;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Net;
using UnityEngine;

namespace ZaldaDor.Logic
{
    public class CTaskCommonAward
    {
        Dictionary<int, CTaskAwardGroup> m_TaskAward;
        static CTaskCommonAward s_Instance;
        public static CTaskCommonAward GetInstance()
        {
            if ( s_Instance == null )
            {
                s_Instance = new CTaskCommonAward();
            }

            return s_Instance;
        }

        public bool Add(int taskID, CTaskAwardUnit unit)
        {
            CTaskAwardGroup group = Get(taskID);
            if ( group == null )
            {
                group = new CTaskAwardGroup();
                // A group is created only when its first unit arrives, so a task without units has
                // no entry and Get returns null for it.
                m_TaskAward.Add(taskID, group);
            }
            
            return group.Add(unit);
        }

        public CTaskAwardGroup Get(enumTaskType type, int index)
        {
            CTaskItem item = CTaskManager.GetInstance().FindTaskItemByIndex(type, index);
            if (item == null)
            {
                return null;
            }
            return Get(item.TaskID);
        }

        public CTaskAwardGroup Get(int taskID)
        {
            CTaskAwardGroup group = null;
            m_TaskAward.TryGetValue(taskID, out group);
            return group;
        }

        CTaskCommonAward()
        {
            m_TaskAward = new Dictionary<int,CTaskAwardGroup>();
        }
    }//class CTaskCommonAward
}//namespace ZaldaDor.Logic
