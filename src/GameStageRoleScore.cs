/*
 * Fills one row of a results board for a player. OnPageInit binds the row's widgets by fixed paths
 * and configures the evaluation widget. SetData with isInitialization true sets the name, avatar
 * source and self marker, and clears the rank and result. Later calls with it false refresh rank
 * and score, plus the judge result unless isRefreshScoreOnly is set. Update retries the avatar
 * with the cached photo ID and sex until it succeeds.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;
using ZaldaDor.DanceMode;

public class GameStageRoleScore : MonoBehaviour
{
    // 公共变量
    private UITexture m_uiHeatPic;                  // 头像
    private UILabel m_uiName;                       // 队员标签
    private UILabel m_uiScore;                      // 队员分数
    private GameObject m_uiSelfSign;                // 自己标识
    private GameObject m_uiSignFirst;               // 标识—冠军
    private UISprite m_uiRank;                      // 标识—排名
    private uiKeyEvaluation m_uiPlayResult;         // 游戏成绩
    private GameObject m_uiPlayResultBG;            // 游戏成绩背景

    private long m_UserID;      // 用户ID
    private long m_PhotoID;     // 头像ID
    private int m_Sex;          // 性别
    private Vector3 m_OriginalSize;
    private bool m_IsLoadSuccess;



    /// <summary>
    /// This reads the avatar transform directly, since m_uiHeatPic is bound later in OnPageInit.
    /// </summary>
    void Awake()
    {
        m_OriginalSize = transform.Find("uiRoot/PlayerHead").localScale;
    }
    // 页面初始化
    public void OnPageInit()
    {
        m_uiHeatPic = transform.Find("uiRoot/PlayerHead").GetComponent<UITexture>();
        m_uiName = transform.Find("uiRoot/LabelName").GetComponent<UILabel>();
        m_uiScore = transform.Find("uiRoot/LabelScore").GetComponent<UILabel>();
        m_uiSelfSign = transform.Find("uiRoot/IfMe").gameObject;
        m_uiSignFirst = transform.Find("uiRoot/champion").gameObject;
        m_uiRank = transform.Find("uiRoot/rankPic").GetComponent<UISprite>();

        // 游戏评语
        m_uiPlayResult = transform.Find("uiRoot/evaluation").GetComponent<uiKeyEvaluation>();
        // The list is passed to uiKeyEvaluation.OnPageInit by position, so every entry, including
        // the literal "null" strings, must keep its place.
        List<string> listKeyEvaluationConfig = new List<string>();
        listKeyEvaluationConfig.Add("Perfect");
        listKeyEvaluationConfig.Add("Perfect/bg/bg");
        listKeyEvaluationConfig.Add("Perfect/evaluation/perfect");
        listKeyEvaluationConfig.Add("Perfect/evaluation/numbers");
        listKeyEvaluationConfig.Add("Perfect/evaluation/numbers/number1");
        listKeyEvaluationConfig.Add("Perfect/evaluation/numbers/number2");
        listKeyEvaluationConfig.Add("Perfect/evaluation/numbers/number3");
        listKeyEvaluationConfig.Add("null");
        listKeyEvaluationConfig.Add("null");
        listKeyEvaluationConfig.Add("null");
        listKeyEvaluationConfig.Add("evaluation");
        listKeyEvaluationConfig.Add("evaluation/bg/bg");
        listKeyEvaluationConfig.Add("evaluation/evaluation/evaluation");
        m_uiPlayResult.OnPageInit(listKeyEvaluationConfig);
        m_uiPlayResultBG = transform.Find("uiRoot/starBG").gameObject;
    }

    /// <summary>
    /// Each enable clears the flag, so Update loads the avatar again whenever the row is shown.
    /// </summary>
    void OnEnable()
    {
        m_IsLoadSuccess = false;
    }
    // 更新
    void Update()
    {
        if (!m_IsLoadSuccess)
        {
            m_IsLoadSuccess = CMiscHelp.GetCustomUserPhoto(m_uiHeatPic, m_UserID, m_PhotoID, m_Sex, m_OriginalSize);
        }
    }
    public void SetData( long userID, bool isRefreshScoreOnly, bool isInitialization )
    {
        m_UserID = userID;
        
        // An unknown user hides the row and skips both branches.
        ISceneRole pSceneRole = IHelp.GetSceneManager().FindRoleByUserID(m_UserID);
        if (null == pSceneRole)
        {
            gameObject.SetActive(false);
            return;
        }

        // 队员信息只需初始化一次
        if (isInitialization)
        {
            // Photo ID and sex are cached because Update reuses them on every retry. Clearing the
            // flag restarts the download for the new user.
            m_IsLoadSuccess = false;
            m_PhotoID = pSceneRole.GetNetProperty().GetLong("HeadPhoto");
            m_Sex = pSceneRole.GetNetProperty().GetInt("Sex");

            m_uiName.text = pSceneRole.GetNetProperty().GetWideStr("Name");
            m_uiScore.text = 0.ToString();
            CMiscHelp.SetActive(m_uiSelfSign, IHelp.GetMainRole().GetUserId() == m_UserID);
            CMiscHelp.SetActive(m_uiSignFirst, false);
            CMiscHelp.SetActive(m_uiRank, false);
            m_uiPlayResult.SetResult(enumJudgeResult.KEY_INIT);
            CMiscHelp.SetActive(m_uiPlayResultBG, ENUM_KEY_MODE.KEY_MODE_CLASSICS == CDanceModeManager.KeyMode);
        }
        else    // 能够刷新的信息
        {
            // 排行榜Index
            int iIndex = -1;
            // iIndex starts at -1 and is filled by the rank lookup. Rank 0 shows sprite Num1 and
            // the champion sign; rank 2 shows Num3 without it.
            CRoleBeatKeyData_Section pSection = CDanceModeManager.GetDanceModeIns().GetData_SectionRank(m_UserID, ClassicalKeyLogic.FakeSectionID, ref iIndex);

            // 排行榜相关
            m_uiRank.spriteName = "Num" + (iIndex + 1);
            CMiscHelp.SetActive(m_uiSignFirst, 0 == iIndex);
            CMiscHelp.SetActive(m_uiRank, true);

            // 分数
            m_uiScore.text = (null != pSection) ? pSection._score.ToString() : 0.ToString();
            if(!isRefreshScoreOnly)
            {
                // 游戏成绩
                CRoleBeatKeyData_Active pActive = CDanceModeManager.GetDanceModeIns().GetData_Active(m_UserID);
                if (null != pActive)
                {
                    enumJudgeResult eJudgeResult = pActive._playResult;
                    int iBonus = 0;
                    // A perfect carries the combo as its bonus, raised to at least 1, so a perfect
                    // with combo 0 shows 1. Other results pass 0.
                    if (enumJudgeResult.KEY_PERFECT == pActive._playResult)
                    {
                        iBonus = pActive._combo;
                        if (0 >= iBonus)
                        {
                            iBonus = 1;
                        }
                    }
                    m_uiPlayResult.SetResult(eJudgeResult, iBonus);
                }
                else
                {
                    // With no active data, the widget gets KEY_MAX instead of keeping the previous
                    // result.
                    m_uiPlayResult.SetResult(enumJudgeResult.KEY_MAX);
                }
            }
        }
    }
}
