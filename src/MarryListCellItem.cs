/*
 * Fills one room entry of the marriage list. It sets a four-digit room number, an in-progress
 * marker or start-time text, both partner names tinted by sex, head boxes, a look counter, a
 * highlight when the player is one of the pair, and vip icons. OnPageInit caches the child widgets
 * and must precede Init. Update then keeps retrying the two photos and hides head-box decorations
 * outside a vertical band. A tap either enters the room directly or marks this entry as selected
 * through CMarryListManager. The owning MarryListCell later calls ShowBtn or HideAllBtns on it.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Localization;

public class MarryListCellItem : MonoBehaviour
{
    public void OnPageInit()
    {
        mNo1 = transform.Find("numbers/num0").GetComponent<UISprite>();
        mNo2 = transform.Find("numbers/num1").GetComponent<UISprite>();
        mNo3 = transform.Find("numbers/num2").GetComponent<UISprite>();
        mNo4 = transform.Find("numbers/num3").GetComponent<UISprite>();
        mLabelTime = transform.Find("starttime").GetComponent<UILabel>();
        mLabelING = transform.Find("ing").gameObject;
        mTexture1 = transform.Find("avatarM/avatar").GetComponent<UITexture>();
        mTexture2 = transform.Find("avatarF/avatar").GetComponent<UITexture>();
        mLabelName1 = transform.Find("LabelMale").GetComponent<UILabel>();
        mLabelName2 = transform.Find("LabelFemale").GetComponent<UILabel>();
        mHeadBox1 = transform.Find("avatarM/avatar1").GetComponent<UISprite>();
        mHeadBox2 = transform.Find("avatarF/avatar1").GetComponent<UISprite>();

        mLabelLookNum = transform.Find("lookNum").GetComponent<UILabel>();

        mBtnBless = transform.Find("selected/btnWish").gameObject;
        mBtnLook = transform.Find("selected/btnVisit").gameObject;
        mBG = transform.Find("selected/bgSelected").gameObject;

        mBGMine = transform.Find("bgMe").gameObject;
        mVip1 = transform.Find("vip").GetComponent<UISprite>();
        mVip2 = transform.Find("vip1").GetComponent<UISprite>();

        // Needs a DMListViewSlideOptimize on the same object, and sets it to vertical sliding.
        transform.GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
        // Runs before Init ever sets a vip sprite, so the atlas change is in place first.
        CLocalizationManager.LocalizeUIAtlas("ui/vipicon/vipicon", "ui/vip/vipicon");
    }

    /// <summary>
    /// Resetting both photo flags makes Update load the photos for the new item instead of keeping
    /// the previous item's pictures.
    /// </summary>
    public void Init(MarryListItemData item)
    {
        mItem = item;
        mPhotoReadyMale = false;
        mPhotoReadyFemale = false;
        mTime = mItem.time;
        NumToString(mItem.roomNo);

        // State 1 shows the in-progress marker. Any other state shows the "marry_time" text filled
        // with createTime, which replaces the value copied from time just above.
        if (mItem.roomState == 1)
        {
            mLabelING.SetActive(true);
            mLabelTime.gameObject.SetActive(false);
        }
        else
        {            
            mLabelING.SetActive(false);
            mLabelTime.gameObject.SetActive(true);
            mTime = mItem.createTime;
            string wait = CTextHelp.GetInstance().GetText("marry_time");
            mLabelTime.text = string.Format(wait, mTime.ToString());
        }

        mLabelName1.text = mItem.userName1;
        mLabelName2.text = mItem.userName2;

        mHeadBox1.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(mItem.headBox1).headBoxName;
        mHeadBox2.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(mItem.headBox2).headBoxName;

        // Sex 0 gives the "male" colour, and every other value gives the "female" colour. The same
        // rule applies to the second name below.
        if (mItem.sex1 == 0)
        {
            mLabelName1.color = NGUITools.ParseColor(ColorMap.GetColorValue("male"), 0);
        }
        else
        {
            mLabelName1.color = NGUITools.ParseColor(ColorMap.GetColorValue("female"), 0);
        }

        if (mItem.sex2 == 0)
        {
            mLabelName2.color = NGUITools.ParseColor(ColorMap.GetColorValue("male"), 0);
        }
        else
        {
            mLabelName2.color = NGUITools.ParseColor(ColorMap.GetColorValue("female"), 0);
        }

        // Current and maximum are joined as "cur/max", for example 3 and 10 become "3/10", and the
        // result is placed into the localized "MarryCell_lookNum" text.
        mLabelLookNum.text = string.Format(CTextHelp.GetInstance().GetText("MarryCell_lookNum"), mItem.lookNumCur.ToString() + "/" + mItem.lookNumMax.ToString());

        if (item.userId1 == IHelp.GetMainRole().GetUserId() || item.userId2 == IHelp.GetMainRole().GetUserId())
        {
            mBGMine.SetActive(true);
        }
        else
        {
            mBGMine.SetActive(false);
        }

        // The value returned by CVipManager.SetVipLevel decides whether each vip sprite stays
        // visible.
        CMiscHelp.SetActive(mVip1, CVipManager.SetVipLevel(mVip1, item.userVip1));
        CMiscHelp.SetActive(mVip2, CVipManager.SetVipLevel(mVip2, item.userVip2));
    }

    /// <summary>
    /// Each call subtracts one from mTime, shows it through CMiscHelp.ToTimeFormat and re-invokes
    /// itself one second later. When mTime reaches 0 or below, it stops rescheduling and switches
    /// the label over to the in-progress marker.
    /// </summary>
    void ShowTimer()
    {
        mTime--;

        string buffer = CMiscHelp.ToTimeFormat(mTime);
        mLabelTime.text = buffer;
        if (mTime <= 0)
        {
            this.CancelInvoke("ShowTimer");
            mLabelING.SetActive(true);
            mLabelTime.gameObject.SetActive(false);
        }
        else
        {
            this.Invoke("ShowTimer", 1);
        }
    }

    /// <summary>
    /// Pads the room number to four digit sprites with leading "room0". For example, 42 gives
    /// room0, room0, room4, room2. A string longer than four characters hits default and leaves the
    /// previous sprites unchanged.
    /// </summary>
    private void NumToString(int num)
    {
        string num_string = num.ToString();
        char[] num_char_array = num_string.ToCharArray();
        int num_length = num_char_array.Length;
        switch (num_length)
        {
            case 1:
                mNo1.spriteName = "room0";
                mNo2.spriteName = "room0";
                mNo3.spriteName = "room0";
                mNo4.spriteName = "room" + num_char_array[0];
                break;
            case 2:
                mNo1.spriteName = "room0";
                mNo2.spriteName = "room0";
                mNo3.spriteName = "room" + num_char_array[0];
                mNo4.spriteName = "room" + num_char_array[1];
                break;
            case 3:
                mNo1.spriteName = "room0";
                mNo2.spriteName = "room" + num_char_array[0];
                mNo3.spriteName = "room" + num_char_array[1];
                mNo4.spriteName = "room" + num_char_array[2];
                break;
            case 4:
                mNo1.spriteName = "room" + num_char_array[0];
                mNo2.spriteName = "room" + num_char_array[1];
                mNo3.spriteName = "room" + num_char_array[2];
                mNo4.spriteName = "room" + num_char_array[3];
                break;
            default:
                break;

        }

    }

    /// <summary>
    /// Opens the bless page first and then initialises CBlessManager with this entry's roomId.
    /// </summary>
    void OnClickBless()
    {
        Debug.Log("#####bless");
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Bless);
        CBlessManager.GetInstance().Init(mItem.roomId);
    }

    void OnClickGetIn()
    {
        CMarryListManager.GetInstance().RequestEntryMarryRoom(0, 1, mItem.roomId);
    }

    /// <summary>
    /// mClickedThis ignores repeat taps until HideAllBtns clears it. Players who are one of the
    /// pair go straight into the room. Everyone else reports roomNo to ChangeClicked and gets the
    /// selection background, while the buttons themselves come from ShowBtn.
    /// </summary>
    void OnClickThis()
    {
        if (mClickedThis)
        {
            return;
        }
        if (mItem.userId1 == IHelp.GetMainRole().GetUserId() || mItem.userId2 == IHelp.GetMainRole().GetUserId())
        {
            CMarryListManager.GetInstance().RequestEntryMarryRoom(0, 1, mItem.roomId);
        }
        else
        {
            CMarryListManager.GetInstance().ChangeClicked(mItem.roomNo);
            mBG.SetActive(true);
            mClickedThis = true;
        }

    }

    public void HideAllBtns()
    {
        mBtnBless.SetActive(false);
        mBtnLook.SetActive(false);
        mBG.SetActive(false);
        mClickedThis = false;
    }

    /// <summary>
    /// Members of the couple see only the visit button. All other players see both the bless and
    /// visit buttons.
    /// </summary>
    public void ShowBtn()
    {
        if ((IHelp.GetMainRole().GetUserId() == mItem.userId1) || (IHelp.GetMainRole().GetUserId() == mItem.userId2))
        {
            mBtnBless.SetActive(false);
            mBtnLook.SetActive(true);
        }
        else
        {
            mBtnBless.SetActive(true);
            mBtnLook.SetActive(true);
        }
    }

    void Update()
    {
        // Does nothing until Init has supplied an item.
        if (mItem == null)
        {
            return;
        }

        // Photos retry each frame until loaded; Init and OnEnable reset the flags so a reused cell
        // loads again.
        if (!mPhotoReadyMale) 
        {
            mPhotoReadyMale = CMiscHelp.GetCustomUserPhoto(mTexture1, mItem.userId1, mItem.userPhoto1, mItem.sex1, 
                new Vector3(mTexture1.transform.localScale.x, mTexture1.transform.localScale.y, 1));
        }

        if (!mPhotoReadyFemale)
        {
            mPhotoReadyFemale = CMiscHelp.GetCustomUserPhoto(mTexture2, mItem.userId2, mItem.userPhoto2, mItem.sex2, 
                new Vector3(mTexture1.transform.localScale.x, mTexture1.transform.localScale.y, 1));
        }
		
        // Children of each head box whose world y is above 0.8 or below -0.5 are hidden. For
        // example, a child at y 0.9 is hidden and one at 0.0 is shown. The check runs every frame,
        // so visibility follows the child as the list scrolls.
        foreach (Transform child in mHeadBox1.transform)
        {
            if (child.transform.position.y > 0.8f ||
                child.transform.position.y < -0.5f)
            {
                CMiscHelp.SetActive(child.gameObject, false);
            }
            else
            {
                CMiscHelp.SetActive(child.gameObject, true);
            }
        }
		
        foreach (Transform child in mHeadBox2.transform)
        {
            if (child.transform.position.y > 0.8f ||
                child.transform.position.y < -0.5f)
            {
                CMiscHelp.SetActive(child.gameObject, false);
            }
            else
            {
                CMiscHelp.SetActive(child.gameObject, true);
            }
        }
    }

    void OnEnable()
    {
        mPhotoReadyMale = false;
        mPhotoReadyFemale = false;
    }

    /// <summary>
    /// Digit sprites of the room number, most significant first, as filled by NumToString.
    /// </summary>
    UISprite mNo1;
    UISprite mNo2;
    UISprite mNo3;
    UISprite mNo4;

    UILabel mLabelTime;
    GameObject mLabelING;

    UITexture mTexture1;
    UITexture mTexture2;
    UILabel mLabelName1;
    UILabel mLabelName2;
    UISprite mHeadBox1;
    UISprite mHeadBox2;

    UILabel mLabelLookNum;
    GameObject mBtnBless;
    GameObject mBtnLook;
    GameObject mBG;
    GameObject mBGMine;

    UISprite mVip1;
    UISprite mVip2;

    bool mPhotoReadyMale = false;
    bool mPhotoReadyFemale = false;
    MarryListItemData mItem;
    /// <summary>
    /// The value shown by the time label, which ShowTimer counts down.
    /// </summary>
    int mTime;
    bool mClickedThis = false;
}
