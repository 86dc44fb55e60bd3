/*
 * Drives an achievement window that pairs a scrolling list of achievements with a detail panel for
 * the selected one. OnPageInit looks up the child widgets once, and Awake runs it before clearing
 * the detail labels. OnPageShow asks for the main role's achievement list and switches to the
 * growth group. From then on, Update redraws the detail panel every frame from CAchievementMgr's
 * active detail. It also rebuilds the list when the item count of the manager's current group
 * changes or the data is flagged fresh. Group buttons only set the manager's current group, which
 * Update reads on its next frame.
 */
using System;
using UnityEngine;
using System.Linq;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

public class uiAchievementWnd : MonoBehaviour 
{
    //middle/detail/top
    //// achItem Detail
    private DMListView m_uiItemList;
    private DMPanelCliper m_uiPanelCliper;
    private UITexture m_uiIcon;
    private UISprite m_IconBg;       //称号背景框
    private GameObject m_titleTag;
    /*称号*/
    private UILabel m_uiTitle;
    /*达成条件*/
    private UILabel m_uiCondition;
    /*进度条*/
    private Transform[] m_uiProgress;
    private UILabel m_labProgress;
    /*领取奖励*/
    private Transform[] m_uiReward;
    /*领取按钮*/
    private UIButton m_uiDraw;
    

    private UISprite m_Growth;        //成长成就底图
    private UITexture m_TexGrowth;    //成就切换按钮特效

    private Transform SpecialBtn;
    private Transform GrowthBtn;

    /// <summary>
    /// Tracks which group the toggle button last chose: true after OnChangeClick switched to the
    /// special group, false after it switched back to growth.
    /// </summary>
    private bool m_BChangeTab = false;

    // Record GroupType
    private enumGroupType m_CurGroup = enumGroupType.enumGroupType_none;

    private UILabel m_TexBtnLabel;

    //是否Init
    private bool isPageInit = false;

    //切换成就按钮文本
    private string m_TexBtnLabelTxt;

    //贴纸
    private Transform m_picture;

    #region 界面事件
    public void OnPageInit()
    {
        // The flag makes repeated calls harmless, so the widget lookups run only once per
        // component.
        if (isPageInit == false)
        {
            isPageInit = true;

            m_BChangeTab = false;
        
            //show detail
            m_uiIcon = base.transform.Find("middle/detail/root/iconTexture").GetComponent<UITexture>();
            m_IconBg = base.transform.Find("middle/detail/root/iconbg").GetComponent<UISprite>();
 
            m_titleTag = base.transform.Find("middle/detail/root/degree").gameObject;
            m_uiTitle = base.transform.Find("middle/detail/root/degree1").GetComponent<UILabel>();

            m_uiCondition = base.transform.Find("middle/detail/root/conditioin/condition1").GetComponent<UILabel>();

            // The bar has a left cap, a middle piece and a right cap; UpdataProgress scales the
            // middle piece across the gap between the two caps.
            m_uiProgress = new Transform[3];
            m_uiProgress[0] = base.transform.Find("middle/detail/root/conditioin/JDT/JDTleft");
            m_uiProgress[1] = base.transform.Find("middle/detail/root/conditioin/JDT/JDTmiddle");
            m_uiProgress[2] = base.transform.Find("middle/detail/root/conditioin/JDT/JDTright");
            m_labProgress = base.transform.Find("middle/detail/root/conditioin/JDT/10").GetComponent<UILabel>();
            m_uiReward = new Transform[3];
            m_uiReward[0] = base.transform.Find("middle/detail/root/reward/box1");
            m_uiReward[1] = base.transform.Find("middle/detail/root/reward/box2");
            m_uiReward[2] = base.transform.Find("middle/detail/root/reward/box3");
            m_uiDraw = base.transform.Find("middle/detail/root/drawbtn").GetComponent<UIButton>();

            m_Growth = base.transform.Find("btnPanel/root/btn/changebtn/root/growthbutton").GetComponent<UISprite>();
            m_TexGrowth = base.transform.Find("btnPanel/root/btn/changebtn/root/growthTex").GetComponent<UITexture>();
            // These two roots are alternatives: _ChangeSubType shows GrowthBtn for the growth
            // group and SpecialBtn for the special group.
            SpecialBtn = CMiscHelp.GetChildComponent<Transform>(transform, "btnPanel/root/btn/changebtn/root 1");
            GrowthBtn = CMiscHelp.GetChildComponent<Transform>(transform, "btnPanel/root/btn/changebtn/root");
            //list left list
            m_uiItemList = base.transform.Find("middle/WndItemList").GetComponent<DMListView>();
            m_uiPanelCliper = base.transform.Find("middle/detail").GetComponent<DMPanelCliper>();

            m_TexBtnLabel = base.transform.Find("btnPanel/root/btn/changebtn/root/txt").GetComponent<UILabel>();
            m_TexBtnLabelTxt = CTextHelp.GetInstance().GetText("specialLabel");

            m_picture = CMiscHelp.GetChildComponent<Transform>(transform, "anchorLT/vip");

            // The button shows the name of the group it switches to, so while growth is shown it
            // carries the special label.
            m_TexBtnLabel.text = m_TexBtnLabelTxt;

            m_uiItemList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
            m_uiPanelCliper.SetAllignType(DMPanelCliper.Allign.Min);
        }
    }
    #endregion

