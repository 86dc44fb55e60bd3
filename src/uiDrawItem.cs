/*
 * Drives the draw-selection panel: it slides up or down, shows free-draw state or a cooldown,
 * shows prices and discounts, and shows how many draws remain until the legendary item. OnPageInit
 * resolves the widgets from an ordered list of child paths. OnFreshData stores the free counts and
 * cooldown and sets the labels. Each Update counts the cooldown down by frame time and asks
 * CWishFountainMgr for fresh data when it runs out. It also rewrites the legendary-count text
 * whenever the manager's change flag is raised.
 */
using System;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Logic;

/// <summary>
/// uiDrawItem
/// </summary>
public class uiDrawItem : MonoBehaviour
{
    /// <summary>
    /// uiRoot根结点
    /// </summary>
    private Transform m_uiRoot = null;

    /// <summary>
    /// 金币免费时间
    /// </summary>
    private UILabel m_uiFTime = null;

    /// <summary>
    /// 金币一次的价格
    /// </summary>
    private UILabel m_uiFPrice = null;

    /// <summary>
    /// 金币免费时间
    /// </summary>
    private UILabel m_uiSTime = null;

    /// <summary>
    /// 金币一次的价格
    /// </summary>
    private UILabel m_uiSPrice = null;

    /// <summary>
    /// 剩余的次数，用于更新名将物品的掉率
    /// </summary>
    private UILabel m_uiFameTimes1 = null;
    /// <summary>
    /// Second copy of the legendary-count text. Update writes only when both labels resolved.
    /// </summary>
    private UILabel m_uiFameTimes2 = null;

    /// <summary>
    /// 十次抽取的价格
    /// </summary>
    private UILabel m_tenTotolPrice = null;

    /// <summary>
    ///  钻石的图片
    /// </summary>
    private UISprite m_uiDiamond = null;

    /// <summary>
    /// 折扣打几折
    /// </summary>
    private UILabel m_MarkDiscount = null;

    /// <summary>
    /// 是否正在播放动画
    /// </summary>
    private bool m_bAnim;
    /// <summary>
    /// Direction of the slide: true slides the panel in to y = 0, and false slides it out to y =
    /// 420.
    /// </summary>
    private bool m_bFirst;

    /// <summary>
    /// 当前时间
    /// </summary>
    private float m_bChangeTimeLabor;

    /// <summary>
    /// 当前剩余时间
    /// </summary>
    private long m_leftTime;

    /// <summary>
    /// 免费次数
    /// </summary>
    private int m_FreeTotal;

    /// <summary>
    /// 当前免费次数
    /// </summary>
    private int m_curTotal;

    /// <summary>
    /// 是否要更新时间剩余
    /// </summary>
    private bool m_bChangeTime;

    /// <summary>
    /// 原始的名将掉落比例
    /// </summary>
    private string m_orignalFameTimesDesc;

    /// <summary>
    /// 初始化路径
    /// </summary>	
    public void OnPageInit(List<string> path)
    {
        // 根结点索引
        int ri = 0;

        // Paths are consumed by position, so the list must follow this field order, with index 0
        // as the root and index 9 as the discount label. A missing entry gives an empty path.
        m_uiRoot = CMiscHelp.GetChildComponent<Transform>(this.transform, _GetUIResPath(ri++, path));
        m_uiFTime = CMiscHelp.GetChildComponent<UILabel>(this.transform, _GetUIResPath(ri++, path));
        m_uiFPrice = CMiscHelp.GetChildComponent<UILabel>(this.transform, _GetUIResPath(ri++, path));
        m_uiSTime = CMiscHelp.GetChildComponent<UILabel>(this.transform, _GetUIResPath(ri++, path));
        m_uiSPrice = CMiscHelp.GetChildComponent<UILabel>(this.transform, _GetUIResPath(ri++, path));
        m_uiFameTimes1 = CMiscHelp.GetChildComponent<UILabel>(this.transform, _GetUIResPath(ri++, path));
        m_uiFameTimes2 = CMiscHelp.GetChildComponent<UILabel>(this.transform, _GetUIResPath(ri++, path));
        m_tenTotolPrice = CMiscHelp.GetChildComponent<UILabel>(this.transform, _GetUIResPath(ri++, path));
        m_uiDiamond = CMiscHelp.GetChildComponent<UISprite>(this.transform, _GetUIResPath(ri++, path));
        m_MarkDiscount = CMiscHelp.GetChildComponent<UILabel>(this.transform, _GetUIResPath(ri++, path));
    }

