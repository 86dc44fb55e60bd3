/*
 * Collects delivery details for a mall item and sends the purchase. Each show clears the stored
 * inputs, restarts the icon load and reads the target item id from the mall controller. Update
 * then retries LoadImage every frame, showing a spinning wait texture, until the icon loads or is
 * reported missing. Button 1 reads the four labels, rejects any empty field with a hint, and
 * otherwise sends the buy request and hides the page. Button 2 only hides the page, and hiding
 * resets the controller's target id to -1.
 */
using UnityEngine;
using System;

using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

public class UIFruitMachWriteOrder : IMonoBase
{
    private UILabel m_name;
    private UILabel m_phone;
    private UILabel m_mail;
    private UILabel m_address;

    private int configId;
    private string name = string.Empty;
    private string phone = string.Empty;
    private string mail = string.Empty;
    private string address = string.Empty;

    //Item
    private UITexture m_ItemIcon;
    private bool isLoading;
    public override void OnPageInit()
    {
        BindBtnClk("uiRootMin/button/button 1", this.OnClkBtn);
        BindBtnClk("uiRootMin/button/button 2", this.OnClkBtn);

        m_name = FindLabel("uiRootMin/list/popularityrankingItem/name/input/Label");
        m_phone = FindLabel("uiRootMin/list/popularityrankingItem/phone/input/Label");
        m_mail = FindLabel("uiRootMin/list/popularityrankingItem/mail/input/Label");
        m_address = FindLabel("uiRootMin/list/popularityrankingItem/addr/input/Label");
        m_ItemIcon = FindUITexture("uiRootMin/list/popularityrankingItem/jiangpin");

        // Registers for per-frame Update calls, which drive the icon load.
        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);
    }

    //LogicCode
    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    //LogicCode
    public override void OnPageShow()
    {
        isLoading = false;

        name = string.Empty;
        phone = string.Empty;
        mail = string.Empty;
        address = string.Empty;

        // The id is read again on each show, because OnPageHide sets it to -1.
        configId = CFruitMachineIntegralMallCtrllor.GetInstance().MyTargetBuyItemId;
    }

    public override void Update()
    {
        if(!isLoading)
        {
            // LoadImage returns true once the icon is set or known to be missing, which stops
            // further attempts until the next show clears the flag.
            isLoading = LoadImage(isLoading, configId, m_ItemIcon);
        }
    }

    /// <summary>
    /// 等待服务器回应后，再去读取，读取条目的对应图标
    /// </summary>
    private bool LoadImage(bool bLoadDone, int configId, UITexture m_TextureIcon)
    {
        //BuyItemIndex
        string imPath = CShopManager.GetIconPath(configId);

        UnityEngine.Object _ren = IResourceManager.GetInstance().CreateResource(imPath, true);

        // A null resource means the icon is either still loading or does not exist, and
        // GetResState tells the two cases apart.
        if (null == _ren)
        {
            if (enumResState.enumResState_NotExist == IResourceManager.GetInstance().GetResState(imPath))
            {
                // A missing icon counts as done so that Update stops retrying, and the texture is
                // hidden.
                bLoadDone = true;
                m_TextureIcon.gameObject.SetActive(false);
                Debug.Log("[Warning] : Cant't Find Model ICON : MODEL_ID : " + configId + " SERVER_ID : " + configId);
            }
            else
            {
                Texture2D _texture = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
                if (null != _texture)
                {
                    m_TextureIcon.mainTexture = _texture;

                    float rotate = Time.timeSinceLevelLoad;
                    // Turns the wait image once per second. At 2.25 s the fractional part is 0.25,
                    // which gives 360 - 90 = 270 degrees.
                    rotate = 360 - 360 * (rotate - Mathf.Floor(rotate));
                    m_TextureIcon.transform.localEulerAngles = new Vector3(0, 0, rotate);
                    m_TextureIcon.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            bLoadDone = true;

            Texture2D texture = (Texture2D)_ren;
            m_TextureIcon.mainTexture = texture;
            // Clears any rotation left over from the wait spinner.
            m_TextureIcon.transform.localEulerAngles = new Vector3(0, 0, 0);
            m_TextureIcon.gameObject.SetActive(true);
        }

        return bLoadDone;
    }

    //LogicCode
    private void OnClkBtn(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        switch (go.name)
        {
            case "button 2":
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_FruiMachineWriteOrder);
                return;

            case "button 1":

                // Each label is read only if it was found. A missing label leaves its field empty,
                // and the check below then rejects the order.
                if (m_name != null)
                {
                    name = m_name.text;
                }

                if (m_phone != null)
                {
                    phone = m_phone.text;
                }

                if (m_mail != null)
                {
                    mail = m_mail.text;
                }

                if (m_address != null)
                {
                    address = m_address.text;
                }

                // All four fields are required, and the page stays open so the player can fill in
                // the missing one.
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(phone)
                    || string.IsNullOrEmpty(mail) || string.IsNullOrEmpty(address))
                {
                    string showText = CTextHelp.GetInstance().GetText("FruitMachineMallEntityPrompt", "error");
                    CMiscHelp.ShowMessageHint(showText, false);
                    return;
                }

                // configId is still the id read at show time. Hiding the page right after sets the
                // controller's id to -1.
                CFruitMachineIntegralMallCtrllor.GetInstance().RequestFruitMachineBuy(configId, name, phone, mail, address);
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_FruiMachineWriteOrder);
                break;
        }
    }

    //LogicCode
    public override void OnPageHide()
    {
        CFruitMachineIntegralMallCtrllor.GetInstance().MyTargetBuyItemId = -1;
    }
}
