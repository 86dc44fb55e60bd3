/*
 * Row widget that turns one LoveHisData into text: type picks a template from CTextHelp, the p
 * fields fill its placeholders, and the time goes into a second label. OnPageInit must bind both
 * labels before Init is called.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Framework.Misc;

public class uiLoveHisItem : MonoBehaviour 
{	
	private UILabel mLabel1;
	private UILabel mLabel2;
	
	//! 初始化函数
	public void OnPageInit()
	{
		mLabel1 = transform.Find("NR").GetComponent<UILabel>();
		mLabel2 = transform.Find("time").GetComponent<UILabel>();
	}

	public void Init(LoveHisData lhd)
	{
		string text = "";
		string s = "";
		
		// Types outside 1 to 7 match no case, so the content label keeps whatever text it already
		// had.
		switch (lhd.type)
		{
			case 1:
				 text = CTextHelp.GetInstance().GetText("couple_his_1");
				 s = string.Format(text, lhd.p1, lhd.p2);
				 mLabel1.text = s;
				break;
			case 2:
				text = CTextHelp.GetInstance().GetText("couple_his_2");
				s = string.Format(text, lhd.p1);
				mLabel1.text = s;
				break;
			case 3:
				text = CTextHelp.GetInstance().GetText("couple_his_3");
				// p2 must be a numeric shop id here because int.Parse throws otherwise; when the
				// shop has no name for that id, the raw p2 string is shown instead.
				string sp = CShopConfig.GetInstance().GetName(int.Parse(lhd.p2));
				if (sp == "")
				{
					sp = lhd.p2;
				}
				s = string.Format(text, lhd.p1, sp, lhd.p3);
				mLabel1.text =s;
				break;
			case 4:
				
				text = CTextHelp.GetInstance().GetText("couple_his_4");
				s = string.Format(text, lhd.p1);
				mLabel1.text = s;
				break;
			case 5:
				text = CTextHelp.GetInstance().GetText("couple_his_5");
				// Type 5 shows the template as it is, with no fields filled in.
				mLabel1.text = text;
				break;
			case 6:
				text = CTextHelp.GetInstance().GetText("couple_his_6");
				s = string.Format(text, lhd.p1, lhd.p2, lhd.p3);
				mLabel1.text = s;
				break;
			case 7:
				text = CTextHelp.GetInstance().GetText("couple_his_7");
				s = string.Format(text, lhd.p1, lhd.p2);
				mLabel1.text = s;
				break;
		}
		mLabel2.text = lhd.time;
	}	
}
