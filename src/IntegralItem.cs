/*
 * Shows one row of an integral ranking, with a rank badge or number, name, score, head box and
 * user photo. OnPageInit looks up the child widgets and caches them, so it has to run before
 * InitPage, which fills those widgets from a ranking item. The user photo is not set in InitPage.
 * Update keeps calling GetCustomUserPhoto each frame until it reports success.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class IntegralItem : MonoBehaviour
{
    private UISprite   m_SRank;
    private UILabel    m_LRank;
    private UILabel    m_LName;
    private UILabel    m_LIntegralnum;
    private UITexture  m_TIcon;
    private UISprite m_SIconbg;
    private CIntegralRankController.Fruit_IntegralRankItem m_item;
    /// <summary>
    /// Holds the last result of GetCustomUserPhoto; once true, Update stops asking for the photo.
    /// </summary>
    private bool isLoadIcon = false;

    public void OnPageInit()
    {
        m_SRank = transform.Find("rank").GetComponent<UISprite>();
        m_LRank = transform.Find("Lrank").GetComponent<UILabel>();
        m_LName = transform.Find("name").GetComponent<UILabel>();
        m_LIntegralnum = transform.Find("integral").GetComponent<UILabel>();
        m_TIcon = transform.Find("photo/icon").GetComponent<UITexture>();
        m_SIconbg = transform.Find("photo/iconbg").GetComponent<UISprite>();
    }

    public void InitPage(CIntegralRankController.Fruit_IntegralRankItem item)
    {
        if (item == null)
        {
            return;
        }
        m_item = item;

        // Values of 3 or less use the sprite badge. For 0 or a negative rank, SetRankSprite
        // matches no case, so the sprite keeps whatever name it had.
        if (item.Ranking <= 3)
        {
            m_SRank.gameObject.SetActive(true);
            m_LRank.gameObject.SetActive(false);
            SetRankSprite(item.Ranking);
        }
        else
        {
            m_SRank.gameObject.SetActive(false);
            m_LRank.gameObject.SetActive(true);
            m_LRank.text = item.Ranking.ToString();
        }

        m_LName.text = item.Name;
        m_LIntegralnum.text = item.Integral.ToString();

        m_SIconbg.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(item.HeadBox).headBoxName;
    }

    public void SetRankSprite(int _rank)
    {
        // The sprite name is the rank followed by an English ordinal suffix, e.g. 2 gives "2nd";
        // other values leave the name unchanged.
        switch (_rank)
        {
            case 1:
                m_SRank.spriteName = _rank + "st";
                break;
            case 2:
                m_SRank.spriteName = _rank + "nd";
                break;
            case 3:
                m_SRank.spriteName = _rank + "rd";
                break;
            default:
                break;
        }
    }

    public void Update()
    {
        // Nothing loads until InitPage has stored an item, and nothing loads again after one load
        // has succeeded.
        if (isLoadIcon || m_item == null)
        {
            return;
        }
        isLoadIcon = CMiscHelp.GetCustomUserPhoto(m_TIcon, m_item.Userid, m_item.HeadID, m_item.Sex, m_TIcon.transform.localScale);
    }
}