    /// <summary>
    /// 获得某个路径
    /// </summary>	
    private string _GetUIResPath(int index, List<string> pathSet)
    {
        // Out-of-range indices give an empty string instead of an exception, so a short list
        // leaves later fields to whatever CMiscHelp returns for an empty path.
        if (index < 0 || index >= pathSet.Count)
        {
            return "";
        }
        return pathSet[index];
    }

    //游戏初始化调用
    void Awake()
    {
        // The unformatted template is kept so that each refresh formats from the original text and
        // not from a previously formatted string.
        m_orignalFameTimesDesc = CTextHelp.GetInstance().GetText("WishFountain_times_to_fameItem");
    }

    // Use this for initialization
    void Start()
    {
        m_bAnim = false;
        m_bFirst = true;
        m_bChangeTime = false;
        m_bChangeTimeLabor = 0f;
        m_leftTime = 0;
        m_FreeTotal = 0;
        m_curTotal = 0;
    }
    
    void OnEnable()
    {
        // Raising the shared flag forces the next Update to rewrite the legendary-count labels
        // whenever the panel becomes active.
        CWishFountainMgr.GetInstance().IsLegendItemTimesChanged = true;
    }

    /// <summary>
    /// 更新函数
    /// </summary>	
    void Update()
    {
        OnPlayAnim();

        // 免费是否有时间变化
        if(m_bChangeTime == true)
        {
            // The cooldown is kept in milliseconds and reduced by each frame's duration. Once it
            // passes zero it usually goes negative, not exactly 0.
            m_leftTime -= (long)(Time.deltaTime*1000);

            if(m_leftTime > 0)
            {
                long totalsec = m_leftTime / 1000;
                long hour = totalsec / 3600;
                // For example, 3725500 ms gives 3725 s, which is 1 h, 2 min and 5 s. Hours are not
                // wrapped, so long cooldowns show more than 24.
                long min = (totalsec / 60) % 60 ;
                long sec = totalsec % 60;

                string desc = CTextHelp.GetInstance().GetText("WishFountain_cdTime");
                desc = string.Format(desc, hour, min, sec);

                m_uiFTime.text = desc;
                m_uiSTime.text = desc;
            }
            else
            {
                // 重新取数据
                CWishFountainMgr.GetInstance().OnRequestDrawInitData();
                // The countdown stops here. It restarts only when OnFreshData is called again with
                // a positive cooldown.
                m_bChangeTime = false;
            }
          
        }

        // 名将道具掉落比例随次数数值的改变
        if (CWishFountainMgr.GetInstance().IsLegendItemTimesChanged == true && m_uiFameTimes1 != null && m_uiFameTimes2 != null)
        {
            // The flag is cleared first, so the text is rebuilt once per raise, not every frame.
            CWishFountainMgr.GetInstance().IsLegendItemTimesChanged = false;

            // 现在的参数是差几次到100次，反向推就行
            int curFameTimes = 100 - IHelp.GetMainRole().GetNetProperty().GetInt("DCashTreviCurIndex", 0);
            // The property counts draws already made toward 100. For example, 37 shows 63, and
            // values outside 0 to 100 are clamped.
            curFameTimes = Mathf.Clamp(curFameTimes, 0, 100);
            string desc = string.Format(m_orignalFameTimesDesc, curFameTimes);
            m_uiFameTimes1.text = desc;
            m_uiFameTimes2.text = desc;
        }
    }


