/*
 * Shows up to four role score panels for the classical key mode and keeps them in step with
 * ClassicalKeyLogic. Each panel index is mapped to a stage position. RefreshRankList finds the
 * scene role whose OrgPosPoint matches that position, then shows and fills the panel, or hides it
 * when no role sits there. OnInit does a full fill, and Update consumes the logic's refresh flags
 * one per frame.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Logic;

public class uiDanceModeScore : MonoBehaviour
{
    GameObject[]            m_StagePVE;
    GameObject              m_uiRoot;
    // 4个节点, 0,1,2,3
    GameStageRoleScore[]    m_Roles;

    public void OnPageInit()
    {
        // stage pve
        m_StagePVE = new GameObject[4];
        m_StagePVE[0] = this.transform.parent.Find("GameStagePVE").gameObject;
        m_StagePVE[1] = this.transform.parent.Find("GameStagePVE/anchorLeft").gameObject;
        m_StagePVE[2] = this.transform.parent.Find("GameStagePVE/anchorTopRight").gameObject;
        m_StagePVE[3] = this.transform.parent.Find("GameStagePVE/pauseWnd").gameObject;
        // m_uiRoot
        m_uiRoot = transform.Find("uiRootMin/anchorTop/root").gameObject;
        // m_Roles
        m_Roles = new GameStageRoleScore[4];
        // uiRootMin/anchorTop/root/group0
        m_Roles[0] = transform.Find("uiRootMin/anchorTop/root/group0").GetComponent<GameStageRoleScore>();
        // uiRootMin/anchorTop/root/group1
        m_Roles[1] = transform.Find("uiRootMin/anchorTop/root/group1").GetComponent<GameStageRoleScore>();
        // uiRootMin/anchorTop/root/group2
        m_Roles[2] = transform.Find("uiRootMin/anchorTop/root/group2").GetComponent<GameStageRoleScore>();
        // uiRootMin/anchorTop/root/group3
        m_Roles[3] = transform.Find("uiRootMin/anchorTop/root/group3").GetComponent<GameStageRoleScore>();
    }

    void OnInit()
    {
        CMiscHelp.SetActive(m_uiRoot, true);
        // Initial pass: every occupied panel gets SetData.
        RefreshRankList(true, false);
        CPveManager.GetInstance().InitPveUI(m_StagePVE);
    }

    void Update()
    {
        // 1为刷新分数, 先刷新分数, 再刷新名次排序
        if (ClassicalKeyLogic.GetInstance().IsNeedRefreshPlayResult)
        {
            // Only one flag is handled per frame; a score flag raised at the same time stays set
            // and is handled on the next frame.
            ClassicalKeyLogic.GetInstance().IsNeedRefreshPlayResult = false;
            RefreshRankList(false, false);
        }
        else if (ClassicalKeyLogic.GetInstance().IsNeedRefreshScore)
        {
            ClassicalKeyLogic.GetInstance().IsNeedRefreshScore = false;
            RefreshRankList(false, true);
        }
    }

    void RefreshRankList(bool isInitialization, bool isRefreshScoreOnly)
    {
        for (int i = 0, icnt = m_Roles.Length; i < icnt; ++i)
        {
            // 是否被占用
            bool isTaken = false;
            int roleIndex = 0;
            ISceneBaseObj roleObj;
            // Panel i is matched against the position CDanceManager.IndexToPos gives for i.
            int posTargetPosPoint = CDanceManager.IndexToPos(i);
            // 枚举队伍内人
            while (null != (roleObj = IHelp.GetSceneManager().GetRoleObj(roleIndex++)))
            {
                ISceneRole sceneRole = roleObj as ISceneRole;
                if (null != sceneRole)
                {
                    int curPlayerIndex = sceneRole.GetUserProperty().GetInt("OrgPosPoint", -1);
                    if (posTargetPosPoint == curPlayerIndex)
                    {
                        isTaken = true;
                        m_Roles[i].gameObject.SetActive(true);
                        // On a play-result refresh only the role equal to RefreshedUserID is
                        // updated; other occupied panels stay shown with their previous data.
                        if (!isInitialization && !isRefreshScoreOnly && sceneRole.GetUserId() != ClassicalKeyLogic.GetInstance().RefreshedUserID)
                        {
                            break;
                        }

                        // The first matching role wins and the scan stops there.
                        m_Roles[i].SetData(sceneRole.GetUserId(), isRefreshScoreOnly, isInitialization);
                        break;
                    }
                }
            }
            // When no role holds this position, the panel is hidden.
            if (!isTaken)
            {
                m_Roles[i].gameObject.SetActive(false);
                continue;
            }
        }
    }
}
