/*
 * Drives a page where the player picks how many diamonds to exchange, sees the matching coin
 * amount, and sends the count as an exchange request. After the page is shown, every change to the
 * count goes through UpdateAmount. UpdateAmount clamps the count between 1 and the player's
 * "DCash" property and refreshes the three labels. The buttons add fixed steps, and holding the
 * add or subtract button lets Update repeat steps of 10. Press handlers reset both hold timers and
 * set one direction flag, and release handlers clear them. OnPageInit must run before OnPageShow
 * or UpdateAmount, because it finds the labels they write to.
 */
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Level;
using ZaldaDor.Logic;
using ZaldaDor.Net;


using ZaldaDor;


public class uiExchange : MonoBehaviour
{
    private GameObject m_uiRoot;

    private UILabel m_exchangeCountLabel = null;
    private UILabel m_exchangeDiamond = null;
    private UILabel m_exchangeCoinNum = null;

    /// <summary>
    /// Selected diamond count. OnPageShow sets it to 1, and after that only UpdateAmount changes
    /// it.
    /// </summary>
    private int m_exchangeCount;
    /// <summary>
    /// Milliseconds held since the last repeat step. Each step takes off one interval, so the
    /// excess carries over to the next step.
    /// </summary>
    private long m_pressTime = 0;
    /// <summary>
    /// Total milliseconds of the current hold. It picks the repeat interval and is never reduced
    /// until release.
    /// </summary>
    private long m_pressTime_1 = 0;

    private bool m_pressAdd = false;
    private bool m_pressSubtrac = false;
    /// <summary>
    /// Deltas are cut to whole milliseconds and at most one step fires per frame. Repeats start
    /// after about 1000 ms of holding. For the first 5000 ms a step fires when m_pressTime passes
    /// 1100 and then drops by 100, for example 1104 becomes 1004, so the next step comes about 97
    /// ms later.
    /// </summary>
    void Update()
    {
        if (m_pressAdd)
        {
            m_pressTime += (long)(Time.deltaTime * 1000);
            m_pressTime_1 += (long)(Time.deltaTime * 1000);
            if (m_pressTime_1 > 5000)
            {
                // Past 5000 ms the threshold falls to 1050 and each step takes off only 50, which
                // roughly doubles the repeat rate.
                if (m_pressTime > 50 + 1000)
                {
                    UpdateAmount(m_exchangeCount + 10);
                    m_pressTime -= 50;
                }
            }
            else
            {
                if (m_pressTime > 100 + 1000)
                {
                    UpdateAmount(m_exchangeCount + 10);
                    m_pressTime -= 100;
                }
            }
        }

        if (m_pressSubtrac)
        {
            m_pressTime += (long)(Time.deltaTime * 1000);
            m_pressTime_1 += (long)(Time.deltaTime * 1000);
            if (m_pressTime_1 > 5000)
            {
                if (m_pressTime > 50 + 1000)
                {
                    UpdateAmount(m_exchangeCount - 10);
                    m_pressTime -= 50;
                }

            }
            else
            {
                if (m_pressTime > 100 + 1000)
                {
                    UpdateAmount(m_exchangeCount - 10);
                    m_pressTime -= 100;
                }
            }
        }
    }

