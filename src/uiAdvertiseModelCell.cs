/*
 * Shows one advertisement image and opens its web link when clicked. OnPageInit finds the texture
 * widget, and OnInitUI shows a cached image or asks the activity manager to load it with
 * GetTexture as the callback. OnClickImage may ask for confirmation before _OnDoConfirmCallBack
 * opens the stored URL.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

//广告展示模型资源容器
public class uiAdvertiseModelCell : MonoBehaviour
{

    private UITexture m_Texture;

    private string m_CurrentFileName;
    private string m_CurrentUrl;

    public void OnPageInit()
    {
        m_Texture = transform.Find("panel").GetComponent<UITexture>();
    }

    public void OnInitUI(string fileName, string url)
    {
        Texture2D texture = CActivityManager.GetInstance().GetImage(fileName);

        if (null == texture)
        {
            // When the image is not cached yet, the texture is set later by GetTexture once the
            // manager finishes loading it.
            CActivityManager.GetInstance().RequestImageLoad(fileName, GetTexture);
        }
        else
        {
            m_Texture.mainTexture = texture;
        }

        m_CurrentFileName = fileName;

        m_CurrentUrl = url;
    }

    public void GetTexture(Texture2D texture)
    {
        m_Texture.mainTexture = texture;
    }

    //提示点击跳转
    void OnClickImage()
    {
        if (m_CurrentUrl != "")
        {
            int hasMsgBox = CActivityConfig.GetInstance().GetInt(
                CActivityManager.CurrentActivityID,
                "ShowMsgBox",
                0);

            // A "ShowMsgBox" config value of 1 shows a confirm/cancel box. Any other value,
            // including the default 0, jumps at once by calling the callback with true.
            if (1 == hasMsgBox)
            {
                CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, CTextHelp.GetInstance().GetText("JumpUrlMsg"), _OnDoConfirmCallBack);
            }
            else
            {
                _OnDoConfirmCallBack(true);
            }

        }
    }

    //确认跳转回调窗口
    private void _OnDoConfirmCallBack(bool bConfirmed, CDataArray userData = null)
    {
        if (bConfirmed)
        {
            CPriroNorApi.GetInstance().JumpWebURL(m_CurrentUrl);
        }
    }
}
