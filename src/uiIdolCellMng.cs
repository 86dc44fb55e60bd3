/// <summary>
/// Instantiates one idol list entry prefab under this object, folded or unfolded, passes the idol
/// data to the uiIdolCell on the prefab's first child, and later destroys it. Each InitUI call
/// loads the prefab from a path built from the fold state and parents it with a reset local
/// transform. It stores that path and the new instance in m_prefabPath and m_Child, overwriting any
/// earlier ones. DestoryUI clears the resource cache for the stored path and destroys the stored
/// instance, so InitUI must run before it.
/// </summary>
public class uiIdolCellMng : UnityEngine.MonoBehaviour {
    private string m_prefabPath = null;
    private UnityEngine.Transform m_Child = null;

    public void InitUI(bool isUnfold, ZaldaDor.Logic.CIdolInfo info, int needHighLight) {
        string prefabName = string.Empty;
        if (isUnfold) {
            prefabName = "LBZ";
        }
        else {
            prefabName = "LBB";
        }
        this.m_prefabPath = "Prefab/ui/IdolShow/" + prefabName;
        UnityEngine.GameObject entryObject = ZaldaDor.Framework.Misc.CMiscHelp.Instantiate(this.m_prefabPath) as UnityEngine.GameObject;
        entryObject.transform.parent = this.transform;
        entryObject.transform.localPosition = UnityEngine.Vector3.zero;
        entryObject.transform.localScale = UnityEngine.Vector3.one;
        entryObject.transform.localRotation = UnityEngine.Quaternion.identity;
        entryObject.name = prefabName;
        this.m_Child = entryObject.transform;
        this.m_Child.GetChild(0).GetComponent<uiIdolCell>().SetIdolInfo(info);
        // The highlight is set when needHighLight is exactly 1, and also for every unfolded entry
        // whatever needHighLight is.
        if (needHighLight == 1) {
            this.m_Child.GetChild(0).GetComponent<uiIdolCell>().SetHighLightBg(true);
        }
        if (prefabName == "LBZ") {
            this.m_Child.GetChild(0).GetComponent<uiIdolCell>().SetHighLightBg(true);
        }
    }
    public void InitUI(bool isUnfold, ZaldaDor.Logic.CIdolInfo info) {
        string prefabName = string.Empty;
        if (isUnfold) {
            prefabName = "LBZ";
        }
        else {
            prefabName = "LBB";
        }
        this.m_prefabPath = "Prefab/ui/IdolShow/" + prefabName;
        UnityEngine.GameObject entryObject = ZaldaDor.Framework.Misc.CMiscHelp.Instantiate(this.m_prefabPath) as UnityEngine.GameObject;
        entryObject.transform.parent = this.transform;
        entryObject.transform.localPosition = UnityEngine.Vector3.zero;
        entryObject.transform.localScale = UnityEngine.Vector3.one;
        entryObject.transform.localRotation = UnityEngine.Quaternion.identity;
        entryObject.name = prefabName;
        this.m_Child = entryObject.transform;
        this.m_Child.GetChild(0).GetComponent<uiIdolCell>().SetIdolInfo(info);
        // This overload always closes the cell background instead of choosing a highlight.
        this.m_Child.GetChild(0).GetComponent<uiIdolCell>().CloseBg();
        if (prefabName == "LBZ") {
            // ScaleFrom starts the unfolded entry at half height on the y axis and grows it back
            // to its current scale over 0.2 seconds.
            iTween.ScaleFrom(entryObject, iTween.Hash(new object[]
            {
            "y",
            0.5f,
            "time",
            0.2f,
            "easetype",
            iTween.EaseType.easeInOutCubic
            }));
        }
    }

    public void DestoryUI() {
        if (!string.IsNullOrEmpty(this.m_prefabPath)) {
            ZaldaDor.IHelp.GetResManager().ClearCache(this.m_prefabPath);
            // Resetting the path means a second call does not clear the cache again.
            this.m_prefabPath = null;
        }
        ZaldaDor.Framework.Misc.CMiscHelp.Destroy(this.m_Child.gameObject);
    }
}
