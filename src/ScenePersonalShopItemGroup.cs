/*
 * Fills one row of a vertical shop list with three shop items, or with a brand-store header in the
 * first row of a brand-region page. Awake wires IndexChanged as the list item's callback, and that
 * callback passes the active page shared by ScenePersonalShopList on to SetIndex. SetIndex swaps
 * the child prefab named "000" only when the needed layout differs from GoodModel, re-binds the
 * three buttons through OnPageInit, then maps the row to item indices. GetItem reverses that
 * mapping to reach a button in another row, and OnDestroy clears the cache of the last prefab path
 * loaded.
 */
using UnityEngine;

public class ScenePersonalShopItemGroup : MonoBehaviour {

	private ScenePersonalShopItem m_Obj0;
	private ScenePersonalShopItem m_Obj1;
	private ScenePersonalShopItem m_Obj2;

	private Transform m_Child;

	/// <summary>
	/// Records which prefab sits under "000": -1 for none yet, 1 for the brand-store header, 0 for
	/// the three-button group. It is checked before each swap so an unchanged layout is not
	/// rebuilt.
	/// </summary>
	private int GoodModel;
	private bool m_IsbrandStore;

	private string m_gameItemPath;

	public void OnPageInit(){
		// Must run after the item-group prefab is in place, since the buttons are looked up under
		// the child named "000".
		m_Obj0 = this.transform.Find("000/Btn0").GetComponent<ScenePersonalShopItem>();
		m_Obj1 = this.transform.Find("000/Btn1").GetComponent<ScenePersonalShopItem>();
		m_Obj2 = this.transform.Find("000/Btn2").GetComponent<ScenePersonalShopItem>();

		m_Obj0.GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
		m_Obj1.GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
		m_Obj2.GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
	}

	public void OnInit(){

	}

	void OnDestroy()
	{
		if (!string.IsNullOrEmpty(m_gameItemPath))
		{
			ZaldaDor.IHelp.GetResManager().ClearCache(m_gameItemPath);
			m_gameItemPath = null;
		}
	}

	void Awake()
	{
		this.transform.GetComponent<DMListViewItem>().indexChanged = IndexChanged;

		GoodModel = -1;
		m_IsbrandStore = false;
	}

	void IndexChanged(int _index)
	{
		SetIndex(ScenePersonalShopList.m_CurActivePage,_index);
	}

	public void SetIndex(int type,int index)
	{

		ZaldaDor.Logic.ShopBrandRegion brand = ZaldaDor.Logic.ShopBrandRegion.GetInstance();
		if(brand.ISBrandRegion(type)){
			m_IsbrandStore = true;
			//第一个
				if(0 ==index){
					if(0 == GoodModel){
						ZaldaDor.Framework.Misc.CMiscHelp.Destroy(transform.Find("000").gameObject);
					}
					if(1 != GoodModel){
						GoodModel = 1;
						m_gameItemPath = "Prefab/ui/avatar/BrandStore";
						GameObject go = ZaldaDor.Framework.Misc.CMiscHelp.Instantiate(m_gameItemPath) as GameObject;
						go.transform.parent=transform;
						go.transform.localPosition = Vector3.zero;
						go.transform.localScale = Vector3.one;
						go.transform.localRotation = Quaternion.identity;
						go.name = "000";
						m_Child = go.transform;

					}

				}else{
					if(1 == GoodModel){
						ZaldaDor.Framework.Misc.CMiscHelp.Destroy(transform.Find("000").gameObject);
					}

					if(0 != GoodModel){
						GoodModel = 0;
						m_gameItemPath = "Prefab/ui/avatar/ui_ItemGroup";

						GameObject go = ZaldaDor.Framework.Misc.CMiscHelp.Instantiate(m_gameItemPath) as GameObject;
						go.transform.parent=transform;
						go.transform.localPosition = Vector3.zero;
						go.transform.localScale = Vector3.one;
						go.transform.localRotation = Quaternion.identity;
						go.name = "000";
						m_Child = go.transform;
						OnPageInit();
					}

					// Row 0 holds the header, so row r shows the items of row r-1. For example,
					// row 3 gives items 6, 7 and 8.
					index = index -1;
					m_Obj0.SetShopItemIndex(type,3*index);
					m_Obj1.SetShopItemIndex(type,3*index+1);
					m_Obj2.SetShopItemIndex(type,3*index+2);
				}
		}else{

			m_IsbrandStore = false;
			if(1 == GoodModel){
				ZaldaDor.Framework.Misc.CMiscHelp.Destroy(transform.Find("000").gameObject);
			}
			
			if(0 != GoodModel){
				GoodModel = 0;
				m_gameItemPath = "Prefab/ui/avatar/ui_ItemGroup";

				GameObject go = ZaldaDor.Framework.Misc.CMiscHelp.Instantiate(m_gameItemPath) as GameObject;
				go.transform.parent=transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.name = "000";
				m_Child = go.transform;
				OnPageInit();
			}


		// Row r shows items 3r to 3r+2, so row 4 gives items 12, 13 and 14.
		m_Obj0.SetShopItemIndex(type,3*index);
		m_Obj1.SetShopItemIndex(type,3*index+1);
		m_Obj2.SetShopItemIndex(type,3*index+2);
		}
	}
	

	public ScenePersonalShopItem GetItem(int index)
	{
		// Reverses SetIndex: item 7 falls in row 2 at offset 1, so it is m_Obj1 of that row. On a
		// brand-region page the row is taken one further down to step past the header.
		int nItemIdx = index / 3;
		// The list view is expected two levels up, on the group's parent's parent.
		DMListView parentList = transform.parent.parent.GetComponent<DMListView>();
		Transform t = null;
		if(m_IsbrandStore){
			t = parentList.GetChild(nItemIdx+1);
		}else{
			t = parentList.GetChild(nItemIdx);
		}
		if (null == t)
		{
			return null;
		}
		
		
		DMListViewItem listItem = t.GetComponent<DMListViewItem>();
		
		int offset = index - (3 * nItemIdx);
		ScenePersonalShopItemGroup group = listItem.transform.GetComponent<ScenePersonalShopItemGroup>();
		if (offset == 0)
		{
			return group.m_Obj0;
		}
		else if (1 == offset)
		{
			return group.m_Obj1;
		}
		else
		{
			return group.m_Obj2;
		}
	}

}
