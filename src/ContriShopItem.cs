/*
 * Holds one contribution-shop entry and draws it into a reusable cell. ContriShopItemData carries
 * the entry's id, quantity, required guild level, contribution price, tag and limits.
 * ContriShopCellItem caches its child widgets once in OnPageInit. Init then fills them from a data
 * object, choosing the icon and name source by id range and marking the price and level
 * requirements. The buy and detail handlers read the data and the icon path and name stored by
 * Init, so Init must run before either. Update retries the icon load each frame until it reports
 * success.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;

public class ContriShopItemData
{
    public int id;
    /// <summary>
    /// Starts at 1 unless set; it is shown as the quantity label and passed to the buy dialog.
    /// </summary>
    public int buyNum = 1;
    public int needLevel;
    public int needContri;
    public int tag;
    public int leftNum;
    public string time;//time limited
}

public class ContriShopCellItem : MonoBehaviour
{
    private GameObject mTimeTag;
    private GameObject mNumTag;
    private UILabel m_TagType;
    private UITexture mTexture;
    private UILabel mBuyNumLabel;
    private UILabel mNameLabel;
    private UILabel mContriLabel;
    private UILabel mTimeLabel;
    private UILabel mNumLabel;
    private UILabel mDesLabel;
    private GameObject mContri;
    private Color mContriDefaultColor;
    private DMListViewSlideOptimize optimizeDetail;
    private DMListViewSlideOptimize optimizeBuy;

    private bool mLoaded = false;
    private bool mIsPageInit = false;

    private ContriShopItemData mData;
    private string mPath = "";
    private string mName = "";

    public void OnPageInit()
    {
        if (mIsPageInit)
        {
            return;
        }
        mIsPageInit = true;
        mTimeTag = transform.Find("WP/wp/xs").gameObject;
        mNumTag = transform.Find("WP/wp/xl").gameObject;
        m_TagType = transform.Find("WP/wp/root").GetComponent<UILabel>();
        mTexture = transform.Find("WP/wp/WP").GetComponent<UITexture>();
        mBuyNumLabel = transform.Find("WP/wp/5").GetComponent<UILabel>();
        mNameLabel = transform.Find("WP/WPMC/WPMC").GetComponent<UILabel>();
        mContriLabel = transform.Find("WP/100").GetComponent<UILabel>();
        // The label's color as set up in the scene, kept so Init can restore it after showing a
        // red price.
        mContriDefaultColor = mContriLabel.color;
        mTimeLabel = transform.Find("WP/time").GetComponent<UILabel>();
        mNumLabel = transform.Find("WP/num").GetComponent<UILabel>();
        mDesLabel = transform.Find("WP/des").GetComponent<UILabel>();
        mContri = transform.Find("WP/GXD").gameObject;
        optimizeDetail = transform.Find("detail").GetComponent<DMListViewSlideOptimize>();
        optimizeBuy = transform.Find("buy").GetComponent<DMListViewSlideOptimize>();

        optimizeDetail.SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
        optimizeBuy.SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
    }

    /// <summary>
    /// Needs OnPageInit to have run. Both tag markers are hidden first. For a tag outside the three
    /// checked values, the tag, time and count labels keep whatever state the previous Init left.
    /// </summary>
    public void Init(ContriShopItemData data)
    {
        mData = data;

        mTimeTag.SetActive(false);
        mNumTag.SetActive(false);

        if (mData.tag == (int)EnumContriShopTag.enumContriShopTag_Recomended)
        {
            m_TagType.gameObject.SetActive(false);
            mTimeLabel.gameObject.SetActive(false);
            mNumLabel.gameObject.SetActive(false);
        }
        else if (mData.tag == (int)EnumContriShopTag.enumContriShopTag_TimeLimit)
        {
            m_TagType.gameObject.SetActive(true);
            m_TagType.text = CTextHelp.GetInstance().GetText("good_tag_time_limited");
            mTimeLabel.gameObject.SetActive(true);
            mNumLabel.gameObject.SetActive(false);
        }
        else if (mData.tag == (int)EnumContriShopTag.enumContriShopTag_NumLimit)
        {
            m_TagType.gameObject.SetActive(true);
            m_TagType.text = CTextHelp.GetInstance().GetText("good_tag_count_limited");
            mTimeLabel.gameObject.SetActive(false);
            mNumLabel.gameObject.SetActive(true);
        }

        mTimeLabel.text = mData.time;
        mNumLabel.text = mData.leftNum.ToString();

        string name = "";
        // Ids from 10000000 upward are looked up as shop goods and lower ids as props: 10000000
        // takes the shop path, 9999999 the prop path.
        if (mData.id >= 10000000)//shop goods
        {
            mPath = CShopManager.GetIconPath(mData.id);
            name = CShopConfig.GetInstance().GetName(mData.id);
        }
        else
        {
            mPath = CPropManager.GetIconPath(mData.id);
            name = CPropManager.GetName(mData.id);
        }

        // Records whether the icon was set; if it was not, Update retries with the same path every
        // frame.
        mLoaded = CMiscHelp.SetTextureIcon(mTexture, mPath, new Vector3(100, 100, 1));
        mBuyNumLabel.text = mData.buyNum.ToString();
        mNameLabel.text = name;
        mName = name;

        mContriLabel.text = mData.needContri.ToString();
        // Red marks a price above the player's contribution; otherwise the original color is
        // restored, since cells are reused.
        if (ContriShopManager.GetInstance().MyContri < mData.needContri)
        {
            mContriLabel.color = NGUITools.ParseColor(
            ColorMap.GetColorValue("red"),
            0);
        }
        else
        {
            mContriLabel.color = mContriDefaultColor;
        }

        CGuild guild = CGuildManager.GetInstance().GetSelfGuild();
        // Below the required guild level, the price and contribution icon are hidden and the
        // description shows the formatted level requirement instead.
        if (guild.Data.GuildLevel >= mData.needLevel)
        {
            mContriLabel.gameObject.SetActive(true);
            mDesLabel.gameObject.SetActive(false);
            mContri.SetActive(true);
        }
        else
        {
            mContriLabel.gameObject.SetActive(false);
            mContri.SetActive(false);
            mDesLabel.gameObject.SetActive(true);

            string strColorValue = CTextHelp.GetInstance().GetText("contri_shop_dance_level");
            string str = string.Format(strColorValue, mData.needLevel);
            mDesLabel.text = str;
        }
    }

    /// <summary>
    /// Checks guild level before contribution, so a player lacking both sees only the level hint.
    /// Only when both checks pass does it open the buy dialog, using the path and name cached by
    /// Init.
    /// </summary>
    void OnClickBuy()
    {
        CGuild guild = CGuildManager.GetInstance().GetSelfGuild();
        if (guild.Data.GuildLevel < mData.needLevel)
        {
            string hint = CTextHelp.GetInstance().GetText("contri_level_error");
            CMsgManager.GetInstance().PushHint(hint, true);
            return;
        }

        if (ContriShopManager.GetInstance().MyContri < mData.needContri)
        {
            string hint = CTextHelp.GetInstance().GetText("contri_shop_error");
            CMsgManager.GetInstance().PushHint(hint, true);
            return;
        }

        ContriShopManager.GetInstance().ShowBuy(
            mData.id,
            mData.buyNum,
            mPath,
            mName,
            mData.needContri);
    }

    void OnClickDetail()
    {
        // Clothing items open the shop preview after refreshing the shop; every other item opens
        // the contribution shop's detail view.
        if (!CShopManager.IsClothing(mData.id))
        {
            ContriShopManager.GetInstance().ShowDetail(mData.id);
        }
        else
        {
            CShopManager.GetInstance().Refresh();
            CShopManager.GetInstance().ItemPreview(mData.id);
        }
    }
   
    void Update()
    {
        // Stops retrying once SetTextureIcon returns true.
        if (!mLoaded)
        {
            mLoaded = CMiscHelp.SetTextureIcon(mTexture, mPath, new Vector3(100, 100, 1));
        }
    }
}
