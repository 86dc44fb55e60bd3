/*
 * Shows one brand promotion's introduction images as a self-advancing slideshow with a row of page
 * dots, reading the current brand and image index from the ShopBrandRegion singleton. OnPageInit
 * must run first, because it looks up the textures that UpDateUI and SetProgress write to. Each
 * frame, Update redraws only when the singleton sets IsNeedFreshUI, and every three seconds it
 * asks the singleton to move to the next image. Clicking the image opens a confirm box, and on
 * confirm the web address tied to the current image is opened.
 */
using ZaldaDor.Logic;
using ZaldaDor;
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;


/// <summary>
/// 品牌活动的信息通用类
/// </summary>
public class ShopBrandRegionCell : MonoBehaviour
{
    ///<summary>
    ///引导播放的主界面
    ///</summary>
    UITexture m_IntroduceTexture;
    /// <summary>
    /// Seconds since the last automatic advance; Awake and Update reset it to zero.
    /// </summary>
    float recordTime;
    /// <summary>
    /// The three plain page dots (yema/1, 3 and 4), which SetProgress places around SpecialTexture.
    /// </summary>
    UITexture[] normalTrans;
    UITexture normalSecond;
    UITexture normalthird;
    /// <summary>
    /// Marker for the selected page (yema/2); SetProgress places it at the current index.
    /// </summary>
    UITexture SpecialTexture;
    /// <summary>
    /// Local position of the first dot, captured in OnPageInit; every SetProgress layout starts
    /// from its x and keeps its y and z.
    /// </summary>
    Vector3 startPos;
    void Awake()
    {
        recordTime = 0;

    }

    public void OnPageInit()
    {
        m_IntroduceTexture = transform.Find("Panel/bg/texture").GetComponent<UITexture>();
        normalTrans = new UITexture[3];
        normalTrans[0] = transform.Find("Panel/yema/1").GetComponent<UITexture>();
        SpecialTexture = transform.Find("Panel/yema/2").GetComponent<UITexture>();
        normalTrans[1] = transform.Find("Panel/yema/3").GetComponent<UITexture>();
        normalTrans[2] = transform.Find("Panel/yema/4").GetComponent<UITexture>();
        startPos = normalTrans[0].transform.localPosition;

    }
	// Update is called once per frame
	void Update () 
    {
        // The flag is cleared before redrawing, so one request causes a single redraw.
        if (ShopBrandRegion.GetInstance().IsNeedFreshUI == true)
        {
            ShopBrandRegion.GetInstance().IsNeedFreshUI = false;
            UpDateUI();
        }
        // At 3 seconds or more the timer resets and the slideshow advances; the frame that
        // advances adds no deltaTime, so leftover time is dropped.
        if (recordTime >= 3.0f)
        {
            recordTime = 0;
            ChangeIndexNext();
        }
        else
        {
            recordTime += Time.deltaTime;
        }
	}
    void UpDateUI()
    {
        BrandData data = ShopBrandRegion.GetInstance().GetCurBrandData();
        
        if (data != null)
        {
            if (data.Introduce != null && data.Introduce.Count != 0)
            {
                int index = ShopBrandRegion.GetInstance().CurrentUseHeadIndex;//选中的第几个小图片
                Texture2D tempTexture = data.GetImageByStrKey(data.Introduce[index]);//获取小图片的路径，通过key拿到Texture
                m_IntroduceTexture.mainTexture = tempTexture;
                SetProgress(data.Introduce.Count, index);
            }
            else
            {
                m_IntroduceTexture.mainTexture = null;
                // With no images the texture is cleared and every dot and the marker are hidden; a
                // null Introduce counts as zero images.
                SetProgress(data.Introduce == null ? 0 : data.Introduce.Count, 0);
            }

        }
    }
    /// <summary>
    /// Shows total dots with the selected marker at position curNum, laid out left to right from
    /// startPos with a gap of each dot's x scale plus 6.
    /// </summary>
    void SetProgress(int total, int curNum)
    {
        for (int i = 0; i < normalTrans.Length; i++)
        {
            normalTrans[i].gameObject.SetActive(true);
        }
        SpecialTexture.gameObject.SetActive(true);
        for (int i = 0; i < 4 - total; i++)//设置多余的小图标
        {       
           // Hides 4 - total dots: for total 0 or 1 every plain dot goes (the i < Length check
           // stops at three), otherwise they go from the end, e.g. total 2 hides dots 2 and 1,
           // total 3 hides dot 2, and total 4 hides none.
           if (i < normalTrans.Length )
           {
               if (total <= 1)
               {
                   normalTrans[i].gameObject.SetActive(false);
               }
               else
               {
                   normalTrans[2 - i].gameObject.SetActive(false);
               }
           }
        }
        // With no images the marker is hidden too and the layout is skipped.
        if (total <= 0)
        {
            SpecialTexture.gameObject.SetActive(false);
            return;
        }

        float tempValueX = startPos.x;
        for (int i = 0; i < curNum; i++)//调整之前的非选中状态
        {
            normalTrans[i].transform.localPosition = new Vector3(tempValueX, startPos.y, startPos.z);
            tempValueX += normalTrans[i].transform.localScale.x + 6;
        }
        // Example: total 3 and curNum 1 put normalTrans[0] at startPos.x, the marker after it,
        // then normalTrans[1]; only total - 1 plain dots are used.
        SpecialTexture.transform.localPosition = new Vector3(tempValueX, startPos.y, startPos.z);//调整当前的选中状态
        tempValueX += SpecialTexture.transform.localScale.x + 6;
        for (int i = curNum; i < total - 1; i++)//调整之后的非选中状态
        {
            normalTrans[i].transform.localPosition = new Vector3(tempValueX, startPos.y, startPos.z);
            tempValueX += normalTrans[i].transform.localScale.x + 6;
        }
    }

    void ChangeIndexPre()
    {
        ShopBrandRegion.GetInstance().ChangeIndexPre();
    }
    void ChangeIndexNext()
    {
        ShopBrandRegion.GetInstance().ChangeIndexNext();
    }
    /// <summary>
    /// 点击方法
    /// </summary>
    void OnClickIntroduce()
    {
        BrandData data = ShopBrandRegion.GetInstance().GetCurBrandData();
        if (data == null || data.Introduce == null || data.Introduce.Count == 0)
        {
            return;
        }
        string curIntroduceKey = data.Introduce[ShopBrandRegion.GetInstance().CurrentUseHeadIndex];
        string URL = data.GetURLByStrKey(curIntroduceKey);
        // An empty address skips the confirm box.
        if (URL != "")
        {
            // The address reaches _OnDoConfirmCallBack as entry 0 of the user data.
            CDataArray userData = new CDataArray();
            userData.Push(URL);
            string textValue = CTextHelp.GetInstance().GetText("JumpHeadUrlMsg");
            string text = string.Format(textValue, data.Name);
            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, text, _OnDoConfirmCallBack, userData, enumMsgBoxCustomKey.MsgBoxKey_Guild);
        }
    }
    /// <summary>
    /// 确认跳转的回调
    /// </summary>
    private void _OnDoConfirmCallBack(bool bConfirmed, CDataArray userData)
    {
        if (bConfirmed == true)
        {
            // Reads back the address pushed in OnClickIntroduce, with an empty string as fallback.
            string URL = userData.GetWideStr(0, "");
            CPriroNorApi.GetInstance().JumpWebURL(URL);//跳转网页
        }
    }
}
