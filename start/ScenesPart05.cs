// Part 05's windows on the stage: what their prefabs hold, as a scene's scripts (a prefab's paths start with its name).
using System.Linq;
using UnityEngine;

public static class CScenesPart05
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
        // The result window: my score, a row per role (the slot is the name's fifth character) and the return button.
        EngineHost.RegisterInactivePrefab(Result, new string[] { Result + "/score:uiDanceScoreMyScore", Result + "/score/earnings:uiDanceRevenue", Result + "/score/btn_Return:uiDanceScoreReturn" }
            .Concat(Enumerable.Range(0, 4).Select(i => Result + "/score/role" + i + ":uiDanceScorePlayerScore")).ToArray());
    }
}
