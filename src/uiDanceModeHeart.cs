/*
 * Runs the heart mode HUD: Start sets up two GameStageHeart panels as the blue and red team.
 * Update rewrites the round sprite to round(index + 1), but only when the section index changes.
 * OnSectionResult forwards the section result to both team panels and skips any panel that was not
 * found.
 */
using UnityEngine;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

public class uiDanceModeHeart : MonoBehaviour
{
    GameStageHeart m_stageHeartBlue;
    GameStageHeart m_stageHeartRed;
    UISprite       m_spriteSection;
    int           m_sectionOld;

    void Start()
    {
        m_stageHeartBlue = CMiscHelp.GetChildComponent<GameStageHeart>(transform, "anchorTop/root/teamBlue");
        if (null != m_stageHeartBlue)
        {
            m_stageHeartBlue.SetTeamID(enumTEAM_ID.TEAM_ID_BLUE);
        }
        m_stageHeartRed = CMiscHelp.GetChildComponent<GameStageHeart>(transform, "anchorTop/root/teamRed");
        if (null != m_stageHeartRed)
        {
            m_stageHeartRed.SetTeamID(enumTEAM_ID.TEAM_ID_RED);
        }
        // Starts at 0, so Update never writes round1; the sprite keeps its authored image for
        // section 0.
        m_sectionOld = 0;
        m_spriteSection = CMiscHelp.GetChildComponent<UISprite>(transform, "anchorBottom/scoreRoot/ScoreBG");
    }

    void OnInit()
    {
    }

    void Update()
    {
        if (null != m_spriteSection)
        {
            int sectionIndex = CDanceModeManager.GetDanceModeIns().GetSectionIndex();
            if (sectionIndex != m_sectionOld)
            {
                m_sectionOld = sectionIndex;
                m_spriteSection.spriteName = "round" + (sectionIndex + 1).ToString();
            }
        }
    }

    void OnSectionResult()
    {
        if (null != m_stageHeartBlue)
        {
            m_stageHeartBlue.OnSectionResult();
        }
        if (null != m_stageHeartRed)
        {
            m_stageHeartRed.OnSectionResult();
        }
    }
}
