/*
 * Lazily created singleton that drives the couple love card. Outgoing requests are pushed into a
 * CDataArray and flushed: watering, gift claim, marriage reset or give-up, love log and intimacy
 * data. Incoming results are forwarded to a uiCouples component bound from the PersonPage_LoveCard
 * delay-bind window and cached in mUICouples. SetCoupleInf, SetCoupleWater and
 * SetCoupleInfo_AfterGetGift bind that component before using it, while ReliveLovers, GiftResult
 * and AddLoveValueInitUI rely on one bound earlier. The constructor reads the gift cap from misc
 * config and starts CurCoupleInfo as an empty CoupleInfo.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class CoupleCardManager
{
    /// <summary>
    /// Realtime stamp of the last watering request that was actually sent. It starts at 0, so the
    /// first call passes once two seconds of realtime have elapsed since startup.
    /// </summary>
    private float mTimerIndex = 0;
    private uiCouples mUICouples = null;

    private static CoupleCardManager s_Instance;

    int coupleGiftMaxValue = 0;
    /// <summary>
    /// Creates the instance on first call; the private constructor keeps every other path from
    /// making a second one.
    /// </summary>
    public static CoupleCardManager GetInstance()
    {
        if (s_Instance != null)
        {
            return s_Instance;
        }

        s_Instance = new CoupleCardManager();

        return s_Instance;
    }

    /// <summary>
    /// Opens the love card window when no component is bound yet, binds the component from the
    /// delay-bind window, then initialises it with the given couple. If binding yields nothing, the
    /// couple is not shown.
    /// </summary>
    public void SetCoupleInf(CoupleInfo couple)
    {
        if (null == CouplesInstance)
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_LoveCard);
        }

        if (CouplesInstance == null)
        {
            GameObject obj = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_LoveCard);
            if (obj != null)
            {
                CouplesInstance = obj.GetComponent<uiCouples>();
            }
        }

        if (CouplesInstance != null)
        {
            CouplesInstance.Init(couple);
        }
    }

    public CoupleInfo CurCoupleInfo
    {
        get;
        set;
    }

    public void AddLoveValueInitUI(int addValue,int finalValue,int loveLevel)
    {
        if (CouplesInstance != null)
        {
            CouplesInstance.InitLoveValueAdd(addValue, finalValue, loveLevel);
        }
    }


    /// <summary>
    /// Rebinds the component on every call rather than only when it is missing, then refreshes it
    /// from CurCoupleInfo, so that info must be updated before this runs.
    /// </summary>
    public void SetCoupleInfo_AfterGetGift()
    {
        GameObject obj = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_LoveCard);
        if (obj != null)
        {
            CouplesInstance = obj.GetComponent<uiCouples>();
        }
        
        if (CouplesInstance != null)
        {
            CouplesInstance.SetCoupleInfo_AfterGetGift(CurCoupleInfo);
        }
    }

    public void SetCoupleWater(int add,int qinmidu,int times,int loveLevel)
    {
        if (CouplesInstance == null)
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_LoveCard);
        }
        // ShowUI does not set CouplesInstance, so the window component is bound here when it is
        // still missing.
        if (CouplesInstance == null)
        {
            GameObject obj = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_LoveCard);
            if (obj != null)
            {
                CouplesInstance = obj.GetComponent<uiCouples>();
            }
        }
        if (CouplesInstance != null)
        {
            CouplesInstance.RefreshInfo(add, qinmidu, times, loveLevel);
        }
    }

    public void WaterTree()
    {
        // Two-second throttle by realtime: a call at 10.5 s after one sent at 9.0 s shows the
        // too-fast hint and sends nothing, while a call at 11.0 s sends and moves the stamp.
        // Rejected calls leave the stamp unchanged.
        float time = Time.realtimeSinceStartup;
        if (time - mTimerIndex < 2.0f)
        {
            CMsgManager.GetInstance().PushHint(CTextHelp.GetInstance().GetText("click_too_fast_to_response"), true);
            return;
        }
        mTimerIndex = time;
        CDataArray arrayData = new CDataArray();
        arrayData.Push((int)D2S_MSGID.D2S_MSGID_MAKE_WATER);
        arrayData.Flush();
    }

    public void GetGift()
    {
        CDataArray arrayData = new CDataArray();
        arrayData.Push((int)D2S_MSGID.D2S_MSGID_GET_GIFT);
        arrayData.Flush();
    }

	/// <summary>
	/// Sends the marriage reset message followed by the caller's type value.
	/// </summary>
	public void RemoveReliveLover(int type)
	{
		CDataArray arrayData = new CDataArray();
		arrayData.Push((int)D2S_MSGID.MSGID_RESET_MARRIAGE);
		arrayData.Push(type);
		arrayData.Flush();
	}

	public void BreakMarry()
	{
		CDataArray arrayData = new CDataArray();
		arrayData.Push((int)D2S_MSGID.MSGID_GIVEUP_MARRIAGE);
		arrayData.Flush();
	}

	/// <summary>
	/// Forwards straight to the component bound earlier; no binding happens here.
	/// </summary>
	public void ReliveLovers(int type, int time, long firstUserId)
	{
		CouplesInstance.ReliveLovers(type, time, firstUserId);
	}

    public void GiftResult(int result)
    {
        CouplesInstance.OnFreshGift(result);
        
    }

    public void RequestLoveLog()
    {
        CDataArray arrayData = new CDataArray();
        arrayData.Push((int)D2S_MSGID.D2S_MSGID_LOVE_HIS);
        arrayData.Flush();
    }

    

    private uiCouples CouplesInstance
    {
        get { return mUICouples; }
        set { mUICouples = value; }
    }
    public int GetCoupleGiftMaxValue()
    {
        return coupleGiftMaxValue;
    }

    public int CurAchieveGiftValue
    { get; set; }

	
    /// <summary>
    /// Asks for intimacy data about the card currently targeted by logicCardManager, sending its
    /// user id after the message id.
    /// </summary>
    public void RequireCoupleData()
    {
        long lTargetUID = logicCardManager.GetInstance().GetTargetUserID();
		
        CDataArray arrayData = new CDataArray();
        arrayData.Push((int)D2S_MSGID.D2S_MSGID_SEND_QINMIDU);
        arrayData.Push(lTargetUID);
        arrayData.Flush();
    }

    private CoupleCardManager()
    {
        // Gift cap read from misc config, 2500 when the key is absent. GetCoupleGiftMaxValue
        // returns this value as read here.
        coupleGiftMaxValue = CMiscConfig.GetInstance().GetInt("coupleGiftMaxValue", 2500);
        CurCoupleInfo = new CoupleInfo();
    }
}
