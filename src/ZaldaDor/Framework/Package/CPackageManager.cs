/*
 * Keeps one record per requested asset path and a queue of paths waiting to be loaded. GetAssets
 * registers a request and queues its path, a loader takes paths with PopTask, and OnTaskEnd stores
 * the loaded object, sets Success or Failed and calls the stored callback. Later GetAssets calls
 * on a loaded path return the object and call back at once. ClearAll, ClearSpecial and Clear
 * destroy loaded objects with DestroyImmediate and drop their records; the first two keep
 * protected resources. Between BeginAutoResRecord and EndAutoResRecord each newly queued path is
 * counted, which gives a total and a done count for a progress bar.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Framework.Package
{
    public class CPackageManager               //打包工具的接口
    {
        /// <summary>
        /// m_nTaskCnt counts paths queued while recording is on, and m_nTaskEnd counts how many of
        /// them have finished or been cleared from the queue.
        /// </summary>
        private int m_nTaskEnd = 0;                                                         //用于自动更新资源进度条的时候
        private int m_nTaskCnt = 0;
        private bool m_bAutoTaskFlag = false;
        private static CPackageManager s_Instance=null;
        private LinkedList<CResPath> m_taskList = new LinkedList<CResPath>();
        private Dictionary<CResPath, stPackageInfo> m_dictionary = new Dictionary<CResPath, stPackageInfo>();        
        /// <summary>
        /// Set of paths counted into m_nTaskCnt but not yet counted as ended; it stops one path
        /// from being counted twice.
        /// </summary>
        private Dictionary<CResPath, int> m_DicAutoTask = new Dictionary<CResPath, int>();              //用于自动更新资源进度条的时候
        /// <summary>
        /// Per-path record: result stays null until a load succeeds, and only one callback with its
        /// user data is kept.
        /// </summary>
        private class stPackageInfo
        {
            public UnityEngine.Object result;
            public OnResourceResult m_callBackPtr;
            public int m_userData;
            public enumPackageState state;
            public stPackageInfo()
            {
                this.state = enumPackageState.enumPackageState_None;
            }

            /// <summary>
            /// Destroys the loaded object with allowDestroyingAssets true, then returns the record
            /// to None.
            /// </summary>
            public void Destroy()
            {
                if (null != this.result)
                {
                    UnityEngine.Object.DestroyImmediate(this.result, true);
                    this.result = null;
                }

                this.state = enumPackageState.enumPackageState_None;
            }
        }

        private CPackageManager()
        {
        }

        /// <summary>
        /// Created on first call; every caller shares this one queue and record table.
        /// </summary>
        public static CPackageManager GetInstance()
        {
            if (s_Instance != null)
            {
                return s_Instance;
            }
            else
            {
                s_Instance = new CPackageManager();
                return s_Instance;
            }
        }

        public void ClearAll()
        {
            {
                // Every queued path, protected or not, is counted as ended, so the progress count
                // can still reach its total.
                var node = m_taskList.GetEnumerator();
                while (node.MoveNext())
                {
                    SetResTaskEndRef(node.Current);
                }
            }

            CAlgorithmHelp.RemoveSpecial<CResPath>( m_taskList ,
                delegate( CResPath pathQuote ){
                    return !IResHelp.GetInstance().IfProtectedRes(pathQuote);
                }
            );
            LinkedList<CResPath> removeList = new LinkedList<CResPath>();
            // Records of protected paths and of paths in Using state are kept; the rest lose their
            // object and record. Keys are gathered first and removed after the loop, because
            // removing from a Dictionary while enumerating it throws.
            Dictionary<CResPath, stPackageInfo>.Enumerator dictNode = m_dictionary.GetEnumerator();
            while (dictNode.MoveNext())
            {
                if (IResHelp.GetInstance().IfProtectedRes(dictNode.Current.Key))
                {
                    continue;
                }

                if (enumPackageState.enumPackageState_Using == dictNode.Current.Value.state)
                {
                    continue;
                }

                if (null != dictNode.Current.Value.result)
                {
                    UnityEngine.Object.DestroyImmediate(dictNode.Current.Value.result, true);
                    dictNode.Current.Value.result = null;
                }
                removeList.AddLast(dictNode.Current.Key);
            }

            var removeNode = removeList.GetEnumerator();
            while (removeNode.MoveNext())
            {
                m_dictionary.Remove(removeNode.Current);
            }

            removeList.Clear();
            removeList = null;
        }

        /// <summary>
        /// Drops one path's record and queue entry whatever its protection or state; returns true
        /// only if the path had a record.
        /// </summary>
        public bool Clear(CResPath path)
        {
            bool ret = false;
            stPackageInfo info = null;

            if (m_dictionary.TryGetValue(path, out info))
            {
                ret = true;
                if (null != info.result)
                {
                    UnityEngine.Object.DestroyImmediate(info.result, true);
                    info.result = null;
                }
                m_dictionary.Remove(path);
                m_taskList.Remove(path);
            }
            return ret;
        }

        /// <summary>
        /// func receives the plain path string. Unlike ClearAll, matching records in Using state
        /// are also removed, and queued paths are not counted as ended.
        /// </summary>
        public void ClearSpecial( Predicate<string> func)
        {
            CAlgorithmHelp.RemoveSpecial<CResPath>( m_taskList ,
                delegate( CResPath pathQuote ){
                    return func(pathQuote.Path) && !IResHelp.GetInstance().IfProtectedRes(pathQuote);
                }
            );

            List<CResPath> removeList = new List<CResPath>();
            Dictionary<CResPath, stPackageInfo>.Enumerator dictNode = m_dictionary.GetEnumerator();
            while (dictNode.MoveNext())
            {
                if (IResHelp.GetInstance().IfProtectedRes(dictNode.Current.Key))
                {
                    continue;
                }

                if (!func(dictNode.Current.Key.Path))
                {
                    continue;
                }

                if (null != dictNode.Current.Value.result)
                {
                    UnityEngine.Object.DestroyImmediate(dictNode.Current.Value.result, true);
                    dictNode.Current.Value.result = null;
                }
                removeList.Add(dictNode.Current.Key);
            }
            for (int i = 0; i < removeList.Count; ++i)
            {
                m_dictionary.Remove(removeList[i]);
            }
            removeList.Clear();
            removeList = null;
        }

        /// <summary>
        /// Takes the path at the head of the queue, or null when the queue is empty, and marks its
        /// record Waitting, creating a record if none exists.
        /// </summary>
        public CResPath PopTask()
        {
            CResPath ret = null;
            if (m_taskList.Count > 0)
            {
                ret = m_taskList.First.Value;
                m_taskList.RemoveFirst();

                stPackageInfo info = null;
                if (m_dictionary.TryGetValue(ret, out info))
                {
                    info.state = enumPackageState.enumPackageState_Waitting;
                }
                else
                {
                    info = new stPackageInfo();
                    info.result = null;
                    info.state = enumPackageState.enumPackageState_Waitting;
                    m_dictionary.Add(ret, info);
                }
            }
            return ret;
        }

        /// <summary>
        /// Drops any record, destroying its object, so that GetAssets sees the path as new and
        /// queues it again; the old callback and user data are not carried over.
        /// </summary>
        public bool Retry(CResPath path)
        {
            if (CResPath.IsNullOrEmpty(path))
                return false;
			stPackageInfo pInfo = null;
            if (m_dictionary.TryGetValue(path, out pInfo))
            {
                if (pInfo != null)
                {
                    pInfo.Destroy();
                    m_dictionary.Remove(path);
                }
            }
            GetAssets(path, null, 0);
            
            return true;
        }

        /// <summary>
        /// Returns the loaded object, or null while it is pending or failed. A path that already
        /// has a record is never queued again here, so a Failed path only reloads through Retry.
        /// </summary>
        public UnityEngine.Object GetAssets(CResPath path, OnResourceResult callBack, int userData)
        {
            if (CResPath.IsNullOrEmpty(path))
                return null;
            UnityEngine.Object ret = null;
            stPackageInfo info = null;

            if (m_dictionary.TryGetValue(path, out info) && null != info)
            {
                ret = info.result;
                // Loaded: the callback runs before this method returns.
                if (null != info.result)
                {
                    if (null != callBack)
                    {
                        callBack(path.Path, info.result, userData);
                    }
                }
                else
                {
                    if (null != callBack)
                    {
                        // Pending: the new callback replaces any earlier one, so if A and then B
                        // are passed before the load ends, only B is called.
                        info.m_callBackPtr = callBack;
                    }

                    // A user data value of 0 never overwrites the stored value.
                    if (info.m_userData != userData && 0 != userData)
                    {
                        info.m_userData = userData;
                    }
                }
            }
            else
            {
                stPackageInfo newOne = new stPackageInfo();
                newOne.result = null;
                newOne.state = enumPackageState.enumPackageState_Waitting;
                newOne.m_callBackPtr = callBack;
                newOne.m_userData = userData;
                m_dictionary.Add(path, newOne);

                //资源LOD加载模式为
                if (IResHelp.GetInstance().IfHighMode())
                {
                    // In high mode new requests go to the head of the queue, ahead of everything
                    // already waiting; otherwise they go to the back.
                    m_taskList.AddFirst(path);
                }
                else
                {
                    m_taskList.AddLast(path);
                }

                AddResTaskRef(path);
            }
            return ret;
        }

        /// <summary>
        /// Does nothing for a path without a record.
        /// </summary>
        public void SetAssetsState(CResPath path, enumPackageState state)
        {
            stPackageInfo info = null;
            if (m_dictionary.TryGetValue(path, out info))
            {
                info.state = state;
            }
        }

        public enumPackageState GetAssetsState(CResPath path)
        {
            // Null, empty and unknown paths all report None.
            if (CResPath.IsNullOrEmpty(path))
                return enumPackageState.enumPackageState_None;
            enumPackageState ret = enumPackageState.enumPackageState_None;
            stPackageInfo info = null;
            if (m_dictionary.TryGetValue(path, out info))
            {
                ret = info.state;
            }

            return ret;
        }
        //将加载结果投送到内存容器
        public void OnTaskEnd( CResPath path, UnityEngine.Object abResult)
        {
            //记录自动资源更新资源记录
            SetResTaskEndRef( path );

            stPackageInfo resultPkg = null;
            // A record is created if none exists, for example when the path was cleared while
            // loading, so the result is still stored.
            if (!m_dictionary.TryGetValue(path, out resultPkg))
            {
                resultPkg = new stPackageInfo();
                m_dictionary.Add(path, resultPkg);
            }
            // A null object marks the path Failed, and the callback still runs, with null as the
            // object.
            if (null != abResult)
            {
                resultPkg.state = enumPackageState.enumPackageState_Success;
                resultPkg.result = abResult;
            }
            else
            {
                resultPkg.state = enumPackageState.enumPackageState_Failed;
                resultPkg.result = null;
            }

            //执行一次callback回调
            if (resultPkg.m_callBackPtr != null)
            {
                resultPkg.m_callBackPtr(path.Path, resultPkg.result, resultPkg.m_userData);
            }

            abResult = null;
        }

        /// <summary>
        /// Only the counters are reset; paths still in m_DicAutoTask can raise m_nTaskEnd when they
        /// finish later.
        /// </summary>
        public void ResetAutoResRecord( )
        {
            m_nTaskEnd = 0;
            m_nTaskCnt = 0;
        }
        public void BeginAutoResRecord()
        {
            m_bAutoTaskFlag = true;
        }
        public void EndAutoResRecord()
        {
            m_bAutoTaskFlag = false;
        }

        public int GetTotalResTaskCount()
        {
            return m_nTaskCnt;
        }

        public int GetDoneResTaskRef()
        {
            return m_nTaskEnd;
        }

        /// <summary>
        /// Counts a path only while recording is on, and only the first time it is seen.
        /// </summary>
        private void AddResTaskRef(CResPath path )
        {
            if ( !m_bAutoTaskFlag )
                return;
            if (!m_DicAutoTask.ContainsKey(path))
            {
                m_nTaskCnt++;
                m_DicAutoTask.Add( path,0);
            }
        }

        /// <summary>
        /// Runs whether or not recording is on, but only paths that AddResTaskRef counted raise
        /// m_nTaskEnd, once each.
        /// </summary>
        private void SetResTaskEndRef(CResPath path)
        {
            if (m_DicAutoTask.ContainsKey(path))
            {
                m_nTaskEnd++;
                m_DicAutoTask.Remove(path);
            }
        }

    }

}
