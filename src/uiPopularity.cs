/*
 * Drives the popularity screen, which has a gift-totals tab and a detail tab of interaction
 * records. OnPageInit must run first to cache children and set up the grid prefab. OnEnable hides
 * the 3D role, requests the target user's popularity data and subscribes SetSelfData and
 * SetGiftData to CIdolShowManager events; OnDisable undoes both. SetGiftData feeds InitGiftList,
 * which clones the prefab into a three-column grid. Update builds the detail list one row per
 * frame and keeps retrying the four total-icon loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

public class uiPopularity : MonoBehaviour {

    private DMListView recordList;
    private DMScrollWnd scrollWnd;

    public Transform myGiftsPanel;
    public Transform myGiftPanelActiveTag;
    public Transform myGiftPanelDisActiveTag;
    public Transform myDetailPanelActiveTag;
    public Transform myDetailPanelDisActiveTag;
    public UILabel gift_lable1;
    public UILabel gift_lable2;
    public Transform idolList;
    private Transform totalPraise;
    private Transform totalRose;
    private Transform totalLily;
    private Transform totalPerfume;
    private Transform totalCrystal;
    private Transform totalCloth;
    private UITexture roseIcon;
    private UITexture lilyIcon;
    private UITexture perfumeIcon;
    private UITexture crystalIcon;

    private string roseIconPath;
    private string lilyIconPath;
    private string perfumeIconPath;
    private string crysiconPath;

    bool roIsload;
    bool liIsload;
    bool perIsload;
    bool cryIsload;

    public Transform prompt;

    private GameObject mainRole;
    
    private PageType currentPage;

    /// <summary>
    /// Grid origin. The cell at row i, column j goes to (-240 + 180j, -80 - 80i), so index 4 (i=1,
    /// j=1) lands at (-60, -160).
    /// </summary>
    private Vector3 giftStartPos = new Vector3(-240, -80, 0);

    private float offsetX = 180;
    private float offSetY = 80;

    private Transform giftPrefab;

    private enum PageType
    {
        MyGift,
        Detail
    }

    private List<CGiftData> giftList  = new List<CGiftData>();

    /// <summary>
    /// Index of the next detail row Update will build. It returns to 0 when the Detail tab opens
    /// and after the last row is added.
    /// </summary>
    int listIndex = 0;
    /// <summary>
    /// User whose popularity is shown, read in OnEnable. It is also given to every detail row as
    /// the owner id.
    /// </summary>
    long targetUserId = 0;
    public void OnPageInit()
    {

        totalPraise = transform.Find("Pannal/Gifts/Wnd/TJ/root/giftCell0/label");

        totalRose = transform.Find("Pannal/Gifts/Wnd/TJ/root/giftCell1/label");

        totalLily = transform.Find("Pannal/Gifts/Wnd/TJ/root/giftCell2/label");

        totalPerfume = transform.Find("Pannal/Gifts/Wnd/TJ/root/giftCell3/label");

        totalCrystal = transform.Find("Pannal/Gifts/Wnd/TJ/root/giftCell4/label");

        totalCloth = transform.Find("Pannal/Gifts/Wnd/TJ/root/giftCell5/label");


        roseIcon = transform.Find("Pannal/Gifts/Wnd/TJ/root/giftCell1/icon").GetComponent<UITexture>();

        lilyIcon = transform.Find("Pannal/Gifts/Wnd/TJ/root/giftCell2/icon").GetComponent<UITexture>();

        perfumeIcon = transform.Find("Pannal/Gifts/Wnd/TJ/root/giftCell3/icon").GetComponent<UITexture>();

        crystalIcon = transform.Find("Pannal/Gifts/Wnd/TJ/root/giftCell4/icon").GetComponent<UITexture>();

        prompt.GetComponent<UILabel>().text = CIdolConfig.GetInstance().GetStr("no_interactive_record");
        
        recordList =  transform.Find("LB").GetComponent<DMListView>();
        recordList.SetEnumInfo(DMListView.Type.Vertical,DMListView.Allign.Min);
        // The page always opens on the gift tab.
        ChangePageType(PageType.MyGift);

        scrollWnd = myGiftsPanel.GetComponent<DMScrollWnd>();
        // The scroll range starts at zero, and InitGiftList only ever increases m_fMax.
        scrollWnd.m_fMax = 0;
        scrollWnd.m_fMin = 0;

        CIdolConfig config = CIdolConfig.GetInstance();
        giftPrefab = myGiftsPanel.Find("Wnd/GiftList/giftCell0");
        // The template sits at the grid origin and is hidden. CGift.Init reactivates each clone,
        // and InitGiftList moves it to its own slot.
        giftPrefab.transform.localPosition = giftStartPos;
        giftPrefab.gameObject.SetActive(false);

        CMiscHelp.SetActive(idolList, false);

        // Shop ids for the four icons in the totals row. Update loads them through the flags reset
        // below.
        roseIconPath = CShopManager.GetIconPath(30001);
        lilyIconPath = CShopManager.GetIconPath(30002);
        perfumeIconPath = CShopManager.GetIconPath(30003);
        crysiconPath = CShopManager.GetIconPath(30004);

        roIsload = false;
        liIsload = false;
        perIsload = false;
        cryIsload = false;

    }

    void OnEnable()
    {
        // Expects a scene object named "3DRoot"; the role under it stays hidden while this page is
        // enabled.
        mainRole = CMiscHelp.GetChildGameObject(GameObject.Find("3DRoot").transform, "roleRoot");
        if (mainRole != null) { mainRole.SetActive(false); }
        targetUserId = logicCardManager.GetInstance().GetTargetUserID();
        CIdolShowManager.GetInstance().RequestMyPopularityList(targetUserId);
        // Viewing your own id selects the "my" title string; any other id selects the "his"
        // string.
        if (targetUserId == IHelp.GetMainRole().GetUserId())
        {
            gift_lable1.text = CIdolConfig.GetInstance().GetStr("my_gift_title");
            gift_lable2.text = CIdolConfig.GetInstance().GetStr("my_gift_title");
        }
        else
        {
            gift_lable1.text = CIdolConfig.GetInstance().GetStr("his_gift_title");
            gift_lable2.text = CIdolConfig.GetInstance().GetStr("his_gift_title");
        }
        // Balanced by the removals in OnDisable, so a disabled page stops receiving the manager's
        // updates.
        CIdolShowManager.GetInstance().refreshSelfPopularity += SetSelfData;
        CIdolShowManager.GetInstance().refreshSelfPopularityInfo += SetGiftData;
     

    }

    void OnDisable()
    {
        CIdolShowManager.GetInstance().refreshSelfPopularity -= SetSelfData;
        CIdolShowManager.GetInstance().refreshSelfPopularityInfo -= SetGiftData;
        // Unity's overloaded != makes this false once the component is destroyed, so the role is
        // only restored from a live page.
        if (mainRole != null && this != null)
        {
            mainRole.SetActive(true);
        }
    }
	
    private void ChangePageToMyGift()
    {
        ChangePageType(PageType.MyGift);
    }

    private void ChangePageToDetail()
    {
        // Resetting the index makes Update rebuild the record list from its first row on the next
        // change.
        listIndex = 0;
        ChangePageType(PageType.Detail);
    }

    /// <summary>
    /// Swaps the active and inactive tab markers and the visible panel. The prompt is hidden only
    /// on the gift tab; on Detail, Update decides whether it shows.
    /// </summary>
    private void ChangePageType(PageType pageType)
    {
        switch (pageType)
        {
            case PageType.MyGift:
                {
                    currentPage = PageType.MyGift;
                    CMiscHelp.SetActive(myGiftPanelActiveTag,true);
                    CMiscHelp.SetActive(myGiftPanelDisActiveTag, false);
                    CMiscHelp.SetActive(myDetailPanelDisActiveTag, true);
                    CMiscHelp.SetActive(myDetailPanelActiveTag, false);

                    CMiscHelp.SetActive(recordList, false);
                    CMiscHelp.SetActive(myGiftsPanel, true);
                    CMiscHelp.SetActive(prompt, false);
                }
                break;
            case PageType.Detail:
                {
                    currentPage = PageType.Detail;
                    CMiscHelp.SetActive(myGiftPanelActiveTag, false);
                    CMiscHelp.SetActive(myGiftPanelDisActiveTag, true);
                    CMiscHelp.SetActive(myDetailPanelDisActiveTag, false);
                    CMiscHelp.SetActive(myDetailPanelActiveTag, true);

                    CMiscHelp.SetActive(myGiftsPanel, false);
                    CMiscHelp.SetActive(recordList, true);
                }
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Hides the role again each frame in case other code re-enables it while this page is
        // open.
        if (this != null && mainRole != null && mainRole.gameObject.activeSelf)
        {
            mainRole.SetActive(false);
        }
        if (currentPage == PageType.Detail)
        {
            if (CIdolShowManager.GetInstance().m_PopularityPlayId.Count == 0)
            {
                CMiscHelp.SetActive(prompt, true);
            }
            else
            {
                CMiscHelp.SetActive(prompt, false);
            }
            // Incremental rebuild. Index 0 clears the list, then each frame adds one row. When no
            // ids are left, the flag drops and the index resets. With 3 ids, frames add rows 0, 1
            // and 2, and the fourth frame ends the rebuild.
            if (CIdolShowManager.GetInstance().PopularityChanged == true)
            {
                if (listIndex == 0)
                {
                    recordList.DeleteAll();
                }
                if (CIdolShowManager.GetInstance().m_PopularityPlayId.Count > listIndex)
                {
                    recordList.Increase(1);
                    Transform item = recordList.GetChild(listIndex);
                    item.GetChild(0).GetComponent<uiPopularityCell>().
                        SetCurrentUserId(CIdolShowManager.GetInstance().m_PopularityPlayId[listIndex], targetUserId);
                    // Only rows 0–4 are asked for their details right after their ids are set.
                    if (listIndex < 5)
                    {
                        item.GetChild(0).GetComponent<uiPopularityCell>().RequestData();
                    }
                    listIndex++;
                }
                else
                {
                    CIdolShowManager.GetInstance().PopularityChanged = false;
                    listIndex = 0;
                }
            }
        }

        // Each icon is retried every frame until SetTextureIcon returns true, and after that it is
        // no longer attempted.
        if (!roIsload)
        {
            roIsload = CMiscHelp.SetTextureIcon(roseIcon, roseIconPath, roseIcon.transform.localScale);
        }

        if (!liIsload)
        {
            liIsload = CMiscHelp.SetTextureIcon(lilyIcon, lilyIconPath, lilyIcon.transform.localScale);
        }

        if (!perIsload)
        {
            perIsload = CMiscHelp.SetTextureIcon(perfumeIcon, perfumeIconPath, perfumeIcon.transform.localScale);
        }

        if (!cryIsload)
        {
            cryIsload = CMiscHelp.SetTextureIcon(crystalIcon, crysiconPath, crystalIcon.transform.localScale);
        }

    }

    private void OnScrollPosChanged(float fValue)
    {
        
    }

    /// <summary>
    /// Reads seven ints in a fixed order: a status, then six totals. The order must match what the
    /// sender pushed. Any status other than 2 reveals idolList.
    /// </summary>
    private void SetSelfData(CDataArray data)
    {

        int i = 0;
        int status = data.GetInt(i++);
        int totalPrise = data.GetInt(i++);
        int totalWhite = data.GetInt(i++);
        int totalGolden = data.GetInt(i++);
        int totalBasket = data.GetInt(i++);
        int totalCrystalNum = data.GetInt(i++);
        int totalClothes = data.GetInt(i++);
        if (status != 2)
        {
            CMiscHelp.SetActive(idolList, true);
        }
        totalPraise.GetComponent<UILabel>().text = totalPrise + "";
        // The labels and values pair by position: the rose cell shows the second total, the lily
        // cell the third, and so on.
        totalRose.GetComponent<UILabel>().text = totalWhite + "";
        totalLily.GetComponent<UILabel>().text = totalGolden + "";
        totalPerfume.GetComponent<UILabel>().text = totalBasket + "";
        totalCrystal.GetComponent<UILabel>().text = totalCrystalNum + "";
        totalCloth.GetComponent<UILabel>().text = totalClothes + "";

    }

    /// <summary>
    /// Rebuilds the list from scratch as six entries in a fixed id order, each holding one total
    /// from info. The list is then laid out.
    /// </summary>
    private void SetGiftData(PopularInfo info)
    {
        giftList.Clear();
        CGiftData itemdata = new CGiftData();
        itemdata.id = 31006;
        itemdata.num = info.nTotalBlueDiamond;

        giftList.Add(itemdata);

        itemdata = new CGiftData();
        itemdata.id = 31002;
        itemdata.num = info.nTotalMoreMeat;
        giftList.Add(itemdata);

        itemdata = new CGiftData();
        itemdata.id = 31005;
        itemdata.num = info.nTotalFruitPie;
        giftList.Add(itemdata);

        itemdata = new CGiftData();
        itemdata.id = 31004;
        itemdata.num = info.nTotalCake;
        giftList.Add(itemdata);

        itemdata = new CGiftData();
        itemdata.id = 31003;
        itemdata.num = info.nTotalCocktail;
        giftList.Add(itemdata);

        itemdata = new CGiftData();
        itemdata.id = 31001;
        itemdata.num = info.nTotalLipstick;
        giftList.Add(itemdata);

        InitGiftList();
    }

    /// <summary>
    /// Lays out three cells per row, over Count/3 + 1 rows, and returns at the first index past the
    /// end. With 6 gifts the stop is at i=2, j=0, so the range is unchanged. With 13 gifts the stop
    /// is at i=4, j=1, which adds 40 and then (4-2)*80, so m_fMax becomes 200.
    /// </summary>
    public void InitGiftList()
    {
        for (int i = 0; i < giftList.Count / 3 +1; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                int index = i * 3 + j;
                if (index >= giftList.Count)
                {
                    
                    //调整滚动条范围
                    if (i > 2 && j > 0)
                    {
                        scrollWnd.m_fMax += offSetY / 2;
                        if (i > 3)
                        { scrollWnd.m_fMax += (i - 2) * offSetY; }
                    }
                    Debug.Log(i + "   " + j + "***************************8");
                    return;
                }
                // Each clone shares the template's parent and has its scale forced back to one
                // before it is positioned.
                Transform gift = GameObject.Instantiate(giftPrefab) as Transform;
                gift.name = "giftCell" + index;
                gift.transform.parent = giftPrefab.transform.parent;
                gift.localScale = Vector3.one;
                gift.transform.localPosition = new Vector3(giftStartPos.x + offsetX * j, giftStartPos.y - offSetY * i, giftStartPos.z);
                // The CGift component is added at runtime, and its Init both activates the clone
                // and starts the icon load.
                CGift gg = gift.gameObject.AddComponent<CGift>();
                gg.Init(giftList[index]);

            }
        }
    }
    private void OnClosePage()
    {
        CIdolShowManager.GetInstance().OnDestroyUI();
    }
}
