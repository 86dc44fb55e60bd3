/*
 * Fills one pet slot: star count, photo, follow marker, selection background, and a label that
 * shows either the level or a countdown. OnPageInit looks up the child widgets, so it has to run
 * before SetPetData, RefreshActiveTime or the activation handlers. SetPetData stores the pet id
 * and the selection callback and fills the widgets. Update then retries the photo load each frame
 * until SetTextureIcon reports success. A slot whose petID is still -1 acts as an empty add slot:
 * clicking it asks for confirmation and then opens the pet shop.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using System;

public class petUI : MonoBehaviour {
    long petID;
    ClickPetList activeSefPet;
    private UILabel m_StarNum;
    private UITexture uiPetPhoto;
    private UITexture uiPetFollow;
    private UISprite uiPetSelectBg;
    private UILabel m_PetLevel;
    private bool m_PhotoShow = false;
    private Vector3 m_RecordScale;
    void Awake() {
        petID = -1;
        m_PhotoShow = false;
    }

    public void OnPageInit() {
        m_StarNum = transform.FindChild("PetStar").GetComponent<UILabel>();
        uiPetPhoto = transform.FindChild("PetPhoto").GetComponent<UITexture>();
        m_RecordScale = uiPetPhoto.transform.localScale;
        uiPetFollow = transform.FindChild("PetFollow").GetComponent<UITexture>();
        uiPetSelectBg = transform.FindChild("BgSelect").GetComponent<UISprite>();
        // Enlarges the selection background by 6 on x and y each time OnPageInit runs.
        uiPetSelectBg.gameObject.transform.localScale = uiPetSelectBg.gameObject.transform.localScale + new Vector3(6, 6, 0f);
        m_PetLevel = transform.FindChild("PetLevel").GetComponent<UILabel>();
    }

    /// <summary>
    /// Refreshes only when the id matches this slot, and clears m_PhotoShow so the photo is loaded
    /// again.
    /// </summary>
    private void UpdatePet(long petid) {
        if (petid == petID) {
            CPet pet = CPetManager.GetInstance().GetPetByID(petID);
            if (pet == null) {
                return;
            }
            m_PhotoShow = false;
            SetDataUI(pet);
        }
    }

    public void SetPetData(CPet cpet, ClickPetList clickpetlist) {
        petID = cpet.PetID;
        activeSefPet = clickpetlist;
        m_PhotoShow = false;
        SetDataUI(cpet);
    }

    void Update() {
        CPet pet = CPetManager.GetInstance().GetPetByID(petID);
        if (pet == null) {
            return;
        }

        if (!m_PhotoShow) {
            m_PhotoShow = CMiscHelp.SetTextureIcon(uiPetPhoto, CPetManager.GetInstance().GetPathByPetModelID(pet.ModelID), m_RecordScale);
        }
    }

    public void RefreshActiveTime(int leftActiveTime) {
        m_PetLevel.text = FormatTimeAndAcitviation((int)leftActiveTime);
    }

    void SetDataUI(CPet cpet) {
        m_StarNum.text = cpet.Star.ToString();
        uiPetFollow.gameObject.SetActive(cpet.PetID == CPetManager.GetInstance().CurrentFollowPetID);
        if (PetPhysiologyState.Egg == cpet.mPetPhysiologyState) {
            // For an egg, when config AutoActivePet is nonzero (it defaults to 1), activation is
            // requested, and the label shows the hatch countdown.
            if (CMiscConfig.GetInstance().GetInt("AutoActivePet", 1) != 0) {
                CPetManager.GetInstance().RequestActivePet(petID);
            }
            m_PetLevel.text = FormatTimeAndAcitviation((int)cpet.LeftHatchTime);
        } else {
            m_PetLevel.text = "LV." + cpet.Level;
        }
    }

    /// <summary>
    /// Negative times are clamped to zero. For example, 3725 gives 01:02:05. Hours do not wrap, so
    /// 90000 gives 25:00:00.
    /// </summary>
    string FormatTimeAndAcitviation(int leftTime) {
        if (leftTime <= 0) {
            leftTime = 0;
        }

        int hour = leftTime / 3600;
        int minute = (leftTime / 60) % 60;
        int second = leftTime % 60;
        return string.Format("{0,-2:D2}:{1,-2:D2}:{2,-2:D2}", hour, minute, second);
    }

    /// <summary>
    /// Passes this slot's petID to the list callback, if one is set, and then shows the selection
    /// highlight.
    /// </summary>
    void OnActive() {
        if (activeSefPet != null) { activeSefPet(petID); }
        uiPetSelectBg.gameObject.SetActive(true);
    }

    void OnDisactive() {
        uiPetSelectBg.gameObject.SetActive(false);
    }

    void OnClkAddPetBtn() {
        if (-1 == petID) {
            string strPetCellFullTips = CTextHelp.GetInstance().GetText("PetCellFullTips", "");

            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel,
                strPetCellFullTips,
                new OnMsgBoxClkCallBack(this.ShowPetShop)
                );
        }
    }

    void ShowPetShop(bool bConfirmed, CDataArray msg) {
        if (bConfirmed) {
            ShowPetShop("4|32");
        }
    }

    /// <summary>
    /// Expects "main|sub" and falls back to 4 and 32 unless there are exactly two parts. A part
    /// that is not a number makes Convert.ToInt32 throw. The shop page is opened with the current
    /// active page passed in.
    /// </summary>
    void ShowPetShop(string type) {
        int mainType = 4;
        int subType = 32;
        string[] strType = type.Split('|');
        if (strType != null && strType.Length == 2) {
            mainType = Convert.ToInt32(strType[0]);
            subType = Convert.ToInt32(strType[1]);
        }

        var showPage = CWndController.GetInstance().ActivePage;
        CShopManager.GetInstance().MainType = mainType;
        CShopManager.GetInstance().SubType = subType;
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Shop, showPage);

    }
}
