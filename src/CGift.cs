/*
 * Shows one gift cell. Init finds the label and icon children, writes the count and resolves the
 * icon path from the gift id. Update then calls CMiscHelp.SetTextureIcon every frame until it
 * returns true.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class CGift : MonoBehaviour
{
    private bool isLoadingEnd = false;

    private string iconPath;
    private Vector3 iconLocalScale;
    private UILabel label ;
    private UITexture icon;
    private CGiftData data;
    public void Init(CGiftData giftData)
    {
        // A null giftData leaves the cell untouched and inactive, so Update never gets a path to
        // load.
        if (giftData == null)
        {
            return;
        }

        isLoadingEnd = true;

        label = transform.Find("label").GetComponent<UILabel>();
        icon = transform.Find("icon").GetComponent<UITexture>();
        iconLocalScale = icon.transform.localScale;

        data = giftData;

        gameObject.SetActive(true);

        iconPath = CShopManager.GetIconPath(data.id);

        label.text = data.num + "";
        // Clearing the flag last hands the texture load to Update. The scale captured above is
        // passed on every retry.
        isLoadingEnd = false;
    }
    

    void Update()
    {
        if (!isLoadingEnd)
        {
            isLoadingEnd = CMiscHelp.SetTextureIcon(icon, iconPath, iconLocalScale);
        }
    }

}
