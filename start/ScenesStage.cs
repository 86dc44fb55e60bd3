// The windows on the stage: what their prefabs hold, as a scene's scripts (a prefab's paths start with its name).
using System.Linq;
using UnityEngine;

public static class CScenesStage
{
    const string Classic = "wnd_BeatKeyClassical", Center = Classic + "/rootOther/anchorCenter/", Result = "DanceScoreRoot";

    public static void Register()
    {
        // The classic key window: the key row, the ball's track (600 wide; the ball, 20 wide, starts at its left
        // end and meets the beat mark at the judge time), the judge button and the three direction keys.
        EngineHost.RegisterPrefab(Classic, new string[] { Classic + ":uiClassicKey", Center + "keySlot:uiKeyGroup",
                Center + "ball/content:Transform.localScale=600,1,1", Center + "ball/beatdian:Transform.localScale=6,1,1",
                Classic + "/rootBall/anchorCenter/ball/huangdian:Transform.localScale=20,1,1",
                Classic + "/rootBall/anchorCenter/ball/huangdian:Transform.localPosition=-290,0,0" }
            .Concat(Enumerable.Range(0, 10).Select(i => Center + "keySlot/key" + (i > 0 ? i.ToString() : "") + ":uiKey"))
            .Concat(new string[] { "anchorLeft/btnJudgement/triggerJudgement", "anchorRight/btnKeyUp/triggerKeyUp",
                "anchorRight/btnKeyLeft/triggerKeyLeft", "anchorRight/btnKeyDown/triggerKeyDown" }
                .SelectMany(b => new string[] { Classic + "/rootOther/" + b + ":UIButtonMessage",
                    Classic + "/rootOther/" + b + ":UIButtonMessage.target=" + Classic, Classic + "/rootOther/" + b + ":UIButtonMessage.functionName=OnButtonClickProc" }))
            .ToArray());
        // The result window: my score, a row per role (the slot is the name's fifth character; its follow button sent to the row), the return,
        // share and continue buttons.
        EngineHost.RegisterInactivePrefab(Result, new string[] { Result + "/score:uiDanceScoreMyScore", Result + "/score/earnings:uiDanceRevenue", Result + "/score/btn_Return:uiDanceScoreReturn" }
            .Concat(Enumerable.Range(0, 4).SelectMany(i => new string[] { Result + "/score/role" + i + ":uiDanceScorePlayerScore" }
                .Concat(CScenesRooms.Buttons(Result + "/score/role" + i, Result + "/score/role" + i + "/root/Btn_Focus:OnClkFocus"))))
            .Concat(CScenesRooms.Buttons(Result + "/score", Result + "/score/shareButton:OnClkShareMyScore", Result + "/score/continueButton:OnClkContinue")).ToArray());
        // The song banner at a song's start (page 73).
        EngineHost.RegisterPrefab("wnd_MusicInfo", "wnd_MusicInfo:uiMusicInfo");
        // The props bar of a dance (CGameMain.OnStartDanceGame makes it): three prop slots and four emotes, each sent to the room.
        // Saved inactive: its slots' Awake reads what their page init finds.
        const string Props = "UIprops", Face = Props + "/Panel/uiRootMin/anchorRB/root/faceRoot/face";
        EngineHost.RegisterInactivePrefab(Props, new string[] { Props + ":uiPropEquipInDance" }
            .Concat(new string[] { "icon1", "icon11", "icon111" }.Select(i => Props + "/Panel/uiRootMin/anchorLB/root/props/" + i + ":uiEquipItemInDance"))
            .Concat(CScenesRooms.Buttons(Props, Face + "0:OnClkFace0", Face + "1:OnClkFace1", Face + "2:OnClkFace2", Face + "3:OnClkFace3")).ToArray());
    }

