/*
 * Fills one row of the bless ranking: a medal sprite for ranks 1 to 3 or a plain number label for
 * any other rank, then both names, their vip icons and the bless total. OnPageInit must cache the
 * widgets before Init is called.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
public class BlessListCell : MonoBehaviour
{
    public void OnPageInit()
    {
        mSpriteNo123 = transform.Find("numbers/num").GetComponent<UISprite>();
        mLabelNo456 = transform.Find("numbers/label").GetComponent<UILabel>();
        mLabel1 = transform.Find("name1/Label").GetComponent<UILabel>();
        mVip1 = transform.Find("name1/vip").GetComponent<UISprite>();
        mLabel2 = transform.Find("name2/Label").GetComponent<UILabel>();
        mVip2 = transform.Find("name2/vip").GetComponent<UISprite>();
        mLabelBless = transform.Find("Label").GetComponent<UILabel>(); 
    }

    public void Init(BlessListData data)
    {
        // Ranks outside 1 to 3, including 0 or negative values, use the number label instead. For
        // example, rank 5 shows "5".
        if (data.no >= 1 && data.no <= 3)
        {
            mSpriteNo123.gameObject.SetActive(true);
            mLabelNo456.gameObject.SetActive(false);

            if (data.no == 1)
            {
                mSpriteNo123.spriteName = "1st";
            }
            else if (data.no == 2)
            {
                mSpriteNo123.spriteName = "2nd";
            }
            else
            {
                mSpriteNo123.spriteName = "3rd";
            }
        }
        else
        {
            mSpriteNo123.gameObject.SetActive(false);
            mLabelNo456.gameObject.SetActive(true);
            mLabelNo456.text = data.no.ToString();
        }
        mLabel1.text = data.name1;
        mLabel2.text = data.name2;
        mLabelBless.text = data.bless.ToString();

        // name1 vip
        CVipManager.SetVipLevel(mVip1, data.vip1);
        // The first name is shifted by the vip sprite's localScale.x only when vip1 is not valid.
        if (!CVipManager.GetInstance().IsValid(data.vip1))
        {
            // 将名字往左挪
            CMiscHelp.AdjustObjectPositionX(mLabel1.gameObject, mVip1.transform.localScale.x);
        }
        // name2 vip
        CVipManager.SetVipLevel(mVip2, data.vip2);
        // The second name is positioned by CMiscHelp.AdjustVipPosition rather than by the manual
        // shift used for the first name.
        CMiscHelp.AdjustVipPosition(mLabel2, mVip2.gameObject);
    }

    private UISprite mSpriteNo123;
    private UILabel mLabelNo456;
    private UILabel mLabel1;
    private UISprite mVip1;
    private UILabel mLabel2;
    private UISprite mVip2;
    private UILabel mLabelBless;    
}