    #region MonoBehaviour
    //Init
    void Awake()
    {
        // Awake touches m_uiTitle, m_uiCondition and m_labProgress, which are looked up by
        // OnPageInit, so it is run first.
        OnPageInit();
        m_CurGroup = enumGroupType.enumGroupType_none;

        m_uiTitle.text = "";
        m_uiCondition.text = "";
        m_labProgress.text = "";
    }

    // Update is called once per frame
    void Update()
    {
        // The detail refresh runs before the null check on the list, so the detail panel keeps
        // updating while the list data has not arrived yet.
        UpdataAchievementDetail();

		CAchItemList achList = CAchievementDataMgr.GetInstance().GetMainRoleList();
		if (achList == null)
		{
			return;
		}

        // 只刷新当前Tab的内容
        if (m_CurGroup != CAchievementMgr.GetInstance().GetCurGroup())
        {
            m_CurGroup = CAchievementMgr.GetInstance().GetCurGroup();
        }       
        // Item count of the current group only; the other group's entries never occupy the list.
        int sum = achList.GetAllCout(m_CurGroup);
        int listcount = m_uiItemList.GetCount();
		// IsFresh is cleared before the rebuild, so the next frame skips the rebuild unless the
		// data is flagged again or the count changes.
		if (listcount != sum || achList.IsFresh)
		{
			achList.IsFresh = false;
			m_uiItemList.SetCount(sum);

			// Each child is told its position and only the one at the manager's active index is
			// drawn selected; with sum 5 and active index 2, child 2 is enabled and children 0, 1,
			// 3, 4 are not. Enabling it writes the same index back to the manager.
			for (int i = 0; i < sum; ++i)
			{
				Transform tf_item = m_uiItemList.GetChild(i);
				uiSubItem item = tf_item != null ? tf_item.GetComponent<uiSubItem>() : null;
				if (item != null)
				{
                    item.SetIndex(i);
                    item.SetEnable(CAchievementMgr.GetInstance().GetActiveIndex() == i);
				}
			}
		}
    }
    #endregion

    #region 对外接口
    /// <summary>
    /// 界面显示时调用
    /// </summary>
    public void OnPageShow()
    {
        // string.Compare returns 0 on an exact match, so only the language code "EN" moves the
        // sticker.
        if (0 == string.Compare("EN", DMResourceInterface.GetCurrentLanguage()))
        {
            m_picture.localPosition = new Vector3(120, -8, 0);
        }
        CMiscHelp.SetAvatarVisible(false);
        long userId = IHelp.GetMainRole().GetUserId();
        // The request only starts loading; the list is picked up later when Update polls
        // GetMainRoleList.
        CAchievementDataMgr.GetInstance().RequestAchItemList(userId);
        // Every showing starts on the growth group, whichever group was open before.
        _ChangeSubType(enumGroupType.enumGroupType_growth);
    }

    /// <summary>
    /// 界面隐藏时调用
    /// </summary>
    public void OnPageHide()
    {
        // Deactivating the GameObject also stops Update, so neither the list nor the detail is
        // refreshed while hidden.
        this.gameObject.SetActive(false);
    }
  
    /// <summary>
    /// 获取item
    /// </summary>
    /// <param name="index"></param>
    public uiSubItem GetItem(int index)
    {
        Transform tranitem = m_uiItemList.GetChild(index);
        uiSubItem item = tranitem.GetComponent<uiSubItem>();
        return item;
    }

