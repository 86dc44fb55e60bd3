/*
 * Shows the name, section score and avatar of the player whose stage position is encoded in this
 * GameObject's name. Start binds the child widgets and runs OnInit, which maps the name to a
 * position point and finds the matching scene role. Update then redraws the current section's
 * score each frame and retries the avatar until it loads.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;
using ZaldaDor.DanceMode;

public class GameStageRoleHeart : MonoBehaviour
{ 
    private long m_UserID;      // 用户ID
    private bool m_IsLoadSuccess;
    private UILabel m_LabelName;
    private UILabel m_LabelScore;
    private UITexture m_Head;
    private Transform m_IfMe;

    private Vector3 m_OriginalSize;
    void Start()
    {
        m_LabelName = CMiscHelp.GetChildComponent<UILabel>(this.transform, "name");
        m_LabelScore = CMiscHelp.GetChildComponent<UILabel>(this.transform, "score");
        m_Head = CMiscHelp.GetChildComponent<UITexture>(this.transform, "avatar");
        m_IfMe = transform.Find("me");
        if (null != m_Head)
        {
            m_OriginalSize = m_Head.transform.localScale;
        }
        OnInit();
    }

    void Update()
    {
        ISceneRole pSceneRole = IHelp.GetSceneManager().FindRoleByUserID(m_UserID);
        // When the player is gone, the score shows 0 and the name, self marker and head are
        // hidden. The object stays active, so it keeps polling.
        if (null == pSceneRole)
        {
            if( null != m_LabelScore )
            {
                m_LabelScore.text = 0.ToString();
            }

            CMiscHelp.SetActive(m_LabelName, false);
            CMiscHelp.SetActive(m_IfMe, false);
            CMiscHelp.SetActive(m_Head, false);
            return;
        }

        // 分数
        CRoleBeatKeyData_Section pSection = CDanceModeManager.GetDanceModeIns().GetData_Section(m_UserID, CDanceModeManager.GetDanceModeIns().GetSectionIndex());
        int iScore = (null != pSection) ? pSection._score : 0;
        if( null != m_LabelScore )
        {
            m_LabelScore.text = iScore.ToString();
        }

        // 初次一定要加载头像
        if( !m_IsLoadSuccess && null != pSceneRole )
        {
            if(!m_Head.gameObject.activeSelf)
            {
                CMiscHelp.SetActive(m_Head, true);
            }
            m_IsLoadSuccess = CMiscHelp.GetCustomUserPhoto(m_Head, m_UserID, 
                pSceneRole.GetNetProperty().GetLong("HeadPhoto"),
                pSceneRole.GetNetProperty().GetInt("Sex"), m_OriginalSize);
        }
    }

    /// <summary>
    /// If the name's char 4 is 'B', the digit at char 8 gives point digit*2; otherwise the digit at
    /// char 7 gives digit*2+1. A digit of 2 yields 4 in the first case and 5 in the second.
    /// </summary>
    private void OnInit()
    {
        // 玩家位置节点编号
        int iType = 0;
        int iIndex = 0;
        if (5 < name.Length && 'B' == name[4])
        {
            iType = 2;
            CMiscHelp.ToInt(name[8], ref iIndex);
        }
        else
        {
            iType = 1;
            CMiscHelp.ToInt(name[7], ref iIndex);
        }
        int iPoint = (iIndex * 2);
        if (1 == iType)
        {
            ++iPoint;
        }

        // 查找用户
        int iRole = 0;
        ISceneRole pSceneRole = null;
        m_UserID = 0;
        // Roles are walked by index until GetRoleObj yields null or a non-ISceneRole. The first
        // role whose PosPoint matches wins; otherwise m_UserID stays 0 and the object is hidden
        // below.
        while( null != (pSceneRole = IHelp.GetSceneManager().GetRoleObj(iRole++) as ISceneRole))
        {
            if( iPoint == pSceneRole.GetNetProperty().GetInt("PosPoint") )
            {
                m_UserID = pSceneRole.GetUserId();
                break;
            }
        }
        m_IsLoadSuccess = false;
        CMiscHelp.SetActive(m_Head, false);

        pSceneRole = IHelp.GetSceneManager().FindRoleByUserID(m_UserID);
        if( null == pSceneRole )
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        m_LabelName.text = pSceneRole.GetNetProperty().GetWideStr("Name");

        // 如果是自己
        CMiscHelp.SetActive(m_IfMe, IHelp.GetMainRole().GetUserId() == m_UserID);
    }
}
