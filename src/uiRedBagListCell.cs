/*
 * Fills one row of a red bag's receiver list from a RedBagUserInfo: the name, coin count, time,
 * IsBest marker and head box, plus the user's photo, which loads over several frames. SetData sets
 * the labels at once and clears IsUserPhotoReady. Update then calls GetCustomUserPhoto each frame
 * until it returns true, so a reused row loads the new user's photo. OnPageInit must look up the
 * widgets before SetData is called.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;

public class uiRedBagListCell : MonoBehaviour 
{
    UILabel WomanName;
    UILabel ManName;
    UILabel GetCoinNum;
    UILabel GetCoinTime;
    UILabel RedbagTips;
    UISprite IsBestLogo;
    UITexture UserPhoto;
    UISprite HeadBox;
    
    bool IsUserPhotoReady;

    RedBagUserInfo m_redbagInfo;

    public void OnPageInit()
    {
        WomanName = CMiscHelp.GetChildComponent<UILabel>(transform, @"redbagItem/WomenName");
        ManName = CMiscHelp.GetChildComponent<UILabel>(transform, @"redbagItem/MANname");
        GetCoinNum = CMiscHelp.GetChildComponent<UILabel>(transform, @"redbagItem/text 1");
        GetCoinTime = CMiscHelp.GetChildComponent<UILabel>(transform, @"redbagItem/text 2");
        RedbagTips = CMiscHelp.GetChildComponent<UILabel>(transform, @"redbagItem/tips");
        IsBestLogo = CMiscHelp.GetChildComponent<UISprite>(transform, @"redbagItem/zuanshi 1");
        UserPhoto = CMiscHelp.GetChildComponent<UITexture>(transform, @"redbagItem/photo/photo 1");
        HeadBox = CMiscHelp.GetChildComponent<UISprite>(transform, @"redbagItem/photo/photoBG 1");
    }

    void Start()
    {
        IsUserPhotoReady = false;
    }

    void Update()
    {
        // Until SetData supplies data there is no user whose photo can be loaded.
        if (m_redbagInfo == null)
        {
            return;
        }

        if (!IsUserPhotoReady)
        {
            IsUserPhotoReady = CMiscHelp.GetCustomUserPhoto(UserPhoto, m_redbagInfo.UserId, m_redbagInfo.UserPhoto, m_redbagInfo.UserSex, UserPhoto.transform.localScale);
        }
    }

    void OnPageShow()
    {
    }

    public void SetData(RedBagUserInfo data)
    {
        m_redbagInfo = data;
        IsUserPhotoReady = false;

        WomanName.text = m_redbagInfo.UserName;
        ManName.text = m_redbagInfo.UserName;
        // Both name labels get the same text. UserSex 1 shows WomanName, and any other value shows
        // ManName.
        if (m_redbagInfo.UserSex == 1)
        {
            CMiscHelp.SetActive(WomanName.gameObject, true);
            CMiscHelp.SetActive(ManName.gameObject, false);
        }
        else
        {
            CMiscHelp.SetActive(WomanName.gameObject, false);
            CMiscHelp.SetActive(ManName.gameObject, true);
        }
        GetCoinNum.text = m_redbagInfo.GetCoinNum.ToString();
        GetCoinTime.text = m_redbagInfo.GetTime;
        // IsBest values other than 0 and 1 leave the logo and tips in whatever state an earlier
        // SetData left them.
        if (m_redbagInfo.IsBest == 0)
        {
            CMiscHelp.SetActive(IsBestLogo.gameObject, false);
            CMiscHelp.SetActive(RedbagTips.gameObject, false);
        }
        else if (m_redbagInfo.IsBest == 1)
        {
            CMiscHelp.SetActive(IsBestLogo.gameObject, true);
            CMiscHelp.SetActive(RedbagTips.gameObject, true);
        }
        // The head box lookup's result is used directly, so PersonaliseConfig must know every
        // UserHeadBox ID.
        HeadBox.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(m_redbagInfo.UserHeadBox).headBoxName;
    }
}
