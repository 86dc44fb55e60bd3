/*
 * Copies a list of files out of the app package: _FirstGet downloads the list config, then Update
 * starts one _ResGet coroutine at a time, and each one writes one file locally and records its
 * version in CVersionDB. m_bCanPop is the gate between those coroutines: it is cleared when one
 * starts and set again when it finishes. m_doneCount indexes the next file. GetTotalCount,
 * GetDoneCount and IfDone let callers show progress, and a failed file still counts as done.
 */
using System.Collections;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using UnityEngine;
using ZaldaDor.Framework.IO;
using ZaldaDor.Framework.Package;
using ZaldaDor.Framework.Version;
using ZaldaDor.Framework.Resource;

public class CStreamMono : MonoBehaviour
{
    void Awake()
    {
        m_doneCount = 0;
        m_listStreamFiles = null;
        m_bIfDone = false;
        m_bCanPop = false;
    }

    void Start()   //unity里的组件会有场景启动时执行一次的Start函数
    {
        StartCoroutine("_FirstGet");   
    }

    void Update()    //每帧要执行一次的 Update
    {
        if (m_bIfDone)
            return;
        if (!m_bCanPop)
            return;
        if (m_listStreamFiles == null || m_listStreamFiles.Count == 0)
            return;

        // With 3 files, Updates start indices 0, 1 and 2 in turn; after the third finishes,
        // m_doneCount is 3 and the run is marked done.
        if (m_doneCount >= m_listStreamFiles.Count)            //执行完所有的 线程 然后设为否在执行
        {
            m_bIfDone = true;
            return;
        }

        // Cleared before starting, so later frames wait until this file's coroutine sets it again.
        m_bCanPop = false;
        StartCoroutine("_ResGet", m_listStreamFiles[m_doneCount]);
    }

    public int GetTotalCount()
    {
        if (m_listStreamFiles == null)
            return 0;
        return m_listStreamFiles.Count;
    }

    public int GetDoneCount()
    {
        return m_doneCount;
    }

    public bool IfDone()
    {
        return m_bIfDone;
    }

    private IEnumerator _ResGet(CStreamFileData data)      //执行这个函数时须有一个参数
    {
        WWW wwwVal = new WWW(CStreamFileManager.GetFileRealPath(data._filePath));
        yield return wwwVal;

        if (string.IsNullOrEmpty(wwwVal.error) && wwwVal.bytes != null && wwwVal.bytes.Length != 0)          //没有错误将下载的文件写入 本地
        {
            if (CWriteVar.WriteFile( data._filePath , wwwVal.bytes,true ))
            {
                CVersionDB.GetInstance().ForceSetResInfo(data._filePath, data._fileVersion, wwwVal.bytes.Length);     
            }
        }
        else
        {
            // On a failed or empty download the version is still recorded, through SetResInfo
            // without a size, and the failure is logged.
            CVersionDB.GetInstance().SetResInfo( new CResPath(data._filePath) , data._fileVersion);
            IHelp.GetLogManager().LogFile("[Error]: Unpress Stream Files Faild!!" + data._filePath);
        }

        m_bCanPop = true;
        m_doneCount++;
    }
    private IEnumerator _FirstGet()
    {
        {
            WWW wwwVal = new WWW(CStreamFileManager.GetStreamFileCfg());
            yield return wwwVal;
            
            if (string.IsNullOrEmpty(wwwVal.error))
            {
                m_listStreamFiles = CStreamFileManager.GetStreamFileList(wwwVal);
                // An empty or unreadable list marks the run done at once, so IfDone turns true
                // with a total of 0.
                if (m_listStreamFiles == null || m_listStreamFiles.Count == 0)
                {
                    m_bCanPop = false;
                    m_bIfDone = true;
                }
                else
                {
                    m_bCanPop = true;
                }

            }
            else
            {
                m_bIfDone = true;
                m_bCanPop = false;
                IHelp.GetLogManager().LogFile("[Error]: Unpress Stream Files Config!!");
            }
        }
    }

    private bool m_bIfDone = false;                   
    private bool m_bCanPop = false;
    private int m_doneCount = 0;
    private List<CStreamFileData> m_listStreamFiles = null;
}
