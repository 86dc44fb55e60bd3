/*
 * Queues resource work for a package-based loader and hands it out one item at a time. Requests
 * made before the version manager reports done are parked in m_taskListCached. After that point,
 * PopAsyncTask replays one parked request per call and turns one package-manager task into either
 * a remote download (stale or missing file) or a local load, which callers drain through
 * PopWWWTask and PopLocalPkgTask. PrepareResource and the download-batch methods feed the same
 * remote queue, while m_curResTask counts files and bytes for a batch and m_bFullDownMode stays on
 * until the done count reaches the total.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Package;
using ZaldaDor.Framework.Version;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.IO;

namespace ZaldaDor.Framework.Resource
{
//资源处理系统，基于包机制
    public class CPkgResService
    {
        /// <summary>
        /// A load request parked while version data is still updating; only the first request per
        /// path is kept, so a later caller's callback and userData for the same path are dropped.
        /// </summary>
        private class stBeforeDataBaseTask
        {
            public stBeforeDataBaseTask()
            {
                m_callBack = null;
                m_userData = 0;
            }
            public CResPath m_resName;
            public OnResourceResult m_callBack;
            public int m_userData;
        }
        /*
             第一次启动游戏将更新完资源文件信息，但是此时自动内存中编辑，排到末尾，外面游戏
             已经开始请求资源，应等待后台资源处理完在处理外部请求
        */
        private LinkedList<stBeforeDataBaseTask> m_taskListCached = new LinkedList<stBeforeDataBaseTask>();

        //远程资源列表
        private LinkedList<stWWWInfo> m_wwwTaskList = new LinkedList<stWWWInfo>();
        //本地资源列表
        private LinkedList<CResPath> m_localPkgList = new LinkedList<CResPath>();

        //单任务资源容器,第一次下载时使用
        private bool m_bFullDownMode = false;
        /// <summary>
        /// Tracks file counts and bytes of the current download batch; both start methods reuse it
        /// by clearing it first.
        /// </summary>
        private CResTaskContainer m_curResTask = new CResTaskContainer();

        public void ClearSpecialCache(System.Predicate<string> func)
        {
            // A null predicate does nothing; otherwise queued remote and local tasks whose path
            // matches are removed unless the path is protected, and parked pre-version requests
            // are left alone.
            if (null == func)
            {
                return;
            }
            //
            // 处理远程任务（加载）
            //
            CAlgorithmHelp.RemoveSpecial(m_wwwTaskList,
                delegate(stWWWInfo pathQuote)
                {
                    return func(pathQuote.m_resName.Path) && !IResHelp.GetInstance().IfProtectedRes(pathQuote.m_resName);
                });
            
            // 处理本地任务忽略（加载）
            CAlgorithmHelp.RemoveSpecial(m_localPkgList,
                delegate(CResPath pathQuote)
                {
                    return func(pathQuote.Path) && !IResHelp.GetInstance().IfProtectedRes(pathQuote);
                });
                                    
            // 清空资源文件包（引用数为零）
            // 清空所有资源数据
            CPackageManager.GetInstance().ClearSpecial(func);
        }

        public void ClearAll()
        {
            //清空资源数据
            CPackageManager.GetInstance().ClearAll();



            // -----------------------------------------------------            
            // 清空任务队列（版本号未更新完，请求加载资源）
            // -----------------------------------------------------            
            //清空任务列表
            CAlgorithmHelp.RemoveSpecial(m_taskListCached,
                delegate(stBeforeDataBaseTask pathQuote)
                {
                    return !IResHelp.GetInstance().IfProtectedRes(pathQuote.m_resName);
                });
            // -----------------------------------------------------            
            // 清空任务队列（需要远程加载资源/需要加载本地资源）
            // -----------------------------------------------------            
            m_wwwTaskList.Clear();
            m_localPkgList.Clear();
            CResourceWWW.DestroyResTask();
        }

        public bool ClearCache(CResPath path)
        {
            //注意，无论是否清理成功，都得继续清理（就算成功还可以还存在若干个加载任务）
            bool bCache = CPackageManager.GetInstance().Clear(path);            
            // All three clean-ups run before the results are combined, so no step is skipped by
            // short-circuiting; true means at least one of them found the path.
            bool bLocalTask = CAlgorithmHelp.RemoveSpecial(m_localPkgList, 
                delegate(CResPath pathQuote)
                {
                    return 0 == path.CompareTo(pathQuote);
                });
            bool bWWWTask = CAlgorithmHelp.RemoveSpecial(m_wwwTaskList,
                delegate(stWWWInfo wwwQuote)
                {
                    return 0 == path.CompareTo(wwwQuote.m_resName);
                });


            return bCache || bLocalTask || bWWWTask;
        }
        

        public enumResState GetResState(CResPath sourcePath)
        {
            // The cast relies on enumPackageState and enumResState sharing numeric values.
            return (enumResState)CPackageManager.GetInstance().GetAssetsState(sourcePath);
        }

        public bool Retry(CResPath sourcePath)
        {
            // Retries are refused while version data is still updating.
            if (!CVersionManager.GetInstance().IfDone())
                return false;
            return CPackageManager.GetInstance().Retry(sourcePath);
        }
		/// <summary>
		/// 预备资源文件
		/// </summary>
		/// <param name="sourcePath">资源名称</param>
		/// <param name="callBack">异步操作的回调函数</param>
		/// <param name="userData">回调函数的第三个（用户自定义)参数</param>
		public void PrepareResource(CResPath sourcePath, OnResourcePrepareResult callBack, int userData)
        {
            DBResInfo info = CVersionDB.GetInstance().GetResInfo(sourcePath);
            // A path with no version record counts as ready at once, as does one whose local
            // version is at least the remote one and whose file exists.
            if (null == info)
            {
                if (callBack != null)
                {
                    callBack(sourcePath.Path, true, userData);
                }
            }
            else
            {
                if (info.m_nLocalVersion >= info.m_nRemoteVersion
                && CIOVar.IsFileExist("fitfundata/" + sourcePath.Path))
                {
                    if (callBack != null)
                    {
                        callBack(sourcePath.Path, true, userData);
                    }
                }
                else
                {
                    // A stale or missing file becomes a download-only task; the callback travels
                    // with the task and is not invoked here.
                    stWWWInfo wwwInfo = new stWWWInfo();
                    wwwInfo.m_resName = sourcePath;
                    wwwInfo.m_remoteVer = info.m_nRemoteVersion;
                    wwwInfo.m_orgSize = info.m_nFileSize;
                    wwwInfo.m_bOnlyDownload = true;
                    wwwInfo.m_PtrCallBack = callBack;
                    wwwInfo.m_UserDataCallBack = userData;
                    m_wwwTaskList.AddLast(wwwInfo);
                }

            }
        }

		/// <summary>
		/// 加载资源
		/// </summary>
		/// <param name="sourcePath">资源名称</param>
		/// <param name="bAsync">同步或异步</param>
		/// <param name="callBack">异步操作的回调函数</param>
		/// <param name="userData">回调函数的第三个（用户自定义)参数</param>
		/// <returns></returns>
		public UnityEngine.Object CreateResource(CResPath sourcePath, bool bAsync, OnResourceResult callBack, int userData)
        {
            // Until version data is done the request is parked and null is returned, and the
            // caller gets its result through callBack when PopAsyncTask replays it.
            if (!CVersionManager.GetInstance().IfDone())
            {
                //转存，当版本号更新完毕，重新处理返新请求加载资源
                //先查重
                bool bFind = false;
                // A linear scan by path, so each resource is parked only once.
                LinkedList<stBeforeDataBaseTask>.Enumerator it = m_taskListCached.GetEnumerator();
                while (it.MoveNext())
                {
                    if (it.Current.m_resName.CompareTo(sourcePath) == 0)
                    {
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    stBeforeDataBaseTask task = new stBeforeDataBaseTask();
                    task.m_resName = sourcePath;
                    task.m_callBack = callBack;
                    task.m_userData = userData;
                    m_taskListCached.AddLast(task);
                }
                return null;
            }

            return CPackageManager.GetInstance().GetAssets(sourcePath,callBack,userData);
        }

        /// <summary>
        /// 使用工具栈的方式弹出资源，并处理
        /// </summary>
        public void PopAsyncTask()
        {
            if (!CVersionManager.GetInstance().IfDone())
            {
                return;
            }
            //弹出临时栈中的内容
            if (0 != m_taskListCached.Count)
            {
                // At most one parked request is replayed per call, so a long backlog drains over
                // several calls.
                stBeforeDataBaseTask task = m_taskListCached.First.Value;

                //这里可以保证不出现死循环，因为此时依赖列表，远程加载列表，本地加载列表已经处理完毕
                CreateResource(task.m_resName, true, task.m_callBack, task.m_userData);
                // Removal comes after the replay; because IfDone is already true, CreateResource
                // goes straight to the package manager and never appends to this list.
                m_taskListCached.RemoveFirst();
            }
            //处理弹出的任务
            CResPath path = CPackageManager.GetInstance().PopTask();
            if (null != path)
            {
                DBResInfo info = CVersionDB.GetInstance().GetResInfo(path);
                if (null != info)
                {
                    if (info.m_nLocalVersion < info.m_nRemoteVersion
                    || !CIOVar.IsFileExist("fitfundata/" + path))
                    {
                        stWWWInfo wwwInfo = new stWWWInfo();
                        wwwInfo.m_resName = path;
                        wwwInfo.m_remoteVer = info.m_nRemoteVersion;
                        wwwInfo.m_orgSize = info.m_nFileSize;
                        m_wwwTaskList.AddLast(wwwInfo);
                        return;
                    }
                }
                //还可以直接加载
                m_localPkgList.AddLast(path);
            }
        }

        /// <summary>
        /// The mode flag clears when the done count reaches the total, and an unknown name leaves
        /// the counts unchanged. Example: with a total of 2, after two distinct tracked names are
        /// reported the done count is 2 and the mode turns off.
        /// </summary>
        public void SetFullDownResult(string resName, bool Success)
        {
            m_curResTask.SetResult(resName, Success);
            if (m_curResTask.GetDoneCount() == m_curResTask.GetTotalCount())
            {
                m_bFullDownMode = false;
            }
        }

        /// <summary>
        /// Files that StartDownLoadTask finds current are pushed with size 0, so they add nothing
        /// to either byte figure.
        /// </summary>
        public void GetFullDownInfo(ref int curBytes, ref int totalBytes)
        {
            curBytes = m_curResTask.GetBytesDone();
            totalBytes = m_curResTask.GetBytesTotal();
        }

        public bool IfFullDownMode()
        {
            return m_bFullDownMode;
        }
        /// <summary>
        /// 获得当前全量下载对象；
        /// 不为空表示正在全量下载
        /// </summary>
        /// <returns></returns>
        public CResTaskContainer GetCurTask()
        {
            return m_curResTask;
        }

        //停止全量下载任务
        public void StopDownLoadTask()
        {
            List<string> resList = m_curResTask.GetTaskNotDone();
            if (null == resList || resList.Count == 0)
            {
                //资源列表中没有一个资源是要被全量下载的，直接结束
            }
            else
            {
                // For each pending name, the first matching remote task is removed, and the loop
                // breaks right after Remove so the enumerator never advances over the changed
                // list.
                for (int i = 0; i < resList.Count; ++i)
                {
                    LinkedList<stWWWInfo>.Enumerator it = m_wwwTaskList.GetEnumerator();
                    while (it.MoveNext())
                    {
                        if (it.Current.m_resName.CompareTo(resList[i]) == 0)
                        {
                            m_wwwTaskList.Remove(it.Current);
                            break;
                        }
                    }

                }
            }
            // The tracker and the mode flag are reset even when nothing was pending.
            m_curResTask.Clear();
            m_bFullDownMode = false;
        }

        void _OnDownLoadTaskResult(string resName, bool result, int userData)
        {
            // Advances the batch tracker for each finished download; the result argument is not
            // passed on.
            SetFullDownResult(resName, true);
        }

        //开始全量下载任务
        public void StartDownLoadTask(List<string> listData)
        {
            if(null == listData || listData.Count == 0)
            {
                return;
            }

            // Unfinished remote tasks of the previous batch are dequeued before the new batch is
            // built.
            StopDownLoadTask();
            for(int i = 0; i < listData.Count; i++)
            {
                CResPath resFile = new CResPath(listData[i]);
                DBResInfo info = CVersionDB.GetInstance().GetResInfo(resFile);
                // Names with no version record, and files already current, are pushed and marked
                // done at once, so they count toward both total and done with zero bytes.
                if (null == info)
                {
                    //资源名称在本地不验证通过，那忽略
                    //此处理论上不可能进入此代码块
                    m_curResTask.Push(resFile.Path);
                    m_curResTask.SetResult(resFile.Path, true);
                    continue;
                }

                if (info.m_nLocalVersion >= info.m_nRemoteVersion
                    && CIOVar.IsFileExist("fitfundata/" + resFile.Path))
                {
                    //本地已经是最新，直接忽略下载过程
                    m_curResTask.Push(resFile.Path);
                    m_curResTask.SetResult(resFile.Path, true);
                    continue;
                }                
                //资源文件要么不在本地，要么本地不是最新版，记录到全新下载列表中
                CResTaskItem resTaskItem = new CResTaskItem();
                resTaskItem.m_nFileSize = info.m_nFileSize;
                resTaskItem.m_resPath = resFile.Path;
                // A stale file adds its size to the byte total. A download is queued only when the
                // package manager state is None or Failed; otherwise the file is marked done
                // straight away and its bytes count as done.
                m_curResTask.Push(resTaskItem);

                enumPackageState resState = CPackageManager.GetInstance().GetAssetsState(resFile);
                if (enumPackageState.enumPackageState_None == resState
                    || enumPackageState.enumPackageState_Failed == resState)
                {
                    //本地没有该资源，需要走远程下载流程
                    stWWWInfo wwwInfo = new stWWWInfo();
                    wwwInfo.m_resName = resFile;
                    wwwInfo.m_remoteVer = info.m_nRemoteVersion;
                    wwwInfo.m_orgSize = info.m_nFileSize;
                    wwwInfo.m_bOnlyDownload = true;
                    wwwInfo.m_PtrCallBack = _OnDownLoadTaskResult;
                    m_wwwTaskList.AddLast(wwwInfo);
                }
                else
                {
                    //本地资源已经存储在资源管理器中
                    m_curResTask.SetResult(resFile.Path, true);
                }
            }
        }

        public void StartFullDownLoadTask(List<DBResInfoFull> listData)
        {
            if (null == listData || listData.Count == 0)
            {
                return;
            }
           //两种资源不会存在本地，也部存在于资源管理器中
            //1） DBVersion_SQL.db   DBResInfo_SQL.db
            //2） 游戏场景需要的起始资源
            m_curResTask.Clear();
            
            for (int i = 0; i < listData.Count; i++ )
            {
                DBResInfoFull vinfo = listData[i];

                //全量化下载没有记录检测资源在本地是否是最新的，本地资源无效
                stWWWInfo wwwInfo = new stWWWInfo();
                wwwInfo.m_resName = new CResPath(vinfo.m_strFilePath);
                wwwInfo.m_remoteVer = vinfo.m_nRemoteVersion;
                wwwInfo.m_orgSize = vinfo.m_nFileSize;
                wwwInfo.m_bOnlyDownload = true;
                wwwInfo.m_PtrCallBack = _OnDownLoadTaskResult;
                m_wwwTaskList.AddLast(wwwInfo);
                CResTaskItem resTaskItem = new CResTaskItem();
                resTaskItem.m_nFileSize = vinfo.m_nFileSize;
                resTaskItem.m_resPath = vinfo.m_strFilePath;
                m_curResTask.Push(resTaskItem);

                vinfo = null;
            }
            listData = null;
            // Only this method turns the mode on; StartDownLoadTask leaves it as it is.
            m_bFullDownMode = true;
        }

        public stWWWInfo PopWWWTask()
        {
            if (0 == m_wwwTaskList.Count)
            {
                return null;
            }
            stWWWInfo wwwInfo = m_wwwTaskList.First.Value;
            // The state is set to Running before the task leaves the queue. Both pop methods serve
            // tasks first in, first out, and return null when their queue is empty.
            CPackageManager.GetInstance().SetAssetsState(wwwInfo.m_resName, enumPackageState.enumPackageState_Running);
            m_wwwTaskList.RemoveFirst();
            return wwwInfo;
        }

        public CResPath PopLocalPkgTask()
        {
            if (0 == m_localPkgList.Count)
            {
                return null;
            }
            CResPath path = m_localPkgList.First.Value;
            CPackageManager.GetInstance().SetAssetsState(path, enumPackageState.enumPackageState_Running);
            m_localPkgList.RemoveFirst();
            return path;
        }
    }
}