    /// <summary>
    /// 显示回调
    /// </summary>	
    public void OnPageShow()
    {
        //播放动画
        m_bAnim = true;
        m_bFirst = true;
        // Seeding with one frame's time lets the first animated frame start slightly past progress
        // 0.
        m_bChangeTimeLabor = Time.deltaTime;
    }

    /// <summary>
    /// 更新动画
    /// </summary>	
    void OnPlayAnim()
    {
        // 没有播放动画直接反回
        if (m_bAnim == false)
        {
            return;
        }
        float ainmtime = 0.2f;
        m_bChangeTimeLabor = m_bChangeTimeLabor + Time.deltaTime;
        // The slide lasts 0.2 s. For example, 0.1 s in gives progress 0.5, so y is 210 whichever
        // way it moves.
        float progress = m_bChangeTimeLabor / ainmtime;
        if (1 <= progress)
        {
            m_bAnim = false;
            // Clamping progress to 1 puts the panel exactly at its end point on the last frame.
            m_bChangeTimeLabor = -1f;
            // 规范到1
            progress = 1;
        }
        float pos = -250f;

        // 第一次向上
        if (m_bFirst == true)
        {
            pos = Mathf.Lerp(420f, 0f, progress);

        }
        else            // 向下
        {
            pos = Mathf.Lerp(0f, 420f, progress);
        }



        Vector3 rootPos = m_uiRoot.localPosition;
        rootPos.y = pos;
        m_uiRoot.localPosition = rootPos;

    }

