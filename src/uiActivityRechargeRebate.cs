/*
 * Shows the recharge rebate activity: amount recharged, rebate earned, days left, one of three
 * claim button roots and two item icons. Start requests the independent activity detail and
 * records the icons' original scales, so OnPageInit has to run first. Update polls the current
 * detail; a ready update flagged new is consumed by OnFreshPage, and icons that have not loaded
 * are retried each frame until SetTextureIcon reports success. LoadTexture recomputes the icon
 * config IDs only when the recharge type changes.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiActivityRechargeRebate : MonoBehaviour
{
	UILabel m_leftDay;
	UILabel m_AlreayRecharge;//已充值
	UILabel m_EnableRebate;//返回元宝

	UITexture m_leftTex;
	UITexture m_rightTex;

	/// <summary>
	/// -1 matches no recharge type, so the first LoadTexture call always loads.
	/// </summary>
	int m_nRechargeType = -1;
	int m_nRecharge = 0;//充值数量
	int m_nLeftTexConfigID = 0;// 读取道具icon的configID
    int m_nRightTexConfigID = 0;// 读取道具icon的configID
    bool m_bLeftTexDone = false;// 是否再已经显示了左边的图片
    bool m_bRightTexDone = false;// 是否再已经显示了右边的图片

	Transform m_enableGetBtn; // 可领取按钮root
	Transform m_disableGetBtn; // 不可领取按钮root
	Transform m_alreadyGetBtn; // 已领取按钮root

	/// <summary>
	/// These original scales are passed to SetTextureIcon on every load attempt.
	/// </summary>
	Vector3 m_org_LeftTexSize; //左边原图层的大小
	Vector3 m_org_RightTexSize; //右边原图层的大小

	public void OnPageInit()
	{
		m_leftDay = CMiscHelp.GetChildComponent<UILabel>(transform, "leftDayDesc");

		m_AlreayRecharge = CMiscHelp.GetChildComponent<UILabel>(transform, "AwardContent/baoxiang1/time");
		m_EnableRebate = CMiscHelp.GetChildComponent<UILabel>(transform, "AwardContent/baoxiang2/time");
		
		m_leftTex = CMiscHelp.GetChildComponent<UITexture>(transform, "AwardContent/baoxiang1/iconTexture");
		m_rightTex = CMiscHelp.GetChildComponent<UITexture>(transform, "AwardContent/baoxiang2/iconTexture");
		
		m_enableGetBtn = CMiscHelp.GetChildComponent<Transform>(transform, "BtnRoot/EnableGetRoot");
		m_disableGetBtn = CMiscHelp.GetChildComponent<Transform>(transform, "BtnRoot/DisableGetRoot");
		m_alreadyGetBtn = CMiscHelp.GetChildComponent<Transform>(transform, "BtnRoot/AlreadyGetRoot");
	}

	void Start()
	{
		// 活动，请求活动信息
		CActivityManager.GetInstance().RequestIndependentActivityDetail();
		
		m_org_LeftTexSize = m_leftTex.transform.localScale;
		m_org_RightTexSize = m_rightTex.transform.localScale;
	}

	void Update()
	{
		IActivityDetail activityDetail = CActivityManager.CurrentActivityDetail;
		if (activityDetail == null)
		{
			return;
		}
		
		if (!activityDetail.IsDataReady)
		{
			return;
		}
		
		if (activityDetail.IsNewUpdate)
		{
			OnFreshPage(activityDetail);
		}
	
		// Retries use the config IDs set by LoadTexture and stop once a load reports true.
		if(!m_bLeftTexDone)
			m_bLeftTexDone  = CMiscHelp.SetTextureIcon(m_leftTex, CShopManager.GetIconPath(m_nLeftTexConfigID), m_org_LeftTexSize);
		if(!m_bRightTexDone)
			m_bRightTexDone  = CMiscHelp.SetTextureIcon(m_rightTex, CShopManager.GetIconPath(m_nRightTexConfigID), m_org_RightTexSize);
	}


	void OnFreshPage(IActivityDetail activityInfo)
	{
		// A detail of another activity type is left for its own page.
		CActivityRechargeRebate rechargeRebate = activityInfo as CActivityRechargeRebate;
		if (rechargeRebate == null)
			return;
		
		//获取header信息
		int rechargeType = rechargeRebate.GetRechargeType();
		LoadTexture(rechargeType);

		//获取表格信息
		int rechargeNum = rechargeRebate.GetRechargeNum();
		int rebateRate = rechargeRebate.GetRate();
		m_AlreayRecharge.text = rechargeNum.ToString();
		// The rate is a percentage with integer division: 250 recharged at rate 20 gives 5000 /
		// 100 = 50, and 99 at rate 10 gives 990 / 100 = 9.
		int rebateNum = rechargeNum * rebateRate / 100;
		m_EnableRebate.text = rebateNum.ToString();
		
		//设置领取状态按钮
		int curState = rechargeRebate.GetState();
		SetBtnRoot(curState);
		
		//设置剩余天数
		int leftDays = rechargeRebate.GetLeftDays();
		// Days are followed by the localized "day" text, with "day" as fallback, so 3 gives "3"
		// plus that text.
		m_leftDay.text = leftDays.ToString() + CTextHelp.GetInstance().GetText("day", "day");

		// Cleared last so each server update redraws the page once.
		rechargeRebate.IsNewUpdate = false;
	}

	void SetBtnRoot(int curState)
	{
		// Values outside 0 to 2 leave all three roots as they were.
		switch(curState)
		{
		case 2:
			CMiscHelp.SetActive(m_disableGetBtn, true);
			CMiscHelp.SetActive(m_enableGetBtn, false);
			CMiscHelp.SetActive(m_alreadyGetBtn, false);
			break;
		case 1:
			CMiscHelp.SetActive(m_disableGetBtn, false);
			CMiscHelp.SetActive(m_enableGetBtn, true);
			CMiscHelp.SetActive(m_alreadyGetBtn, false);
			break;
		case 0:
			CMiscHelp.SetActive(m_disableGetBtn, false);
			CMiscHelp.SetActive(m_enableGetBtn, false);
			CMiscHelp.SetActive(m_alreadyGetBtn, true);
			break;
		default:
			break;
		}
	}

	void LoadTexture(int curRechargeType)
	{
		if (m_nRechargeType != curRechargeType)
		{
            m_nRechargeType = curRechargeType;
            // Type 5 takes the left icon from "DiamondConfigID"; any other type uses
            // "BindDiamondConfigID", which the right icon always uses.
            if (5 == m_nRechargeType)
            {
                // 返还元宝
                m_nLeftTexConfigID = CMiscConfig.GetInstance().GetInt("DiamondConfigID", 5);   // 读取配置中的元宝配置文件
            }
            else
            {
                // 返还绑定元宝
                m_nLeftTexConfigID = CMiscConfig.GetInstance().GetInt("BindDiamondConfigID", 14); // 读取配置中的绑定元宝配置文件
            }
            m_nRightTexConfigID = CMiscConfig.GetInstance().GetInt("BindDiamondConfigID", 14);// 读取配置中的绑定元宝配置文件

            // 读取显示的道具
            m_bLeftTexDone = CMiscHelp.SetTextureIcon(m_leftTex, CShopManager.GetIconPath(m_nLeftTexConfigID), m_org_LeftTexSize);
            m_bRightTexDone = CMiscHelp.SetTextureIcon(m_rightTex, CShopManager.GetIconPath(m_nRightTexConfigID), m_org_RightTexSize);
		}
	}
	
	void OnClickAccept()
	{
        CActivityManager.GetInstance().AcceptAward();
        // Shows the claimed root at once without waiting for the next update; the other roots stay
        // as they are until SetBtnRoot runs again.
        CMiscHelp.SetActive(m_alreadyGetBtn, true);
	}

    /// <summary>
    /// Previews the item shown in the left icon; OnClickItem1 does the same for the right icon.
    /// </summary>
    void OnClickItem()
    {
        CShopManager.GetInstance().ItemPreview(m_nLeftTexConfigID);
    }

    void OnClickItem1()
    {
        CShopManager.GetInstance().ItemPreview(m_nRightTexConfigID);
    }
}
