/*
 * Drives one idol card in the idol-show window. It fills in rank, name, popularity, collect state,
 * progress bars and photo album from a CIdolInfo, then keeps them current from manager events.
 * Awake calls InitPage, which picks the child layout from the parent's name: a parent name
 * containing LBZ gives the wall layout, any other gives the list layout. Many wall-only fields
 * stay null on list cards, which is why several methods test them first. OnEnable and OnDisable
 * attach and detach four manager callbacks, and each one applies new data only when the incoming
 * user id matches selfInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor;
using ZaldaDor.Logic;


public class uiIdolCell : MonoBehaviour
{
    #region Bg
    /// <summary>
    /// The self and other backgrounds. SetIdolInfo shows exactly one of them, but only while
    /// isNeedShowBg is still true.
    /// </summary>
    private Transform lbbgSelf;
    private Transform lbbgOther;
    /// <summary>
    /// The selection background may be missing from the layout, so every use tests it for null
    /// first.
    /// </summary>
    private Transform hightLightBg;
    #endregion
    #region enumIdolShowPageTop10控件
    private Transform downArrow; //下拉按钮 
    private Transform rankPrompt;//排名说明，上周排名/上周人气排名
    private Transform rankState;//人气上升/下降/保持/新面孔
    private Transform nowRank;   //排名钻石牌圆牌
    #endregion

    #region IdolInfo
    private UITexture avatar;   //头像
    private Transform wName;    //女主名字
    private Transform mName;    //男主名字
    #endregion

    #region 已收藏
    /// <summary>
    /// Shown by SetCollectState when _nStoreFlag is 1 and hidden for any other value.
    /// </summary>
    private Transform selfCollect;//自己是否已收藏   
    #endregion

    #region 人气
    private Transform currPopularity;
    #endregion

    #region enumIdolShowPage控件
    //相册
    private Transform zkPhotoAlbum;   //可左右滑动的相册
    private Transform zkSelfPhotoAlbum;      //可左右滑动的自己的相册

    //进度条
    private Transform jdt;  //进度条的父节点
    /// <summary>
    /// Each bar's length is progressBarScale multiplied by a ratio of current count to the
    /// manager's maximum.
    /// </summary>
    private Transform zkPraiseProcessBar;    //点赞进度条
    private UILabel zkPraiseTotal;   //进度条最大值
    private UILabel zkPraiseCurNum;  //当前数量
    private Transform zkGiftProcessBar;      //好感度进度条
    private UILabel zkGiftTotal;
    private UILabel zkGiftCurNum;
    private Transform zkClothProcessBar;     //送装备进度条
    private UILabel zkClothTotal;
    private UILabel zkClothCurNum;

    //按钮
    private Transform zkGivePraiseBt;   //点赞按钮
    private Transform zkGiveClothBt;    //送装备按钮
    private Transform zkGiveGiftBt;     //送礼物按钮
    private Transform zkUpLoadBt;       //上传照片按钮
    private Transform zkCollectBt; //收藏按钮
    private Transform zkHeadBt;    //靓女头像
    private Transform deleteBt;    //取消收藏
    /// <summary>
    /// The sprite name comes from the head-box config in SetIdolInfo. Update shows or hides this
    /// sprite's children every frame.
    /// </summary>
    private UISprite headBox;
    private Transform headBoxOn;  //靓女左上角的头像框

    private Transform zkStatistics;    //统计  
    #endregion

    /// <summary>
    /// CloseBg clears this flag. Once it is false, SetIdolInfo no longer touches either background.
    /// </summary>
    bool isNeedShowBg = true;
    /// <summary>
    /// Stays false until CMiscHelp.GetCustomUserPhoto returns true, and Update retries the load
    /// every frame while it is false. OnEnable, SetIdolInfo and a change of head photo all reset
    /// it.
    /// </summary>
    bool isPhotoReady = false;
    /// <summary>
    /// Set once in InitPage from the avatar's starting scale, then passed to the photo loader on
    /// every attempt.
    /// </summary>
    Vector3 photoSize = Vector3.zero;//头像在BottomLeftWnd需要小一些
    /// <summary>
    /// The full-length bar scale, copied from the praise bar in InitPage. All three bars are sized
    /// against it, so their prefab sizes should match.
    /// </summary>
    Vector3 progressBarScale = Vector3.one;
    //--------------------------------------TOP10与单个靓女牌面
    CIdolInfo selfInfo = null;
    /// <summary>
    /// The Wnd_IdolShow object. Button messages are pointed at it, and OnShowBigPhoto finds the
    /// photo viewer under it.
    /// </summary>
    GameObject root;
    /// <summary>
    /// root is looked up before InitPage so that InitPage can point button targets at it straight
    /// away.
    /// </summary>
    void Awake()
    {
        root = GameObject.Find("Wnd_IdolShow").gameObject;
        InitPage(transform.parent.name);//根据所在父节点的名字去加载相应的prefab
    }
    /// <summary>
    /// Subscribes to the manager events while the card is visible. Resetting isPhotoReady makes
    /// Update load the avatar again after the card is re-enabled.
    /// </summary>
    void OnEnable()
    {
        CIdolShowManager.GetInstance().showDetail += this.ShowDetail;
        CIdolShowManager.GetInstance().interactCallback += this.InteractChangeValue;
        CIdolShowManager.GetInstance().refreCollectState += this.ReFreshCollectState;
        CIdolShowManager.GetInstance().refreshSelfPhotos += this.ReFreshPhotos;
        isPhotoReady = false;
    }
    /// <summary>
    /// Removes exactly the four handlers that OnEnable added, so a disabled card receives no
    /// updates.
    /// </summary>
    void OnDisable()
    {
        CIdolShowManager.GetInstance().showDetail -= this.ShowDetail;
        CIdolShowManager.GetInstance().interactCallback -= this.InteractChangeValue;
        CIdolShowManager.GetInstance().refreCollectState -= this.ReFreshCollectState;
        CIdolShowManager.GetInstance().refreshSelfPhotos -= this.ReFreshPhotos;
    }
    /// <summary>
    /// Hides every background for good, because clearing isNeedShowBg stops SetIdolInfo from
    /// turning them back on. It also disables the arrow's collider, so the arrow stays visible but
    /// cannot be clicked.
    /// </summary>
    public void CloseBg()
    {
        lbbgSelf.gameObject.SetActive(false);
        lbbgOther.gameObject.SetActive(false);
        if (hightLightBg != null)
        {
            hightLightBg.gameObject.SetActive(false);
        }
        isNeedShowBg = false;
        downArrow.GetComponent<BoxCollider>().enabled = false;
    }
    //互动改变心意/善意值
    private void InteractChangeValue(CDataArray cdata)
    {
        // The payload is read in order from indexes 0 to 3: type, user id, target id, count.
        int i = 0;
        int nType = cdata.GetInt(i++, 0);
        long nUserId = cdata.GetLong(i++, 0);
        int nTargetId = cdata.GetInt(i++, 0);
        int nCount = cdata.GetInt(i++, 0);
        // Only an event for this card's user changes it. Types 1, 4 and 3 drive the praise, gift
        // and clothes bars respectively.
        if (nUserId == selfInfo._userID) //己方设置数值
        {
            if (nType == 1) //送花
            {
                // zkPraiseCurNum is set only on wall cards, so list cards skip this update.
                if (zkPraiseCurNum != null)
                {
                    // Switches the button to its already-praised look, the same look SetIdolInfo
                    // gives when _nHasPraised is nonzero.
                    Transform canPraise = zkGivePraiseBt.Find("canPraise");
                    CMiscHelp.SetActive(canPraise, false); //可点赞
                    Transform hasPraised = zkGivePraiseBt.Find("hasPraised");
                    CMiscHelp.SetActive(hasPraised, true); //已点赞

                    UISprite bgs = CMiscHelp.GetChildComponent<UISprite>(zkGivePraiseBt, "bg");
                    if (bgs != null)
                    {
                        bgs.spriteName = "anniu00";
                    }

                    zkGivePraiseBt.Find("IdolShow_LabelItem_014").gameObject.SetActive(false);
                    zkGivePraiseBt.Find("IdolShow_LabelItem_015").gameObject.SetActive(true);

                    zkPraiseCurNum.text = nCount.ToString();
                    // Example: nCount 30 with MaxPraiseNum 50 gives 0.6. Counts above the maximum are
                    // clamped to 1, so the bar never grows past its full scale.
                    float ratio = (float)nCount / (float)CIdolShowManager.GetInstance().MaxPraiseNum;
                    if (ratio > 1)
                    {
                        ratio = 1.0f;
                    }

                    // The whole vector is scaled here, so y and z shrink with the ratio too. A
                    // zero count gives Vector3.zero, which the next step replaces with a 0.01-wide
                    // sliver at full height.
                    zkPraiseProcessBar.localScale = progressBarScale * ratio;

                    if (zkPraiseProcessBar.localScale == Vector3.zero)
                    {
                        zkPraiseProcessBar.localScale = new Vector3(0.01f, progressBarScale.y, 1.0f);
                    }
                }
            }
            else if (nType == 4)  //送礼品
            {
                if (zkGiftCurNum != null)
                {
                    zkGiftCurNum.text = nCount.ToString();
                    // Unlike the praise bar, only x is scaled here. A zero ratio becomes 0.01 so
                    // the bar stays visible. Example: 5 gifts out of 50 gives x times 0.1.
                    float ratio = (float)nCount / (float)CIdolShowManager.GetInstance().MaxGiftNum;
                    if (ratio > 1)
                    {
                        ratio = 1.0f;
                    }
                    if (ratio == 0)
                    {
                        ratio = 0.01f;
                    }
                    zkGiftProcessBar.localScale = new Vector3(progressBarScale.x * ratio, progressBarScale.y, progressBarScale.z);
                }
            }
            else if (nType == 3) //送装备
            {
                if (zkClothCurNum != null)
                {
                    zkClothCurNum.text = nCount.ToString();
                    float ratio = (float)nCount / (float)CIdolShowManager.GetInstance().MaxClothNum;
                    if (ratio > 1)
                    {
                        ratio = 1.0f;
                    }

                    // Uses the same whole-vector scaling and zero fallback as the praise bar
                    // above.
                    zkClothProcessBar.localScale = progressBarScale * ratio;
                    if (zkClothProcessBar.localScale == Vector3.zero)
                    {
                        zkClothProcessBar.localScale = new Vector3(0.01f, progressBarScale.y, 1.0f);
                    }
                }
            }
            // Rewritten from the stored _nWelcomeValue; this handler does not change that value
            // itself.
            currPopularity.GetComponent<UILabel>().text = CIdolConfig.GetInstance().GetStr("popularity_values") + selfInfo._nWelcomeValue;
        }
    }

    //得到显示的服装牌详细信息
    private void ShowDetail(CDataArray data)
    {
        // Index 0 holds the user id. On a match, fresh info is fetched from the manager and the
        // whole card is redrawn through SetIdolInfo.
        long showParam = data.GetLong(0, 0);
        if (showParam == selfInfo._userID)
        {
            CIdolInfo idolInfo = CIdolShowManager.GetInstance().GetIdolInfo(showParam);
            SetIdolInfo(idolInfo);
        }
    }

    //得到该牌面所表示的人的数据，目前专用于靓照页面的排行榜按钮
    public CIdolInfo GetCurrentIdol()
    {
        // Returns selfInfo only when it is set and its user id is above zero; otherwise it returns
        // null.
        if (selfInfo != null)
            if (selfInfo._userID > 0)
            {
                return selfInfo;
            }
            else
            {
                return null;
            }
        else
        {
            return null;
        }
    }
    //Top10选中效果
    public void SetHighLightBg(bool b) //true = on, false = off
    {
        // Only the off case does anything. Passing true returns at once and turns nothing on.
        if (b)
            return;

        if (hightLightBg != null)
        {
            hightLightBg.gameObject.SetActive(false);
        }
    }
    //设置人物信息
    public void SetIdolInfo(CIdolInfo info)
    {
        // A null info is replaced by an empty CIdolInfo, so the field reads below always have an
        // object.
        if (info == null)
        {
            info = new CIdolInfo();
        }
        selfInfo = info;
        // A previous-week index of 0 prints a dash instead of a number. The format key depends on
        // whether the Top10 page is current.
        if (info._nUpWeekRankIndex == 0)
        {
            if (CIdolShowManager.GetInstance().CurrentPage == enumIdolShowPage.enumIdolShowPageTop10)
            {
                rankPrompt.GetComponent<UILabel>().text =
                string.Format(CIdolConfig.GetInstance().GetStr("top10_now_rank"), "-");
            }
            else
            {
                rankPrompt.GetComponent<UILabel>().text =
                string.Format(CIdolConfig.GetInstance().GetStr("last_week_rank"), "-");
            }
        }
        else
        {
            if (CIdolShowManager.GetInstance().CurrentPage == enumIdolShowPage.enumIdolShowPageTop10)
            {
                rankPrompt.GetComponent<UILabel>().text =
                string.Format(CIdolConfig.GetInstance().GetStr("top10_now_rank"),
                                    info._nUpWeekRankIndex.ToString());
            }
            else
            {
                rankPrompt.GetComponent<UILabel>().text =
                string.Format(CIdolConfig.GetInstance().GetStr("last_week_rank"),
                                    info._nUpWeekRankIndex.ToString());
            }

        }

        // Ranks 1 to 3 use medal sprites, and every other value shows the number as text. The 1 to
        // 3 cases hide the text label. The before3 sprite is shown first, and the default
        // case turns it off.
        nowRank.FindChild("before3").gameObject.SetActive(true);
        switch (info._CurrRankIndex)
        {
            case 1:
                nowRank.FindChild("before3").GetComponent<UISprite>().spriteName = "1st";
                nowRank.FindChild("after3").gameObject.SetActive(false);
                break;
            case 2:
                nowRank.FindChild("before3").GetComponent<UISprite>().spriteName = "2nd";
                nowRank.FindChild("after3").gameObject.SetActive(false);
                break;
            case 3:
                nowRank.FindChild("before3").GetComponent<UISprite>().spriteName = "3rd";
                nowRank.FindChild("after3").gameObject.SetActive(false);
                break;
            default:
                nowRank.FindChild("before3").gameObject.SetActive(false);
                nowRank.FindChild("after3").gameObject.SetActive(true);
                nowRank.FindChild("after3").GetComponent<UILabel>().text = info._CurrRankIndex.ToString();
                break;
        }
        // A previous index of -1 skips the arrows entirely and leaves whatever they showed before.
        // Otherwise a higher previous index than the current one shows up, a lower one shows down,
        // and equal shows the line.
        if (info._nUpWeekRankIndex != -1)
        {
            if (info._nUpWeekRankIndex > info._CurrRankIndex) //排名上升
            {
                rankState.FindChild("line").gameObject.SetActive(false);
                rankState.FindChild("up").gameObject.SetActive(true);
                rankState.FindChild("down").gameObject.SetActive(false);
            }
            else if (info._nUpWeekRankIndex < info._CurrRankIndex) //下降
            {
                rankState.FindChild("line").gameObject.SetActive(false);
                rankState.FindChild("down").gameObject.SetActive(true);
                rankState.FindChild("up").gameObject.SetActive(false);
            }
            else //保持
            {
                rankState.FindChild("line").gameObject.SetActive(true);
                rankState.FindChild("up").gameObject.SetActive(false);
                rankState.FindChild("down").gameObject.SetActive(false);
            }
            // With a previous index of 0 and a positive current rank, the block above would show
            // down; this overrides it with up.
            if (info._nUpWeekRankIndex == 0 && info._CurrRankIndex > 0)//之前无排名，属于新人
            {
                rankState.FindChild("line").gameObject.SetActive(false);
                rankState.FindChild("up").gameObject.SetActive(true);
                rankState.FindChild("down").gameObject.SetActive(false);
            }
        }
        // On the Top10 page this runs after the block above and sets the arrows again with the
        // comparison reversed. Example: previous 5 and current 3 shows up above, then down here.
        if (CIdolShowManager.GetInstance().CurrentPage == enumIdolShowPage.enumIdolShowPageTop10
                && info._nUpWeekRankIndex != -1)
        {
            if (info._nUpWeekRankIndex < info._CurrRankIndex) // 上升
            {
                rankState.FindChild("line").gameObject.SetActive(false);
                rankState.FindChild("up").gameObject.SetActive(true);
                rankState.FindChild("down").gameObject.SetActive(false);
            }
            else if (info._nUpWeekRankIndex > info._CurrRankIndex) //下降
            {
                rankState.FindChild("line").gameObject.SetActive(false);
                rankState.FindChild("down").gameObject.SetActive(true);
                rankState.FindChild("up").gameObject.SetActive(false);
            }
            else //保持
            {
                rankState.FindChild("line").gameObject.SetActive(true);
                rankState.FindChild("up").gameObject.SetActive(false);
                rankState.FindChild("down").gameObject.SetActive(false);
            }
        }

        // Makes Update reload the avatar for the person just assigned.
        isPhotoReady = false;

        // A _sex of 0 uses the male name label; any other value uses the female one.
        if (info._sex == 0) //男性
        {
            mName.gameObject.SetActive(true);
            wName.gameObject.SetActive(false);
            mName.GetComponent<UILabel>().text = info._name;
        }
        else
        {
            mName.gameObject.SetActive(false);
            wName.gameObject.SetActive(true);
            wName.GetComponent<UILabel>().text = info._name;
        }


        // The head box's sprite is swapped by config lookup on _headBox and replaced on every
        // call.
        headBox.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(info._headBox).headBoxName;


        // The self background is chosen by comparing the card's user id with the main role's id.
        if (isNeedShowBg)
        {
            if (info._userID == IHelp.GetMainRole().GetUserId())
            {
                lbbgSelf.gameObject.SetActive(true);  //自己的背景
                lbbgOther.gameObject.SetActive(false);
            }
            else //别人的
            {
                lbbgSelf.gameObject.SetActive(false);
                lbbgOther.gameObject.SetActive(true);
            }
        }

        // SetCollectState reads selfInfo, which was assigned at the top of this method.
        SetCollectState();

        // On the player's own card the collect button is hidden.
        if (info._userID == IHelp.GetMainRole().GetUserId())
        {
            if (zkCollectBt != null)
            {
                zkCollectBt.gameObject.SetActive(false);
            }
        }

        currPopularity.GetComponent<UILabel>().text = CIdolConfig.GetInstance().GetStr("popularity_values") + info._nWelcomeValue;

        // This tests for an exact match on LBZ, while InitPage tests Contains. The bar and button
        // fields used here are only assigned in InitPage's LBZ branch.
        if (transform.parent.name == "LBZ")
        {
            zkPraiseTotal.text = "/" + CIdolShowManager.GetInstance().MaxPraiseNum;

            zkGiftTotal.text = "/" + CIdolShowManager.GetInstance().MaxGiftNum;
            zkClothTotal.text = "/" + CIdolShowManager.GetInstance().MaxClothNum;

            zkClothCurNum.text = info._nGiveFashCount.ToString();
            zkGiftCurNum.text = info._nGiveGiftCount.ToString();
            zkPraiseCurNum.text = info._nPraise.ToString();

            float ratioCloth = (float)info._nGiveFashCount / (float)CIdolShowManager.GetInstance().MaxClothNum;
            float ratioGift = (float)info._nGiveGiftCount / (float)CIdolShowManager.GetInstance().MaxGiftNum;
            float ratioPraise = (float)info._nPraise / (float)CIdolShowManager.GetInstance().MaxPraiseNum;


            // Each ratio is clamped to the range 0.01 to 1. Example: 120 clothes with MaxClothNum
            // 100 gives 1.2, clamped to 1, and 0 gives 0.01 so the bar never disappears.
            if (ratioCloth > 1)
            {
                ratioCloth = 1.0f;
            }
            if (ratioCloth == 0)
            {
                ratioCloth = 0.01f;
            }
            if (ratioGift > 1)
            {
                ratioGift = 1.0f;
            }
            if (ratioGift == 0)
            {
                ratioGift = 0.01f;
            }
            if (ratioPraise > 1)
            {
                ratioPraise = 1.0f;
            }
            if (ratioPraise == 0)
            {
                ratioPraise = 0.01f;
            }

            // Only x is scaled here, unlike the whole-vector scaling on InteractChangeValue's
            // praise and clothes paths.
            zkPraiseProcessBar.localScale = new Vector3(progressBarScale.x * ratioPraise, progressBarScale.y, progressBarScale.z);
            zkClothProcessBar.localScale = new Vector3(progressBarScale.x * ratioCloth, progressBarScale.y, progressBarScale.z);
            zkGiftProcessBar.localScale = new Vector3(progressBarScale.x * ratioGift, progressBarScale.y, progressBarScale.z);

            Transform canPraise = zkGivePraiseBt.Find("canPraise");
            Transform hasPraised = zkGivePraiseBt.Find("hasPraised");
            // The praised look is used only on someone else's card; the player's own card always
            // shows the can-praise state.
            if (info._nHasPraised != 0 && info._userID != IHelp.GetMainRole().GetUserId())
            {
                CMiscHelp.SetActive(canPraise, false);
                CMiscHelp.SetActive(hasPraised, true);

                UISprite bgs = CMiscHelp.GetChildComponent<UISprite>(zkGivePraiseBt, "bg");
                if (bgs != null)
                {
                    bgs.spriteName = "anniu00";
                }

                zkGivePraiseBt.Find("IdolShow_LabelItem_014").gameObject.SetActive(false);
                zkGivePraiseBt.Find("IdolShow_LabelItem_015").gameObject.SetActive(true);
            }
            else
            {
                CMiscHelp.SetActive(canPraise, true);
                CMiscHelp.SetActive(hasPraised, false);

                UISprite bgs = CMiscHelp.GetChildComponent<UISprite>(zkGivePraiseBt, "bg");
                if (bgs != null)
                {
                    bgs.spriteName = "anniu01";
                }

                zkGivePraiseBt.Find("IdolShow_LabelItem_014").gameObject.SetActive(true);
                zkGivePraiseBt.Find("IdolShow_LabelItem_015").gameObject.SetActive(false);
            }
        }
        else
        {
            // On list cards, _isNotIdol equal to 1 swaps the arrow for the delete button. Any
            // other value keeps the arrow and hides delete.
            if (info._isNotIdol == 1)
            {
                downArrow.gameObject.SetActive(false);//屏蔽向下的箭头按钮
                deleteBt.gameObject.SetActive(true);//让删除按钮可用
            }
            else
            {
                downArrow.gameObject.SetActive(true);//显示向下的箭头按钮
                deleteBt.gameObject.SetActive(false);//屏蔽删除按钮
            }
        }

        // Statistics exist only on wall cards. Their two labels show the best ranking and the
        // weeks count through config format strings.
        if (zkStatistics != null)
        {
            zkStatistics.FindChild("rank/label 1").GetComponent<UILabel>().text = string.Format(CIdolConfig.GetInstance().GetStr("top10_history_rank"), info._nMaxRanking.ToString());
            zkStatistics.FindChild("weeks/label 1").GetComponent<UILabel>().text = string.Format(CIdolConfig.GetInstance().GetStr("top10_history_weeks"), info._nlnRankWeekCount.ToString());
        }

        //--------------------------------------AlbumStart
        if (zkUpLoadBt != null)
        {
            // zkUpLoadBt is non-null only on wall cards, so list cards skip the album. The
            // player's own card gets the upload button and the self album, while other cards get
            // the other album.
            if (selfInfo._userID == IHelp.GetMainRole().GetUserId())//自己的相册
            {
                zkUpLoadBt.gameObject.SetActive(true);
                zkPhotoAlbum.gameObject.SetActive(false);
                zkSelfPhotoAlbum.gameObject.SetActive(true);
                zkSelfPhotoAlbum.GetComponent<uiIdolAlbum>().SetIdolInfo(selfInfo);
            }
            else //别人的相册
            {
                zkUpLoadBt.gameObject.SetActive(false);
                zkPhotoAlbum.gameObject.SetActive(true);
                zkSelfPhotoAlbum.gameObject.SetActive(false);
                zkPhotoAlbum.GetComponent<uiIdolAlbum>().SetIdolInfo(selfInfo);
            }
        }
        //--------------------------------------AlbumEnd
    }

    /// <summary>
    /// Runs every frame once selfInfo is set: it tracks head-photo changes for the player's own
    /// card, retries the avatar load, and clips the head-box children.
    /// </summary>
    void Update()
    {
        if (selfInfo == null)
            return;
        // Only the player's own card follows the live HeadPhoto property. A new id resets
        // isPhotoReady so the next step loads the new picture.
        if (selfInfo._userID == IHelp.GetMainRole().GetUserId())//只有是自己时，会每帧检查头像的收藏ID是否发生变化
        {
            long curHeadID = IHelp.GetMainRole().GetNetProperty().GetLong("HeadPhoto", 0);

            if (selfInfo._photoHeadID != curHeadID)
            {
                isPhotoReady = false;
                selfInfo._photoHeadID = curHeadID;
            }
        }

        // The load is retried each frame until the helper reports success.
        if (!isPhotoReady)
            isPhotoReady = CMiscHelp.GetCustomUserPhoto(avatar, selfInfo._userID, selfInfo._photoHeadID, selfInfo._sex, photoSize, false);

        // Each child of the head box is shown only while its world y lies between -0.6 and 0.5.
        // Children that drift outside that band are hidden.
        foreach (Transform obj in headBox.transform)
        {
            if (obj.transform.position.y > 0.5f || obj.transform.position.y < -0.6f)
            {
                CMiscHelp.SetActive(obj.gameObject, false);
            }
            else
            {
                CMiscHelp.SetActive(obj.gameObject, true);
            }
        }

    }

    //改变相册的相片数量
    private void ReFreshPhotos(CDataArray cd)
    {
        // Only wall cards have an album, so this skips the payload entirely when zkUpLoadBt is
        // null.
        if (zkUpLoadBt != null)
        {
            // i starts at 1 and is pre-incremented, so the id is read from index 2, the count from
            // 3, and photo ids from 4 onward. Example: a count of 2 reads ids at indexes 4 and 5.
            int i = 1;
            long idolId = cd.GetLong(++i, 0);
            int nPhotoCount = cd.GetInt(++i, 0);
            List<long> vect = new List<long>(nPhotoCount);
            for (int j = 0; j < nPhotoCount; j++)
            {
                vect.Add(cd.GetLong(++i, 0));
            }

            // Replaces the card's photo list only when idolId matches this card's
            // user.
            if (idolId != selfInfo._userID)
                return;
            // The photo list is replaced rather than merged, and then the album for this card's
            // owner is redrawn.
            selfInfo._nPhotoCount = nPhotoCount;
            selfInfo._photoIds = vect;

            if (selfInfo._userID == IHelp.GetMainRole().GetUserId())//自己的相册
            {
                zkSelfPhotoAlbum.GetComponent<uiIdolAlbum>().SetIdolInfo(selfInfo);
            }
            else //别人的相册
            {
                zkPhotoAlbum.GetComponent<uiIdolAlbum>().SetIdolInfo(selfInfo);
            }
        }
    }
    //设置收藏的状态
    void SetCollectState()
    {
        if (selfInfo == null)
            return;
        // A flag of 1 shows the collected mark; any other value hides it.
        if (selfInfo._nStoreFlag == 1)//已经收藏了
        {
            selfCollect.gameObject.SetActive(true);
            if (zkCollectBt != null)
            {
                // Child 0 is shown when collected and child 1 when not, so the button's child
                // order matters.
                zkCollectBt.GetChild(1).gameObject.SetActive(false);
                zkCollectBt.GetChild(0).gameObject.SetActive(true);
            }
        }
        else
        {
            selfCollect.gameObject.SetActive(false);
            if (zkCollectBt != null)
            {
                zkCollectBt.GetChild(1).gameObject.SetActive(true);
                zkCollectBt.GetChild(0).gameObject.SetActive(false);
            }
        }
    }
    #region 初始化界面
    /// <summary>
    /// Caches child transforms by fixed paths under this card. The parent name decides between wall
    /// and list layouts, so a renamed prefab node leaves that field null.
    /// </summary>
    void InitPage(string name)
    {
        lbbgSelf = transform.Find("bgSelf");//上下的背景
        lbbgOther = transform.Find("bgOther");
        hightLightBg = transform.Find("bgLight");//Top10类型时选中的背景 

        downArrow = transform.Find("NR/xl");//下面的左下角的箭头按钮
        rankState = transform.Find("NR/rankState");//人气状态（上升or下降）
        rankPrompt = transform.Find("NR/lastweek");//排名文本提示牌
        nowRank = transform.Find("NR/NowRank");//人物排名钻石牌
        selfCollect = transform.Find("NR/collect");//该靓女是否已经被自己收藏了

        wName = transform.Find("NR/photo/label_w");
        mName = transform.Find("NR/photo/label_m");
        currPopularity = transform.Find("NR/photo/label");

        // Wall cards wire their buttons to root and fetch the bars, album, statistics and head
        // objects that only this layout has.
        if (name.Contains("LBZ"))//靓女墙的牌子
        {
            if (root == null)
            {
                root = GameObject.Find("Wnd_IdolShow").gameObject;
            }
            transform.FindChild("NR/xl").GetComponent<UIButtonMessage>().target = root;

            //相册
            zkPhotoAlbum = transform.Find("photoAlbum");
            zkSelfPhotoAlbum = transform.Find("photoSelfAlbum");

            //进度条及按钮
            jdt = transform.Find("NR/jdt");
            zkPraiseProcessBar = transform.Find("NR/jdt/praise/praiseProcessBar");
            zkPraiseCurNum = transform.Find("NR/jdt/praise/curNum").GetComponent<UILabel>();
            zkPraiseTotal = transform.Find("NR/jdt/praise/toTal").GetComponent<UILabel>();

            zkGiftProcessBar = transform.Find("NR/jdt/Gifts/giftProcessBar");
            zkGiftTotal = transform.Find("NR/jdt/Gifts/toTal").GetComponent<UILabel>();
            zkGiftCurNum = transform.Find("NR/jdt/Gifts/curNum").GetComponent<UILabel>();

            zkClothProcessBar = transform.Find("NR/jdt/clothes/clothProcessBar");
            zkClothTotal = transform.Find("NR/jdt/clothes/toTal").GetComponent<UILabel>();
            zkClothCurNum = transform.Find("NR/jdt/clothes/curNum").GetComponent<UILabel>();

            zkGivePraiseBt = transform.Find("NR/jdt/praise/button");
            zkGivePraiseBt.GetComponent<UIButtonMessage>().target = root;

            zkGiveClothBt = transform.Find("NR/jdt/clothes/button");
            zkGiveClothBt.GetComponent<UIButtonMessage>().target = root;

            zkGiveGiftBt = transform.Find("NR/jdt/Gifts/button");
            zkGiveGiftBt.GetComponent<UIButtonMessage>().target = root;

            zkCollectBt = transform.Find("NR/shoucang");
            zkUpLoadBt = transform.Find("NR/upLoadBt");
            zkUpLoadBt.GetComponent<UIButtonMessage>().target = root;

            zkStatistics = transform.Find("NR/tongji");
            zkHeadBt = transform.Find("NR/photo/Head/texture");
            headBoxOn = transform.Find("NR/photo/Head/headBox");

            // Coming from the card page, the photo arrow is hidden so the photo cannot be opened
            // in the large viewer.
            if (CIdolShowManager.GetInstance().CurrentPage == enumIdolShowPage.enumIdolShowFromCard)//从携带相片进来的，不能点击相片查看大相片
            {
                transform.Find("NR/photo/xl").gameObject.SetActive(false);
            }

            avatar = zkHeadBt.GetComponent<UITexture>();
            zkHeadBt.GetComponent<UIButtonMessage>().target = root;

            headBox = headBoxOn.GetComponent<UISprite>();

            // The Top10 page shows statistics in place of the progress bars; every other page
            // shows the bars.
            if (CIdolShowManager.GetInstance().CurrentPage == enumIdolShowPage.enumIdolShowPageTop10)
            {
                zkStatistics.gameObject.SetActive(true);
                jdt.gameObject.SetActive(false);
            }
            else
            {
                zkStatistics.gameObject.SetActive(false);
                jdt.gameObject.SetActive(true);
            }
            // Read after the bars are found, so it captures the praise bar's prefab scale before
            // any ratio is applied.
            progressBarScale = zkPraiseProcessBar.localScale;

        }
        else
        {
            // List cards have a delete button and a different avatar path. Their arrow is pointed
            // at root only when root was found.
            deleteBt = transform.Find("NR/deleteBt");//取消收藏
            avatar = transform.Find("NR/photo/texture").GetComponent<UITexture>();
            headBox = transform.Find("NR/photo/headBox").GetComponent<UISprite>();
            if (root != null)
            {
                downArrow.GetComponent<UIButtonMessage>().target = root;
            }
        }

        // Captured only while still zero, so the first avatar scale seen is the one kept.
        if (photoSize == Vector3.zero)
        {
            photoSize = avatar.transform.localScale;
        }
        // Both backgrounds start visible until SetIdolInfo picks one, and it does so only while
        // isNeedShowBg is true.
        lbbgSelf.gameObject.SetActive(true);
        lbbgOther.gameObject.SetActive(true);
    }
    #endregion

    //--------------------------------------------------刷新收藏的状态
    void ReFreshCollectState(CDataArray cd)
    {
        // Index 0 is the type, defaulting to -1, and index 1 is the user id. Type 1 marks the card
        // as stored; any other value clears it.
        int nType = cd.GetInt(0, -1);
        long nPersonBId = cd.GetLong(1, 0);
        if (selfInfo != null && selfInfo._userID == nPersonBId)
        {
            if (nType == 1)
            {
                selfInfo._nStoreFlag = 1;
            }
            else
            {
                selfInfo._nStoreFlag = 0;
            }
        }
        // Runs even for other users' events, which just re-applies this card's current flag.
        SetCollectState();
    }
    //--------------------------------------------------提交删除收藏的服女
    void DeleteCollect()
    {
        // Sends request code 2 to remove the collection; CollectIdol sends 1 to add it.
        CIdolShowManager.GetInstance().RequestIdolCollect(2, selfInfo._userID);
    }
    //--------------------------------------------------提交收藏请求
    void CollectIdol()
    {
        CIdolShowManager.GetInstance().RequestIdolCollect(1, selfInfo._userID);
    }
    //-------------------------------------------------点击靓女的头像会弹出靓女的靓女
    void OnShowBigPhotoIndex(Vector3 pos)
    {
        // A zero vector or a z of -1 leaves photoIndex unchanged. Otherwise z is truncated to an
        // int.
        if (pos == Vector3.zero)
            return;
        int index = (int)pos.z;
        if (index == -1)
            return;
        photoIndex = index;
    }

    /// <summary>
    /// Shared by OnShowBigPhotoIndex and OnShowBigPhoto. It starts at -1, the value OnShowBigPhoto
    /// treats as nothing to show.
    /// </summary>
    int photoIndex = -1;
    void OnShowBigPhoto(GameObject go)
    {
        // The index is parsed from the clicked object's grandparent name, from character 9 onward.
        // If the parse fails, int.TryParse leaves photoIndex at 0.
        string name = go.transform.parent.parent.name;
        int.TryParse(name.Substring(9), out photoIndex);//实际序号*10
        // The current photo index of whichever album is active is added to it, so the result
        // depends on that album's position.
        if (zkPhotoAlbum.gameObject.activeSelf)
        {
            photoIndex += zkPhotoAlbum.GetComponent<uiIdolAlbum>().GetCurrentPhotoIndex();
        }
        else
        {
            photoIndex += zkSelfPhotoAlbum.GetComponent<uiIdolAlbum>().GetCurrentPhotoIndex();
        }
        if (photoIndex == -1)
            return;
        // The manager's target is set before the viewer opens. M_IsTargetSelf is assigned only on
        // the own-card branch, and only there is the viewer's delete control enabled.
        CIdolShowManager.GetInstance().M_TargetUserId = selfInfo._userID;
        if (selfInfo._userID == IHelp.GetMainRole().GetUserId())//是自己靓女才设置true
        {
            CIdolShowManager.GetInstance().M_IsTargetSelf = true;
            root.transform.Find("SubWnd_ViewPhoto").GetComponent<uiIdolPhotoView>().SetDelteObjActive(true);
        }
        else
        {
            root.transform.Find("SubWnd_ViewPhoto").GetComponent<uiIdolPhotoView>().SetDelteObjActive(false);
        }
        // The final index is sent to the window's ScenePersonalWndIdols component to open the
        // viewer at that photo.
        root.GetComponent<ScenePersonalWndIdols>().SendMessage("OnChangePagePhotoViewAtIndex", photoIndex);
    }
}
