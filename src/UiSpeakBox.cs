/*
 * Shows one speaker message: a header with avatar, name, VIP badge, status icons and frame, a
 * content line that scrolls sideways when it is too long, and a combo counter for repeated
 * messages. OnPageInit must run first, since it looks up every widget by path. SetData then fills
 * the widgets from a stStreamer-style stSpeaker record and arms the scroll and the avatar load,
 * which Update drives each frame. CompareWith is called with each new message; when the sender and
 * text match the current one, it shows the repeat count through SetPublicCount and SetResult,
 * which build the number out of digit sprites.
 */
using UnityEngine;
using System;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiSpeakBox : MonoBehaviour
{
    #region UI Widget Define

    GameObject m_root;

    UITexture m_headPhoto;

    UILabel m_userName;

    UILabel m_content;     

	UISprite m_vipLevel;

    UISprite m_headBox;

    GameObject m_contentRoot;

    UISprite m_background;

    DMPanelCliper m_PanelCliper;

    /// <summary>
    /// Set by SetData; Update does nothing while this or its user info is null.
    /// </summary>
    stSpeaker m_speakerInfo;

    /// <summary>
    /// False until the avatar helper reports success, so Update retries the load every frame;
    /// SetData and OnPageShow reset it so a new speaker's photo loads.
    /// </summary>
    bool m_isPhotoReady;

    /// <summary>
    /// The avatar's designed scale, taken at init and passed to the photo helper on every load
    /// attempt.
    /// </summary>
    Vector3 m_PhotoSize;

    UILabel m_count;
    Transform m_comboRoot;
    Transform m_comboRoot1;
    Transform m_comboRoot2;
    Transform m_comboRoot3;
    Transform m_comboMax;
    UISprite m_comboCount;
    UISprite m_comboX;
    UISprite m_comboIcon;
    Transform m_comboEffect;
       

    #endregion


    /// <summary>
    /// Scroll state set by SetData: whether the content scrolls, the x at which it wraps, and the
    /// time gathered since the last one-unit step.
    /// </summary>
    bool m_bIsRoll = false;
    float m_minX = 0f;
    float m_bChangeTimeLabor = 0f;

    #region UI interface funtions
    private bool isPageInit = false;
    public void OnPageInit()
    {
        // Guard so repeated calls keep the widgets found the first time.
        if (!isPageInit)
        {
            isPageInit = true;
            m_root = transform.Find("anchorT/box").gameObject;        	

            m_headPhoto = transform.Find("anchorT/box/bg/root/avatar").GetComponent<UITexture>();

            m_userName = transform.Find("anchorT/box/bg/root/name").GetComponent<UILabel>();      
       
            m_headBox = transform.Find("anchorT/box/bg/root/kuang").GetComponent<UISprite>();

            m_content = transform.Find("anchorT/box/content/root/content").GetComponent<UILabel>();
            m_count = transform.Find("anchorT/box/bg/root/count").GetComponent<UILabel>();
			
			m_vipLevel = transform.Find("anchorT/box/bg/root/vip").GetComponent<UISprite>();
            m_contentRoot = transform.Find("anchorT/box/content/root").gameObject;

            m_background = transform.Find("anchorT/box/bg/root/ScoreBG").GetComponent<UISprite>();
                        
            m_PanelCliper = transform.Find("anchorT/box/content").GetComponent<DMPanelCliper>();
            m_comboRoot = transform.Find("anchorT/box/bg/root/combo").GetComponent<Transform>();
            m_comboRoot1 = transform.Find("anchorT/box/bg/root/combo1").GetComponent<Transform>();
            m_comboRoot2 = transform.Find("anchorT/box/bg/root/combo2").GetComponent<Transform>();
            m_comboRoot3 = transform.Find("anchorT/box/bg/root/combo3").GetComponent<Transform>();
            m_comboMax = transform.Find("anchorT/box/bg/root/combo4").GetComponent<Transform>();
            m_comboCount = transform.Find("anchorT/box/bg/root/combo/Result0").GetComponent<UISprite>();
            m_comboX = transform.Find("anchorT/box/bg/root/combo/icon1").GetComponent<UISprite>();
            m_comboIcon = transform.Find("anchorT/box/bg/root/combo/icon").GetComponent<UISprite>();
            // The combo effect sits directly under this object, not under the box.
            m_comboEffect = transform.Find("1262").GetComponent<Transform>();
            m_PanelCliper.SetAllignType(DMPanelCliper.Allign.Min);
            m_content.supportEncoding = false;
            m_PhotoSize = m_headPhoto.transform.localScale;
        }
    }

    void OnPageShow()
    {
        m_isPhotoReady = false;        

    }
    #endregion

    #region Ctrl Response Funtions
    void Update()
    {
        CChatUserInfo userInfo = (null != m_speakerInfo) ? m_speakerInfo._stUserInfo : null;
        if (null == userInfo) return;

        // Step period in seconds: each time 0.04 s has gathered, the content moves 1 unit left,
        // which is at most one step per frame.
        float interval = 0.04f;
        if(m_bIsRoll)
        {          

            m_bChangeTimeLabor = m_bChangeTimeLabor + Time.deltaTime;
            
            float intervalRate = m_bChangeTimeLabor / interval;

            if (1 <= intervalRate)
            {
                Vector3 tmp = m_contentRoot.transform.localPosition;
                // Example: SetData put the root at x 10 and measured 300-wide text, so m_minX is
                // -290; the text walks left to -290, then jumps to x 20 and starts again.
                if (tmp.x > m_minX)
                {
                    tmp.x = tmp.x - 1;
                }
                else
                { 
                    tmp.x = 20;
                }
                m_contentRoot.transform.localPosition = tmp;
                // Restarts the timer from this frame's delta, dropping any time left over past
                // 0.04 s.
                m_bChangeTimeLabor = 0f + Time.deltaTime;
            }
        }
        if (!m_isPhotoReady)
        {
            m_isPhotoReady = CMiscHelp.GetCustomUserPhoto(m_headPhoto, userInfo.SenderID, userInfo.UserPhoto, userInfo.UserSex, m_PhotoSize);
        }
    }
    #endregion    

    //---------------------------------------------------------------------------   
    void OnOpenChat()
    {
        // Only one chat window; the caller page is set before ShowUI so it is already in place
        // when the chat page opens.
        if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_Chat)) return;
        CChatManager.GetInstance().CallerPage = enumPersonPage.PersonPage_SpeakerBox;
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Chat);
    }    



    public void SetData(stSpeaker info)
    {
        m_speakerInfo = info;

        m_isPhotoReady = false;
        // Member levels 2 and 3 get their own title background and box offset; any other level
        // uses "BG", with the box 20 up and the background 10 down.
        switch (info._stUserInfo.MemberLevel)
        {
            case 2:
                CMiscHelp.SetObjectPositionY(m_root, 15f);
                CMiscHelp.SetObjectPositionY(m_background.gameObject, 0f);
                m_background.spriteName = "hjTitleBg";
                break;
            case 3:
                CMiscHelp.SetObjectPositionY(m_root, -5f);
                CMiscHelp.SetObjectPositionY(m_background.gameObject, 0f);
                m_background.spriteName = "zsTitleBg";
                break;
            default:  
                CMiscHelp.SetObjectPositionY(m_root, 20f);
                CMiscHelp.SetObjectPositionY(m_background.gameObject, -10f);
                m_background.spriteName = "BG";
                break;
        }

        m_userName.text = info._stUserInfo.UserName;
        m_userName.color = CMiscHelp.GetRoleNameColor(info._stUserInfo.MemberLevel, info._stUserInfo.SenderID, info._stUserInfo.UserSex);

        PersonaliseConfig.HeadBoxInfo cAct = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(info._stUserInfo.HeadBoxID);
        m_headBox.spriteName = cAct.headBoxName;
        
        // Resets the content to x 10 before measuring, so m_minX below is counted from this start
        // position.
        CMiscHelp.SetObjectPositionX(m_contentRoot, 10f);


        Vector2 contentSize = CChatManager.GetInstance().SelectEmoticons(info._stContent, m_content, info._stUserInfo);        
         // Text wider than 260 units scrolls; narrower text stays still at x 10.
         if (contentSize.x > 260f)
         {
             m_minX = m_contentRoot.transform.localPosition.x;
             m_minX -= contentSize.x;
             m_bIsRoll = true;
             m_bChangeTimeLabor = 0f + Time.deltaTime;             
         }
         else
         {
             m_bIsRoll = false;
         }
		
		// vPos is where the status icons begin, set by one of the two branches below.
		Vector2 vPos = new Vector2(m_userName.transform.localPosition.x, m_userName.transform.localPosition.y);
		if (CVipManager.GetInstance().IsValid(info._stUserInfo.VipLevel))
        {
            m_vipLevel.gameObject.SetActive(true);
            CVipManager.SetVipLevel(m_vipLevel, info._stUserInfo.VipLevel);
			CMiscHelp.AdjustVipPosition(m_userName, m_vipLevel.gameObject, 5f);
			
			// With a valid VIP level, the icons start 5 units right of the badge, after the badge
			// has been placed 5 units after the name.
			vPos.x = m_vipLevel.transform.localPosition.x + 5.0f;
		}	
		else
		{
            m_vipLevel.gameObject.SetActive(false);
			// Without VIP, the icons start right where the drawn name ends.
			float fDrawPixelWidth = CFontHelp.GetDrawPixelWidth(m_userName);
			vPos.x = vPos.x + fDrawPixelWidth;       	
		}
		
		int nStatus = info._stUserInfo.Status;
		string strNames = CVipManager.GetInstance().GetStatusNames(nStatus,info._stUserInfo.MemberLevel,info._stUserInfo.SenderID);
		string[] itemNames=strNames.Split('|');
		// The status names are '|'-separated; an empty string removes any icons left from an
		// earlier speaker.
		if (0 < strNames.Length)
		{	
			CVipManager.GetInstance().AddStatusItem(m_vipLevel.transform.parent, itemNames, false, vPos);
		}
		else
		{
			CVipManager.GetInstance().ClearStatusIcon(m_vipLevel.transform.parent);
		}
		
    }

    int nCount = 1;
    /// <summary>
    /// Returns true when userID and text match the message now shown, and sets the combo display
    /// from count ("" hides it); otherwise, or when the speaker box page is not open, it returns
    /// false.
    /// </summary>
    public bool CompareWith(long userID, string text, string count)
    {
         // At counts of 50, 75, 100 and so on, switching the effect off and then on replays it;
         // this runs before the page and message checks.
         if ("" != count && int.Parse(count) > 49 && int.Parse(count) % 25 == 0)
         {
             CMiscHelp.SetActive(m_comboEffect.gameObject, false);
             CMiscHelp.SetActive(m_comboEffect.gameObject, true);
         }

        if (!CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_SpeakerBox))
        {
            return false;
        }
        if (userID == m_speakerInfo._stUserInfo.SenderID && text == m_speakerInfo._stContent)
        {
            if ("" == count)
            {
                CMiscHelp.SetActive(m_comboRoot.gameObject, false);
            }
            else
            {
                // Tiers: below 10 uses combo1, 10 to 99 combo2, and 100 and up combo3, each with
                // the others hidden.
                int set = int.Parse(count);
                if (set < 10)
                {
                    CMiscHelp.SetActive(m_comboRoot.gameObject, false);
                    CMiscHelp.SetActive(m_comboRoot1.gameObject, true);
                    CMiscHelp.SetActive(m_comboRoot2.gameObject, false);
                    CMiscHelp.SetActive(m_comboRoot3.gameObject, false);
                    CMiscHelp.SetActive(m_comboMax.gameObject, false);
                    SetPublicCount(m_comboRoot1, count);
                }
                if (9 < set && 100 > set)
                {
                    CMiscHelp.SetActive(m_comboRoot.gameObject, false);
                    CMiscHelp.SetActive(m_comboRoot1.gameObject, false);
                    CMiscHelp.SetActive(m_comboRoot2.gameObject, true);
                    CMiscHelp.SetActive(m_comboRoot3.gameObject, false);
                    CMiscHelp.SetActive(m_comboMax.gameObject, false);
                    SetPublicCount(m_comboRoot2, count);
                }
                if (99 < set)
                {
                    CMiscHelp.SetActive(m_comboRoot.gameObject, false);
                    CMiscHelp.SetActive(m_comboRoot1.gameObject, false);
                    CMiscHelp.SetActive(m_comboRoot2.gameObject, false);
                    CMiscHelp.SetActive(m_comboRoot3.gameObject, true);
                    CMiscHelp.SetActive(m_comboMax.gameObject, false);
                    SetPublicCount(m_comboRoot3, count);
                }
            }

            return true;
        }
        nCount = 0;
        return false;
    }

    /// <summary>
    /// Shows count on the given tier root with a pop, meaning it starts at 2.2 scale and tweens
    /// down to 1.2 over 0.4 s.
    /// </summary>
    private void SetPublicCount(Transform root, string count)
    {
        root.transform.localScale = new Vector3(2.2f,2.2f,1f);
        int cnt = int.Parse(count);

        // Single digits use the count string itself as the sprite name on Result0; larger counts
        // build digits through SetResult with a style from 2 to 7 picked by range, plus the
        // matching icon. For example, 120 uses style 4 and icon "4_c".
        if (cnt < 10)
        {
            root.Find("Result0").GetComponent<UISprite>().spriteName = count;
            root.Find("icon").GetComponent<UISprite>().spriteName = "1_ c";
        }
        if (10 <= cnt && cnt < 50)
        {
            SetResult(m_comboRoot2, count, 2);
            root.Find("icon").GetComponent<UISprite>().spriteName = "2_c";
        }
        if (50 <= cnt && cnt < 100)
        {
            SetResult(m_comboRoot2, count, 3);
            root.Find("icon").GetComponent<UISprite>().spriteName = "3_c";
        }
        if (100 <= cnt && cnt < 300)
        {
            SetResult(m_comboRoot3, count, 4);
            root.Find("icon").GetComponent<UISprite>().spriteName = "4_c";
        }
        if (300 <= cnt && cnt < 500)
        {
            SetResult(m_comboRoot3, count, 5);
            root.Find("icon").GetComponent<UISprite>().spriteName = "5_c";
        }
        if (500 <= cnt && cnt < 800)
        {
            SetResult(m_comboRoot3, count, 6);
            root.Find("icon").GetComponent<UISprite>().spriteName = "6_c";
        }
        if (800 <= cnt && cnt < 999)
        {
            SetResult(m_comboRoot3, count, 7);
            root.Find("icon").GetComponent<UISprite>().spriteName = "7_c";
        }
        // 999 hides the tier root and shows the max display instead.
        if (cnt == 999)
        {
            CMiscHelp.SetActive(root.gameObject, false);
            CMiscHelp.SetActive(m_comboMax.gameObject, true);
        }
        iTween.ScaleTo(root.gameObject, new Vector3(1.2f,1.2f,1f), 0.4f);
    }
    /// <summary>
    /// Lays out count as digit sprites named "&lt;name&gt;_&lt;digit&gt;", from the rightmost digit
    /// leftward, starting at Result0's position. For example, "57" with style 3 gives Result0 =
    /// "3_7" and Result1 = "3_5".
    /// </summary>
    private void SetResult(Transform root, string count ,int name)
    {
        float width = 0;
        GameObject item = root.Find("Result0").gameObject;
        UISprite outs = item.GetComponent<UISprite>();
        float itemWidth = outs.mainTexture.width;
        float itemHeight = outs.mainTexture.height;
        for (int i = 0; i < count.Length; i++)
        {
            // A missing digit slot is cloned from Result0 and kept as a child, so later counts
            // with as many digits reuse it.
            Transform subR = root.Find("Result" + i.ToString());
            if (null == subR)
            {
                GameObject newItem = CMiscHelp.Instantiate(item) as GameObject;
                newItem.transform.parent = root.transform;
                newItem.name = "Result" + i.ToString();
                newItem.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, item.transform.localPosition.z);
                subR = newItem.transform;
            }
            
            // i counts from the right, so i = 0 is the last digit.
            string str = count.Substring(count.Length - i - 1, 1);
            UISprite sp = subR.GetComponent<UISprite>();
            sp.atlas = outs.atlas;
            sp.spriteName = name + "_" + str;
            // Sets the scale to the sprite's pixel size, taken from the texture size times the
            // sprite's UV share, so each digit shows at its own width.
            float x = (itemWidth * sp.innerUV.width);
            subR.localScale = new Vector3(x, itemHeight * sp.innerUV.height,1);

            // A "1" moves 6 units right to close the gap; on the first digit this is overwritten
            // below.
            if (string.Compare("1",str) == 0)
            {
                width = width + 6;
            }
            // Trace with Result0 at x 0 and 20-wide digits: i = 0 leaves width at -20, and i = 1
            // is then placed at -20, leaving width at -40.
            if (0 != i)
            {
                subR.localPosition = new Vector3(width, subR.localPosition.y, subR.localPosition.z);
                width = width - x;
            }
            else
            {
                width = (subR.localPosition.x ) - x;
            }
        }
    }
}
