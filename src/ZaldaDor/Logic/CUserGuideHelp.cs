/*
 * Drives the step-by-step new-user guide. The config loaded from "text/userguide" supplies level
 * limits and main steps, and each main step holds its sub steps. Progress is tracked locally as a
 * main step and a sub step. When the last sub step of a main step is passed, the finished main
 * step is reported with protocol 981 and progress moves on. FreshServerData seeds the local
 * progress from the server's record only once after each reset. CheckOver and CheckScreenLocked
 * are derived from the current main step.
 */
using System.Collections.Generic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.XML;
using ZaldaDor.Net;
using UnityEngine;

namespace ZaldaDor.Logic
{
/// <summary>
/// 用户在线引导模块
/// </summary>
public class CUserGuideHelp : ITextBase
{
    #region 引导主步骤常量
    public const int GUIDE_PVE          = 1;    // 完成一次PVE模式
    public const int GUIDE_TASK_PVE     = 2;    // 领取PVE模式任务奖励

    public const int GUIDE_DRAW         = 3;    // 抽取一次服装
    public const int GUIDE_TASK_DRAW    = 4;    // 领取抽取服装的任务奖励

    public const int GUIDE_WEAR_CLOTH       = 5;    // 穿戴服装或配件
    public const int GUIDE_TASK_CLOTH       = 6;    // 领取换装的任务奖励

    public const int GUIDE_UI_ROOM_LIST     = 7;    //  进入房间列表界面
    #endregion
    static CUserGuideHelp s_Instance;
    public static CUserGuideHelp GetInstance()
    {
        if (s_Instance != null)
            return s_Instance;
        s_Instance = new CUserGuideHelp();
        return s_Instance;
    }
    /// <summary>
    /// Returns the configured Scene_BGM_Intruduction value, or "Sound/00002" when it is not set.
    /// The setter does nothing.
    /// </summary>
    public static string DanceGuideBGM
    {
        get
        {
            return CMiscConfig.GetInstance().GetValue("Scene_BGM_Intruduction", "Sound/00002");
        }

        private set { }
    }
    public bool IsNeedRearrangeIcon { get; set; }

    public int GetMainStepCount() { return m_listMainStep.Count; } // 引导主步骤个数
    /// <summary>
    /// Matches on MainID rather than list position, and returns null when no step carries that id.
    /// </summary>
    public CGuideMainStep GetMainStep(int mainIndex)
    {
        for (int i = 0; i < m_listMainStep.Count; i++)
        {
            CGuideMainStep p = m_listMainStep[i];
            if (p.MainID == mainIndex)
                return p;
        }
        return null;
    } // 主步骤，0-N.使用MainID引导
    public CGuideMainStep GetCurrentMainStep() { return GetMainStep(m_nLocalMainStep); }
    /// <summary>
    /// Returns null when the current main step is not found or the sub index is out of range.
    /// </summary>
    public CGuideSubStep GetCurrentSubStep()
    {
        CGuideMainStep p = GetMainStep(m_nLocalMainStep);
        if (p == null)
        {
            return null;
        }
        return p.GetSubStep(m_nLocalSubStep);
    }
    
    

    public int GetLevelLimitCount() { return m_listLimit.Count; }// 限制等级个数
    public CUserLevelLimit GetLevelLimitData(int index)
    {
        if (0 > index || m_listLimit.Count <= index)
            return null;
        return m_listLimit[index];
    } // 限制等级

    // 刷新服务器保存的记录
    public void FreshServerData(int nMainStep)
    {
        // Only the first call after a reset (server step still -1) moves local progress, to the
        // step after the reported one, with sub step 0. A report of 2 makes the local main step 3.
        // Later calls only record the server value.
        long nUserID = IHelp.GetMainRole().GetUserId();

        if (0 > m_nServerStep)
        {
            m_nLocalMainStep = nMainStep + 1;
            m_nLocalSubStep = 0;
        }
        m_nServerStep = nMainStep;
    }
    // 等待应答之前，不限制执行下一个子步骤
    public void InvokNextSubStep()
    {
        // The sub step advances even when the main step is not found. In that case the method
        // returns without reporting.
        m_nLocalSubStep++;
        CGuideMainStep p = GetMainStep(m_nLocalMainStep);
        if (p == null)
        {
            return;
        }
        if (p.GetSubStepCount() <= m_nLocalSubStep)
        {
            //发送服务器协议
            if (CNetServerConfig.GetInstance().IsValidProxy() &&
                CMiscHelp.ToInt(CChannelManager.GetInstance().GetChannelVal("DisableMember"), 0) != 0 &&
                GUIDE_DRAW == m_nLocalMainStep)
            {
                // When a valid proxy is in use and the channel's DisableMember value is nonzero,
                // main step 3 (GUIDE_DRAW) is replaced by 4 before reporting. In that case 4 is
                // sent and local progress goes on to 5.
                m_nLocalMainStep++;
            }

            CDataArray array = new CDataArray();
            // The message carries the protocol number, a 0, and then the main step just finished.
            array.Push(981);              //发送协议981
            array.Push(0);
            array.Push(m_nLocalMainStep);             //MainStep
            array.Flush();

            IHelp.GetLogManager().Log("send step over:" + m_nLocalMainStep);
            // After reporting, the guide moves to the next main step and restarts its sub steps at
            // 0.
            m_nLocalMainStep++;
            m_nLocalSubStep = 0;
        }
    }
    // 引导新手
    public void ResetGuide()
    {
        // Setting the server step back to -1 lets the next FreshServerData seed local progress
        // again.
        m_nServerStep = -1;
        m_nLocalMainStep = 0;
        m_nLocalSubStep = 0;
        if (null != UserGuideManager.Instance) {
            UserGuideManager.Instance.HideBG();
        }
    }
    // 是否完成引导主步骤
    public bool CheckStepOver(int nMainStep) { return nMainStep < m_nLocalMainStep; }

