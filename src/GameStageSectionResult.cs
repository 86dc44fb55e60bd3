/*
 * Runs a timed ranking banner of up to four rows. OnPageInit binds the four GameStageSectionRole
 * slots. OnVisible sorts results, assigns one user per slot in rank order, parks each slot at x
 * -200 and starts the timer. Update then slides the rows in with a stagger until 0.5 s, holds them
 * until 4.0 s, and slides them out in reverse until 4.5 s. After that it hides every slot and goes
 * idle.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;
using ZaldaDor.DanceMode;

public class GameStageSectionResult : MonoBehaviour
{
    private GameStageSectionRole[] m_listSectionUI;

    void Awake()
    {
        // -1 marks idle; Update ignores any value below -0.5.
        m_fTimeLabor = -1.0f;
    }

    public void OnPageInit()
    {
        m_listSectionUI = new GameStageSectionRole[4];
        m_listSectionUI[0] = transform.Find("ranking1").GetComponent<GameStageSectionRole>();
        m_listSectionUI[1] = transform.Find("ranking2").GetComponent<GameStageSectionRole>();
        m_listSectionUI[2] = transform.Find("ranking3").GetComponent<GameStageSectionRole>();
        m_listSectionUI[3] = transform.Find("ranking4").GetComponent<GameStageSectionRole>();
    }
    public void OnVisible()
    {
        CBeatKeyManager pKeyManager = IHelp.GetBeatKeyManager();
        if (null == pKeyManager)
        {
            return;
        }

        CDanceModeManager.GetDanceModeIns().SortRoleResult();
        // 总览成绩排名
        int iRole = 0;
        CRoleBeatKeyData_Total pTotalData = null;
        while (null != (pTotalData = CDanceModeManager.GetDanceModeIns().GetData_TotalByIndex(iRole)))
        {
            if (m_listSectionUI.Length <= iRole || null == m_listSectionUI[iRole])
            {
                break;
            }
            Vector3 vTemp = m_listSectionUI[iRole].transform.localPosition;
            vTemp.x = -200;
            m_listSectionUI[iRole].transform.localPosition = vTemp;
            m_listSectionUI[iRole].gameObject.SetActive(true);

            m_listSectionUI[iRole].SetUserID(pTotalData.userId);

            ++iRole;
        }
        // Slots beyond the number of ranked players are hidden.
        while(iRole < m_listSectionUI.Length)
        {
            if (null != m_listSectionUI[iRole])
            {
                m_listSectionUI[iRole].gameObject.SetActive(false);
            }
            ++iRole;
        }

        m_fTimeLabor = 0.0f;
    }
    private float m_fTimeLabor;
    void Update()
    {
        if( -0.5f > m_fTimeLabor )
        {
            return ;
        }
        // Time is added before the phase checks, so the first frame after OnVisible already starts
        // past 0.
        m_fTimeLabor += Time.deltaTime;

        if( 4.5f <= m_fTimeLabor )
        {
            m_fTimeLabor = -1.0f;
            for (int i = 0; i < m_listSectionUI.Length; ++i)
            {
                if (null != m_listSectionUI[i])
                {
                    m_listSectionUI[i].gameObject.SetActive(false);
                }
            }
        }
        else if( 0.5 >= m_fTimeLabor )
        {
            for( int i =0; i<m_listSectionUI.Length; ++i)
            {
                if( null != m_listSectionUI[i] )
                {
                    // Slot i starts 0.1*i seconds late and moves over 0.2 s. At 0.25 s, slot 1 has
                    // progress (0.25-0.1)*5 = 0.75, so x = -50; slot 3 arrives exactly at 0.5.
                    float fTemp = (m_fTimeLabor - 0.1f * i) * 5f;
                    fTemp = Mathf.Clamp(fTemp, 0.0f, 1.0f);
                    Vector3 vTemp = m_listSectionUI[i].transform.localPosition;
                    vTemp.x = Mathf.Lerp(-200, 0, fTemp);
                    m_listSectionUI[i].transform.localPosition = vTemp;
                }
            }
        }
        else if( 4.0f >= m_fTimeLabor )
        {
            for (int i = 0; i < m_listSectionUI.Length; ++i)
            {
                if (null != m_listSectionUI[i])
                {
                    Vector3 vTemp = m_listSectionUI[i].transform.localPosition;
                    vTemp.x = 0;
                    m_listSectionUI[i].transform.localPosition = vTemp;
                }
            }
        }
        else
        {
            float fTimer = m_fTimeLabor - 4.0f;
            for (int i = 0; i < m_listSectionUI.Length; ++i)
            {
                if (null != m_listSectionUI[i])
                {
                    // The stagger is reversed so the last slot leaves first; slot 0 waits 0.3 s
                    // and reaches -200 at 4.5 s.
                    float fTemp = (fTimer - 0.1f * (m_listSectionUI.Length - i - 1)) * 5f;
                    fTemp = Mathf.Clamp(fTemp, 0.0f, 1.0f);
                    Vector3 vTemp = m_listSectionUI[i].transform.localPosition;
                    vTemp.x = Mathf.Lerp(0, -200, fTemp);
                    m_listSectionUI[i].transform.localPosition = vTemp;
                }
            }
        }

    }
}
