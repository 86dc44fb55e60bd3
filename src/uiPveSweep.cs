/*
 * Drives a PVE sweep page with two parts: a main panel offering a one-time or five-time sweep, and
 * a reward panel that reveals the sweep's rewards box by box. OnPageInit must run before Start,
 * because Start reads mRewardOneIcons to record their positions. Each frame Update reads the
 * "Tili" property, calls Init again when it changes, recolours the reward panel's cost labels, and
 * reloads icons for reward entries marked false. Init and OnOnceAgain set the affordability flags
 * that OnClickOne and OnClickFive check. The sweep type those click handlers store is what
 * IShowSweepDetail and Update read to choose the three-box or fifteen-box layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiPveSweep : MonoBehaviour {
    UILabel mLabelEnergy1;
    UILabel mLabelEnergy2;
    UILabel mLabelCard1;
    UILabel mLabelCard2;
    GameObject mSweepContainer;
    GameObject mSweepDetailContainer;

    UILabel mLabelEnergyDetail;
    UILabel mLabelCardDetail;
    /// <summary>
    /// Starts at -1 so the first Update calls Init, unless "Tili" itself reads -1; after that it
    /// holds the value Init or OnOnceAgain last saw.
    /// </summary>
    int mEnergyMaxOld = -1;
    GameObject mRewardOne;
    /// <summary>
    /// The three boxes used for a one-time sweep, in the order rewards fill them.
    /// </summary>
    GameObject[] mRewardOneIcons;
    GameObject mRewardFive;
    /// <summary>
    /// Fifteen boxes in five groups of three, stored group by group, so index 3 is group2/box1.
    /// </summary>
    GameObject[] mRewardFiveIcons;
    GameObject mDetailCloseAndAgain;

    bool mEnergyOne;
    bool mEnergyFive;
    bool mCardOne;
    bool mCardFive;
    /// <summary>
    /// Original local positions of the three one-sweep boxes, keyed by index, so each reveal can
    /// start from them instead of adding another offset to a moved box.
    /// </summary>
    Dictionary<int, Vector3> mPos;

    /// <summary>
    /// One "itemId_bool" entry per revealed box, in box order, so entry i always matches box i in
    /// Update.
    /// </summary>
    List<string> mStateDic;
    public void OnPageInit()
    {
        // Every lookup here chains straight off transform.Find, so a renamed or missing child in
        // the prefab makes this method throw.
        mLabelEnergy1 = transform.Find("Panel/PassLeveOnceBt/Label_title").GetComponent<UILabel>();
        mLabelEnergy2 = transform.Find("Panel/PassLevelFifthBt/Label_title").GetComponent<UILabel>();
        mLabelCard1 = transform.Find("Panel/PassLeveOnceBt/GameObject/Label_title").GetComponent<UILabel>();
        mLabelCard2 = transform.Find("Panel/PassLevelFifthBt/GameObject/Label_title").GetComponent<UILabel>();
        mSweepContainer = transform.Find("Panel").gameObject;
        mSweepDetailContainer = transform.Find("Level rewards").gameObject;

        mLabelEnergyDetail = transform.Find("Level rewards/panel/GameObject/price/num").GetComponent<UILabel>();
        mLabelCardDetail = transform.Find("Level rewards/panel/GameObject/oneBtn/GameObject/count").GetComponent<UILabel>();
        mRewardOne = transform.Find("Level rewards/panel/boxrootone").gameObject;
        mRewardOneIcons = new GameObject[3];
        mRewardOneIcons[0] = transform.Find("Level rewards/panel/boxrootone/box1").gameObject;
        mRewardOneIcons[1] = transform.Find("Level rewards/panel/boxrootone/box2").gameObject;
        mRewardOneIcons[2] = transform.Find("Level rewards/panel/boxrootone/box3").gameObject;

        mRewardFive = transform.Find("Level rewards/panel/boxrootfifteen").gameObject;
        mRewardFiveIcons = new GameObject[15];
        mRewardFiveIcons[0] = transform.Find("Level rewards/panel/boxrootfifteen/group1/box1").gameObject;
        mRewardFiveIcons[1] = transform.Find("Level rewards/panel/boxrootfifteen/group1/box2").gameObject;
        mRewardFiveIcons[2] = transform.Find("Level rewards/panel/boxrootfifteen/group1/box3").gameObject;
        mRewardFiveIcons[3] = transform.Find("Level rewards/panel/boxrootfifteen/group2/box1").gameObject;
        mRewardFiveIcons[4] = transform.Find("Level rewards/panel/boxrootfifteen/group2/box2").gameObject;
        mRewardFiveIcons[5] = transform.Find("Level rewards/panel/boxrootfifteen/group2/box3").gameObject;
        mRewardFiveIcons[6] = transform.Find("Level rewards/panel/boxrootfifteen/group3/box1").gameObject;
        mRewardFiveIcons[7] = transform.Find("Level rewards/panel/boxrootfifteen/group3/box2").gameObject;
        mRewardFiveIcons[8] = transform.Find("Level rewards/panel/boxrootfifteen/group3/box3").gameObject;
        mRewardFiveIcons[9] = transform.Find("Level rewards/panel/boxrootfifteen/group4/box1").gameObject;
        mRewardFiveIcons[10] = transform.Find("Level rewards/panel/boxrootfifteen/group4/box2").gameObject;
        mRewardFiveIcons[11] = transform.Find("Level rewards/panel/boxrootfifteen/group4/box3").gameObject;
        mRewardFiveIcons[12] = transform.Find("Level rewards/panel/boxrootfifteen/group5/box1").gameObject;
        mRewardFiveIcons[13] = transform.Find("Level rewards/panel/boxrootfifteen/group5/box2").gameObject;
        mRewardFiveIcons[14] = transform.Find("Level rewards/panel/boxrootfifteen/group5/box3").gameObject;
        mDetailCloseAndAgain = transform.Find("Level rewards/panel/GameObject").gameObject;
    }
	// Use this for initialization
    void Start() {
        mEnergyOne = false;
        mEnergyFive = false;
        mCardOne = false;
        mCardFive = false;

        mStateDic = new List<string>();
        mPos = new Dictionary<int, Vector3>();
        for (int i = 0; i < mRewardOneIcons.Length; i++)
        {
            // These are taken once, before any reveal has shifted a box.
            mPos.Add(i, mRewardOneIcons[i].transform.localPosition);
        }
	}

    /// <summary>
    /// Fills in the main panel's costs and sets the affordability flags. An energy flag is only ever
    /// set to true here; only OnOnceAgain clears the energy flags. The card flags follow the card count.
    /// </summary>
    void Init()
    {
        int energy = PveSweepManager.GetInstance().GetSweepEnergy();
        int maxEnergy = IHelp.GetMainRole().GetNetProperty().GetInt("Tili", 0);
        // Storing the value read here keeps Update from calling Init again until "Tili" changes.
        mEnergyMaxOld = maxEnergy;
        
        mLabelEnergy1.text = energy.ToString();
        if (energy <= maxEnergy)
        {
            mEnergyOne = true;
            mLabelEnergy1.color = NGUITools.ParseColor(ColorMap.GetColorValue("sweep_1"), 0);
        }
        else
        {
            mLabelEnergy1.color = NGUITools.ParseColor(ColorMap.GetColorValue("sweep_2"), 0);
        }

        // The five-time cost is five times the single cost: with a cost of 6 and "Tili" at 20, the
        // single check passes (6 <= 20), but 30 > 20 leaves mEnergyFive as it was and colours the
        // label "sweep_2".
        mLabelEnergy2.text = (energy * 5).ToString();
        if (energy * 5 <= maxEnergy)
        {
            mEnergyFive = true;
            mLabelEnergy2.color = NGUITools.ParseColor(ColorMap.GetColorValue("sweep_1"), 0);
        }
        else
        {
            mLabelEnergy2.color = NGUITools.ParseColor(ColorMap.GetColorValue("sweep_2"), 0);
        }


        // The card labels show the amount of prop 10005 against the 1 or 5 needed, as in "3/5".
        int card = CPropManager.GetInstance().GetPropAmount(10005);
        mLabelCard1.text = card + "/1";
        if (card >= 1)
        {
            mCardOne = true;
            mLabelCard1.color = NGUITools.ParseColor(ColorMap.GetColorValue("sweep_1"), 0);
        }
        else
        {
            mCardOne = false;
            mLabelCard1.color = NGUITools.ParseColor(ColorMap.GetColorValue("sweep_2"), 0);
        }

        mLabelCard2.text = card + "/5";
        if (card >= 5)
        {
            mCardFive = true;
            mLabelCard2.color = NGUITools.ParseColor(ColorMap.GetColorValue("sweep_1"), 0);
        }
        else
        {
            mCardFive = false;
            mLabelCard2.color = NGUITools.ParseColor(ColorMap.GetColorValue("sweep_2"), 0);
        }
    }

    void OnClickOne()
    {
        // Energy is checked before cards, so a player short of both gets the energy page and not
        // the card hint.
        if (!mEnergyOne)
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_EnergyValue);
        }
        else
        {
            if (!mCardOne)
            {
                string szErrorText = CTextHelp.GetInstance().GetText("pve_sweep_carderror");
                CMsgManager.GetInstance().PushHint(szErrorText, true);
            }
            else
            {
                HideSweepContainer();
                // The type must be stored before the request, because IShowSweepDetail,
                // OnOnceAgain and Update read it back to choose the layout and the costs.
                PveSweepManager.GetInstance().SetSweepType(enumSweep.Sweep_One);
                int stageId = PveSweepManager.GetInstance().GetStageId();
                PveSweepManager.GetInstance().RequestSweep(stageId, 1);
                CLeveluprewardConfig.GetInstance().SetCurrentEnterOutLev();
            }
        }
    }

    void HideAllBox()
    {
        // The containers and every icon are turned off, so the next reveal starts with all boxes
        // hidden.
        mRewardOne.SetActive(false);
        for (int i = 0; i < mRewardOneIcons.Length; i++)
        {
            mRewardOneIcons[i].SetActive(false);
        }
        mRewardFive.SetActive(false);
        for (int i = 0; i < mRewardFiveIcons.Length; i++)
        {
            mRewardFiveIcons[i].SetActive(false);
        }
    }
    void OnOnceAgain()
    {
        int energy = PveSweepManager.GetInstance().GetSweepEnergy();
        int maxEnergy = IHelp.GetMainRole().GetNetProperty().GetInt("Tili", 0);
        mEnergyMaxOld = maxEnergy;
        // Unlike Init, both energy flags are set either way here. The card flags are not
        // recomputed, so they keep the values from the last Init.
        if (energy <= maxEnergy)
        {
            mEnergyOne = true;
        }
        else
        {
            mEnergyOne = false;
        }
        if (energy * 5 <= maxEnergy)
        {
            mEnergyFive = true;
        }
        else
        {
            mEnergyFive = false;
        }

       
        enumSweep ss = PveSweepManager.GetInstance().GetSweepType();
        // The boxes are hidden before the repeat, so the next reveal does not show stale rewards.
        HideAllBox();
        if (ss == enumSweep.Sweep_One)
        {
            OnClickOne();
        }
        else
        {
            OnClickFive();
        }
    }

    public void HideSweepContainer()
    {
        mSweepContainer.SetActive(false);
    }

    public void ShowSweepDetail(List<string> data)
    {
        // The list is cleared before the coroutine starts adding entries, so Update never pairs
        // old entries with the new boxes.
        mStateDic.Clear();
        StartCoroutine(IShowSweepDetail(data));
    }

    IEnumerator IShowSweepDetail(List<string> data)
    {
        mSweepDetailContainer.SetActive(true);

        enumSweep ss = PveSweepManager.GetInstance().GetSweepType();
        GameObject[] gos = null;
        if (ss == enumSweep.Sweep_One)
        {
            mRewardOne.SetActive(true);
            mRewardFive.SetActive(false);
            gos = mRewardOneIcons;
        }
        else
        {
            mRewardOne.SetActive(false);
            mRewardFive.SetActive(true);
            gos = mRewardFiveIcons;
        }

        float posOff = 0;
        float sec = 0.5f;
        // Only the one-time layout is reset and centred. Its boxes go back to the positions saved
        // in Start, then shift right by 150 for one reward or 75 for two; with three rewards the
        // offset stays 0.
        if (PveSweepManager.GetInstance().GetSweepType() == enumSweep.Sweep_One)
        {
            for (int i = 0; i < mRewardOneIcons.Length; i++)
            {
                mRewardOneIcons[i].transform.localPosition = mPos[i];
            }
            if (data.Count == 1)
            {
                posOff = 150f;
            }
            else if (data.Count == 2)
            {
                posOff = 75;
            }
        }
        else
        {
            // Fifteen-box rewards reveal faster: 15 boxes at 0.2 seconds take 3 seconds, where
            // three boxes at 0.5 seconds take 1.5.
            sec = 0.2f;
        }
        for (int i = 0; i < data.Count; i++)
        {
            // Rewards beyond the number of boxes are skipped without a wait, so mStateDic never
            // holds more entries than gos has boxes.
            if (i >= gos.Length)
            {
                continue;
            }
            yield return new WaitForSeconds(sec);
            // Each entry must be "itemId_count"; int.Parse throws if either part is missing or not
            // a number.
            int itenId = int.Parse(data[i].Split('_')[0]);
            int count = int.Parse(data[i].Split('_')[1]);

            gos[i].SetActive(true);
            // With posOff at 0, as in the five-time layout, this leaves the box where it already
            // is.
            gos[i].transform.localPosition += new Vector3(posOff, 0, 0);
            gos[i].transform.FindChild("count").GetComponent<UILabel>().text = count.ToString();
            string szIconPath = CPropManager.GetIconPath(itenId);
            UITexture pTexture = gos[i].transform.FindChild("iconTexture").GetComponent<UITexture>();
            CMiscHelp.SetTextureIcon(pTexture, szIconPath, new Vector3(110, 110, 1));
            // Entries are added as "_true" no matter what SetTextureIcon returned here.
            mStateDic.Add(itenId + "_true");
        }
        // The close and again buttons appear only after the last box is revealed.
        mDetailCloseAndAgain.SetActive(true);
    }

    void OnClickFive()
    {
        // The same order as OnClickOne: energy first, then cards needing at least five.
        if (!mEnergyFive)
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_EnergyValue);
        }
        else
        {
            if (!mCardFive)
            {
                string szErrorText = CTextHelp.GetInstance().GetText("pve_sweep_carderror");
                CMsgManager.GetInstance().PushHint(szErrorText, true);
            }
            else
            {
                HideSweepContainer();
                PveSweepManager.GetInstance().SetSweepType(enumSweep.Sweep_Five);

                int stageId = PveSweepManager.GetInstance().GetStageId();
                PveSweepManager.GetInstance().RequestSweep(stageId, 5);

                CLeveluprewardConfig.GetInstance().SetCurrentEnterOutLev();
            }
        }
    }

    void OnClickClose()
    {
        // Closing returns to the PVE page and does not restore the sweep panel hidden by
        // HideSweepContainer.
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_PveSweep);
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_PVE);
    }

    void Update()
    {
        // This is polled every frame, so a change from anywhere refreshes the main panel's costs
        // and flags through Init.
        int energy = IHelp.GetMainRole().GetNetProperty().GetInt("Tili", 0);
        if (energy != mEnergyMaxOld)
        {
            Init();
        }

        int needEnergy = PveSweepManager.GetInstance().GetSweepEnergy();
        int card = CPropManager.GetInstance().GetPropAmount(10005);
        enumSweep ss = PveSweepManager.GetInstance().GetSweepType();
        // Both starting values are overwritten in either branch below.
        int needCanEnergy = 1;
        int needCanCard = 1;
        if (ss == enumSweep.Sweep_One)
        {
            mLabelEnergyDetail.text = needEnergy.ToString();
            needCanEnergy = needEnergy;
            mLabelCardDetail.text = card + "/1";
            needCanCard = 1;
        }
        else
        {
            mLabelEnergyDetail.text = (needEnergy * 5).ToString();
            needCanEnergy = needEnergy * 5;
            mLabelCardDetail.text = card + "/5";
            needCanCard = 5;
        }
        // The reward panel's labels are recoloured every frame from live values, so a repeat the
        // player can no longer afford shows in red-style "sweep_2" before it is clicked.
        if (energy >= needCanEnergy)
        {
            mLabelEnergyDetail.color = NGUITools.ParseColor(ColorMap.GetColorValue("sweep_1"), 0);
        }
        else
        {
            mLabelEnergyDetail.color = NGUITools.ParseColor(ColorMap.GetColorValue("sweep_2"), 0);
        }

        if (card >= needCanCard)
        {
            mLabelCardDetail.color = NGUITools.ParseColor(ColorMap.GetColorValue("sweep_1"), 0);
        }
        else
        {
            mLabelCardDetail.color = NGUITools.ParseColor(ColorMap.GetColorValue("sweep_2"), 0);
        }

        if (mStateDic.Count > 0)
        {
            GameObject[] gos = null;
            if (ss == enumSweep.Sweep_One)
            {
                gos = mRewardOneIcons;
            }
            else
            {
                gos = mRewardFiveIcons;
            }

            // Entry i maps to gos[i] because IShowSweepDetail adds entries in box order and never
            // past the last box.
            for (int i = 0; i < mStateDic.Count; i++)
            {
                string str = mStateDic[i];
                int itenId = int.Parse(str.Split('_')[0]);
                // bool.Parse needs "True" or "False" in any case, which matches what string
                // concatenation of a bool produces.
                bool itemState = bool.Parse(str.Split('_')[1]);
                if (itemState == false)
                {
                    // Here the icon path comes from CShopManager, while IShowSweepDetail uses
                    // CPropManager.
                    string path = CShopManager.GetIconPath(itenId);
                    bool isLoadOk = CMiscHelp.SetTextureIcon(gos[i].transform.FindChild("iconTexture").GetComponent<UITexture>(), path, new Vector3(110, 110, 1));
                    // The load result is stored back, so a box whose icon loads stops being
                    // retried on later frames.
                    mStateDic[i] = itenId + "_" + isLoadOk;
                }
            }
        }
    }
}
