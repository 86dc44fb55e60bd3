/// <summary>
/// Fills the idol show rules page with texts and two award tables from CIdolConfig's idolRule, then
/// loads the award icons over several frames. OnPageInit must run before Start, because Start and
/// Update use the lists it creates. Start clears those lists and rebuilds them through
/// SetTop10AwardList and SetEveryDayAwardList, which queue each visible gift icon. Update then
/// retries SetTextureIcon for every queued icon that has not loaded yet.
/// </summary>
public class uiIdolShowDescribe : UnityEngine.MonoBehaviour {
    public UILabel m_top10awardDesc = null;
    public UILabel m_everydayAwardDesc = null;
    public UILabel ohterAwardDesc = null;
    public UnityEngine.Transform top10ItemList = null;
    public UnityEngine.Transform everyDayAwardItemList = null;
    private UILabel m_detailTitle = null;
    /// <summary>
    /// textureList, iconPath and itemLoadingList are parallel: entry i of each describes the same
    /// queued icon and whether it has loaded.
    /// </summary>
    private System.Collections.Generic.List<bool> itemLoadingList = null;
    private System.Collections.Generic.List<UITexture> textureList = null;
    private System.Collections.Generic.List<string> iconPath = null;
    /// <summary>
    /// One size shared by every icon; it holds the scale of the last icon queued.
    /// </summary>
    private UnityEngine.Vector3 textureSize;
    private bool isPageInit = false;
    private bool isLoadingEnd = false;

    public void OnPageInit() {
        // The guard makes repeated calls harmless, so the lists are created only once.
        if (!this.isPageInit) {
            this.isPageInit = true;
            this.m_detailTitle = this.transform.Find("uiRootMin/AwardDescription/title").GetComponent<UILabel>();
            this.itemLoadingList = new System.Collections.Generic.List<bool>();
            this.textureList = new System.Collections.Generic.List<UITexture>();
            this.iconPath = new System.Collections.Generic.List<string>();
        }
    }

    private void Start() {
        this.m_detailTitle.text = ZaldaDor.Logic.CIdolConfig.GetInstance().GetStr("ruler_title");
        this.m_top10awardDesc.text = ZaldaDor.Logic.CIdolConfig.GetInstance().idolRule.top10ListDesc;
        this.m_everydayAwardDesc.text = ZaldaDor.Logic.CIdolConfig.GetInstance().idolRule.everyDaydesc;
        this.ohterAwardDesc.text = ZaldaDor.Logic.CIdolConfig.GetInstance().idolRule.otherdesc;
        // Clearing before rebuilding keeps the three parallel lists the same length.
        this.itemLoadingList.Clear();
        this.textureList.Clear();
        this.iconPath.Clear();
        this.SetTop10AwardList();
        this.SetEveryDayAwardList();
    }

    private void Update() {
        for (int i = 0; i < this.itemLoadingList.Count; i++) {
            if (!this.itemLoadingList[i]) {
                // The result of SetTextureIcon is stored, so each icon is retried every frame
                // until it returns true and is then left alone.
                this.itemLoadingList[i] = ZaldaDor.Framework.Misc.CMiscHelp.SetTextureIcon(this.textureList[i], this.iconPath[i], this.textureSize);
            }
        }
    }

    private void SetTop10AwardList() {
        System.Collections.Generic.List<ZaldaDor.Logic.IdolAwardListItem> top10AwardtemList = ZaldaDor.Logic.CIdolConfig.GetInstance().idolRule.top10AwardtemList;
        for (int i = 0; i < top10AwardtemList.Count; i++) {
            // Config entry i fills child i of top10ItemList, so the list needs at least as many
            // child rows as there are config entries.
            UnityEngine.Transform child = this.top10ItemList.GetChild(i);
            UILabel contentLabel = child.Find("content").GetComponent<UILabel>();
            if (contentLabel != null) {
                contentLabel.text = top10AwardtemList[i].title;
            }
            // All three gift slots are hidden and their counts filled first, so numList needs at
            // least three entries; the next loop shows only the slots that have an item.
            for (int j = 0; j < 3; j++) {
                ZaldaDor.Framework.Misc.CMiscHelp.SetActive(child.Find("gift" + j), false);
                UILabel numLabel = child.Find("gift" + j).Find("num").GetComponent<UILabel>();
                if (numLabel != null) {
                    numLabel.text = top10AwardtemList[i].numList[j];
                }
            }
            // A slot whose config ID is zero stays hidden and queues no icon. A nonzero ID at
            // index k shows slot gift k and queues its icon, path and pending flag.
            for (int k = 0; k < top10AwardtemList[i].configId.Count; k++) {
                if (top10AwardtemList[i].configId[k] != 0) {
                    ZaldaDor.Framework.Misc.CMiscHelp.SetActive(child.Find("gift" + k), true);
                    UITexture iconTexture = child.Find("gift" + k + "/icon").GetComponent<UITexture>();
                    this.textureList.Add(iconTexture);
                    this.iconPath.Add(ZaldaDor.Logic.CShopManager.GetIconPath(top10AwardtemList[i].configId[k]));
                    this.textureSize = iconTexture.transform.localScale;
                    this.itemLoadingList.Add(false);
                }
            }
        }
    }

    /// <summary>
    /// Builds the daily rows the same way as the top 10 rows, using child i of
    /// everyDayAwardItemList for config entry i.
    /// </summary>
    private void SetEveryDayAwardList() {
        System.Collections.Generic.List<ZaldaDor.Logic.IdolAwardListItem> everydayAwardList = ZaldaDor.Logic.CIdolConfig.GetInstance().idolRule.everydayAwardList;
        for (int i = 0; i < everydayAwardList.Count; i++) {
            UnityEngine.Transform child = this.everyDayAwardItemList.GetChild(i);
            UILabel contentLabel = child.Find("content").GetComponent<UILabel>();
            if (contentLabel != null) {
                contentLabel.text = everydayAwardList[i].title;
            }
            for (int j = 0; j < 3; j++) {
                ZaldaDor.Framework.Misc.CMiscHelp.SetActive(child.Find("gift" + j), false);
                UILabel numLabel = child.Find("gift" + j).Find("num").GetComponent<UILabel>();
                if (numLabel != null) {
                    numLabel.text = everydayAwardList[i].numList[j];
                }
            }
            for (int k = 0; k < everydayAwardList[i].configId.Count; k++) {
                // Zero IDs again leave their slot hidden, and each shown slot adds one entry to
                // each of the three parallel lists.
                if (everydayAwardList[i].configId[k] != 0) {
                    ZaldaDor.Framework.Misc.CMiscHelp.SetActive(child.Find("gift" + k), true);
                    UITexture iconTexture = child.Find("gift" + k + "/icon").GetComponent<UITexture>();
                    this.textureSize = iconTexture.transform.localScale;
                    this.textureList.Add(iconTexture);
                    this.iconPath.Add(ZaldaDor.Logic.CShopManager.GetIconPath(everydayAwardList[i].configId[k]));
                    this.itemLoadingList.Add(false);
                }
            }
        }
    }
}
