/*
 * Fills one row of the dance result board. The fifth character of the object's name gives the
 * row's rank, which selects a player's total result. The row then shows a rank badge, name, score,
 * self marker, follow button, a mode-specific counter and a rating badge. OnPageInit must run
 * before Start, because Start uses the child widgets it finds. Start also stores the result index
 * that GetRoleIndex and OnClkFocus read later. A row with no matching player or result is hidden.
 */
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;
using ZaldaDor.DanceMode;
using UnityEngine;
using ZaldaDor.Logic;

public class uiDanceScorePlayerScore : MonoBehaviour
{
    /// <summary>
    /// Stays -1 until Start resolves it. In heart mode GetData_TotalByUserID writes it through ref;
    /// otherwise it equals the rank.
    /// </summary>
    private int m_MyIndex = -1;
    private void Awake()
    {
        m_MyIndex = -1;
    }

    /// <summary>
    /// 获得玩家的真实座位号
    /// </summary>
    public int GetRoleIndex()
    {
        return m_MyIndex;
    }

    private UISprite m_SpriteRank;
    private UILabel m_LabelName ;
    private UILabel m_LabelScore;
    private GameObject m_ObjIfMySelf;
    private GameObject m_ObjFocus;
    private UISprite m_SpriteRate;

    private UISprite m_Type;
    private GameObject m_SignX;
    private UISprite m_SpriteWinPt;

    private UILabel m_MaxPerfectCount;