    /// <summary>
    ///更新成就界面,包括成就详细,无成就信息则不显示
    /// </summary>
    public void UpdataAchievementDetail()
    {
		CAchDetail detail = CAchievementMgr.GetInstance().GetActiveDetail();
		if (detail != null)
		{
			//称号[title_{0}]{0}为称号ID
            if (detail.titleID > 0)
            {
                m_uiTitle.text = CTextHelp.GetInstance().GetText("title_" + detail.titleID);
                m_titleTag.SetActive(true);
            }
            else
            {
                m_uiTitle.text = "";
                m_titleTag.SetActive(false);
            }
			
            //成就条件，达成条件
			m_uiCondition.text = CAchievementCfg.GetInstance().GetDesc(detail.achID);


            // The step check below also keeps the button hidden once the reward is drawn.
            m_uiDraw.gameObject.SetActive(!detail.isDraw);  

            //领取奖励按钮
			if (detail.curStep < detail.totalStep)
			{
				m_uiDraw.isEnabled = false;
				m_uiDraw.gameObject.SetActive(false);
			}
			else
			{
				m_uiDraw.isEnabled = !detail.isDraw;
				m_uiDraw.gameObject.SetActive(!detail.isDraw);
			}

            // The icon path comes from the achievement ID, e.g. achID 1001 gives
            // "Texture/Achievement/1001". Because this runs every frame, LoadImage keeps retrying
            // and shows the spinner until the texture is available.
            string achImagePath = "Texture/Achievement/" + detail.achID;
			m_uiIcon.gameObject.SetActive(true);
            LoadImage(m_uiIcon, achImagePath);

            //进度条,curProgress:当前进度,totalProgress:总进度
			UpdataProgress(detail.curStep, detail.totalStep);

            //领取奖励信息

			for (int i = 0; i < m_uiReward.Length; i++)
			{
                if (i < detail.awardList.Count)
                {
                    UpdataAwardsData(m_uiReward[i], detail.awardList[i].ConfigId, detail.awardList[i].Amount, detail.awardList[i].Valid);
                    m_uiReward[i].gameObject.SetActive(true);
                }
                else
                {
                    m_uiReward[i].gameObject.SetActive(false);
                }
			}
		}
		else
		{
			m_uiTitle.text = "";
			m_uiCondition.text = "";
			m_labProgress.text = "";

			//这里修改为有默认值可能是为了实现需求
			//：当进入成就界面时候目录区域自动选择的是第一个成就，
			//但是如果第一个成就是完成了未领取的就变成已经领取一个空形状的要领取的成就，
			//就相当于无法自动选中第一个了

			m_uiIcon.gameObject.SetActive(false);

            // The values (0, 1) take the zero-progress branch, which hides all bar pieces; the
            // label cleared above is then set to "0/1".
            UpdataProgress(0, 1);

			for (int i = 0; i < m_uiReward.Length; i++)
			{
				m_uiReward[i].gameObject.SetActive(false);
			}
		}
    }

    #endregion

    #region Function
    //curProgress:当前进度,totalProgress:总进度
    private void UpdataProgress(int curProgress, int totalProgress)
    {
        //判断totalProgress是否为0


        if (0 == totalProgress)
        {
            // A zero total would divide by zero below, so the bar and label are left as they were.
            return;
        }

        // Only an exact match fills the whole span. A current value above the total falls to the
        // last branch, where the ratio is clamped to 1 but the right cap stays hidden.
        if (curProgress == totalProgress)
        {
            m_uiProgress[0].gameObject.SetActive(true);
            m_uiProgress[1].gameObject.SetActive(true);
            m_uiProgress[2].gameObject.SetActive(true);
            Vector3 localScale = m_uiProgress[1].localScale;
            localScale.x = m_uiProgress[2].localPosition.x - m_uiProgress[0].localPosition.x;            
            m_uiProgress[1].localScale = localScale;
        }
        else if (0 == curProgress)
        {
            m_uiProgress[0].gameObject.SetActive(false);
            m_uiProgress[1].gameObject.SetActive(false);
            m_uiProgress[2].gameObject.SetActive(false);
        }
        else
        {
            m_uiProgress[0].gameObject.SetActive(true);
            m_uiProgress[1].gameObject.SetActive(true);
            m_uiProgress[2].gameObject.SetActive(false);
            Vector3 localScale = m_uiProgress[1].localScale;
            // Example: 3 of 10 gives 0.3; with caps at x -100 and 100, the middle piece's x scale
            // becomes 200 * 0.3 = 60. A negative current value is clamped up to 0.001, so the
            // scale never reaches zero or turns negative.
            float persent = (float)curProgress / totalProgress;
            if (persent > 1.0f)
            {
                persent = 1.0f;
            }

            if (persent < 0.001f)
            {
                persent = 0.001f;
            }
            localScale.x = (m_uiProgress[2].localPosition.x - m_uiProgress[0].localPosition.x) * persent;
            m_uiProgress[1].localScale = localScale;
        }
        // The label reads current over total, e.g. "3/10", in every branch that gets this far.
        m_labProgress.text = curProgress + "/" + totalProgress;
        
    }
    
