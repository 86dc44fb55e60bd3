/*
 * Shows who sent a red bag and everyone who received from it, for the ID held by CRedBagManager.
 * Update runs each frame and does nothing until that bag's info is cached. It retries the sender's
 * photo until GetCustomUserPhoto returns true. When IsNeedRefresh is set, it rebuilds the header,
 * the list rows (through uiRedBagListCell.SetData) and the summary line, then clears the flag. The
 * close button hides the result, open and get pages together.
 */
using UnityEngine;
using System;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using System.Security.Cryptography;
using System.Web;

public class uiRedBagResult : IMonoBase
{
    Transform m_closeBtn;
    UISprite m_UserHeadBox;
    UITexture m_UserPhoto;
    UILabel m_UserName;
    UILabel m_Desc;
    UILabel m_RedbagInfo;
    DMListView m_ListRedbagInfo;
    UILabel m_RedbagDesc;
    bool isUserPhotoReady;

    public override void Awake()
    {
        isUserPhotoReady = false;
    }

    public override void OnPageInit()
    {
        m_UserHeadBox = CMiscHelp.GetChildComponent<UISprite>(transform, "panel/hb/photo 1/photoBG 1");
        m_UserPhoto = CMiscHelp.GetChildComponent<UITexture>(transform, "panel/hb/photo 1/photo 1");
        m_UserName = CMiscHelp.GetChildComponent<UILabel>(transform, "panel/hb/label5");
        m_Desc = CMiscHelp.GetChildComponent<UILabel>(transform, "panel/hb/text 4");
        m_RedbagInfo = CMiscHelp.GetChildComponent<UILabel>(transform, "panel/hb/text 3");
        m_RedbagDesc = CMiscHelp.GetChildComponent<UILabel>(transform, "panel/hb/text 5");
        m_ListRedbagInfo = CMiscHelp.GetChildComponent<DMListView>(transform, "list");

        BindBtnClk("panel/closeBtn", OnClkCloseBtn);

        m_ListRedbagInfo.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);

        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);
    }

    public override void OnPageShow()
    {
        
    }

    public override void Update()
    {
        RedBagInfo redbagInfo = CRedBagManager.GetInstance().GetRedBagInfoByID(CRedBagManager.GetInstance().RedBagID);
        if (redbagInfo == null)
            return;
        // The photo load runs before the refresh check, so after a refresh clears the flag, the
        // load starts again on the next frame.
        if (!isUserPhotoReady)
        {
            isUserPhotoReady = CMiscHelp.GetCustomUserPhoto(m_UserPhoto, redbagInfo.SendUserID, redbagInfo.SendPhoto, redbagInfo.SendUserSex, m_UserPhoto.transform.localScale);
        }
        if (redbagInfo.IsNeedRefresh)
        {
            redbagInfo.IsNeedRefresh = false;
            // New info may be another envelope's, so its sender's photo is loaded again.
            isUserPhotoReady = false;
            // string.Compare returns 0 only for an exact match, so any language name other than
            // CN_SIMPLIFIED gets the English suffix.
            if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                m_UserName.text = redbagInfo.SendName + "的红包";
            }
            else
            {
                m_UserName.text = redbagInfo.SendName + "of RedBag";
            }
            m_UserHeadBox.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(redbagInfo.SendHeadBox).headBoxName;
            m_Desc.text = redbagInfo.RedbagDesc;
            m_ListRedbagInfo.SetCount(redbagInfo.Count);
            // Rows are filled for indices 0 to Count - 1. So userInfo must hold at least Count
            // entries, and each row the list creates must carry a uiRedBagListCell.
            for (int i = 0; i < redbagInfo.Count; i++)
            {
                m_ListRedbagInfo.GetChild(i).GetComponent<uiRedBagListCell>().SetData(redbagInfo.userInfo[i]);
            }
            // IsRedbagOver 0 shows the summary, with RedbagNum, TotalCoinNum and SpendTime filling
            // format arguments 0, 1 and 2 of the redbag_info_time text. Any other value hides the
            // summary.
            if(redbagInfo.IsRedbagOver == 0)
            {
                CMiscHelp.SetActive(m_RedbagInfo.gameObject, true);
                m_RedbagInfo.text = string.Format(CTextHelp.GetInstance().GetText("redbag_info_time"), redbagInfo.RedbagNum, redbagInfo.TotalCoinNum, redbagInfo.SpendTime);
            }
            else
            {
                CMiscHelp.SetActive(m_RedbagInfo.gameObject, false);
            }
            m_RedbagDesc.text = CTextHelp.GetInstance().GetText("redbag_desc");
        }
    }

    void OnClkCloseBtn(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_RedbagResult);
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_RedbagOpen);
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_RedbagGet);
    }
}
