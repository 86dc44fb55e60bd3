/*
 * A spectrum entry that shows either an active or an inactive root, each with its own label. Both
 * labels get the text for key "MagicWorkShop_Spectrum_" plus the id. OnPageInit runs once, guarded
 * by isPageInit, and starts the item in the inactive state.
 */
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Resource;

public class uiSpectrumItem : MonoBehaviour
{
	public void OnPageInit()
	{
		if (this.isPageInit)
		{
			return;
		}
		this.isPageInit = true;
		this.m_activeLabel = base.transform.GetChildComponent<UILabel>("root/active/label");
		this.m_disActiveLabel = base.transform.GetChildComponent<UILabel>("root/disactive/label");
		this.m_activeRoot = base.transform.GetChildComponent<Transform>("root/active");
		this.m_disActiveRoot = base.transform.GetChildComponent<Transform>("root/disactive");
		this.m_activeRoot.SetActive(false);
		this.m_disActiveRoot.SetActive(true);
	}

	private void Start()
	{
		this.OnPageInit();
	}

	public void InitUi(int i)
	{
		this.spectrumId = i;
		// The labels are null until OnPageInit has run, so InitUi called before Start sets only
		// spectrumId; for i = 3 the key is "MagicWorkShop_Spectrum_3".
		if (this.m_activeLabel != null)
		{
			this.m_activeLabel.text = CTextHelp.GetInstance().GetText("MagicWorkShop_Spectrum_" + i.ToString(), string.Empty);
		}
		if (this.m_disActiveLabel != null)
		{
			this.m_disActiveLabel.text = CTextHelp.GetInstance().GetText("MagicWorkShop_Spectrum_" + i.ToString(), string.Empty);
		}
	}

	public void OnClick()
	{
	}

	private void OnActive()
	{
		this.m_activeRoot.SetActive(true);
		this.m_disActiveRoot.SetActive(false);
	}

	/// <summary>
	/// Needs OnPageInit to have run, because the roots are cached there.
	/// </summary>
	public void OnDisactive()
	{
		this.m_activeRoot.SetActive(false);
		this.m_disActiveRoot.SetActive(true);
	}

	public uiSpectrumItem()
	{
	}

	private UILabel m_activeLabel;

	private UILabel m_disActiveLabel;

	private Transform m_activeRoot;

	private Transform m_disActiveRoot;

	private int spectrumId;

	private bool isPageInit;
}