    void Start()
    {
        // The name must have at least five characters. A fifth character of '2' gives rank 2,
        // provided CMiscHelp.ToInt converts it.
        char ch = name.ToCharArray()[4];
        //小于0 不处理Play的索引号 没有对应的数据就直接隐藏
        int rank = -1;
        if (!CMiscHelp.ToInt(ch, ref rank) || IHelp.GetBeatKeyManager() == null)
        {
            gameObject.SetActive(false);
            return;
        }
        CRoleBeatKeyData_Total data = null;
        ISceneRole role = null;
        if (ENUM_PLAY_MODE.PLAY_MODE_HEART == CDanceModeManager.PlayMode)
        {
            //组队模式根据 偏移到真实的玩家
            int startIdx = 0;
            // Ranks 0 and 1 map to TeamId 1, and ranks 2 and 3 map to TeamId 2. The remainder
            // picks the first or second member of that team in scene role order. For example, rank
            // 3 gives team 2 with diffRank 1, so the second role with TeamId 2 is used.
            if (rank >= 2)
            {
                startIdx = 2;
            }
            else
            {
                startIdx = 1;
            }
            int diffRank = rank % 2;

            int i = 0;
            // Walks GetRoleObj(0), GetRoleObj(1), … until it returns null. If no role matches, the
            // loop ends with role null and the row is hidden below.
            while (null != (role = (ISceneRole)IHelp.GetSceneManager().GetRoleObj(i++)))
            {
                int teamId = role.GetNetProperty().GetInt("TeamId", 0);
                if (teamId == startIdx)
                {
                    if (diffRank == 0)
                    {
                       data = CDanceModeManager.GetDanceModeIns().GetData_TotalByUserID(role.GetUserId(), ref m_MyIndex);
                        break;
                    }
                    else
                    {
                        --diffRank;
                    }
                }
            }
        }//end if (ENUM_PLAY_MODE.PLAY_MODE_HEART == CDanceModeManager.PlayMode)
        else
        {
            data = CDanceModeManager.GetDanceModeIns().GetData_TotalByIndex(rank);
            m_MyIndex = rank;
            // The role is looked up only when the index has data, so either a missing result or a
            // missing scene role hides the row.
            role = null != data ? IHelp.GetSceneManager().FindRoleByUserID(data.userId) : null;
        }

        if (null == data || null == role)
        {
            gameObject.SetActive(false);

            //针对队伍赛第一个玩家未结算召唤界面的处理， 索引是0，并且是队伍赛
            if (CQualifyingManager.GetInstance().IsQualifyingGame == true && rank == 0 && IHelp.GetSceneManager().GetRoleNum() == 1)
            {
                gameObject.SetActive(true);

                if( null != m_SpriteRank)
                {
                    switch(rank)
                    {
                        case 0:
                            m_SpriteRank.spriteName = "1st";
                            break;
                        case 1:
                            m_SpriteRank.spriteName = "2nd";
                            break;
                        case 2:
                            m_SpriteRank.spriteName = "3rd";
                            break;
                        case 3:
                            m_SpriteRank.spriteName = "4th";
                            break;
                        default:
                            m_SpriteRank.spriteName = "";
                            break;
                    }
                }

                m_LabelName.text = IHelp.GetMainRole().GetNetProperty().GetWideStr("Name", string.Empty);
                m_LabelScore.text = "0";
                m_ObjIfMySelf.SetActive(true);
                m_ObjFocus.SetActive(false);

                if (ENUM_PLAY_MODE.PLAY_MODE_SCORE == CDanceModeManager.PlayMode)
                {
                    CMiscHelp.SetActive(m_Type, false);
                    CMiscHelp.SetActive(m_SignX, false);
                    CMiscHelp.SetActive(m_SpriteWinPt, false);
                    CMiscHelp.SetActive(m_MaxPerfectCount, true);
                    if (null != m_MaxPerfectCount)
                    {
                        m_MaxPerfectCount.text = "0";
                    }
                }

                m_SpriteRate.spriteName = "dd1";
                // Sizes the sprite to its pixel size in the atlas: a 512-wide texture with innerUV
                // width 0.25 gives a width of 128.
                m_SpriteRate.transform.localScale = new Vector3(m_SpriteRate.mainTexture.width * m_SpriteRate.innerUV.width, m_SpriteRate.mainTexture.height * m_SpriteRate.innerUV.height, 1);
            }
            return;
        }
        if (null != m_SpriteRank)
        {
            switch(rank)
            {
                case 0:
                    m_SpriteRank.spriteName = "1st";
                    break;
                case 1:
                    m_SpriteRank.spriteName = "2nd";
                    break;
                case 2:
                    m_SpriteRank.spriteName = "3rd";
                    break;
                case 3:
                    m_SpriteRank.spriteName = "4th";
                    break;
                default:
                    m_SpriteRank.spriteName = "";
                    break;
            }
        }
        m_LabelName.text = data.userName;
        m_LabelScore.text = data.score.ToString();
        // Both flags are overwritten in the branches below. Focus stays possible only for another
        // real player who is either not in the friend list or listed as a fan.
        bool bIsMySelf = true;
        bool bEnableFocus = true;
        if (IHelp.GetMainRole().GetUserId() == data.userId)
        {//我的座位,不能關注
            bIsMySelf = true;
            bEnableFocus = false;
        }else
        {
            bIsMySelf = false;
            if (ServerSceneObjType.Type_Player != role.GetServerType())
            {//如果不是真實玩家, 不能關注
                bEnableFocus = false;
            }
            if (bEnableFocus)
            {
                enumFriendType ft = enumFriendType.enumFriendType_Max;
                // Any friend-list entry other than the fans type removes the follow button.
                if (null != CFriendManager.GetInstance().FindFriend(data.userId, ref ft) && enumFriendType.enumFriendType_Fans != ft)
                {//已经是 关注 好友 黑名单, 不可以关注
                    bEnableFocus = false;
                }
            }
        }
        m_ObjIfMySelf.SetActive(bIsMySelf);
        m_ObjFocus.SetActive(bEnableFocus);

        // Battle mode shows the crown, x sign and win-count sprite. Score mode hides those and
        // shows the max combo instead.
        if (ENUM_PLAY_MODE.PLAY_MODE_BATTLE == CDanceModeManager.PlayMode)
        {
            m_Type.spriteName = "crownIcon";
            CMiscHelp.SetActive(m_Type, true);
            CMiscHelp.SetActive(m_SignX, true);
            CMiscHelp.SetActive(m_SpriteWinPt, true);
            CMiscHelp.SetActive(m_MaxPerfectCount, false);

            int winCount = data.winCount;
            if (null != m_SpriteWinPt)
            {
                // The sprite name is the win count followed by "a", so 3 wins selects "3a".
                m_SpriteWinPt.spriteName = winCount + "a";
            }

        }
        else if (ENUM_PLAY_MODE.PLAY_MODE_SCORE == CDanceModeManager.PlayMode)
        {
            CMiscHelp.SetActive(m_Type, false);
            CMiscHelp.SetActive(m_SignX, false);
            CMiscHelp.SetActive(m_SpriteWinPt, false);
            CMiscHelp.SetActive(m_MaxPerfectCount, true);
            if (null != m_MaxPerfectCount)
            {
                m_MaxPerfectCount.text = data.maxCombo.ToString();
            }
        }
       
        //赋予评级
        BeatKeyResult RatingResult = CDanceModeManager.GetDanceModeIns().GetTotalBeatKeyResultByUserId(data.userId);
        // The level is computed from the total of perfect, cool and nice hits together with the
        // perfect count.
        enumBeatKeyLevel level = IHelp.GetBeatKeyManager().CalcBeatKeyLevel(RatingResult.m_PerfectCnt + RatingResult.m_CoolCnt + RatingResult.m_NiceCnt, RatingResult.m_PerfectCnt);
        // The enum value 0 gets the top badge "ss1". Any level other than 0, S, A, B or C falls
        // through to "dd1".
        if (0 == level)
        {
            m_SpriteRate.spriteName = "ss1";
        }
        else if (enumBeatKeyLevel.BEATKEY_LEVEL_S == level)
        {
            m_SpriteRate.spriteName = "s1";
        }
        else if (enumBeatKeyLevel.BEATKEY_LEVEL_A == level)
        {
            m_SpriteRate.spriteName = "a1";
        }
        else if (enumBeatKeyLevel.BEATKEY_LEVEL_B == level)
        {
            m_SpriteRate.spriteName = "b1";
        }
        else if (enumBeatKeyLevel.BEATKEY_LEVEL_C == level)
        {
            m_SpriteRate.spriteName = "c1";
        }
        else
        {
            m_SpriteRate.spriteName = "dd1";
        }
        // Same pixel-size scaling as in the qualifying branch, applied after the rating sprite is
        // chosen.
        m_SpriteRate.transform.localScale = new Vector3(m_SpriteRate.mainTexture.width * m_SpriteRate.innerUV.width, m_SpriteRate.mainTexture.height * m_SpriteRate.innerUV.height, 1);
    }

