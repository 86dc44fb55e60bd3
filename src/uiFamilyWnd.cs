/*
 * A family window that shows one relationship group at a time: elders, peers or juniors. The group
 * is picked by CFamilyManager.curMainType when the page is shown. OnPageInit caches the group
 * panels, the title, and a share button label. OnPageShow wires the group's person items, hides
 * the gold and diamond bar, and sets the title with the viewed user's name. OnPageHide restores
 * the bar. Each frame, Update sets the share label from the main role's ShareForPaid property.
 * Clicking a person calls OnMouseOut on the listed items, then OnBtnClk on the clicked one.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor;
using ZaldaDor.Logic;
using System.Collections.Generic;

public class uiFamilyWnd : IMonoBase
{
    /// <summary>
    /// Each entry's integer value names its child object, as "peopleitem" followed by that number
    /// under the group's panel.
    /// </summary>
    ZaldaDor.Logic.enumFamilyType[] m_elderList = new ZaldaDor.Logic.enumFamilyType[] { ZaldaDor.Logic.enumFamilyType.enumFamilyType_father, ZaldaDor.Logic.enumFamilyType.enumFamilyType_mother, ZaldaDor.Logic.enumFamilyType.enumFamilyType_god_father, ZaldaDor.Logic.enumFamilyType.enumFamilyType_god_mother };
	ZaldaDor.Logic.enumFamilyType[] m_peersList = new ZaldaDor.Logic.enumFamilyType[] { ZaldaDor.Logic.enumFamilyType.enumFamilyType_older_brother, ZaldaDor.Logic.enumFamilyType.enumFamilyType_second_older_brother, ZaldaDor.Logic.enumFamilyType.enumFamilyType_second_younger_brother, ZaldaDor.Logic.enumFamilyType.enumFamilyType_younger_brother, ZaldaDor.Logic.enumFamilyType.enumFamilyType_older_sister, ZaldaDor.Logic.enumFamilyType.enumFamilyType_second_older_sister, ZaldaDor.Logic.enumFamilyType.enumFamilyType_second_younger_sister, ZaldaDor.Logic.enumFamilyType.enumFamilyType_younger_sister, ZaldaDor.Logic.enumFamilyType.enumFamilyType_lovers };
	ZaldaDor.Logic.enumFamilyType[] m_juniorList = new ZaldaDor.Logic.enumFamilyType[] { ZaldaDor.Logic.enumFamilyType.enumFamilyType_son, ZaldaDor.Logic.enumFamilyType.enumFamilyType_god_son, ZaldaDor.Logic.enumFamilyType.enumFamilyType_god_daughter, ZaldaDor.Logic.enumFamilyType.enumFamilyType_daughter };

    Transform m_wndPeers;
    Transform m_wndJunior;
    Transform m_wndElder;
    List<uiFamilyitem> m_itemList;
    UILabel m_title;
    UILabel m_shareLabel;

    public override void OnPageInit()
    {
        m_wndPeers = FindTransform("uiRootMin/Peers");
        m_wndJunior = FindTransform("uiRootMin/Junior");
        m_wndElder = FindTransform("uiRootMin/Elder");
        m_title = FindLabel("uiRootMin/title/Label");
        m_shareLabel = FindLabel("uiRootMin/shareBtn/root/ShareLabel");

        // Share is bound once here, while person items are bound again on each page show.
        BindBtnClk("uiRootMin/shareBtn", OnShareClick);
    }

    public override void OnPageShow()
    {
        // This registers the window for update frames so that Update runs while the page is shown.
        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);

        // The list is rebuilt on every show, so it holds only the items of the group shown this
        // time.
        m_itemList = new List<uiFamilyitem>();

        CMiscHelp.SetActive(m_wndPeers, false);
        CMiscHelp.SetActive(m_wndJunior, false);
        CMiscHelp.SetActive(m_wndElder, false);
        // Only the branch matching curMainType runs. Any other value leaves all three panels
        // hidden and the item list empty.
        if (CFamilyManager.GetInstance().curMainType == enumMainType.enumMainType_Peers)
        {
            for (int i = 0; i < m_peersList.Length; i++)
            {
                BindBtnClk("uiRootMin/Peers/peopleitem" + (int)m_peersList[i], ItemClick);
                uiFamilyitem item = transform.Find("uiRootMin/Peers/peopleitem" + (int)m_peersList[i]).GetComponent<uiFamilyitem>();
                // An item is added only when the child has a uiFamilyitem. Its family type is
                // taken from the array entry used to find it.
                if (item != null)
                {
                    item.m_familyType = m_peersList[i];
                    m_itemList.Add(item);
                }
            }
            CMiscHelp.SetActive(m_wndPeers, true);
        }
        else if (CFamilyManager.GetInstance().curMainType == enumMainType.enumMainType_Junior)
        {
            for (int i = 0; i < m_juniorList.Length; i++)
            {
                BindBtnClk("uiRootMin/Junior/peopleitem" + (int)m_juniorList[i], ItemClick);
                uiFamilyitem item = transform.Find("uiRootMin/Junior/peopleitem" + (int)m_juniorList[i]).GetComponent<uiFamilyitem>();
                if (item != null)
                {
                    item.m_familyType = m_juniorList[i];
                    m_itemList.Add(item);
                }
            }
            CMiscHelp.SetActive(m_wndJunior, true);
        }
        else if (CFamilyManager.GetInstance().curMainType == enumMainType.enumMainType_Elder)
        {
            for (int i = 0; i < m_elderList.Length; i++)
            {
                BindBtnClk("uiRootMin/Elder/peopleitem" + (int)m_elderList[i], ItemClick);
                uiFamilyitem item = transform.Find("uiRootMin/Elder/peopleitem" + (int)m_elderList[i]).GetComponent<uiFamilyitem>();
                if (item != null)
                {
                    item.m_familyType = m_elderList[i];
                    m_itemList.Add(item);
                }
            }
            CMiscHelp.SetActive(m_wndElder, true);
        }

        // close gold diamond status bar
        Camera cam = IHelp.GetUICamera();
        if (null != cam)
        {
            // DontRequireReceiver keeps the call quiet if nothing on the camera object handles
            // ShowGoldDiamondRoot.
            cam.gameObject.SendMessage("ShowGoldDiamondRoot", false, SendMessageOptions.DontRequireReceiver);
        }

        string name;
        // The main role's own name is used when viewing your own family. Otherwise the name comes
        // from the cached user card for curUserid.
        if (CFamilyManager.GetInstance().curUserid == IHelp.GetMainRole().GetUserId())
        {
            name = IHelp.GetMainRole().GetNetProperty().GetWideStr("Name", "");
        }
        else
        {
            name = logicCardManager.GetInstance().GetUserCardInfo(CFamilyManager.GetInstance().curUserid).GetWideStr(ZaldaDor.Logic.enumCardParams.enumCardParam_Name);
        }
        // The localized "taitou" text is used as a format string, with the name as argument {0}.
        m_title.text = string.Format(CTextHelp.GetInstance().GetText("taitou"), name);
    }

    public override void OnPageHide()
    {
        Camera cam = IHelp.GetUICamera();
        if (null != cam)
        {
            // This undoes the hiding done in OnPageShow.
            cam.gameObject.SendMessage("ShowGoldDiamondRoot", true, SendMessageOptions.DontRequireReceiver);
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void Update()
    {
        base.Update();

        // The label is refreshed every frame, so it follows ShareForPaid changes without a reshow.
        int amount = IHelp.GetMainRole().GetNetProperty().GetInt("ShareForPaid", 0);
        if (m_shareLabel != null)
        {
            if (amount > 0)
            {
                m_shareLabel.text = CTextHelp.GetInstance().GetText("ShareCharm");
            }
            else
            {
                m_shareLabel.text = "";
            }
        }
    }

    private void OnShareClick(GameObject obj)
    {
        // The clicked button object is passed to ShareManager, with an empty string as the second
        // argument.
        ShareManager.GetInstance().Share(obj, "");
    }

	void OnClose( GameObject go )
	{
		CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_FamilyWnd);
	}

    void ItemClick(GameObject go)
    {
        int i = 0;
        for (i = 0; i < m_itemList.Count; i++)
        {
            if (m_itemList[i] != go)
            {
                // m_itemList holds uiFamilyitem components while go is a GameObject.
                m_itemList[i].OnMouseOut();
            }
        }
        // The clicked object is expected to carry a uiFamilyitem, as each bound item was found
        // with one.
        go.GetComponent<uiFamilyitem>().OnBtnClk();
    }
}
