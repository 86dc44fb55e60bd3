/*
 * A singleton for the gift preview page. It opens the page and decides whether a config ID names a
 * gift package. It also requests a package's contents with a custom client message. The package
 * list and the NeedRefreshGiftPackageUI flag are the data the page binds to.
 */
using ZaldaDor.Framework;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using UnityEngine;

namespace ZaldaDor.Logic
{
//[礼物预览]
public class GiftPreviewManager : IMonoCtrllor {
    private static GiftPreviewManager s_instance;
    public static GiftPreviewManager GetInstance() {
        if (s_instance == null) {
            s_instance = new GiftPreviewManager();
            return s_instance;
        }

        return s_instance;
    }

    public void ShowGiftPreviewUI()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_GiftPreview);
    }

    // check是否为礼包
    public bool WhetherGiftConfigID(int configID)
    {
        // 如果是服装类型返回false
        if (CShopManager.IsClothing(configID) == true)
        {
            return false;
        }
        // 如果是捏脸返回false
        if (configID / 10000 == 8)
        {
            return false;
        }

        CDataProperty propMan = CPropManager.GetLocalProperty(configID);
        int giftPackage = propMan.GetInt("giftPackage", 0);
        if (giftPackage == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The message holds the GET_GIFTBAG_ALLITEM id followed by the package config ID, and is then
    /// flushed.
    /// </summary>
    public void RequestGiftPackageInfo(int giftConfigID)
    {
        CDataArray array = new CDataArray();
        array.Push((int)CustomClient.CLIENT_CUSTOMMSG_GET_GIFTBAG_ALLITEM);
        array.Push(giftConfigID);
        array.Flush();
    }

    public int CurGiftPropID {get; set;}

    private CDataModelList m_giftpackageList;
    public CDataModelList GetCurGiftPackageList()
    {
        return m_giftpackageList;
    }

    // 是否需要刷新包装内容UI
    public CDataModelBool NeedRefreshGiftPackageUI { get; set; }

    /// <summary>
    /// The constructor is private, so GetInstance is the only way to get the object. The refresh
    /// flag starts as false.
    /// </summary>
    private GiftPreviewManager() {
        m_giftpackageList = new CDataModelList();
        NeedRefreshGiftPackageUI = new CDataModelBool();
        NeedRefreshGiftPackageUI.Data = false;
    }
}
}