    /// <summary>
    /// Follows the player this row shows, at the result index Start found for it (in heart mode a
    /// team's slot, not the rank). The button is hidden after sending, or when the row has no data,
    /// so it cannot be pressed twice.
    /// </summary>
    private void OnClkFocus()
    {
        CRoleBeatKeyData_Total data = CDanceModeManager.GetDanceModeIns().GetData_TotalByIndex(m_MyIndex);
        if (null == data)
        {
            m_ObjFocus.SetActive(false);
            return;
        }
        // Builds a buffer of the value 1000 followed by the target user id, then flushes it.
        CDataArray buffer = new CDataArray();
        buffer.Push(1000);
        buffer.Push(data.userId);
        buffer.Flush();

        m_ObjFocus.SetActive(false);
    }
    private bool m_IsPageInit = false;
    public void OnPageInit()
    {
        // Guards against repeated calls, so each child path is looked up only once per component.
        if (m_IsPageInit)
        {
            return;
        }
        m_IsPageInit = true;
        // Paths are relative to this row. m_LabelName, m_LabelScore, m_ObjIfMySelf, m_ObjFocus and
        // m_SpriteRate are used in Start without null checks.
        m_SpriteRank = CMiscHelp.GetChildComponent<UISprite>(transform, "root/rank");
        m_LabelName = CMiscHelp.GetChildComponent<UILabel>(transform, "root/LabelName");
        m_LabelScore = CMiscHelp.GetChildComponent<UILabel>(transform, "root/LabelScore");
        m_ObjIfMySelf = CMiscHelp.GetChildGameObject(transform, "root/SpriteME");
        m_ObjFocus = CMiscHelp.GetChildGameObject(transform, "root/Btn_Focus");
        m_SpriteRate = CMiscHelp.GetChildComponent<UISprite>(transform, "root/Rating");
        m_Type = CMiscHelp.GetChildComponent<UISprite>(transform, "root/crown");
        m_SignX = CMiscHelp.GetChildGameObject(transform, "root/x");
        m_SpriteWinPt = CMiscHelp.GetChildComponent<UISprite>(transform, "root/numbers");
        m_MaxPerfectCount = CMiscHelp.GetChildComponent<UILabel>(transform, "root/numberPerfect");

    }
}
