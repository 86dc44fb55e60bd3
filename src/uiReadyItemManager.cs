/*
 * Binds up to four ready-marker items to the scene's role slots every LateUpdate. An occupied slot
 * shows its item and hands it the role, and a slot that empties clears the item's role and hides
 * it.
 */
using UnityEngine;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Misc;
using ZaldaDor;
using ZaldaDor.Framework;


/// <summary>
/// 3d大厅或者ui大厅右上角信息
/// </summary>
public class uiReadyItemManager : MonoBehaviour
{
	private GameObject[] m_itemOrgs = null;

    public void OnPageInit()
    {
		m_itemOrgs = new GameObject[4];
		m_itemOrgs[0] = transform.Find("item").gameObject;
		m_itemOrgs[1] = transform.Find("item1").gameObject;
		m_itemOrgs[2] = transform.Find("item2").gameObject;
		m_itemOrgs[3] = transform.Find("item3").gameObject;
    }

	void LateUpdate() {
		int index;
		for( index=0; index<m_itemOrgs.Length; ++index ) {
			
			ISceneBaseObj tempRole = IHelp.GetSceneManager().GetRoleObj(index);
			if( null!=tempRole ) {
				m_itemOrgs[index].SetActive(true);
				m_itemOrgs[index].GetComponent<uiReadyItem>().SetRoleObj(tempRole);
			}
			else if( m_itemOrgs[index].activeSelf ) {
				m_itemOrgs[index].GetComponent<uiReadyItem>().SetRoleObj(null);
				m_itemOrgs[index].SetActive(false);
			}
		}

	}
}
