using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;

/// <summary>
/// Item detail panel of the shop and bag: name, fashion value and description of one config id;
/// the avatar part shows only for items tried on the avatar.
/// </summary>
public class DetailWnd : MonoBehaviour
{
    private bool m_AboutAvatar = true;

    public void SetAboutAvatar(bool aboutAvatar)
    {
        m_AboutAvatar = aboutAvatar;
        transform.Find("avatar").gameObject.SetActive(aboutAvatar);
    }

    public void SetDetail(int configId)
    {
        gameObject.SetActive(true);
        transform.Find("name").GetComponent<UILabel>().text = CShopConfig.GetInstance().GetName(configId);
        transform.Find("fashion").GetComponent<UILabel>().text = CShopConfig.GetInstance().GetFashionStarValue(configId).ToString();
        CDataProperty data = CPropManager.GetLocalProperty(configId);
        transform.Find("desc").GetComponent<UILabel>().text = data != null ? data.GetWideStr("desc", "") : "";
        transform.Find("avatar").gameObject.SetActive(m_AboutAvatar && CShopManager.IsClothing(configId));
    }
}
