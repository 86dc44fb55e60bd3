/*
 * Popup that shows the name, description and icon of the item whose config ID is held by
 * CPropsDetailManager. OnPageInit finds the widgets, makes a click on the background hide the
 * page, and registers for per-frame updates. OnPageShow fills in the text and starts loading the
 * icon, and Update retries that load until it succeeds.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiPropsDetail : IMonoBase {

    private UILabel m_PropName;
    private UILabel m_PropDesc;
    private UITexture m_PropTex;
    private bool m_bPropTexDone;

    private Vector3 m_org_ProTexScale;

    private int m_nConfigID;

    public override void OnPageInit() {
        m_PropName = CMiscHelp.GetChildComponent<UILabel>(this.transform, "uiRootMin/root/PropName/GameObject/NR/NR/title/BT");
        m_PropDesc = CMiscHelp.GetChildComponent<UILabel>(this.transform, "uiRootMin/root/PropName/GameObject/NR/NR/NR/appendMsg");
        m_PropTex = CMiscHelp.GetChildComponent<UITexture>(this.transform, "uiRootMin/root/PropName/GameObject/NR/icon");
        // Keeps the icon's original scale so that every load attempt passes the same base scale.
        m_org_ProTexScale = m_PropTex.transform.localScale;

        BindBtnClk("uiRootBoth/bg", new UIEventListener.VoidDelegate(OnClickBG));
        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);
    }

    public override void OnPageShow() {
        m_nConfigID = CPropsDetailManager.GetInstance().CurPropConfigID;

        var cDataProperty = CPropManager.GetLocalProperty((int)m_nConfigID);
        // When no property is found, both labels keep whatever text they showed before.
        if (cDataProperty != null) {
            m_PropDesc.text = cDataProperty.GetWideStr("desc", " ");
            m_PropName.text = cDataProperty.GetWideStr("name", " ");
        }

        //加载物品图标!
        m_bPropTexDone = CMiscHelp.SetTextureIcon(m_PropTex, CShopManager.GetIconPath(m_nConfigID), m_org_ProTexScale);
    }

    public override void Update() {
        if (!m_bPropTexDone) {
            // Reads the config ID from the manager again, not m_nConfigID, on each retry.
            m_bPropTexDone = CMiscHelp.SetTextureIcon(m_PropTex, CShopManager.GetIconPath(CPropsDetailManager.GetInstance().CurPropConfigID), m_org_ProTexScale);
        }
    }

    public override void OnPageHide() {
        base.OnDestroy();
    }

    void OnClickBG(GameObject go) {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_PropsDetail);
    }
}
