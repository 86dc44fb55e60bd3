/*
 * Shows one cumulative-draw reward box and refreshes it every frame from the reward set by
 * SetData. OnPageInit must run before the first Update with data, because Update writes to the
 * labels and sprite it looks up. The box art and the visible label switch on two conditions:
 * whether the reward's threshold is above the current lottery count, or whether the reward is
 * already drawn.
 */
using System;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;

public class uiBoxItem : MonoBehaviour
{
    UISprite                             m_iconTexture ;
    UILabel                              m_text ;
    UILabel                              m_text1 ;
    ZaldaDor.Logic.CLotteryNew.CReward    m_data = null;

    public void OnPageInit()
    {
        m_iconTexture   = transform.Find("baoxiang").GetComponent<UISprite>();
        m_text          = transform.Find("text 6").GetComponent<UILabel>();
        m_text1         = transform.Find("text 7").GetComponent<UILabel>();
    }

    public void SetData(ZaldaDor.Logic.CLotteryNew.CReward data)
    {
        m_data = data;
    }

    void Update()
    {
        // Until SetData supplies a reward, Update does nothing, so the labels keep whatever they
        // had.
        if (m_data == null)
        {
            return;
        }

        // A drawn box (_isDraw == 1) shows the same text on both labels; otherwise both show the
        // cumulative threshold.
        if (m_data._isDraw == 1)
        {
            m_text1.text = CTextHelp.GetInstance().GetText("LotteryGetAward2");
            m_text.text  = CTextHelp.GetInstance().GetText("LotteryGetAward2");
        }
        else
        {
            m_text.text = String.Format(CTextHelp.GetInstance().GetText("LotteryCount"), m_data._cumulativeCout);
            m_text1.text = String.Format(CTextHelp.GetInstance().GetText("LotteryCount"), m_data._cumulativeCout);
        }

        // The first sprite and m_text are used when the threshold is not yet reached or the reward
        // is taken; otherwise the second sprite and m_text1 are used.
        if (m_data._cumulativeCout > ZaldaDor.Logic.CLotteryNew.GetInstance().GetCurLotteryData()._lotteryCount || m_data._isDraw==1)
        {
            // The sprite is assigned only when it differs, so a frame with no change does not
            // reset it.
            if (m_iconTexture.spriteName != "ANbiaoxiang")
            {
                m_iconTexture.spriteName = "ANbiaoxiang";
            }
            CMiscHelp.SetActive(m_text,true);
            CMiscHelp.SetActive(m_text1, false);
        }
        else
        {
            if (m_iconTexture.spriteName != "LANGbiaoxiang")
            {
                m_iconTexture.spriteName = "LANGbiaoxiang";
            }
            CMiscHelp.SetActive(m_text, false);
            CMiscHelp.SetActive(m_text1, true);
        }
    }
}
