/*
 * Shows a popup of newly received items. Init takes the pending count from GetItemWndManager and
 * uses its parity to choose between the even layout with four slots and the odd layout with five.
 * BeginShowItem pops one item list, activates one slot per item and sends each slot an "Init"
 * message with its CDataArray. BeginShowItem also raises IsItemEffectShowing and schedules
 * OnEndShowItem for 1.5 seconds later. The end handler clears that flag, hides every slot and
 * closes the ItemGetBox page. OnPageInit must fill the slot arrays before Init, because the reset
 * and layout code reads them.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;

public class uiMonoItemGet : MonoBehaviour
{
    public void OnPageInit()
    {
        if (false == isPageInit)
        {
            isPageInit = true;
            m_BeginGetItemWnd = transform.Find("panel/uiRootMin/CommonGetItem");

            m_OddRoot = transform.Find("panel/uiRootMin/CommonGetItem/Odd");
            m_EvenRoot = transform.Find("panel/uiRootMin/CommonGetItem/Even");

            m_OddObjs = new Transform[5];
            m_OddObjs[0] = transform.Find("panel/uiRootMin/CommonGetItem/Odd/obj0");
            m_OddObjs[1] = transform.Find("panel/uiRootMin/CommonGetItem/Odd/obj1");
            m_OddObjs[2] = transform.Find("panel/uiRootMin/CommonGetItem/Odd/obj2");
            m_OddObjs[3] = transform.Find("panel/uiRootMin/CommonGetItem/Odd/obj3");
            m_OddObjs[4] = transform.Find("panel/uiRootMin/CommonGetItem/Odd/obj4");

            m_EvenObjs = new Transform[4];
            m_EvenObjs[0] = transform.Find("panel/uiRootMin/CommonGetItem/Even/obj0");
            m_EvenObjs[1] = transform.Find("panel/uiRootMin/CommonGetItem/Even/obj1");
            m_EvenObjs[2] = transform.Find("panel/uiRootMin/CommonGetItem/Even/obj2");
            m_EvenObjs[3] = transform.Find("panel/uiRootMin/CommonGetItem/Even/obj3");

            // The "Midi/GetRes" clip is fetched once here and played by each successful Init.
            m_midi = IResourceManager.GetInstance().GetAudioClip("Midi/GetRes");
        }
    }

    void Awake()
    {
        ResetItem();
    }

    void OnDestroy()
    {
        ResetItem();

        // Clears the manager flag so that destroying the popup in the middle of its display does
        // not leave the effect marked as showing.
        GetItemWndManager.GetInstance().IsItemEffectShowing = false;
    }

    void OnShowNext()
    {
        // Closes the current batch through the end handler, which also hides the page, before Init
        // shows the next batch.
        OnEndShowItem(false, 0, 0);
        Init();
    }

    public void Init()
    {
        int count = GetItemWndManager.GetInstance().GetItemShowCount();
        // With nothing pending, Init leaves the popup untouched and plays no sound.
        if (count == 0)
        {
            return;
        }

        // Parity picks the layout. For example, a count of 3 uses the odd root with its five
        // slots, and a count of 4 uses the even root with four slots.
        bool isEven = (count % 2) == 0;
        if (isEven)
        {
            CMiscHelp.SetActive(m_EvenRoot, true);
            CMiscHelp.SetActive(m_OddRoot, false);
            m_RootObjs = m_EvenObjs;
        }
        else
        {
            CMiscHelp.SetActive(m_EvenRoot, false);
            CMiscHelp.SetActive(m_OddRoot, true);
            m_RootObjs = m_OddObjs;
        }

        BeginShowItem();
        if (null != m_midi)
        {
            IHelp.GetSoundManager().PlayOnce(m_midi);
        }
    }

    private void BeginShowItem()
    {
        List<CDataArray> listItem = GetItemWndManager.GetInstance().Pop();
        if (listItem == null)
        {
            return;
        }

        if (m_BeginGetItemWnd != null)
        {
            m_BeginGetItemWnd.gameObject.SetActive(true);
            m_BeginGetItemWnd.transform.localScale = Vector3.one;
        }

        int size = listItem.Count;
        for (int i = 0; i < size; i++)
        {
            // Slots are filled by list position. SendMessage with DontRequireReceiver lets slots
            // without an Init receiver pass silently.
            Transform child = m_RootObjs[i];
            CMiscHelp.SetActive(child, true);
            if (child != null)
            {
                child.SendMessage("Init", listItem[i], SendMessageOptions.DontRequireReceiver);
            }
        }

        GetItemWndManager.GetInstance().IsItemEffectShowing = true;

        // Stopping any earlier end event first keeps only one timer pending, so a new batch
        // restarts the full 1.5 seconds.
        IHelp.GetEventManager().StopEvent(OnEndShowItem);
        IHelp.GetEventManager().PushOnce(1.5f, OnEndShowItem);
    }

    private void OnEndShowItem(bool firstCall, float fTimeDelta, int userData)
    {
        GetItemWndManager.GetInstance().IsItemEffectShowing = false;
        
        ResetItem();
        CMiscHelp.SetActive(m_BeginGetItemWnd, false);
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_ItemGetBox);
    }

    /// <summary>
    /// Hides both roots and every slot of both layouts and drops the chosen layout, so the next
    /// Init starts from a blank popup.
    /// </summary>
    private void ResetItem()
    {
        m_RootObjs = null;
        CMiscHelp.SetActive(m_EvenRoot, false);
        CMiscHelp.SetActive(m_OddRoot, false);
        int nEvenSize = m_EvenObjs.Length;
        for (int i = 0; i < nEvenSize; i++)
        {
            CMiscHelp.SetActive(m_EvenObjs[i], false);
        }

        int nOddSize = m_OddObjs.Length;
        for (int i = 0; i < nOddSize; i++)
        {
            CMiscHelp.SetActive(m_OddObjs[i], false);
        }
    }

    private Transform m_BeginGetItemWnd;

    private Transform m_OddRoot;
    private Transform m_EvenRoot;

    private Transform[] m_OddObjs;
    private Transform[] m_EvenObjs;

    private AudioClip m_midi;

    #region page init

    private bool isPageInit = false;

    #endregion

    #region mono_lua_controller

    /// <summary>
    /// The slot array of the layout chosen by Init, either m_EvenObjs or m_OddObjs. It is null
    /// after ResetItem.
    /// </summary>
    private Transform[] m_RootObjs;

    #endregion
}
