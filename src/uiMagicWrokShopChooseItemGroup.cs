/*
 * Fills one list-view row with three item cells, mapping the row index to three consecutive item
 * indices. The row is refreshed whenever the DMListViewItem reports a new index.
 */
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

public class uiMagicWrokShopChooseItemGroup : MonoBehaviour
{
  private uiMagicWorkShopChooseItemCell Obj1;
  private uiMagicWorkShopChooseItemCell Obj2;
  private uiMagicWorkShopChooseItemCell Obj3;
  private bool isPageInit;

  public void OnPageInit()
  {
    // The cells are looked up only once, but the index callback is assigned again on every call.
    if (!this.isPageInit)
    {
      this.isPageInit = true;
      this.Obj1 = CMiscHelp.GetChildComponent<uiMagicWorkShopChooseItemCell>(this.transform, "1");
      this.Obj2 = CMiscHelp.GetChildComponent<uiMagicWorkShopChooseItemCell>(this.transform, "2");
      this.Obj3 = CMiscHelp.GetChildComponent<uiMagicWorkShopChooseItemCell>(this.transform, "3");
    }
    this.transform.GetComponent<DMListViewItem>().indexChanged = new System.Action<int>(this.IndexChanged);
  }

  private void Awake()
  {
  }

  private void IndexChanged(int _index)
  {
    this.SetIndex(CMyPackageManager.GetInstance().MainType, CMyPackageManager.GetInstance().SubType, _index);
  }

  /// <summary>
  /// Row n shows items 3n, 3n+1 and 3n+2; row 4, for example, shows items 12, 13 and 14.
  /// </summary>
  public void SetIndex(int mainType, int type, int index)
  {
    this.Obj1.SetItemDetail(mainType, type, 3 * index);
    this.Obj2.SetItemDetail(mainType, type, 3 * index + 1);
    this.Obj3.SetItemDetail(mainType, type, 3 * index + 2);
  }
}