    // 用户在线引导是否已经完成
    public bool CheckOver() { return m_nLocalMainStep > GetMainStepCount(); }
    // 当前引导是否应该锁住账号操作
    public bool CheckScreenLocked()
    {
        // The screen is locked only while the guide is unfinished and the current main step exists
        // and is marked forced.
        if (CheckOver())
            return false;
        CGuideMainStep p = GetMainStep(m_nLocalMainStep);
        return p != null && p.IsForce;
    }
    public override void Clear()
    {
        m_listMainStep.Clear();
        m_listLimit.Clear();
    }

    /// <summary>
    /// The existing lists are emptied before parsing, so this load replaces earlier data. A missing
    /// root returns false with both lists empty. An exception is logged and returns false, and the
    /// lists keep whatever rows were added before it.
    /// </summary>
    protected override bool OnLoad(string texAsset, int userData)
    {
        try
        {
            Clear();// 每次加载新的数据时，向清空原有数据
            // 获取资源
            DMXmlDocument doc = DMXmlDocument.LoadXml(texAsset);
            DMXmlNode rootNode = doc.FirstChild;
            if (null == rootNode)
                return false;

            // 解析等级限制
            DMXmlNodeList childNodes = rootNode.FindChildren("limit");
            if (null != childNodes)
            {
                for (int i = 0; i < childNodes.Count; i++)
                {
                    // A null node yields a null limit, and that null is still added to the list.
                    m_listLimit.Add(CUserLevelLimit.ParseXml(childNodes[i]));
                }
            }

            // 解析引导主步骤
            childNodes = rootNode.FindChildren("mainStep");
            if (null != childNodes)
            {
                for (int i = 0; i < childNodes.Count; i++)
                {
                    m_listMainStep.Add(CGuideMainStep.ParseXml(childNodes[i]));
                }
            }

            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.ToString());
            IHelp.GetLogManager().LogFile(e.ToString());
        }

        return false;
    }

    int m_nServerStep = -1; // 服务器保存的主步骤
    List<CGuideMainStep> m_listMainStep = new List<CGuideMainStep>();   // 引导的主步骤列表
    List<CUserLevelLimit> m_listLimit = new List<CUserLevelLimit>();    // 等级限制
    private int m_nLocalMainStep = 0;   // 用户本地进行的主步骤
    private int m_nLocalSubStep = 0;    // 用户本地进行的子步骤数

    /// <summary>
    /// Queues the guide text for loading through PushTask with user data 0. When the package system
    /// is in use, the path is also registered with PushProtecedRes.
    /// </summary>
    CUserGuideHelp()
    {
		IsNeedRearrangeIcon = false;

        string pathText = "text/userguide";
        PushTask( pathText,0 );
        if (CResourceAdapter.GetInstance().IfUsePkgSystem())
        {
            IResHelp.GetInstance().PushProtecedRes(pathText);
        }
    }
}

/// <summary>
/// 用户等级限制
/// </summary>
public class CUserLevelLimit
{
    public int Level { get; private set; }
    public string UIPath { get; private set; }
    /// <summary>
    /// A missing or negative level is stored as int.MaxValue. The path attribute is copied as it
    /// is.
    /// </summary>
    public static CUserLevelLimit ParseXml(DMXmlNode limitNode)
    {
        if (null == limitNode)
            return null;
        CUserLevelLimit limit = new CUserLevelLimit();
        limit.Level = limitNode.GetAttributeInt("level", -1);
        if (0 > limit.Level)
        {
            limit.Level = int.MaxValue;
        }
        limit.UIPath = limitNode.GetAttribute("path");
        return limit;
    }
}


public class CGuideMainStep
{
    public int MainID { get; private set; }
    public bool IsForce { get; private set; }
    public int TriggerLevel { get; private set; }

    BetterList<CGuideSubStep> m_listSubStep = new BetterList<CGuideSubStep>();  // 引导的子步骤列表
	/// <summary>
	/// Missing attributes give an id of -1, a non-forced step and a trigger level of -1. Only
	/// children named subIndex become sub steps, in document order, and each one is parsed with its
	/// owning step.
	/// </summary>
	public static CGuideMainStep ParseXml(DMXmlNode stepsNode)
    {
        if (null == stepsNode)
            return null;
        CGuideMainStep step = new CGuideMainStep();
        step.MainID = stepsNode.GetAttributeInt("id", -1);
        step.IsForce = (0 != stepsNode.GetAttributeInt("isforce", 0));
        step.TriggerLevel = stepsNode.GetAttributeInt("triggerLevel", -1);

        DMXmlNodeList childNodes = stepsNode.ChildNodes;
        for (int i = 0; i < childNodes.Count;i++ )
        {
            if (childNodes[i].IsNodeName("subIndex"))
            {
                step.m_listSubStep.Add(CGuideSubStep.ParseXml(childNodes[i], step));
            }
        }
        
        return step;
    }

    public int GetSubStepCount() { return m_listSubStep.size; } // 引导的子步骤个数
    /// <summary>
    /// Indexes the list by position and returns null for any index outside 0 to size - 1.
    /// </summary>
    public CGuideSubStep GetSubStep(int subIndex)
    {
        if (0 > subIndex || m_listSubStep.size <= subIndex)
            return null;
        return m_listSubStep[subIndex];
    } // 引导的子步骤0-N.使用SubIndex引导
}
}
