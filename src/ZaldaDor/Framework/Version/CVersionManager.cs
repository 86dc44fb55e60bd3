/*
 * Routes version-download work to one of two task objects held by a lazily created singleton.
 * PushDBConfigResult must be called first. When its argument is positive it picks the
 * merged-database task, otherwise the per-item task, and makes that the active task. Every query
 * and StartUpdate then forwards to the active task, and each returns a neutral default while no
 * task is chosen. When a result pushed to the merged task fails, the manager switches to the
 * per-item task, resets its state and restarts it.
 */
using System;

namespace ZaldaDor.Framework.Version
{
    public class CVersionManager
    {
        /// <summary>
        /// True while the merged-database task is active. PushTaskResult clears it on fallback, so
        /// a later failure on the per-item task is not rerouted again.
        /// </summary>
        private bool m_isUseMergedDB = false;

        public static CVersionManager GetInstance()
        {
            // The instance is created on the first call and the same one is returned afterwards.
            if (s_Instance != null) 
            {
                return s_Instance;
            }

            s_Instance = new CVersionManager();
            
            return s_Instance;
        }

        private CVersionManager() { }

        private static CVersionManager s_Instance = null;

        //=============================================

        private CVersionDownTask_Once m_taskOnce = null;

        private CVersionDownTask_Each m_taskEach = null;

        //=============================================

        private IVersionDownTaskBase m_activeInstance = null;

        public enumCheckState GetCheckState()
        {
            // Before PushDBConfigResult has chosen a task, the state reads as Init.
            if(m_activeInstance == null)
            {
                return enumCheckState.enumCheckState_Init;
            }

            return m_activeInstance.GetCheckState();
        }

        public bool IfDone()
        {
            // Only Success counts as done, so Init with no task also gives false.
            if(GetCheckState() != enumCheckState.enumCheckState_Success)
            {
                return false;
            }

            return true;
        }

        public string PopTaskPath()
        {
            if (m_activeInstance == null)
            {
                return string.Empty;
            }

            return m_activeInstance.PopTaskPath();
        }

        // 获取任务的数据类型版本
        public int GetCurTaskVersion()
        {
            if(m_activeInstance == null)
            {
                return 0;
            }

            return m_activeInstance.GetCurTaskVersion();
        }

        public void PushDBConfigResult(int dirName)
        {
            // Zero or below (for example 0 or -1) selects the per-item task. A value such as 5
            // selects the merged task and passes 5 to it as its newest version.
            m_isUseMergedDB = dirName > 0;
            if(m_isUseMergedDB)
            {
                if (m_taskOnce == null)
                {
                    m_taskOnce = new CVersionDownTask_Once();
                }

                m_taskOnce.SetNewstDBVersion( dirName );

                m_activeInstance = m_taskOnce;
            }
            else
            {
                if(m_taskEach == null)
                {
                    m_taskEach = new CVersionDownTask_Each();
                }

                m_activeInstance = m_taskEach;
            }

        }

        // 完成一个下载
        public void PushTaskResult(string filePath)
        {
            if(m_activeInstance == null)
            {
                return;
            }

            bool bOk = m_activeInstance.PushTaskResult( filePath );

            // A failure on the per-item task is left to that task; only a merged-task failure
            // triggers the switch below.
            if(!bOk)
            {
                if(m_isUseMergedDB)
                {
                    m_isUseMergedDB = false;

                    if (m_taskEach == null)
                    {
                        m_taskEach = new CVersionDownTask_Each();
                    }

                    // The per-item task object is reused if it already exists, so its earlier
                    // state carries over until it is reset to Init below.
                    m_activeInstance = m_taskEach;

                    // 下载并列表
                

                    m_activeInstance.SetCheckState(enumCheckState.enumCheckState_Init);

                    m_activeInstance.StartUpdate();
                }
            }
        }

        // 外部调用的接口，启动动作
        public bool StartUpdate() 
        {
            // Returns false until PushDBConfigResult has chosen a task.
            if (m_activeInstance == null)
            {
                return false;
            }

            return m_activeInstance.StartUpdate();
        }

    }
}