    /// <summary>
    /// Dispatches by the clicked object's name, and names not listed here are ignored.
    /// </summary>
    private void OnBtnClickCallback(GameObject destObj)
    {
        if (null == destObj)
        {
            return;
        }
        switch (destObj.name)
        {
            case "btnExchange0":
                {
                    // Sends the current count as it stands, already clamped by UpdateAmount.
                    CExchangeManager.GetInstance().SendExchangeRequest(m_exchangeCount);
                }
                break;

            case "btnClose":
                {
                    CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Exchange);
                }
                break;


            default:
                break;
        }
    }


    private bool isPageInit = false;
    /// <summary>
    /// The isPageInit guard keeps later calls from redoing the child lookups.
    /// </summary>
    public void OnPageInit()
    {
        if (isPageInit)
            return;

        isPageInit = true;

        m_uiRoot = transform.Find("uiRootMin/root").gameObject;

        m_exchangeCountLabel = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/root/cellLeft/Exchangecon 1/exchangeTimes");
        m_exchangeDiamond = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/root/cellLeft/Exchangebg/numbers2/cztxt");
        m_exchangeCoinNum = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/root/cellLeft/Exchangebg 1/numbers2/cztxt 1");
        CWndController.GetInstance().SetAnimationRoot(enumPersonPage.PersonPage_Exchange, new GameObject[] { m_uiRoot });
    }

    /// <summary>
    /// Sets the count to 1 directly, without UpdateAmount's clamp or currency check. The coin label
    /// multiplies the count by the "ExchangeRate" config, which defaults to 10 for the EN or THAI
    /// language and 100 otherwise.
    /// </summary>
    private void OnPageShow()
    {
        m_exchangeCount = 1;
        m_exchangeCountLabel.text = m_exchangeCount.ToString();
        m_exchangeDiamond.text = "x" + CMiscHelp.ToCacheFormatFull(m_exchangeCount);
        if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0 || string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)
            m_exchangeCoinNum.text = "x" + CMiscHelp.ToCacheFormatFull(m_exchangeCount * CMiscConfig.GetInstance().GetInt("ExchangeRate", 10));
        else
            m_exchangeCoinNum.text = "x" + CMiscHelp.ToCacheFormatFull(m_exchangeCount * CMiscConfig.GetInstance().GetInt("ExchangeRate", 100));
    }

    private void OnPageHide()
    {
    }


    /// <summary>
    /// Leaves everything unchanged when the diamond currency check fails. The lower bound is tested
    /// first, and the upper bound only when the amount is at least 1. Example: with DCash 250 and a
    /// count of 100, adding 200 gives 300, which is clamped to 250.
    /// </summary>
    private void UpdateAmount(int newAmount)
    {
        if (!CurrencyGetManager.CheckCurrencyState(enumCurrencyType.DIAMOND, 1))
        {
            return;
        }
        int diamond = IHelp.GetMainRole().GetNetProperty().GetInt("DCash");

        if (newAmount < 1)
        {
            newAmount = 1;
        }
        else if (newAmount > diamond)
        {
            newAmount = diamond;
        }

        m_exchangeCount = newAmount;
        m_exchangeCountLabel.text = CMiscHelp.ToCacheFormatFull(newAmount);
        m_exchangeDiamond.text = "x" + CMiscHelp.ToCacheFormatFull(newAmount);

        if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0 || string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)
            m_exchangeCoinNum.text = "x" + CMiscHelp.ToCacheFormatFull(newAmount * CMiscConfig.GetInstance().GetInt("ExchangeRate", 10));
        else
            m_exchangeCoinNum.text = "x" + CMiscHelp.ToCacheFormatFull(newAmount * CMiscConfig.GetInstance().GetInt("ExchangeRate", 100));
    }

    #region buttonCallBack
    /// <summary>
    /// Clears the subtract flag so only one direction repeats, and restarts both timers.
    /// </summary>
    private void OnPressAdd()
    {
        m_pressTime = 0;
        m_pressTime_1 = 0;
        m_pressAdd = true;
        m_pressSubtrac = false;
    }
    private void OnPressSubtract()
    {
        m_pressTime = 0;
        m_pressTime_1 = 0;
        m_pressAdd = false;
        m_pressSubtrac = true;
    }
    /// <summary>
    /// Clears only its own flag, so releasing one button does not stop a hold on the other.
    /// </summary>
    private void OnReleaseSubtract()
    {
        m_pressTime = 0;
        m_pressTime_1 = 0;
        m_pressSubtrac = false;
    }

    private void OnReleaseAdd()
    {
        m_pressTime = 0;
        m_pressTime_1 = 0;
        m_pressAdd = false;
    }

    /// <summary>
    /// Requests the full DCash balance, which the upper clamp then leaves as it is.
    /// </summary>
    private void OnClickMaxButton()
    {
        UpdateAmount(IHelp.GetMainRole().GetNetProperty().GetInt("DCash"));
    }

    private void OnClickOneButton()
    {
        UpdateAmount(m_exchangeCount + 100);
    }

    private void OnClickTwoButton()
    {
        UpdateAmount(m_exchangeCount + 200);
    }

    private void OnClickFiveButton()
    {
        UpdateAmount(m_exchangeCount + 500);
    }

    private void OnSubtract()
    {
        UpdateAmount(m_exchangeCount - 1);
    }

    private void OnAdd()
    {
        UpdateAmount(m_exchangeCount + 1);
    }
    #endregion


}
