/*
 * One tier of a cumulative recharge reward: its threshold, its claim button and up to three reward
 * icons. OnPageInit must run before Init, because Init and SetItemsInfo use the references it
 * looks up. Init stores the award info, formats the threshold, sets the button through
 * CActivityManager and fills the icon slots. Update then keeps slot visibility in step with the
 * award count and retries any icon texture whose load returned false. Clicks preview an item or
 * claim the tier when it is claimable.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiComulRechargeItem : MonoBehaviour
{
    UILabel             mLabelRecharge;
    DMListViewSlideOptimize  mSlideOptimize;

    UISprite            mBtnGet;
    UILabel             mBtnGetDesc;

    GameObject			mItem1;
    /// <summary>
    /// Icon path chosen in SetItemsInfo and reused by Update when the texture load must be retried.
    /// </summary>
    string              mPath1;
    UITexture           mTexture1;
    UILabel             mNum1;
    /// <summary>
    /// Result of the last SetTextureIcon call for slot 1; while it is false, Update retries with
    /// mPath1 every frame.
    /// </summary>
    bool                mLoaded1;

    GameObject			mItem2;
    string              mPath2;
    UITexture           mTexture2;
    UILabel             mNum2;
    bool                mLoaded2;

    GameObject			mItem3;
    string              mPath3;
    UITexture           mTexture3;
    UILabel             mNum3;
    bool                mLoaded3;

    /// <summary>
    /// Null until Init, so Update does nothing before then.
    /// </summary>
    CAwardInfo<float>   mAwardItem;

    bool                isPageInit = false;

    public void OnPageInit()
    {
        if (isPageInit == false)
        {
            isPageInit = true;

            mLabelRecharge = transform.Find("part2/LJCZJL/count").GetComponent<UILabel>();
            mSlideOptimize = transform.Find("part2/root1").GetComponent<DMListViewSlideOptimize>();


            mBtnGet     = transform.Find("part2/root1/btnget/tag").GetComponent<UISprite>();
            mBtnGetDesc = transform.Find("part2/root1/btnget/title").GetComponent<UILabel>();

            mItem1      = transform.Find("part2/root1/JL/1").gameObject;
            mTexture1   = transform.Find("part2/root1/JL/1/icon").GetComponent<UITexture>();
            mNum1       = transform.Find("part2/root1/JL/1/count").GetComponent<UILabel>();

            mItem2      = transform.Find("part2/root1/JL/2").gameObject;
            mTexture2   = transform.Find("part2/root1/JL/2/icon").GetComponent<UITexture>();
            mNum2       = transform.Find("part2/root1/JL/2/count").GetComponent<UILabel>();

            mItem3      = transform.Find("part2/root1/JL/3").gameObject;
            mTexture3   = transform.Find("part2/root1/JL/3/icon").GetComponent<UITexture>();
            mNum3       = transform.Find("part2/root1/JL/3/count").GetComponent<UILabel>();

            // Sets vertical sliding on the list component under root1.
            mSlideOptimize.SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
        }
    }
    public void Init(CAwardInfo<float> items)
    {
        mAwardItem = items;

        // The float condition is turned into its string form, passed through ToMoneyFormat, and
        // then placed into the activity_comul_cond template.
        mLabelRecharge.text = string.Format(CTextHelp.GetInstance().GetText("activity_comul_cond"), new object[] { CMiscHelp.ToMoneyFormat(mAwardItem.Condition.ToString()) });

        // The claim button's sprite and caption are set from this tier's award state.
        CActivityManager.GetInstance().SetButtonState(mAwardItem.AwardState, mBtnGetDesc, mBtnGet, null);

        SetItemsInfo();
    }
    void SetItemsInfo()
    {
        // The count picks the branch. Zero or less hides all slots, 1 and 2 fill that many slots,
        // and any count of 3 or more fills exactly three. Awards past the third get no slot.
        int count = mAwardItem.AwardCount;
        if (0 >= count)
        {
            CMiscHelp.SetActive(mItem1, false);
            CMiscHelp.SetActive(mItem2, false);
            CMiscHelp.SetActive(mItem3, false);
        }
        else if (1 == count)
        {
            mItem1.SetActive(true);
            int index1 = mAwardItem.GetAwardItem(0).ConfigId;
            int sum1 = mAwardItem.GetAwardItem(0).Amount;
            mNum1.text  = sum1.ToString();
            // Config ids of 10000000 or more take their icon from CShopManager and also set the
            // quality frame; quality 3, for example, gives sprite "wp3". Smaller ids use
            // CPropManager and leave the iconbg sprite unchanged.
            if (index1 >= 10000000)
            {
                mPath1 = CShopManager.GetIconPath(index1);
                // The frame is the iconbg sibling of the icon texture, reached through the
                // texture's parent.
                UISprite bg = mTexture1.transform.parent.FindChild("iconbg").GetComponent<UISprite>();
                var quality = CShopConfig.GetInstance().GetQualityLevel(index1);
                bg.spriteName = "wp" + (int)(quality);
            }
            else
            {
                mPath1 = CPropManager.GetIconPath(index1);
            }
            // The return value records whether the texture was set; false leaves the slot for
            // Update to retry.
            mLoaded1 = CMiscHelp.SetTextureIcon(mTexture1, mPath1, new Vector3(120, 120, 1));
        }
        else if (2 == count)
        {
            mItem1.SetActive(true);
            int index1 = mAwardItem.GetAwardItem(0).ConfigId;
            int sum1 = mAwardItem.GetAwardItem(0).Amount;
            mNum1.text = sum1.ToString();
            if (index1 >= 10000000)
            {
                mPath1 = CShopManager.GetIconPath(index1);
                UISprite bg = mTexture1.transform.parent.FindChild("iconbg").GetComponent<UISprite>();
                var quality = CShopConfig.GetInstance().GetQualityLevel(index1);
                bg.spriteName = "wp" + (int)(quality);
            }
            else
            {
                mPath1 = CPropManager.GetIconPath(index1);
            }
            mLoaded1 = CMiscHelp.SetTextureIcon(mTexture1, mPath1, new Vector3(120, 120, 1));

            // Slot 2 repeats slot 1's steps for the second award.
            mItem2.SetActive(true);
            int index2 = mAwardItem.GetAwardItem(1).ConfigId;
            int sum2 = mAwardItem.GetAwardItem(1).Amount;
            mNum2.text = sum2.ToString();
            if (index2 >= 10000000)
            {
                mPath2 = CShopManager.GetIconPath(index2);
                UISprite bg = mTexture2.transform.parent.FindChild("iconbg").GetComponent<UISprite>();
                var quality = CShopConfig.GetInstance().GetQualityLevel(index2);
                bg.spriteName = "wp" + (int)(quality);
            }
            else
            {
                mPath2 = CPropManager.GetIconPath(index2);
            }
            mLoaded2 = CMiscHelp.SetTextureIcon(mTexture2, mPath2, new Vector3(120, 120, 1));
        }
        else
        {
            // Three or more awards: all three slots are filled the same way, from awards 0, 1 and
            // 2.
            mItem1.SetActive(true);
            int index1 = mAwardItem.GetAwardItem(0).ConfigId;
            int sum1 = mAwardItem.GetAwardItem(0).Amount;
            mNum1.text = sum1.ToString();
            if (index1 >= 10000000)
            {
                mPath1 = CShopManager.GetIconPath(index1);
                UISprite bg = mTexture1.transform.parent.FindChild("iconbg").GetComponent<UISprite>();
                var quality = CShopConfig.GetInstance().GetQualityLevel(index1);
                bg.spriteName = "wp" + (int)(quality);
            }
            else
            {
                mPath1 = CPropManager.GetIconPath(index1);
            }
            mLoaded1 = CMiscHelp.SetTextureIcon(mTexture1, mPath1, new Vector3(120, 120, 1));

            mItem2.SetActive(true);
            int index2 = mAwardItem.GetAwardItem(1).ConfigId;
            int sum2 = mAwardItem.GetAwardItem(1).Amount;
            mNum2.text = sum2.ToString();
            if (index2 >= 10000000)
            {
                mPath2 = CShopManager.GetIconPath(index2);
                UISprite bg = mTexture2.transform.parent.FindChild("iconbg").GetComponent<UISprite>();
                var quality = CShopConfig.GetInstance().GetQualityLevel(index2);
                bg.spriteName = "wp" + (int)(quality);
            }
            else
            {
                mPath2 = CPropManager.GetIconPath(index2);
            }
            mLoaded2 = CMiscHelp.SetTextureIcon(mTexture2, mPath2, new Vector3(120, 120, 1));

            mItem3.SetActive(true);
            int index3 = mAwardItem.GetAwardItem(2).ConfigId;
            int sum3 = mAwardItem.GetAwardItem(2).Amount;
            mNum3.text = sum3.ToString();
            if (index3 >= 10000000)
            {
                mPath3 = CShopManager.GetIconPath(index3);
                UISprite bg = mTexture3.transform.parent.FindChild("iconbg").GetComponent<UISprite>();
                var quality = CShopConfig.GetInstance().GetQualityLevel(index3);
                bg.spriteName = "wp" + (int)(quality);
            }
            else
            {
                mPath3 = CPropManager.GetIconPath(index3);
            }
            mLoaded3 = CMiscHelp.SetTextureIcon(mTexture3, mPath3, new Vector3(120, 120, 1));
        }
    }

    void OnClickItem(GameObject go)
    {
        // The slot index comes from the clicked object's parent name, so slots must be named 1, 2
        // and 3. A parent named 2 gives index 1, and a non-numeric name makes int.Parse throw.
        string value    = go.transform.parent.name;
        int index       = int.Parse(value) - 1;
        int itemId      = mAwardItem.GetAwardItem(index).ConfigId;
        CShopManager.GetInstance().ItemPreview(itemId);
    }

    void OnAcceptAward()
    {
        // Only a claimable tier sends a request, and the tier is identified to the manager by its
        // condition value.
        if (enumAwardState.EnableAccept != mAwardItem.AwardState)
            return;
        CActivityManager.GetInstance().AcceptAward(mAwardItem.Condition);
    }

    void Update()
    {
        if (null == mAwardItem) return;

        // Visibility is reapplied every frame. For example, a count of 2 shows slots 1 and 2 and
        // hides slot 3.
        mItem1.SetActive(mAwardItem.AwardCount >= 1);
        mItem2.SetActive(mAwardItem.AwardCount >= 2);
        mItem3.SetActive(mAwardItem.AwardCount >= 3);

        if (1 == mAwardItem.AwardCount)
        {
            // Retries only slots whose earlier load returned false, using the path stored by
            // SetItemsInfo.
            if (!mLoaded1)
            {
                mLoaded1 = CMiscHelp.SetTextureIcon(mTexture1, mPath1, new Vector3(120, 120, 1));
            }
        }
        else if (2 == mAwardItem.AwardCount)
        {
            if (!mLoaded1)
            {
                mLoaded1 = CMiscHelp.SetTextureIcon(mTexture1, mPath1, new Vector3(120, 120, 1));
            }
            if (!mLoaded2)
            {
                mLoaded2 = CMiscHelp.SetTextureIcon(mTexture2, mPath2, new Vector3(120, 120, 1));
            }
        }
        else
        {
            // Any count other than 1 or 2, including zero, lands in this branch and retries all
            // three slots.
            if (!mLoaded1)
            {
                mLoaded1 = CMiscHelp.SetTextureIcon(mTexture1, mPath1, new Vector3(120, 120, 1));
            }
            if (!mLoaded2)
            {
                mLoaded2 = CMiscHelp.SetTextureIcon(mTexture2, mPath2, new Vector3(120, 120, 1));
            }
            if (!mLoaded3)
            {
                mLoaded3 = CMiscHelp.SetTextureIcon(mTexture3, mPath3, new Vector3(120, 120, 1));
            }
        }
    }
}
