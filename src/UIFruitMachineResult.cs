/*
 * Shows the outcome of one fruit machine draw, read from the controller's issue result. Init shows
 * the success or failed panel based on resultGold, fills the success text with the gold and score,
 * and shows one of four result layouts chosen by showType. It fills that layout's numbered slots
 * with the icons and rates of the results that were hit. Showing the page starts a 5-second timer
 * that hides it, and a click on the background hides it sooner. Hiding stops the timer, plays a
 * coin sound on a win and sets the controller's gold-refresh and result-end flags.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

/// <summary>
/// UI水果机抽中水果结果界面脚本
/// </summary>
public class UIFruitMachineResult : IMonoBase
{
    /// <summary>
    /// 界面初始化_重载
    /// </summary>
    public override void OnPageInit()
    {
        CFruitMachineCtrllor.CFruitIssueResult resultUnit = CFruitMachineCtrllor.GetInstance().GetFruitIssueResult();

        // 盈亏信息
        Transform successOBJ = FindTransform("uiRootMin/success");
        Transform failedOBJ = FindTransform("uiRootMin/failed");
        UILabel uiResult;

        BindBtnClk("uiRootBoth/bg", this.OnClkBG);

        // Only a positive gold result counts as a win; zero or a negative value shows the failed
        // panel.
        if (0 < resultUnit.resultGold)
        {
            CMiscHelp.SetActive(successOBJ, true);
            CMiscHelp.SetActive(failedOBJ, false);

            uiResult = FindLabel("uiRootMin/success/label/count 3");
            if (null != uiResult)
            {
                uiResult.text = string.Format(CTextHelp.GetInstance().GetText("fruitResultText"), resultUnit.resultGold, resultUnit.resultScore);
            }
        }
        else
        {
            CMiscHelp.SetActive(successOBJ, false);
            CMiscHelp.SetActive(failedOBJ, true);
        }

        // 水果信息
        Transform[] showList = new Transform[] {
            FindTransform("uiRootMin/result/1"),
            FindTransform("uiRootMin/result/3"),
            FindTransform("uiRootMin/result/4"),
            FindTransform("uiRootMin/result/6")};

        // Maps showType to a layout: 1 uses result/1, 3 uses result/3, 4 uses result/4, and both 2
        // and 5 use result/6. Any other value leaves -1, so every layout is hidden.
        int showIndex = -1;
        switch (resultUnit.showType)
        {
            case 1:
                showIndex = 0;
                break;
            case 2:
                showIndex = 3;
                break;
            case 3:
                showIndex = 1;
                break;
            case 4:
                showIndex = 2;
                break;
            case 5:
                showIndex = 3;
                break;
        }

        int index;
        for (int i = 0; i < showList.Length; i++)
        {
            Transform showOBJ = showList[i];
            
            if (null == showOBJ)
                continue;

            if (showIndex == i)
            {
                CMiscHelp.SetActive(showOBJ, true);
                // Slots are named 1, 2, 3 and so on under the layout. index advances only for
                // results that were hit, so hits at j=2 and j=5 fill slots 1 and 2.
                index = 1;

                for (int j = 0; j < resultUnit.resultArray.Length; j++)
                {
                    if (resultUnit.resultArray[j])
                    {
                        // Each position j in resultArray is used as the result id for the config
                        // lookup.
                        CFruitResultInfo resultInfo = CFruitMachineConfig.GetInstance().GetResultInfo(j);

                        Transform fruitIconRoot = IMonoBase.FindTransform(showOBJ, index.ToString());
                        Transform fruitIconOBJ = IMonoBase.FindTransform(fruitIconRoot, "icon");
                        UISprite fruitIcon = (null != fruitIconOBJ) ? fruitIconOBJ.GetComponent<UISprite>() : null;
                        if (null != fruitIcon)
                        {
                            CFruitBaseInfo fruitInfo = CFruitMachineConfig.GetInstance().GetFruitInfo(resultInfo.fruitIndex);
                            if (null != fruitInfo)
                            {
                                fruitIcon.spriteName = fruitInfo.spriteName;
                            }
                        }

                        Transform fruitRateOBJ = IMonoBase.FindTransform(fruitIconRoot, "count");
                        UILabel fruitRate = (null != fruitRateOBJ) ? fruitRateOBJ.GetComponent<UILabel>() : null;
                        if (null != fruitRate)
                        {
                            // A missing result info, or a rate of zero or less, hides the rate
                            // label.
                            int rateVal = (null != resultInfo) ? resultInfo.rateVal : 0;

                            if (0 < rateVal)
                            {
                                CMiscHelp.SetActive(fruitRate, true);
                                fruitRate.text = "X" + rateVal.ToString();
                            }
                            else
                            {
                                CMiscHelp.SetActive(fruitRate, false);
                            }
                        }

                        index++;
                    }
                }
            }
            else
            {
                CMiscHelp.SetActive(showOBJ, false);
            }
        }
    }

    private void OnClkBG(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_FruitMachineResult);
    }

    /// <summary>
    /// 界面销毁_重载
    /// </summary>
    public override void OnDestroy()
    {
        // 父类方法
        base.OnDestroy();
    }

    public override void OnPageShow()
    {
        base.OnPageShow();
        // Schedules a single call to OnTimeEventCall after 5 seconds. OnPageHide stops it, so a
        // page closed early does not receive the call later.
        IHelp.GetEventManager().PushOnce(5f, this.OnTimeEventCall);
    }

    public override void OnPageHide()
    {
        base.OnPageHide();
        IHelp.GetEventManager().StopEvent(this.OnTimeEventCall);

        CFruitMachineCtrllor.CFruitIssueResult resultUnit = CFruitMachineCtrllor.GetInstance().GetFruitIssueResult();

        // The coin sound plays on hide, so it follows a timeout and a background click alike, but
        // only for a positive gold result.
        if (0 < resultUnit.resultGold)
        {
            IHelp.GetSoundManager().PlayOnce(IHelp.GetResManager().GetAudioClip("Midi/FruitMachine/Result/get_coins"));
        }

        // 需要刷新金币值
        CFruitMachineCtrllor.GetInstance().IfNeedFreshGold().Data = true;

        // 当前界面关闭,可以转换场景之类了
        CFruitMachineCtrllor.GetInstance().GetResultUIEndFlag().Data = true;
    }

    /// <summary>
    /// The parameters are unused because the timer only needs to close the page.
    /// </summary>
    private void OnTimeEventCall(bool firstCall, float fTimeDelta, int userData)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_FruitMachineResult);
    }
}