    private void UpdataAwardsData(Transform uiReward, int configID, int num, int valid)
    {
        if (null == uiReward)
        {
            return;
        }

        //领取数量
        Transform rewardNum = uiReward.FindChild("x2");
        UILabel rewardLabel = null == rewardNum ? null : rewardNum.gameObject.GetComponent<UILabel>();
        if (rewardLabel != null)
        {
            rewardLabel.text = num.ToString();
        }        

        //领取奖励icon
        string path = CShopManager.GetIconPath(configID);
        Transform iconTran = uiReward.FindChild("iconTexture");
        UITexture texIcon = null == iconTran ? null : iconTran.gameObject.GetComponent<UITexture>();
        LoadImage(texIcon, path);
    }

    private bool LoadImage(UITexture texture, string sourcePath)
    {
        if (null == texture)
        {
            return false;
        }

        Texture2D tex = IResourceManager.GetInstance().CreateResource(sourcePath, true) as Texture2D;
        if (null == tex)
        {
            // While the resource is not available, a waiting texture is shown and spun. The angle
            // uses the fractional second since level load: at 12.25 s it is 360 - 360 * 0.25 = 270
            // degrees, so the image completes one turn per second as long as it is called every
            // frame.
            Texture2D tex_wait = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
            if (null != tex_wait)
            {
                texture.mainTexture = tex_wait;
                float time = Time.timeSinceLevelLoad;
                time = 360 - (360 * (time - (Mathf.Floor(time))));
                texture.transform.localEulerAngles = new Vector3(0, 0, time);
            }
            return false;
        }

        texture.mainTexture = tex;
        // Clears any rotation left behind by the waiting spinner once the real texture is in
        // place.
        texture.transform.localRotation = Quaternion.identity;
        return true;
    }

    #endregion

    #region Called By Unity Object

    void OpenAchievementMuseum()
    {
        // The museum is always opened for the main role's own user ID.
        long userId = IHelp.GetMainRole().GetUserId();
        CAchievementMuseumMgr.GetInstance().OpenAchMuseumFrame(userId);
    }

    void OnChangeClick()
    {
        // Each click flips the flag and switches to the other group, so clicks alternate special,
        // growth, special.
        if (!m_BChangeTab)
        {
            m_BChangeTab = true;  
            OnSpecialClick();
        }
        else
        {
            m_BChangeTab = false;
            OnGrowthClick();
        }
    }
    void OnGrowthClick()
    {
        _ChangeSubType(enumGroupType.enumGroupType_growth);        
    }
    void OnSpecialClick()
    {
        _ChangeSubType(enumGroupType.enumGroupType_Special);
    }

    void OnDrawAward()
    {
        CAchievementMgr.GetInstance().OnDrawAward();
    }
    #endregion

    #region SubFunction

    void _ChangeSubType(enumGroupType type)
    {
        m_uiItemList.SetActive(-1);
        switch (type)
        {
            case enumGroupType.enumGroupType_growth:
                m_TexBtnLabelTxt = CTextHelp.GetInstance().GetText("specialLabel");                
                m_TexBtnLabel.text = m_TexBtnLabelTxt;
                m_IconBg.spriteName = "kuang08";
                m_IconBg.transform.localPosition = new Vector3(-355, 83, 1);
                m_IconBg.transform.localScale = new Vector3(110, 110, 1);
                // Setting the manager's group is what changes the list: on the next frame Update
                // sees a new group, compares its count, and rebuilds the entries.
                CAchievementMgr.GetInstance().SetCurGroup(enumGroupType.enumGroupType_growth);

                CMiscHelp.SetActive(SpecialBtn, false);
                CMiscHelp.SetActive(GrowthBtn, true);
                break;
            case enumGroupType.enumGroupType_Special:

                m_TexBtnLabelTxt = CTextHelp.GetInstance().GetText("growupLabel");
                m_TexBtnLabel.text = m_TexBtnLabelTxt;
                m_IconBg.spriteName = "kuang09";
                m_IconBg.transform.localPosition = new Vector3(-355, 90, -1.5f);
                m_IconBg.transform.localScale = new Vector3(123, 109, -1.5f);

                CAchievementMgr.GetInstance().SetCurGroup(enumGroupType.enumGroupType_Special);

                CMiscHelp.SetActive(GrowthBtn, false);
                CMiscHelp.SetActive(SpecialBtn, true);
                break;
        }
    }

    #endregion
}