    /// <summary>
    /// 初始免费次数，当前次数，还有免费时间(单位秒)
    /// 参数为-1表示不存在这个参数
    /// </summary>	
    public void OnFreshData(int freeTotal, int curTotal, int cdTime, int diamondTotalPrice, int diamondDiscount)
    {
        m_FreeTotal = freeTotal;
        m_curTotal = curTotal;
        // cdTime arrives in seconds and is stored in milliseconds to match the per-frame
        // countdown. The countdown is armed only below, and only when free draws exist and time
        // remains.
        m_leftTime = cdTime * 1000;
        m_bChangeTime = false;                      // 默认不变化，由剩余时间不为0再开始变化
        
        // 设置十次抽取价格
        if (m_tenTotolPrice != null)
        {
            if (diamondTotalPrice != -1 && diamondDiscount != -1)
            {
                // The ten-draw price is computed in float as total * discount / 10. For example,
                // 2800 at discount 8 shows 2240. A value of -1 in either argument falls back to
                // the gold ten-price text.
                m_tenTotolPrice.text = (((float)diamondTotalPrice*(float)diamondDiscount)/10.0f).ToString();
            }
            else
            {
                // 没数据就设置为默认值
                m_tenTotolPrice.text = CTextHelp.GetInstance().GetText("WishFountain_gold_tenPrice");    
            }
            
    
        }

        // 设置钻石图标的显示
        if (m_uiDiamond != null)
        {
            // The discount badge follows the same rule as the reward window: 10 or more hides it,
            // and below 10 shows either the reduction (|d - 10| * 10) or the raw discount.
            if(diamondDiscount >= 10)
            {
                m_uiDiamond.gameObject.SetActive(false);
                m_MarkDiscount.gameObject.SetActive(false);
            }
            else
            {
                m_uiDiamond.gameObject.SetActive(true);
                m_MarkDiscount.gameObject.SetActive(true);

                if(CMiscConfig.GetInstance().GetValue("WishShowDiscountFormat") == "minusdiscount")
                {
                    m_MarkDiscount.text = string.Format(CTextHelp.GetInstance().GetText("Discount_Other"), Mathf.Abs(diamondDiscount - 10) * 10);
                }
                else
                {
                    m_MarkDiscount.text = string.Format(CTextHelp.GetInstance().GetText("Discount"), diamondDiscount);
                }
            }        
        }

        // 更新金币的显示(免费次数大于1)
        if (freeTotal > 1)
        {

            // 免费次数用完了
            if (curTotal == 0)
            {
                m_uiFTime.text = CTextHelp.GetInstance().GetText("WishFountain_freeEmpty");
                m_uiFPrice.text = CTextHelp.GetInstance().GetText("WishFountain_gold_onePrice");

                m_uiSTime.text = CTextHelp.GetInstance().GetText("WishFountain_freeEmpty");
                m_uiSPrice.text = CTextHelp.GetInstance().GetText("WishFountain_gold_onePrice");

                // Zeroing the cooldown keeps the countdown off. IsFree also stays false because
                // curTotal is 0.
                m_leftTime = 0;
            }

            // 免费可用
            else
            {

                // 有免费次数
                if (m_leftTime == 0)
                {
                    m_uiFTime.text = string.Format(CTextHelp.GetInstance().GetText("WishFountain_freeNum"), curTotal + "/" + freeTotal);
                    m_uiFPrice.text = CTextHelp.GetInstance().GetText("WishFountain_Free");

                    m_uiSTime.text = string.Format(CTextHelp.GetInstance().GetText("WishFountain_freeNum"), curTotal + "/" + freeTotal);
                    m_uiSPrice.text = CTextHelp.GetInstance().GetText("WishFountain_Free");
                }
                else if (m_leftTime > 0)            // 用钻石,而且改变时间显示
                {
                    m_bChangeTime = true;

                    m_uiFPrice.text = CTextHelp.GetInstance().GetText("WishFountain_gold_onePrice");
                    m_uiSPrice.text = CTextHelp.GetInstance().GetText("WishFountain_gold_onePrice");
                }

            }
        }
        else if (freeTotal == 1)
        {
            // 免费可用
            if ((m_leftTime == 0) && (m_curTotal > 0))
            {
                m_uiFTime.text = CTextHelp.GetInstance().GetText("WishFountain_diamondFree");
                m_uiFPrice.text = CTextHelp.GetInstance().GetText("WishFountain_Free");

                m_uiSTime.text = CTextHelp.GetInstance().GetText("WishFountain_diamondFree");
                m_uiSPrice.text = CTextHelp.GetInstance().GetText("WishFountain_Free");
            }
            else if (m_leftTime > 0)
            {
                m_bChangeTime = true;

                if(diamondTotalPrice != -1)
                {
                    m_uiFPrice.text = CTextHelp.GetInstance().GetText("WishFountain_diamond_onePrice");
                    m_uiSPrice.text = CTextHelp.GetInstance().GetText("WishFountain_diamond_onePrice");                
                }
                else
                {
                    m_uiFPrice.text = CTextHelp.GetInstance().GetText("WishFountain_gold_onePrice");
                    m_uiSPrice.text = CTextHelp.GetInstance().GetText("WishFountain_gold_onePrice");
                }
            }
            // 钻石时间
            else
            {
                // 这里是钻石抽奖的物品选择页面
                m_uiFTime.text = m_leftTime.ToString();
                m_uiSTime.text = m_leftTime.ToString();

                m_uiFPrice.text = CTextHelp.GetInstance().GetText("WishFountain_diamond_onePrice");
                m_uiSPrice.text = CTextHelp.GetInstance().GetText("WishFountain_diamond_onePrice");
            }
        }
    }
    
    /// <summary>
    /// 展开收回点击回调
    /// </summary>	
    public void OnClickCallBack()
    {
        m_bAnim = true;
        // Each click reverses the slide direction and restarts the 0.2 s animation from the
        // current direction's start point.
        m_bFirst = !m_bFirst;
        m_bChangeTimeLabor = Time.deltaTime; 
    }

    /// <summary>
    /// 是否处于免费状态(时间到了，而且还有免费次数)
    /// </summary>	
    public bool IsFree()
    {
        // An exact zero is needed. After a countdown expires, m_leftTime is negative, so this
        // stays false until OnFreshData stores a zero cooldown again.
        return (m_curTotal > 0 && m_leftTime == 0);
    }

}
