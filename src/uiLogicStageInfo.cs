/*
 * Three Unity UI behaviours drive a PVE stage-info panel, a story dialog popup and an energy
 * purchase popup. The stage panel caches its child widgets once in OnPageInit. OnInit then fills
 * labels and slots from the stage, music, progress and award managers. LateUpdate keeps retrying
 * the music, gift and material icon loads every frame until each one reports success through its
 * load flag. Starting a stage checks energy locally, asks the server, and enters the stage in the
 * callback. The energy popup requests its config when shown, then polls in Update and fills itself
 * once the data is ready.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;

/// <summary>
/// Stage detail panel for one main/sub level: result stars, difficulty, conditions, rewards,
/// materials and start/return buttons.
/// </summary>
public class uiLogicStageInfo : MonoBehaviour
{
    private UILabel m_LabelSectionTitle;
    private UILabel m_MusicName;
    private UILabel m_SingerName;
    private UILabel m_LabelBpm;
    private UILabel m_MaxScore;
    private UILabel m_Difficute;
    private UITexture m_MusicIcon;

    /// <summary>
    /// Three earned-result stars, shown for the star count from GetLevelResult; the nine marks
    /// below show the music's difficulty star level.
    /// </summary>
    private UISprite[] m_StartIcons;
    private Transform[] m_DifficultStars;

    /// <summary>
    /// Each of these three-slot arrays is filled front to back, and slots beyond the available data
    /// are hidden.
    /// </summary>
    private Transform[] m_Factors;

    private Transform[] m_Awards;

    private Transform[] m_Materials;

    private Transform m_AlreadyGet;

    private Transform m_BtnRootCanRun;
    private Transform m_BtnRootCanNotRun;

    /// <summary>
    /// Guards OnPageInit so the Find lookups run once per component instance.
    /// </summary>
    private bool isPageInit = false;

    /// <summary>
    /// -1 until OnInit assigns a stage; the award and material lookups and OnClkStart read these
    /// values.
    /// </summary>
    private int m_MainLevel;
    private int m_SubLevel;

    private int m_curMusicID;

    /// <summary>
    /// When a flag is true, its OnUpdate method returns at once; OnInit clears the flags so a newly
    /// shown stage loads its icons again.
    /// </summary>
    private bool m_bLoadMusicIcon;
    private bool m_bLoadGiftsIcon;
    private bool m_bLoadMaterialIcon;

    /// <summary>
    /// Must run before OnInit, which dereferences every cached widget; a missing path makes
    /// GetComponent throw here.
    /// </summary>
    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_LabelSectionTitle = base.transform.Find("Panel/uiRootMin/left/Label_SectionTitle").GetComponent<UILabel>();

            m_MusicName = base.transform.Find("Panel/uiRootMin/middle/Label_MusicName").GetComponent<UILabel>();

            m_SingerName = base.transform.Find("Panel/uiRootMin/middle/Label_Singer").GetComponent<UILabel>();

            m_LabelBpm = base.transform.Find("Panel/uiRootMin/left/Label_bpm").GetComponent<UILabel>();

            m_MaxScore = base.transform.Find("Panel/uiRootMin/left/Label_score").GetComponent<UILabel>();

            m_Difficute = base.transform.Find("Panel/uiRootMin/left/Label_Diffcute").GetComponent<UILabel>();

            m_MusicIcon = base.transform.Find("Panel/uiRootMin/middle/musicIcon").GetComponent<UITexture>();

            m_StartIcons = new UISprite[3]
            {
                base.transform.Find("Panel/uiRootMin/middle/star1").GetComponent<UISprite>(),
                base.transform.Find("Panel/uiRootMin/middle/star2").GetComponent<UISprite>(),
                base.transform.Find("Panel/uiRootMin/middle/star3").GetComponent<UISprite>()
            };
            m_DifficultStars = new Transform[9]
            {
                base.transform.Find("Panel/uiRootMin/left/lv/lv1"),
                base.transform.Find("Panel/uiRootMin/left/lv/lv2"),
                base.transform.Find("Panel/uiRootMin/left/lv/lv3"),
                base.transform.Find("Panel/uiRootMin/left/lv/lv4"),
                base.transform.Find("Panel/uiRootMin/left/lv/lv5"),
                base.transform.Find("Panel/uiRootMin/left/lv/lv6"),
                base.transform.Find("Panel/uiRootMin/left/lv/lv7"),
                base.transform.Find("Panel/uiRootMin/left/lv/lv8"),
                base.transform.Find("Panel/uiRootMin/left/lv/lv9")
            };

            m_Factors = new Transform[3]
            {
                base.transform.Find("Panel/uiRootMin/right/conditions"),
                base.transform.Find("Panel/uiRootMin/right/conditions1"),
                base.transform.Find("Panel/uiRootMin/right/conditions2"),
            };
            m_Awards = new Transform[3]
            {
                base.transform.Find("Panel/uiRootMin/right/gift0"),
                base.transform.Find("Panel/uiRootMin/right/gift1"),
                base.transform.Find("Panel/uiRootMin/right/gift2")
            };

            m_Materials = new Transform[3]
            {
                base.transform.Find("Panel/uiRootMin/right/material0"),
                base.transform.Find("Panel/uiRootMin/right/material1"),
                base.transform.Find("Panel/uiRootMin/right/material2")
            };

            m_AlreadyGet = base.transform.Find("Panel/uiRootMin/right/static/bgGet");

            //when interface can run
            m_BtnRootCanRun = base.transform.Find("Panel/uiRootMin/Btn_Start");
            //when interface can not run
            m_BtnRootCanNotRun = base.transform.Find("Panel/uiRootMin/Btn_Return");
        }
    }

    void Awake()
    {
        // A non-positive ID makes OnUpdateMusicIcon skip loading and hide the icon until OnInit
        // supplies a music ID.
        m_curMusicID = -1;

        m_bLoadMusicIcon = false;
        m_bLoadGiftsIcon = false;
        m_bLoadMaterialIcon = false;

        m_MainLevel = -1;
        m_SubLevel = -1;
    }

    /// <summary>
    /// Fills the panel for a stage in a fixed order: buttons, music info, stars, rewards, condition
    /// factors, and the music icon last, because it needs m_curMusicID.
    /// </summary>
    public void OnInit(int mainLevel, int subLevel)
    {
        m_MainLevel = mainLevel;
        m_SubLevel = subLevel;
        // Cleared first so a missing stage leaves no music ID to load; the early return below also
        // leaves the other labels with their previous values.
        m_curMusicID = -1;

        int stageId = CPveManager.LevelToStageID(mainLevel, subLevel);
        CPveStage stage = CPveManager.GetInstance().GetStage(stageId);
        if (null == stage)
        {
            CMiscHelp.SetActive(m_BtnRootCanRun, false);
            CMiscHelp.SetActive(m_BtnRootCanNotRun, true);

            //not find stage related
            IHelp.GetLogManager().LogAuto(string.Format("[Error] : Error Miss Stage Config{0:D}-{1:D}", mainLevel, subLevel));
            return;
        }

        // The localized title format receives the main level as {0} and the sub level as {1}.
        m_LabelSectionTitle.text = string.Format(CTextHelp.GetInstance().GetText("pveSectionTitle"), mainLevel, subLevel);

        int maxPassMainLevel = 0;
        int maxPassSubLevel = 0;

        // GetMaxPassedLevel returns the main level and writes the sub level through the ref
        // argument.
        maxPassMainLevel = CPveManager.GetInstance().GetMaxPassedLevel(ref maxPassSubLevel);

        int maxPassId = CPveManager.LevelToStageID(maxPassMainLevel, maxPassSubLevel);

        // Compares the numeric IDs from LevelToStageID; curStageIsOpen only selects the condition
        // icon sprites further down.
        string t_HighlineText = (maxPassId >= stageId) ? "1" : "0";
        bool curStageIsOpen = ("1" == t_HighlineText);

        bool bHaveUnLocked = CPveManager.GetInstance().IsUnlockedAlready(mainLevel, subLevel);
        // Exactly one of the start or return button roots is shown, depending on whether the stage
        // is unlocked.
        CMiscHelp.SetActive(m_BtnRootCanRun, bHaveUnLocked);
        CMiscHelp.SetActive(m_BtnRootCanNotRun, !bHaveUnLocked);
        // activeInHierarchy also requires the ancestors to be active, so the energy cost label is
        // filled only when the start root is actually visible.
        if (m_BtnRootCanRun.gameObject.activeInHierarchy)
        {
            Transform t_EnergyTran = m_BtnRootCanRun.FindChild("root/Label_title");
            UILabel t_EnergyLabel = (null != t_EnergyTran) ? t_EnergyTran.GetComponent<UILabel>() : null;
            if (null != t_EnergyLabel)
            {
                t_EnergyLabel.text = CPveAwardManager.GetInstance().GetStageEnergy(m_MainLevel, m_SubLevel) + "";
            }
        }

        //----------------------------------------------
        int musicId = 0;
        int difficutId = 0;
        int starLv = 0;

        // Both values come back through ref; difficutId picks which star level and difficulty
        // label to show.
        stage.GetMusicInfo(ref musicId, ref difficutId);
        m_curMusicID = musicId;

        CMusicDescription t_CfgDesc = CMusicManager.GetInstance().GetMusicDescription(musicId);

        m_MusicName.text = t_CfgDesc._MusicName;
        m_SingerName.text = t_CfgDesc._Singer;
        m_LabelBpm.text = t_CfgDesc._Bpm.ToString();

        // 0 maps to easy and 2 to hard; any other value, including 1, falls through to normal.
        if (0 == difficutId)
        {
            starLv = t_CfgDesc._StarEasy;
            m_Difficute.text = CTextHelp.GetInstance().GetText("easy");
        }
        else if (2 == difficutId)
        {
            starLv = t_CfgDesc._StarHard;
            m_Difficute.text = CTextHelp.GetInstance().GetText("hard");
        }
        else
        {
            starLv = t_CfgDesc._StarNormal;
            m_Difficute.text = CTextHelp.GetInstance().GetText("normal");
        }

        int starNum = 0;
        int score = 0;
        // GetLevelResult returns the stars earned and writes the best score into score.
        starNum = CPveManager.GetInstance().GetLevelResult(mainLevel, subLevel, ref score);
        m_MaxScore.text = score.ToString();

        CMiscHelp.SetActive(m_AlreadyGet, false);

        // Slot i is shown when starNum > i, so starNum 2 shows star1 and star2 and hides star3;
        // zero or negative hides all.
        for (int i = 0; i < m_StartIcons.Length; ++i)
        {
            m_StartIcons[i].gameObject.SetActive(starNum > i);
        }

        // Same rule across the nine marks: starLv 5 shows lv1 to lv5, and any value of 9 or more
        // shows every mark.
        for (int i = 0; i < m_DifficultStars.Length; ++i)
        {
            m_DifficultStars[i].gameObject.SetActive(starLv > i);
        }

        //----------------------------------------------
        m_bLoadGiftsIcon = false;
        OnUpdateGiftsIcon();
        m_bLoadMaterialIcon = false;
        OnUpdateMaterialIcon();

        Color t_LabelColor1 = new Color(1, 0.953f, 0.753f, 1);
        Color t_LabelColor2 = Color.white;
        List<IBeatKeyFactor> t_FactorListPtr = stage.GetFactorListPtr();
        for (int i = 0; i < m_Factors.Length; ++i)
        {
            Transform t_IconTran = m_Factors[i];

            // A null factor list hides every condition slot; two factors fill slots 0 and 1 and
            // hide slot 2.
            if ((null == t_FactorListPtr) || (t_FactorListPtr.Count < (i + 1)))
            {
                t_IconTran.gameObject.SetActive(false);
                continue;
            }
            t_IconTran.gameObject.SetActive(true);

            Transform t_LabelTran = t_IconTran.Find("Label_Descrip");
            UILabel t_LabelPtr = (null != t_LabelTran) ? t_LabelTran.GetComponent<UILabel>() : null;
            if (null != t_LabelPtr)
            {
                t_LabelPtr.text = t_FactorListPtr[i].GetFactorString();
                t_LabelPtr.color = t_LabelColor1;
                t_LabelPtr.effectColor = t_LabelColor2;
            }

            Transform t_IconSpriteTran = t_IconTran.Find("icon");
            UISprite t_IconSpritePtr = (null != t_IconSpriteTran) ? t_IconSpriteTran.GetComponent<UISprite>() : null;
            if (null != t_IconSpritePtr)
            {
                // icon2 marks a stage at or below the highest passed stage ID, icon1 any later
                // stage.
                t_IconSpritePtr.spriteName = curStageIsOpen ? "icon2" : "icon1";
            }
        }

        m_bLoadMusicIcon = false;
        OnUpdateMusicIcon();
    }

    /// <summary>
    /// Runs each frame; once a load flag is set, that method costs only the flag check.
    /// </summary>
    void LateUpdate()
    {
        OnUpdateMusicIcon();
        
        OnUpdateGiftsIcon();

        OnUpdateMaterialIcon();
    }

    /// <summary>
    /// Tries to load the music image for m_curMusicID. While it is unavailable, shows a spinning
    /// wait texture and leaves m_bLoadMusicIcon false, so the next frame retries.
    /// </summary>
    void OnUpdateMusicIcon()
    {
        if (m_bLoadMusicIcon)
        {
            return;
        }

        bool bIconLoaded = false;

        if (0 < m_curMusicID)
        {
            Texture2D t_MusicTexutre = IResourceManager.GetInstance().CreateResource("SoundInfo/image/" + m_curMusicID.ToString(), true) as Texture2D;
            if (null != t_MusicTexutre)
            {
                bIconLoaded = true;
                // Only a real music texture sets the flag; the wait texture below never does.
                m_bLoadMusicIcon = true;
                m_MusicIcon.mainTexture = t_MusicTexutre;
                m_MusicIcon.transform.localEulerAngles = Vector3.zero;
                // The UITexture is sized through the transform scale, so the music image is forced
                // to 258×258.
                m_MusicIcon.transform.localScale = new Vector3(258, 258, 1);
            }
            else
            {
                Texture2D t_WaitTexture = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
                if (null != t_WaitTexture)
                {
                    bIconLoaded = true;
                    m_MusicIcon.mainTexture = t_WaitTexture;

                    float t_TempAngle = Time.timeSinceLevelLoad;
                    {
                        // Keeps the fractional second and turns it into an angle falling from 360
                        // toward 0, one full turn per second; at 2.25 s the fraction is 0.25,
                        // giving 360 − 90 = 270.
                        t_TempAngle = 360 - 360 * (t_TempAngle - Mathf.Floor(t_TempAngle));
                    }
                    m_MusicIcon.transform.localEulerAngles = new Vector3(0, 0, t_TempAngle);
                    // The wait texture is shown at its own pixel size.
                    m_MusicIcon.transform.localScale = new Vector3(t_WaitTexture.width, t_WaitTexture.height, 1);
                }
            }
        }

        // The icon is hidden when the ID is not positive or when neither texture is available.
        m_MusicIcon.gameObject.SetActive(bIconLoaded);
    }

    /// <summary>
    /// Fills up to three reward slots in order: gold, then experience, then items. It sets
    /// m_bLoadGiftsIcon only when every filled slot's icon loaded, so partially loaded rewards are
    /// retried the next frame.
    /// </summary>
    void OnUpdateGiftsIcon()
    {
        if (m_bLoadGiftsIcon)
        {
            return;
        }

        CPVEAward t_Awards = CPveAwardManager.GetInstance().GetStageAward(m_MainLevel, m_SubLevel);
        // With no award config, all slots are hidden and the flag stays false, so this lookup
        // repeats every frame.
        if (null == t_Awards)
        {
            for (int i = 0; i < m_Awards.Length; ++i)
            {
                CMiscHelp.SetActive(m_Awards[i], false);
            }
            return;
        }

        // usedSlotCount is the next free slot; validCount counts filled slots and loadedCount
        // those whose SetTextureIcon returned true.
        int usedSlotCount = 0;

        int validCount = 0;
        int loadedCount = 0;
        //
        int value = t_Awards.GetGold();
        // Gold takes a slot only when positive. For example, gold 100, exp 0 and three items give
        // slot0 "x100", then slots 1 and 2 for the first two items, and the third item is dropped
        // by the break.
        if (0 < value && usedSlotCount < m_Awards.Length)
        {
            ++validCount;

            m_Awards[usedSlotCount].gameObject.SetActive(true);

            Transform t_TempTranPtr = m_Awards[usedSlotCount].Find("iconTexture");
            UITexture t_Texture = (null != t_TempTranPtr) ? t_TempTranPtr.GetComponent<UITexture>() : null;
            if (null != t_Texture)
            {
                // Gold and experience use fixed prop IDs for their icon paths, while items use
                // their own item IDs.
                bool bLoaded = CMiscHelp.SetTextureIcon(t_Texture, CPropManager.GetIconPath(1), new Vector3(70, 70, 1));
                if (bLoaded)
                {
                    ++loadedCount;
                }
                CMiscHelp.SetActive(t_Texture, true);
            }

            t_TempTranPtr = m_Awards[usedSlotCount].Find("Label_Num");
            UILabel t_Label = (null != t_TempTranPtr) ? t_TempTranPtr.GetComponent<UILabel>() : null;
            if (null != t_Label)
            {
                t_Label.text = string.Format("x{0:D}", value);
            }

            ++usedSlotCount;
        }
        //
        value = t_Awards.GetExp();
        if (0 < value && usedSlotCount < m_Awards.Length)
        {
            ++validCount;

            m_Awards[usedSlotCount].gameObject.SetActive(true);

            Transform t_TempTranPtr = m_Awards[usedSlotCount].Find("iconTexture");
            UITexture t_Texture = (null != t_TempTranPtr) ? t_TempTranPtr.GetComponent<UITexture>() : null;
            if (null != t_Texture)
            {
                bool bLoaded = CMiscHelp.SetTextureIcon(t_Texture, CPropManager.GetIconPath(4), new Vector3(70, 70, 1));
                if (bLoaded)
                {
                    ++loadedCount;
                }
                CMiscHelp.SetActive(t_Texture, true);
            }

            t_TempTranPtr = m_Awards[usedSlotCount].Find("Label_Num");
            UILabel t_Label = (null != t_TempTranPtr) ? t_TempTranPtr.GetComponent<UILabel>() : null;
            if (null != t_Label)
            {
                t_Label.text = string.Format("x{0:D}", value);
            }

            ++usedSlotCount;
        }
        //
        for (int i = 0; i < t_Awards.GetItemCount(); ++i)
        {
            // Stops once all three slots are used, even if the award lists more items.
            if (m_Awards.Length <= usedSlotCount)
            {
                break;
            }
            ++validCount;

            m_Awards[usedSlotCount].gameObject.SetActive(true);

            Transform t_TempTranPtr = m_Awards[usedSlotCount].Find("iconTexture");
            UITexture t_Texture = (null != t_TempTranPtr) ? t_TempTranPtr.GetComponent<UITexture>() : null;
            if (null != t_Texture)
            {
                bool bLoaded = CMiscHelp.SetTextureIcon(t_Texture, CPropManager.GetIconPath(t_Awards.GetItemID(i)), new Vector3(70, 70, 1));
                if (bLoaded)
                {
                    ++loadedCount;
                }
                CMiscHelp.SetActive(t_Texture, true);
            }

            t_TempTranPtr = m_Awards[usedSlotCount].Find("Label_Num");
            UILabel t_Label = (null != t_TempTranPtr) ? t_TempTranPtr.GetComponent<UILabel>() : null;
            if (null != t_Label)
            {
                // Item slots always display a count of one.
                t_Label.text = string.Format("x{0:D}", 1);
            }

            ++usedSlotCount;
        }

        //
        for (int i = usedSlotCount; i < m_Awards.Length; ++i)
        {
            m_Awards[i].gameObject.SetActive(false);
        }

        if (loadedCount == validCount)
        {
            m_bLoadGiftsIcon = true;
        }
    }

    /// <summary>
    /// Hides all material slots, then shows one per fragment up to three, with only the icon and no
    /// count label. The flag is set when the loaded icon count equals the fragment count.
    /// </summary>
    void OnUpdateMaterialIcon()
    {
        if (m_bLoadMaterialIcon)
        {
            return;
        }

        for (int i = 0, icount = m_Materials.Length; i < icount; ++i)
        {
            CMiscHelp.SetActive(m_Materials[i].gameObject, false);
        }

        List<KeyValuePair<CFragment, int>> t_FragList = CPveAwardManager.GetInstance().GetStageMaterial(m_MainLevel, m_SubLevel);
        // A null list leaves every slot hidden and the flag false, so the lookup runs again next
        // frame.
        if (null == t_FragList)
        {
            return;
        }

        int t_LoadedCount = 0;
        for (int i = 0, icount = t_FragList.Count; i < icount; ++i)
        {
            if(i >= m_Materials.Length)
            {
                break;
            }

            CMiscHelp.SetActive(m_Materials[i].gameObject, true);

            Transform t_TempTranPtr = m_Materials[i].Find("iconTexture");
            UITexture t_Texture = (null != t_TempTranPtr) ? t_TempTranPtr.GetComponent<UITexture>() : null;

            if (null != t_Texture)
            {
                int toolId = t_FragList[i].Key.ConfigID;
                bool bLoaded = CMiscHelp.SetTextureIcon(t_Texture, CPropManager.GetIconPath(toolId), new Vector3(70, 70, 1));
                if (bLoaded)
                {
                    ++t_LoadedCount;
                }

                CMiscHelp.SetActive(t_Texture, true);
            }

            t_TempTranPtr = m_Materials[i].Find("Label_Num");

            // The count label is hidden for materials; only the icon is shown.
            CMiscHelp.SetActive(t_TempTranPtr, false);
        }

        if (t_LoadedCount == t_FragList.Count)
        {
            m_bLoadMaterialIcon = true;
        }
    }

    /// <summary>
    /// Checks the stage's energy cost locally first. It then sends a server energy check whose
    /// callback enters the stage, and calls SetCurrentEnterOutLev right away without waiting for
    /// that callback.
    /// </summary>
    void OnClkStart()
    {
        if (!CurrencyGetManager.CheckCurrencyState(enumCurrencyType.ENERGY, CPveAwardManager.GetInstance().GetStageEnergy(m_MainLevel, m_SubLevel)))
        {
            return;
        }

        CPveManager.GetInstance().RequestCheckEnergyState(CPveManager.LevelToStageID(m_MainLevel, m_SubLevel), CheckEnergyStateCallback);

        //设置返回标志
        CLeveluprewardConfig.GetInstance().SetCurrentEnterOutLev();
    }

    /// <summary>
    /// Sweep requires a positive Vip property and at least the star count configured in the text
    /// table. It then passes the energy cost and stage ID to PveSweepManager before opening the
    /// sweep page.
    /// </summary>
    void OnClkSweep()
    {
        int t_VIP_Level = IHelp.GetMainRole().GetNetProperty().GetInt("Vip", 0);
        if (0 >= t_VIP_Level)
        {
            String num = CTextHelp.GetInstance().GetText("pve_sweep_vip");
            CMsgManager.GetInstance().PushHint(num, true);
            return;
        }

        int t_StageId = CPveManager.LevelToStageID(m_MainLevel, m_SubLevel);

        //检查星级任务
        int starNum = 0;
        int score = 0;
        starNum = CPveManager.GetInstance().GetLevelResult(m_MainLevel, m_SubLevel, ref score);
        string tmp_num = CTextHelp.GetInstance().GetText("pve_sweep_star");
        // The star threshold is stored as text, so int.Parse throws if that entry is not an
        // integer.
        int starMax = int.Parse(tmp_num);
        if (starNum < starMax)
        {
            String num = CTextHelp.GetInstance().GetText("pve_sweep_starerror");
            CMsgManager.GetInstance().PushHint(num, true);
            return;
        }

        int t_TimesEnergy = CPveAwardManager.GetInstance().GetStageEnergy(m_MainLevel, m_SubLevel);

        // The sweep manager's state is set before ShowUI so the sweep page can read it when it
        // opens.
        PveSweepManager.GetInstance().SetSweepEnergy(t_TimesEnergy);
        PveSweepManager.GetInstance().SetStageId(t_StageId);
        
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_PveSweep);
    }

    //[ZaldaDor]收到能量消息进入
    void CheckEnergyStateCallback()
    {
        // The callback can arrive later, so the unlock check is repeated. SetCurLevel must come
        // before StartPveMode and CommitToStage so they act on this stage.
        if(!CPveManager.GetInstance().IsUnlockedAlready(m_MainLevel, m_SubLevel))
        {
            return;
        }

        CPveManager.GetInstance().SetCurLevel(m_MainLevel, m_SubLevel);

        CPveManager.GetInstance().StartPveMode();

        CPveManager.GetInstance().CommitToStage();
    }

}

/// <summary>
/// Story dialog popup: shows an NPC portrait and a line of text, and hands control back to
/// CPveManager when continued.
/// </summary>
public class uiPVEStory : MonoBehaviour
{
    private UITexture m_uiHead;
    private UILabel m_uiDialog;

    private bool isPageInit = false;

    /// <summary>
    /// Caches the portrait texture and dialog label once; Init dereferences both, so this must run
    /// first.
    /// </summary>
    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_uiHead = transform.Find("uiRootMin/bottom/root/NPC").GetComponent<UITexture>();
            m_uiDialog = transform.Find("uiRootMin/bottom/root/name_woman").GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// Hides the popup before asking the manager for the next story step, which may show this page
    /// again.
    /// </summary>
    void OnContinue()
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_PveStory);
        CPveManager.GetInstance().NextPveStory();
    }

    void SetNPC(string headName)
    {
        // The special NPC is matched by its enum name and loads from its own resource path at a
        // different screen position; every other name is loaded from the NPC DH folder.
        if(headName == enumSpecialNPC.mengmengda.ToString())
        {
            m_uiHead.transform.localPosition = new Vector3(-400, -200, -2);
            m_uiHead.mainTexture = ZaldaDor.Framework.Resource.IResourceManager.GetInstance().CreateResource("ui/firstflush/mengmengda", false) as Texture2D;
        }
        else
        {
            m_uiHead.transform.localPosition = new Vector3(383, -225, -2);
            m_uiHead.mainTexture = ZaldaDor.Framework.Resource.IResourceManager.GetInstance().CreateResource("Texture/NPC/DH/" + headName, false) as Texture2D;
        }
    }

    /// <summary>
    /// /设置PVE剧情参数
    /// </summary>
    /// <param name="dialog">剧情内容</param>
    /// <param name="headName">NPC头像名称</param>
    public void Init(string dialog, string headName)
    {
        SetNPC(headName);

        m_uiDialog.text = dialog;
    }

}

/// <summary>
/// Energy purchase popup: shows the remaining buys and price, and offers buy, get-more or
/// acknowledge depending on the limits.
/// </summary>
public class uiEnergyValue : MonoBehaviour
{
    private UILabel m_TitleAppendMsg;

    private UILabel m_EnergyDesc;

    private UILabel m_EnergyPrice;

    //0 OK,1 获取更多,2 NGOK
    private GameObject[] m_BtnGroup;

    private UILabel m_PriceName;

    private GameObject m_uiRoot;

    private bool isPageInit = false;

    /// <summary>
    /// Caches the labels and the three buttons once and registers the root object for the page's
    /// show/hide animation.
    /// </summary>
    public void OnPageInit()
    {
        if (isPageInit)
        {
            return;
        }
        isPageInit = true;

        m_TitleAppendMsg = transform.Find("root/Panel/Title/jinritxt").GetComponent<UILabel>();
        m_EnergyDesc = transform.Find("root/Panel/neirong/txt01").GetComponent<UILabel>();
        m_EnergyPrice = transform.Find("root/Panel/neirong/txt03").GetComponent<UILabel>();

        m_BtnGroup = new GameObject[3];
        m_BtnGroup[0] = transform.Find("root/Panel/neirong/btnOK").gameObject;
        m_BtnGroup[1] = transform.Find("root/Panel/neirong/btnGetMore").gameObject;
        m_BtnGroup[2] = transform.Find("root/Panel/neirong/btnNGOK").gameObject;

        m_uiRoot = transform.Find("root").gameObject;

        m_PriceName = transform.Find("root/Panel/neirong/txt02").GetComponent<UILabel>();
        m_PriceName.text = CTextHelp.GetInstance().GetText("HeartPopPanel_neirong_jiage");

        //设置动画
        CWndController.GetInstance().SetAnimationRoot(enumPersonPage.PersonPage_EnergyValue, new GameObject[]{ m_uiRoot });
    }

    /// <summary>
    /// Clears the ready flag and requests fresh config, so Update refills the labels after each
    /// showing instead of reusing old values.
    /// </summary>
    void OnPageShow()
    {
        s_IsInitialized = false;

        //请求获取当前能量配置信息
        CEnergyManager.GetInstance().RequestEnergyConfig();
    }

    void OnPageHide()
    {
    }

    /// <summary>
    /// Once true, Update does nothing until OnPageShow clears the flag again.
    /// </summary>
    private bool s_IsInitialized = false;
    void Update()
    {
        if (s_IsInitialized)
        {
            return;
        }

        // Polls the manager each frame until the requested config arrives, then fills the page
        // once.
        if (CEnergyManager.GetInstance().IsConfigDataReady)
        {
            s_IsInitialized = true;

            _SetData();
        }
    }

    /// <summary>
    /// Dispatches on the clicked object's name; btnClose is handled here although it is not part of
    /// m_BtnGroup.
    /// </summary>
    void OnBtnClickCallback(GameObject destObj)
    {
        if (null == destObj)
        {
            return;
        }

        switch (destObj.name)
        {
            case "btnOK":
                {
                    // Value is the diamond price; the buy request is sent only if the currency
                    // check passes, but the window closes either way.
                    KeyValuePair<int, int> t_BuyInfo = CEnergyManager.GetInstance().GetEnergyBuyInfo();
                    if (CurrencyGetManager.CheckCurrencyState(enumCurrencyType.DIAMOND, t_BuyInfo.Value))
                    {
                        CEnergyManager.GetInstance().RequestBuyEnergy();
                    }

                    CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_EnergyValue);
                }
                break;
            case "btnGetMore":
                {
                    Camera t_UICamera = IHelp.GetUICamera();
                    // The recharge window is opened by message to the UI camera;
                    // DontRequireReceiver avoids an error if nothing handles it. Without a camera,
                    // the popup stays open.
                    if (null != t_UICamera)
                    {
                        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_EnergyValue);
                        t_UICamera.transform.SendMessage("ShowRechargeWndInternal", CRechargeManager.enumRequestFrom.VIP, SendMessageOptions.DontRequireReceiver);
                    }
                }
                break;
            case "btnNGOK":
            case "btnClose":
                {
                    CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_EnergyValue);
                }
                break;
            default:
                {
                }
                break;
        }
    }

    /// <summary>
    /// RemainTimes fills the title, the buy info Key fills the description, and Value is shown as
    /// the price, the same amount btnOK checks.
    /// </summary>
    void _SetData()
    {
        m_TitleAppendMsg.text = string.Format(CTextHelp.GetInstance().GetText("Energy_Wnd_Title_Desc"), CEnergyManager.GetInstance().RemainTimes);

        KeyValuePair<int, int> t_BuyInfo = CEnergyManager.GetInstance().GetEnergyBuyInfo();
        m_EnergyDesc.text = string.Format(CTextHelp.GetInstance().GetText("Energy_Wnd_Buy_Desc"), t_BuyInfo.Key); 
        m_EnergyPrice.text = t_BuyInfo.Value+"" ;

        _SetButtonState();
    }

    /// <summary>
    /// Hides all three buttons, then shows exactly one: OK while buys remain, get-more when
    /// MaxTimes is below UpLimitedTimes, otherwise NG OK.
    /// </summary>
    void _SetButtonState()
    {
        for (int i = 0, icount = m_BtnGroup.Length; i < icount; ++i)
        {
            CMiscHelp.SetActive(m_BtnGroup[i], false);
        }

        #region OK Button

        if (0 < CEnergyManager.GetInstance().RemainTimes)//剩余值大于
        {
            CMiscHelp.SetActive(m_BtnGroup[0], true);
        }
        #endregion
        #region 获取更多和NGOK
        else if (CEnergyManager.GetInstance().MaxTimes < CEnergyManager.GetInstance().UpLimitedTimes)
        {
            CMiscHelp.SetActive(m_BtnGroup[1], true);
        }
        else
        {
            CMiscHelp.SetActive(m_BtnGroup[2], true);
        }
        #endregion
    }
}
