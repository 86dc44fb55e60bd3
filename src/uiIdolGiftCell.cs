/// <summary>
/// Shows one giftable item, with its name, owned count, popularity bonus and icon, and starts using
/// or buying it through the parent uiIdolShowGift. SetInfo stores the config ID and fills the
/// labels. Update then calls LoadImage every frame until the icon resource is available, and a
/// spinning wait image shows meanwhile. UseGift opens the parent's amount window when the player
/// owns the item and otherwise asks the shop to quick-buy it. OnByToolConfirmCallback opens the
/// same window with a computed price once the purchase prompt is confirmed.
/// </summary>
public class uiIdolGiftCell : UnityEngine.MonoBehaviour {
    public UILabel m_name = null;

    public UITexture icon = null;

    public UILabel num = null;

    public UILabel popularValueAdd = null;

    /// <summary>
    /// Zero means no item is set; Update loads no icon and UseGift does nothing while it is zero.
    /// </summary>
    private int configId = 0;

    private bool m_bTextureDone = false;

    private void Start() {
    }

    private void Update() {
        if (!m_bTextureDone && configId != 0) {
            m_bTextureDone = LoadImage(configId);
        }
    }

    public void SetInfo(int configId, string popularAddStr) {
        // A zero ID returns early and leaves the previous item's labels and icon in place.
        if (configId == 0) {
            return;
        }
        // Clearing the flag makes Update start loading the new item's icon on the next frame.
        m_bTextureDone = false;
        this.configId = configId;
        m_name.text = ZaldaDor.Logic.CPropManager.GetLocalProperty(configId).GetWideStr("name", " ");
        num.text = "X" + ZaldaDor.Logic.CPropManager.GetInstance().GetPropAmount(configId);
        popularValueAdd.text = "+" + popularAddStr;
    }

    private bool LoadImage(int configId) {
        string iconPath = ZaldaDor.Logic.CShopManager.GetIconPath(configId);
        UnityEngine.Object resource = ZaldaDor.Framework.Resource.IResourceManager.GetInstance().CreateResource(iconPath, true);
        if (null != resource) {
            icon.mainTexture = (UnityEngine.Texture2D)resource;
            icon.transform.localEulerAngles = new UnityEngine.Vector3(0f, 0f, 0f);
            return true;
        }
        UnityEngine.Texture2D texture = ZaldaDor.Framework.Resource.IResourceManager.GetInstance().GetTexture("ui/personal/wait");
        if (null != texture) {
            icon.mainTexture = texture;
            float num = UnityEngine.Time.timeSinceLevelLoad;
            // The spinner turns once per second: at 12.25 seconds the fractional part is 0.25, so
            // the angle is 360 - 90 = 270 degrees, and it keeps decreasing.
            num = 360f - 360f * (num - UnityEngine.Mathf.Floor(num));
            icon.transform.localEulerAngles = new UnityEngine.Vector3(0f, 0f, num);
        }
        // Returning false keeps m_bTextureDone false, so Update retries the load next frame.
        return false;
    }

    public void UseGift() {
        uiIdolShowGift parentComponent = ZaldaDor.Framework.Misc.CMiscHelp.GetParentComponent<uiIdolShowGift>(this.transform);
        if (parentComponent != null && this.configId != 0) {
            int propAmount = ZaldaDor.Logic.CPropManager.GetInstance().GetPropAmount(this.configId);
            // An owned item goes straight to the amount window, with the owned count as its fourth
            // argument; otherwise the quick-buy prompt calls back into OnByToolConfirmCallback.
            if (propAmount > 0) {
                parentComponent.OpenAmountWnd(this.configId, 0, 0, propAmount, m_name.text, ZaldaDor.Logic.CShopManager.GetIconPath(this.configId), false, false);
                return;
            }
            ZaldaDor.Logic.CShopManager.GetInstance().QuickBuySingleItem(this.configId, new ZaldaDor.OnMsgBoxClkCallBack(this.OnByToolConfirmCallback));
        }
    }

    public void OnByToolConfirmCallback(bool bConfirmed, ZaldaDor.CDataArray userData) {
        if (!bConfirmed) {
            return;
        }
        uiIdolShowGift parentComponent = ZaldaDor.Framework.Misc.CMiscHelp.GetParentComponent<uiIdolShowGift>(this.transform);
        ZaldaDor.Logic.CShopConfig.GoodsConfig goodsConfig = ZaldaDor.Logic.CShopConfig.GetInstance().GetGoodsConfig(this.configId);
        if (parentComponent == null || goodsConfig == null) {
            ZaldaDor.CMsgManager.GetInstance().PushHintUseTextHelp("NoteGetGoodsInfo", false);
            return;
        }
        bool useDiamond = goodsConfig._permanentDiamondPrise != 0;
        // The diamond price is used whenever it is nonzero, and useDiamond follows the same test.
        int num = (goodsConfig._permanentDiamondPrise == 0) ? goodsConfig._permanentCoinPrise : goodsConfig._permanentDiamondPrise;
        // Only a discount strictly between 0 and 1 applies, and the cast truncates: a diamond
        // price of 99 at 0.5 becomes 49.
        if (goodsConfig.DisCount > (float)0 && goodsConfig.DisCount < (float)1) {
            if (num == goodsConfig._permanentDiamondPrise) {
                num = (int)(goodsConfig._permanentDiamondPrise * goodsConfig.DisCount);
            }
            if (num == goodsConfig._permanentCoinPrise) {
                num = (int)(goodsConfig._permanentCoinPrise * goodsConfig.DisCount);
            }
        }
        parentComponent.OpenAmountWnd(this.configId, 0, num, 0, m_name.text, ZaldaDor.Logic.CShopManager.GetIconPath(this.configId), useDiamond, true);
    }
}
