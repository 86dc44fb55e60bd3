/*
 * Drives one chapter page of a PVE stage map built from child objects under "Panal". OnPageInit
 * picks, by main level, how many stage nodes and connecting line sprites the page has and caches
 * them in order. OnInit must run after it, because it reads those arrays and m_MainLevel. OnInit
 * then asks CPveManager for progress, switches each node between its "pass" and "miss" children,
 * sets star and line sprite names, and shows or hides the "NPC" node. OnClkStage turns a clicked
 * node's name into a number and forwards it to the hall page that OnInit stored.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

/// <summary>
/// Must sit on an object whose hierarchy holds the "Panal/&lt;n&gt;" stage nodes and the
/// "Panal/bg1/..." line sprites named below, because every Find result is used directly with no
/// null check.
/// </summary>
public class uiLogicSection : MonoBehaviour
{
    int m_MainLevel;            // 当前难度级别
    GameObject[] m_ArrayStage;  // 总关卡数
    /// <summary>
    /// Always one entry shorter than m_ArrayStage. Entry i is the line drawn after stage i, so the
    /// last stage has no line.
    /// </summary>
    UISprite[] m_ArrayLine;     // 总地图线条数
    ScenePersonalWndPVE m_PveMainPage; //大厅页面

    /// <summary>
    /// 界面初始化
    /// </summary>
    /// <param name="mainLevel"></param>
    public void OnPageInit(int mainLevel)
    {
        m_MainLevel = mainLevel;
        // Only main levels 1 through 9 have a case; any other value leaves both arrays as they
        // were, which is null on a fresh component. Each case lists stage nodes "1" to "n"
        // followed by n-1 line sprites. The line order matters because OnInit pairs line i with
        // stage i.
        switch (mainLevel)
        {
            case 1:
                //总关卡数
                m_ArrayStage = new GameObject[5];
                m_ArrayStage[0] = transform.Find("Panal/1").gameObject;
                m_ArrayStage[1] = transform.Find("Panal/2").gameObject;
                m_ArrayStage[2] = transform.Find("Panal/3").gameObject;
                m_ArrayStage[3] = transform.Find("Panal/4").gameObject;
                m_ArrayStage[4] = transform.Find("Panal/5").gameObject;

                //地图总线条数
                m_ArrayLine = new UISprite[4];
                m_ArrayLine[0] = transform.Find("Panal/bg1/LanSe2").GetComponent<UISprite>();
                m_ArrayLine[1] = transform.Find("Panal/bg1/ZiSe").GetComponent<UISprite>();
                m_ArrayLine[2] = transform.Find("Panal/bg1/ZiSe1").GetComponent<UISprite>();
                m_ArrayLine[3] = transform.Find("Panal/bg1/ZiSe2").GetComponent<UISprite>();
                break;
            // Level 2 adds stages 6 and 7, and appends lines ZiSe4 and ZiSe3 after the four lines
            // used by level 1.
            case 2:
                //总关卡数
                m_ArrayStage = new GameObject[7];
                m_ArrayStage[0] = transform.Find("Panal/1").gameObject;
                m_ArrayStage[1] = transform.Find("Panal/2").gameObject;
                m_ArrayStage[2] = transform.Find("Panal/3").gameObject;
                m_ArrayStage[3] = transform.Find("Panal/4").gameObject;
                m_ArrayStage[4] = transform.Find("Panal/5").gameObject;
                m_ArrayStage[5] = transform.Find("Panal/6").gameObject;
                m_ArrayStage[6] = transform.Find("Panal/7").gameObject;

                //地图总线条数
                m_ArrayLine = new UISprite[6];
                m_ArrayLine[0] = transform.Find("Panal/bg1/LanSe2").GetComponent<UISprite>();
                m_ArrayLine[1] = transform.Find("Panal/bg1/ZiSe").GetComponent<UISprite>();
                m_ArrayLine[2] = transform.Find("Panal/bg1/ZiSe1").GetComponent<UISprite>();
                m_ArrayLine[3] = transform.Find("Panal/bg1/ZiSe2").GetComponent<UISprite>();
                m_ArrayLine[4] = transform.Find("Panal/bg1/ZiSe4").GetComponent<UISprite>();
                m_ArrayLine[5] = transform.Find("Panal/bg1/ZiSe3").GetComponent<UISprite>();
                break;
            // Levels 3 to 8 share this exact layout of 8 stages and 7 lines. ZiSe5 is inserted at
            // index 1, ahead of ZiSe, so every later line shifts one slot compared with level 2,
            // and ZiSe3 now comes before ZiSe4.
            case 3:
                m_ArrayStage = new GameObject[8];
                m_ArrayStage[0] = transform.Find("Panal/1").gameObject;
                m_ArrayStage[1] = transform.Find("Panal/2").gameObject;
                m_ArrayStage[2] = transform.Find("Panal/3").gameObject;
                m_ArrayStage[3] = transform.Find("Panal/4").gameObject;
                m_ArrayStage[4] = transform.Find("Panal/5").gameObject;
                m_ArrayStage[5] = transform.Find("Panal/6").gameObject;
                m_ArrayStage[6] = transform.Find("Panal/7").gameObject;
                m_ArrayStage[7] = transform.Find("Panal/8").gameObject;

                m_ArrayLine = new UISprite[7];
                m_ArrayLine[0] = transform.Find("Panal/bg1/LanSe2").GetComponent<UISprite>();
                m_ArrayLine[1] = transform.Find("Panal/bg1/ZiSe5").GetComponent<UISprite>();
                m_ArrayLine[2] = transform.Find("Panal/bg1/ZiSe").GetComponent<UISprite>();
                m_ArrayLine[3] = transform.Find("Panal/bg1/ZiSe1").GetComponent<UISprite>();
                m_ArrayLine[4] = transform.Find("Panal/bg1/ZiSe3").GetComponent<UISprite>();
                m_ArrayLine[5] = transform.Find("Panal/bg1/ZiSe4").GetComponent<UISprite>();
                m_ArrayLine[6] = transform.Find("Panal/bg1/ZiSe2").GetComponent<UISprite>();
                break;
            case 4:
                m_ArrayStage = new GameObject[8];
                m_ArrayStage[0] = transform.Find("Panal/1").gameObject;
                m_ArrayStage[1] = transform.Find("Panal/2").gameObject;
                m_ArrayStage[2] = transform.Find("Panal/3").gameObject;
                m_ArrayStage[3] = transform.Find("Panal/4").gameObject;
                m_ArrayStage[4] = transform.Find("Panal/5").gameObject;
                m_ArrayStage[5] = transform.Find("Panal/6").gameObject;
                m_ArrayStage[6] = transform.Find("Panal/7").gameObject;
                m_ArrayStage[7] = transform.Find("Panal/8").gameObject;

                m_ArrayLine = new UISprite[7];
                m_ArrayLine[0] = transform.Find("Panal/bg1/LanSe2").GetComponent<UISprite>();
                m_ArrayLine[1] = transform.Find("Panal/bg1/ZiSe5").GetComponent<UISprite>();
                m_ArrayLine[2] = transform.Find("Panal/bg1/ZiSe").GetComponent<UISprite>();
                m_ArrayLine[3] = transform.Find("Panal/bg1/ZiSe1").GetComponent<UISprite>();
                m_ArrayLine[4] = transform.Find("Panal/bg1/ZiSe3").GetComponent<UISprite>();
                m_ArrayLine[5] = transform.Find("Panal/bg1/ZiSe4").GetComponent<UISprite>();
                m_ArrayLine[6] = transform.Find("Panal/bg1/ZiSe2").GetComponent<UISprite>();
                break;
            case 5:
                m_ArrayStage = new GameObject[8];
                m_ArrayStage[0] = transform.Find("Panal/1").gameObject;
                m_ArrayStage[1] = transform.Find("Panal/2").gameObject;
                m_ArrayStage[2] = transform.Find("Panal/3").gameObject;
                m_ArrayStage[3] = transform.Find("Panal/4").gameObject;
                m_ArrayStage[4] = transform.Find("Panal/5").gameObject;
                m_ArrayStage[5] = transform.Find("Panal/6").gameObject;
                m_ArrayStage[6] = transform.Find("Panal/7").gameObject;
                m_ArrayStage[7] = transform.Find("Panal/8").gameObject;

                m_ArrayLine = new UISprite[7];
                m_ArrayLine[0] = transform.Find("Panal/bg1/LanSe2").GetComponent<UISprite>();
                m_ArrayLine[1] = transform.Find("Panal/bg1/ZiSe5").GetComponent<UISprite>();
                m_ArrayLine[2] = transform.Find("Panal/bg1/ZiSe").GetComponent<UISprite>();
                m_ArrayLine[3] = transform.Find("Panal/bg1/ZiSe1").GetComponent<UISprite>();
                m_ArrayLine[4] = transform.Find("Panal/bg1/ZiSe3").GetComponent<UISprite>();
                m_ArrayLine[5] = transform.Find("Panal/bg1/ZiSe4").GetComponent<UISprite>();
                m_ArrayLine[6] = transform.Find("Panal/bg1/ZiSe2").GetComponent<UISprite>();
                break;
            case 6:
                m_ArrayStage = new GameObject[8];
                m_ArrayStage[0] = transform.Find("Panal/1").gameObject;
                m_ArrayStage[1] = transform.Find("Panal/2").gameObject;
                m_ArrayStage[2] = transform.Find("Panal/3").gameObject;
                m_ArrayStage[3] = transform.Find("Panal/4").gameObject;
                m_ArrayStage[4] = transform.Find("Panal/5").gameObject;
                m_ArrayStage[5] = transform.Find("Panal/6").gameObject;
                m_ArrayStage[6] = transform.Find("Panal/7").gameObject;
                m_ArrayStage[7] = transform.Find("Panal/8").gameObject;

                m_ArrayLine = new UISprite[7];
                m_ArrayLine[0] = transform.Find("Panal/bg1/LanSe2").GetComponent<UISprite>();
                m_ArrayLine[1] = transform.Find("Panal/bg1/ZiSe5").GetComponent<UISprite>();
                m_ArrayLine[2] = transform.Find("Panal/bg1/ZiSe").GetComponent<UISprite>();
                m_ArrayLine[3] = transform.Find("Panal/bg1/ZiSe1").GetComponent<UISprite>();
                m_ArrayLine[4] = transform.Find("Panal/bg1/ZiSe3").GetComponent<UISprite>();
                m_ArrayLine[5] = transform.Find("Panal/bg1/ZiSe4").GetComponent<UISprite>();
                m_ArrayLine[6] = transform.Find("Panal/bg1/ZiSe2").GetComponent<UISprite>();
                break;
            case 7:
                m_ArrayStage = new GameObject[8];
                m_ArrayStage[0] = transform.Find("Panal/1").gameObject;
                m_ArrayStage[1] = transform.Find("Panal/2").gameObject;
                m_ArrayStage[2] = transform.Find("Panal/3").gameObject;
                m_ArrayStage[3] = transform.Find("Panal/4").gameObject;
                m_ArrayStage[4] = transform.Find("Panal/5").gameObject;
                m_ArrayStage[5] = transform.Find("Panal/6").gameObject;
                m_ArrayStage[6] = transform.Find("Panal/7").gameObject;
                m_ArrayStage[7] = transform.Find("Panal/8").gameObject;

                m_ArrayLine = new UISprite[7];
                m_ArrayLine[0] = transform.Find("Panal/bg1/LanSe2").GetComponent<UISprite>();
                m_ArrayLine[1] = transform.Find("Panal/bg1/ZiSe5").GetComponent<UISprite>();
                m_ArrayLine[2] = transform.Find("Panal/bg1/ZiSe").GetComponent<UISprite>();
                m_ArrayLine[3] = transform.Find("Panal/bg1/ZiSe1").GetComponent<UISprite>();
                m_ArrayLine[4] = transform.Find("Panal/bg1/ZiSe3").GetComponent<UISprite>();
                m_ArrayLine[5] = transform.Find("Panal/bg1/ZiSe4").GetComponent<UISprite>();
                m_ArrayLine[6] = transform.Find("Panal/bg1/ZiSe2").GetComponent<UISprite>();
                break;
            case 8:
                m_ArrayStage = new GameObject[8];
                m_ArrayStage[0] = transform.Find("Panal/1").gameObject;
                m_ArrayStage[1] = transform.Find("Panal/2").gameObject;
                m_ArrayStage[2] = transform.Find("Panal/3").gameObject;
                m_ArrayStage[3] = transform.Find("Panal/4").gameObject;
                m_ArrayStage[4] = transform.Find("Panal/5").gameObject;
                m_ArrayStage[5] = transform.Find("Panal/6").gameObject;
                m_ArrayStage[6] = transform.Find("Panal/7").gameObject;
                m_ArrayStage[7] = transform.Find("Panal/8").gameObject;

                m_ArrayLine = new UISprite[7];
                m_ArrayLine[0] = transform.Find("Panal/bg1/LanSe2").GetComponent<UISprite>();
                m_ArrayLine[1] = transform.Find("Panal/bg1/ZiSe5").GetComponent<UISprite>();
                m_ArrayLine[2] = transform.Find("Panal/bg1/ZiSe").GetComponent<UISprite>();
                m_ArrayLine[3] = transform.Find("Panal/bg1/ZiSe1").GetComponent<UISprite>();
                m_ArrayLine[4] = transform.Find("Panal/bg1/ZiSe3").GetComponent<UISprite>();
                m_ArrayLine[5] = transform.Find("Panal/bg1/ZiSe4").GetComponent<UISprite>();
                m_ArrayLine[6] = transform.Find("Panal/bg1/ZiSe2").GetComponent<UISprite>();
                break;
            // Level 9 is the only layout with 9 stages. ZiSe6 is inserted at index 6, so ZiSe2
            // becomes the line after stage 8.
            case 9:
                m_ArrayStage = new GameObject[9];
                m_ArrayStage[0] = transform.Find("Panal/1").gameObject;
                m_ArrayStage[1] = transform.Find("Panal/2").gameObject;
                m_ArrayStage[2] = transform.Find("Panal/3").gameObject;
                m_ArrayStage[3] = transform.Find("Panal/4").gameObject;
                m_ArrayStage[4] = transform.Find("Panal/5").gameObject;
                m_ArrayStage[5] = transform.Find("Panal/6").gameObject;
                m_ArrayStage[6] = transform.Find("Panal/7").gameObject;
                m_ArrayStage[7] = transform.Find("Panal/8").gameObject;
                m_ArrayStage[8] = transform.Find("Panal/9").gameObject;

                m_ArrayLine = new UISprite[8];
                m_ArrayLine[0] = transform.Find("Panal/bg1/LanSe2").GetComponent<UISprite>();
                m_ArrayLine[1] = transform.Find("Panal/bg1/ZiSe5").GetComponent<UISprite>();
                m_ArrayLine[2] = transform.Find("Panal/bg1/ZiSe").GetComponent<UISprite>();
                m_ArrayLine[3] = transform.Find("Panal/bg1/ZiSe1").GetComponent<UISprite>();
                m_ArrayLine[4] = transform.Find("Panal/bg1/ZiSe3").GetComponent<UISprite>();
                m_ArrayLine[5] = transform.Find("Panal/bg1/ZiSe4").GetComponent<UISprite>();
                m_ArrayLine[6] = transform.Find("Panal/bg1/ZiSe6").GetComponent<UISprite>();
                m_ArrayLine[7] = transform.Find("Panal/bg1/ZiSe2").GetComponent<UISprite>();
                break;
        }
    }

    /// <summary>
    /// Stores the hall page for later clicks, then refreshes the whole map from saved progress. It
    /// depends on OnPageInit having filled m_ArrayStage and m_ArrayLine for m_MainLevel.
    /// </summary>
    public void OnInit(ScenePersonalWndPVE page)
    {
        // CPveManager first returns the highest passed level and fills subLevel through ref; from
        // those two values it gives the next playable stage ID. The page's own stages are mapped
        // into the same ID space with LevelToStageID(m_MainLevel, n), so page positions and
        // nextStageID can be compared directly.
        m_PveMainPage = page;

        //当前主难度级别
        int mainLevel = 0;
        //当前难度区域
        int subLevel = 0;

        //已打关卡总数
        int maxPassLevel = CPveManager.GetInstance().GetMaxPassedLevel(ref subLevel);
        //已打关卡的下一关
        int nextStageID = CPveManager.GetInstance().GetNextPveStageID(maxPassLevel, subLevel);
        //当前页面最后一关
        int curPageLastLevel = CPveManager.LevelToStageID(m_MainLevel, m_ArrayStage.Length);

        //当章节的前一关为NPC的情况，如第九关可挑战的情况
        if (nextStageID >= curPageLastLevel)
        {
            // The NPC node is looked up under the parent of the first stage node, the shared
            // "Panal" container. It is shown once nextStageID reaches or passes the ID of this
            // page's last stage; with 8 stages, that is when the stage-8 ID is playable or beyond.
            m_ArrayStage[0].transform.parent.Find("NPC").gameObject.SetActive(true);
        }
        else
        {
            m_ArrayStage[0].transform.parent.Find("NPC").gameObject.SetActive(false);
        }

        UISprite lineSprite = null;
        // One pass per stage node, in the order OnPageInit cached them, so the index is also the
        // position of the node's outgoing line in m_ArrayLine.
        for (int i = 0; i < m_ArrayStage.Length; i++)
        {
            GameObject obj = m_ArrayStage[i];
            // The last index (for example i = 7 of 8 stages) has no line entry, so lineSprite is
            // cleared and both line updates below are skipped for it.
            if (i >= m_ArrayStage.Length - 1)
            {
                lineSprite = null;
            }
            else
            {
                lineSprite = m_ArrayLine[i];
            }

            // GetLevelResult takes the 1-based stage number within this main level. Its return
            // value, not starCount, decides which stars are lit below.
            int starCount = 0;
            //完成状态
            int bHave = CPveManager.GetInstance().GetLevelResult(m_MainLevel, i + 1, ref starCount);

            // These checks keep a missing stage object from throwing at this point; pass and miss
            // are then null when handed to CMiscHelp.SetActive.
            Transform pass = obj != null ? obj.transform.Find("pass") : null;
            Transform miss = obj != null ? obj.transform.Find("miss") : null;

            // Stage numbers are 1-based, so index i is converted as i + 1. Index 0 on level 2
            // becomes LevelToStageID(2, 1).
            int stageId = CPveManager.LevelToStageID(m_MainLevel, i + 1);
            //关卡已开启
            if (nextStageID >= stageId)
            {
                // A stage counts as open when its ID is at most nextStageID, so every cleared
                // stage and the next playable one show the "pass" state. The line leaving an open
                // stage is set to "LanSe", including the line from the next playable stage into
                // the first locked one.
                if (lineSprite != null)
                {
                    lineSprite.spriteName = "LanSe";
                }
                // Only one of the two state children is visible at a time. Here miss is hidden and
                // pass shown; the locked branch does the reverse.
                CMiscHelp.SetActive(miss, false);
                CMiscHelp.SetActive(pass, true);

                //星级处理
                Transform star1 = pass != null ? pass.Find("star1") : null;
                // These lookups give null if pass is missing, but the star sprite updates below
                // call GetComponent on them without a check, so an open stage node needs star1 to
                // star3 under "pass".
                Transform star2 = pass != null ? pass.Find("star2") : null;
                Transform star3 = pass != null ? pass.Find("star3") : null;

                // Each star is lit ("star1") when the result reaches its threshold and dimmed
                // ("star1b") otherwise. A result of 2 lights star1 and star2 and dims star3. A
                // result of 0 dims all three, while the stage still shows as open.
                if (bHave >= 1)
                {
                    star1.GetComponent<UISprite>().spriteName = "star1";
                }
                else
                {
                    star1.GetComponent<UISprite>().spriteName = "star1b";
                }

                if (bHave >= 2)
                {
                    star2.GetComponent<UISprite>().spriteName = "star1";
                }
                else
                {
                    star2.GetComponent<UISprite>().spriteName = "star1b";
                }

                if (bHave >= 3)
                {
                    star3.GetComponent<UISprite>().spriteName = "star1";
                }
                else
                {
                    star3.GetComponent<UISprite>().spriteName = "star1b";
                }

                // All three stars are made active whatever their sprite, so an open stage always
                // shows three star slots, lit or dimmed.
                CMiscHelp.SetActive(star1, true);
                CMiscHelp.SetActive(star2, true);
                CMiscHelp.SetActive(star3, true);

            }
            else
            {
                // Stages whose ID is beyond nextStageID show "miss", and their outgoing line gets
                // "ZiSe". The path therefore changes sprite after the next playable stage.
                if (lineSprite != null)
                {
                    lineSprite.spriteName = "ZiSe";
                }
                CMiscHelp.SetActive(pass, false);
                CMiscHelp.SetActive(miss, true);
            }
        }
    }

    /// <summary>
    /// Handles a click on a stage node. The NPC node is filtered out first, so its name never
    /// reaches the number conversion.
    /// </summary>
    void OnClkStage(GameObject obj)
    {
        int stageID = 0;
        if(obj.name == "NPC")
        {
            return;
        }
        // The node's name is converted to an int. For the "Panal/<n>" nodes this gives the
        // page-local number n: node "3" sends 3, not the ID that LevelToStageID would produce.
        CMiscHelp.ToInt(obj.name, ref stageID);

        // Calls ShowPageStageInfo with the number on components of the hall page's object.
        // DontRequireReceiver means no error is raised if none of them defines it. This relies on
        // OnInit having stored m_PveMainPage.
        m_PveMainPage.transform.SendMessage("ShowPageStageInfo",stageID,SendMessageOptions.DontRequireReceiver);
    }
}