    // The stage's mode panels under GameStage/Panel, saved hidden, one shown by play mode (a guild challenge shows the boss's): the
    // normal and battle stages with their section rankings, the teams' hearts and cards, the score seats, the guild boss's; the
    // crowns that a section won lights are saved hidden.
    public static string[] ModePanels(string stage)
    {
        string p = stage + "/Panel/", heart = p + "DanceModeHeart/anchorTop/root/";
        string[] ranked = { "DanceModeNormal", "DanceModeBattle" };
        return new string[] { p + "DanceModeNormal:uiDanceModeNormal", p + "DanceModeNormal/uiRootMin/anchorTop/GameStage1:GameStage1",
                p + "DanceModeBattle:uiDanceModeBattle", p + "DanceModeHeart:uiDanceModeHeart", heart + "teamBlue:GameStageHeart", heart + "teamRed:GameStageHeart",
                heart + "teamBlue/roleBlue0:GameStageRoleHeart", heart + "teamBlue/roleBlue1:GameStageRoleHeart", heart + "teamRed/roleRed0:GameStageRoleHeart",
                heart + "teamRed/roleRed1:GameStageRoleHeart", p + "DanceModeScore:uiDanceModeScore", p + "DanceModeBOSS:uiDanceModeBOSS" }
            .Concat(new string[] { "DanceModeNormal", "DanceModeBattle", "DanceModeHeart", "DanceModeScore", "DanceModeBOSS" }.Select(m => p + m + ":GameObject.activeSelf=false"))
            .Concat(ranked.SelectMany(m => new string[] { p + m + "/uiRootMin/anchorTop/GameStage0:GameStage0", p + m + "/uiRootMin/anchorLeft/StageRanking:GameStageSectionResult" }
                .Concat(Enumerable.Range(1, 4).Select(i => p + m + "/uiRootMin/anchorLeft/StageRanking/ranking" + i + ":GameStageSectionRole"))))
            .Concat(Enumerable.Range(0, 5).Select(i => p + "DanceModeBattle/uiRootMin/anchorBottom/scoreRoot/score" + i + ":GameObject.activeSelf=false"))
            .Concat(Enumerable.Range(0, 3).Select(i => p + "DanceModeNormal/uiRootMin/anchorBottom/scoreRoot/score" + i + ":GameObject.activeSelf=false"))
            .Concat(Enumerable.Range(0, 4).Select(i => p + "DanceModeScore/uiRootMin/anchorTop/root/group" + i + ":GameStageRoleScore"))
            .ToArray();
    }

    // The stage's top right: the return (a qualifying match shows it) and two check boxes, checked as the stage opens (the
    // camera follows its clip, the scene shows), that tell the stage their state.
    public static string[] TopRight(string stage)
    {
        string root = stage + "/Panel/shared/uiRootMin/anchorTopRight/root/";
        return CScenesRooms.Buttons(stage, root + "btn_Return:OnReturnToLobbyBtClick")
            .Concat(new string[] { "btn_Camera:OnClkEnableCamera", "btn_HideScene:OnClkEnableScene" }.Select(b => b.Split(':')).SelectMany(b => new string[] { "",
                ".eventReceiver=" + stage, ".functionName=" + b[1], ".isChecked=true" }.Select(f => root + b[0] + ":UICheckButton" + f))).ToArray();
    }

    // The stage's PVE overlay GameStage/Panel/GameStagePVE (saved hidden: a PVE stage shows it) with its pause button and pause
    // window (restart, resume, quit).
    public static string[] PveOverlay(string stage)
    {
        string pve = stage + "/Panel/GameStagePVE", pause = pve + "/pauseWnd/uiRootMain/";
        return new string[] { pve + ":GameStagePVE", pve + ":GameObject.activeSelf=false", pve + "/pauseWnd:GameObject.activeSelf=false" }
            .Concat(CScenesRooms.Buttons(pve, pve + "/anchorTopRight/uiRootMin/btn_Pause:OnClkShowPauseWnd", pause + "btn_Restart:OnClkRestartPVE",
                pause + "btn_Resume:OnClkResumePVE", pause + "btn_Quit:OnClkQuitPVE"))
            .ToArray();
    }
}
