/*
 * Fills one row of a guild challenge ranking list. OnPageInit must run before SetData because it
 * looks up the row's widgets.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;

public class uiGuildChallengeCell : MonoBehaviour
{
	private UISprite m_cellBG;
	private UILabel m_cellName;
	private UILabel m_cellScore;
	private UISprite m_cellRank;
	private UILabel m_cellNum;

	public void OnPageInit()
    {
		m_cellBG = CMiscHelp.GetChildComponent<UISprite>(this.transform, "root/bg");
		m_cellName =  CMiscHelp.GetChildComponent<UILabel>(this.transform, "root/name");
		m_cellScore = CMiscHelp.GetChildComponent<UILabel>(this.transform, "root/score");
		m_cellRank = CMiscHelp.GetChildComponent<UISprite>(this.transform, "root/logo");
		m_cellNum =  CMiscHelp.GetChildComponent<UILabel>(this.transform, "root/num");
	}

	public void SetData(int rank , ChallengeUserInfo info)
	{
		// Alternate rows are shaded: even ranks get alpha 0.5 and odd ranks get 1.
		this.m_cellBG.alpha = rank%2 == 0 ? 0.5f : 1;
		this.m_cellName.text = info.UserName;
		this.m_cellScore.text = info.UserRec.ToString();
		// Any rank below 4 (including 0 or negatives) shows the medal sprite, whose sprite name is
		// the rank itself, e.g. "2". Higher ranks show the number label instead.
		if (rank < 4)
		{
			CMiscHelp.SetActive(this.m_cellRank.gameObject,true);
			CMiscHelp.SetActive(this.m_cellNum.gameObject, false);
			this.m_cellRank.spriteName = rank.ToString();
		}else
		{
			CMiscHelp.SetActive(this.m_cellRank.gameObject,false);
			CMiscHelp.SetActive(this.m_cellNum.gameObject, true);
			this.m_cellNum.text = rank.ToString();
		}
	}
}
