/*
 * Popup that shows two family members side by side. OnPageInit finds the labels and photo textures
 * and records each photo's starting scale. OnPageShow resets the photo flags, registers this page
 * for per-frame Update through CMonoManager and plays the fade-in. Update copies names from
 * CFamilyManager's m_ConcludeData when bChange is set, and keeps requesting both photos until each
 * reports ready. The background closes the popup, and the button opens public chat.
 */
using ZaldaDor.Logic;
using ZaldaDor;
using UnityEngine;
using ZaldaDor.Framework.Misc;

public class uiFamilyConclude : IMonoBase 
{
    UILabel m_leftname;
    UILabel m_leftuserName;
    UITexture m_leftphotoHead;
    Vector3 m_leftPhotoSize;
    bool m_leftPhoteReady = false;

    UILabel m_rightname;
    UILabel m_rightuserName;
    UITexture m_rightphotoHead;
    Vector3 m_rightPhotoSize;
    GameObject m_root;
    bool m_rightPhoteReady = false;
    public override void OnPageInit()
    {

        m_leftname = transform.Find("uiRootMin/root/left/LabelName 4").GetComponent<UILabel>();
        m_leftuserName = transform.Find("uiRootMin/root/left/LabelName 3").GetComponent<UILabel>();
        m_leftphotoHead = transform.Find("uiRootMin/root/left/panel/photo").GetComponent<UITexture>();
        // The scale is captured once, before any photo loads, and passed on each request as the
        // target size.
        m_leftPhotoSize = m_leftphotoHead.transform.localScale;

        m_rightname = transform.Find("uiRootMin/root/right/LabelName 4").GetComponent<UILabel>();
        m_rightuserName = transform.Find("uiRootMin/root/right/LabelName 3").GetComponent<UILabel>();
        m_rightphotoHead = transform.Find("uiRootMin/root/right/panel/photo").GetComponent<UITexture>();
        m_root = transform.Find("uiRootMin/root").gameObject;
        m_rightPhotoSize = m_rightphotoHead.transform.localScale;

        BindBtnClk("uiRootBoth/bgClider/bg", OnClose);
        BindBtnClk("uiRootMin/root/button", OnShowChat);
        
      

    }
    public override void OnPageShow()
    {
        m_leftPhoteReady = false;
        m_rightPhoteReady = false;
        // Update runs only after this registration, so the names and photos fill in no earlier
        // than the first frame after showing.
        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);
        CMiscHelp.PlayUIFadeInAnim(m_root);
    }

    public override void OnPageHide()
    {
    }
 
    public override void Update()
    {
        // bChange is not cleared here, so the labels are rewritten every frame for as long as it
        // stays set.
        if(CFamilyManager.GetInstance().m_ConcludeData.bChange)
        {
            // The position is turned into a text key: position 2 looks up "familyName_2".
            m_leftname.text = CTextHelp.GetInstance().GetText("familyName_" + CFamilyManager.GetInstance().m_ConcludeData.leftPosition);
            m_leftuserName.text = CFamilyManager.GetInstance().m_ConcludeData.leftName;
            m_rightname.text = CTextHelp.GetInstance().GetText("familyName_" + CFamilyManager.GetInstance().m_ConcludeData.rightPosition);
            m_rightuserName.text = CFamilyManager.GetInstance().m_ConcludeData.rightName;
        }
       // The photo request is retried every frame until it reports ready. After that it is not
       // requested again until this popup is shown again.
       if(!m_leftPhoteReady)
       {
           m_leftPhoteReady = CMiscHelp.GetCustomUserPhoto(m_leftphotoHead, CFamilyManager.GetInstance().m_ConcludeData.leftUserID, CFamilyManager.GetInstance().m_ConcludeData.leftPhotoID, CFamilyManager.GetInstance().m_ConcludeData.leftSex, m_leftPhotoSize);
       }
      if(!m_rightPhoteReady)
      {
          m_rightPhoteReady = CMiscHelp.GetCustomUserPhoto(m_rightphotoHead, CFamilyManager.GetInstance().m_ConcludeData.rightUserID, CFamilyManager.GetInstance().m_ConcludeData.rightPhotoID, CFamilyManager.GetInstance().m_ConcludeData.rightSex, m_rightPhotoSize);
      }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    void OnClose(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_FamilyConclude);
    }

    void OnShowChat(GameObject go)
    {
        // Chat is shown, with FamilyWnd as the second argument, before this popup hides. The
        // channel is then forced to public.
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Chat, enumPersonPage.PersonPage_FamilyWnd);
        CChatManager.GetInstance().SwitchChannelForced(enumChatChannel.enumChatChannel_Public);
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_FamilyConclude);
    }
}
