/*
 * Shows one upgrade material as an icon and an owned/required count, and keeps shop-related values
 * current for the page that owns it. OnPageInit must run first, since it caches the child widgets
 * and the icon's original scale; SetItemDetail then binds the item. Update recomputes the count
 * every frame, colouring the owned part red or green, and retries the icon until
 * CMiscHelp.SetTextureIcon reports it loaded. Clear hides both widgets and resets the icon flag so
 * the next bound item loads its own icon.
 */
using UnityEngine;

using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor;

public class UpgradeMaterialCell : MonoBehaviour {

	#region Object
	UITexture material_Texture;
	UILabel material_Amount;
	/// <summary>
	/// Stays false until SetTextureIcon returns true; OnInit and Update keep retrying while it is
	/// false.
	/// </summary>
	bool material_TextureDone;
	#endregion
	#region DataField
	public bool material_Enough;
	public int material_LackNum;
	public int material_unitPrice;

	int material_CurNum;
	private MagicWSMaterialItem m_MagicMaterialItem;

	private Vector3 org_material_Texture;

	#endregion
	#region Page

	public void OnPageInit()
	{
		material_Texture = transform.GetChildComponent<UITexture>("root/icon");
		material_Amount = transform.GetChildComponent<UILabel>("root/label 6");
		org_material_Texture = material_Texture.transform.localScale;
	}
	public void OnPageShow()
	{

	}
	#endregion
	#region SetInfo

	public void SetItemDetail(MagicWSMaterialItem info)
	{
		m_MagicMaterialItem = info;
		OnInit();

        // The price is only overwritten when a goods config exists; otherwise the previous value
        // is kept.
        if (CShopConfig.GetInstance().GetGoodsConfig(m_MagicMaterialItem.ConfigId) != null)
			material_unitPrice = CShopConfig.GetInstance().GetGoodsConfig(m_MagicMaterialItem.ConfigId)._permanentDiamondPrise;
	}

	void OnInit()
	{
		if (m_MagicMaterialItem == null)
			return;
		if (material_TextureDone == false)
		{
			material_TextureDone = CMiscHelp.SetTextureIcon(material_Texture, CShopManager.GetIconPath(m_MagicMaterialItem.ConfigId), org_material_Texture);
		}
		material_Texture.SetActive(true);

		material_CurNum = CPropManager.GetInstance().GetPropAmount(m_MagicMaterialItem.ConfigId);
		// Shown without colour here; the red or green markup appears from the next Update.
		material_Amount.text = material_CurNum + "/" + m_MagicMaterialItem.Num;
		material_Amount.SetActive(true);
	}

	void Update()
	{
		if (m_MagicMaterialItem == null)
			return;
		if (material_TextureDone == false)
		{
			material_TextureDone = CMiscHelp.SetTextureIcon(material_Texture, CShopManager.GetIconPath(m_MagicMaterialItem.ConfigId), org_material_Texture);
		}

		material_CurNum = CPropManager.GetInstance().GetPropAmount(m_MagicMaterialItem.ConfigId);
		if (material_CurNum < m_MagicMaterialItem.Num)
		{
			material_Enough = false;
			material_Amount.text = string.Format("[#red]{0}[-]/{1}", material_CurNum, m_MagicMaterialItem.Num);
		}
		else
		{
			material_Enough = true;
            material_Amount.text = string.Format("[#green]{0}[-]/{1}", material_CurNum, m_MagicMaterialItem.Num);
		}
        // Abs gives the gap in either direction: needing 5 and owning 3 gives 2, but owning 7 also
        // gives 2, so read it together with material_Enough.
        material_LackNum = Mathf.Abs(m_MagicMaterialItem.Num - material_CurNum);
        if (CShopConfig.GetInstance().GetGoodsConfig(m_MagicMaterialItem.ConfigId) != null)
            material_unitPrice = CShopConfig.GetInstance().GetGoodsConfig(m_MagicMaterialItem.ConfigId)._permanentDiamondPrise;
	}

	public void Clear()
	{
		material_Amount.SetActive(false);
		material_Texture.SetActive(false);
		material_TextureDone = false;
	}
	#endregion
}
