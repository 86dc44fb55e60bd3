/*
 * Shows one row of the popularity record list for a single sender. Awake caches the children.
 * SetCurrentUserId stores the sender and owner ids, and RequestData asks CIdolShowManager for that
 * pair's details. While enabled, every row listens to the shared sendPopularLogDetail event and
 * keeps only the reply whose nUserId equals its sender. That reply fills the name, the summary
 * line and the praise count, and Update retries the head-photo load. ShowRightMenu acts on the
 * stored reply.
 */
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor;
using UnityEngine;
using ZaldaDor.Framework.Misc;

public class uiPopularityCell : MonoBehaviour
{
    private UITexture headPhoto;//头像
    private UILabel userWName;//美女名字
    private UILabel userMName;//帅哥名字
    private UILabel line2;//第二行

    public UILabel praiseNum;
    private long currentUserId;
    private long currentOwnerId;
    private PopularInfo itemInfo;
    /// <summary>
    /// Reset whenever a new reply arrives, so Update loads the photo again for that reply.
    /// </summary>
    private bool isPhotoReady;
    private Vector3 photoSize;
    /// <summary>
    /// Highlight that ShowRightMenu turns on and CloseActiveEffec turns off.
    /// </summary>
    private Transform lBXZ;

    void Awake()
    {
        headPhoto = transform.Find("photo/texture").GetComponent<UITexture>();
        userWName = transform.Find("label/wname").GetComponent<UILabel>();
        userMName = transform.Find("label/mname").GetComponent<UILabel>();
        line2 = transform.Find("label/line2").GetComponent<UILabel>();
        line2.text = CIdolConfig.GetInstance().GetStr("comma");
        // The original texture scale is passed to every photo load attempt.
        photoSize = transform.Find("photo/texture").localScale;
        lBXZ = transform.Find("LBXZ");
    }

    /// <summary>
    /// userId is the sender whose row this is; ownerId is the owner of the screen that was viewed.
    /// </summary>
    public void SetCurrentUserId(long userId, long ownerId)
    {
        currentUserId = userId;
        currentOwnerId = ownerId;
    }

    void OnEnable()
    {
        CIdolShowManager.GetInstance().sendPopularLogDetail += SetPopularLogDetail;
        // If this row has no sender id yet (0 or less), RequestData does nothing here;
        // uiPopularity calls it again once the id is set.
        RequestData();
        isPhotoReady = false;
    }
    void OnDisable()
    {
        CIdolShowManager.GetInstance().sendPopularLogDetail -= SetPopularLogDetail;
    }
    public void RequestData()
    {
        if (currentUserId > 0)
        {
            CIdolShowManager.GetInstance().RequestPopularityDetail(currentUserId,currentOwnerId);
        }
    }

    void Update()
    {
        // Nothing loads until a matching reply has arrived, and retries stop once
        // GetCustomUserPhoto returns true.
        if (itemInfo != null && !isPhotoReady)
        {
            isPhotoReady = CMiscHelp.GetCustomUserPhoto(headPhoto, itemInfo.nUserId, itemInfo.nHeadId, itemInfo.nSex, photoSize, false);
        }
    }

    private void SetPopularLogDetail(PopularInfo info)
    {
        // The event is broadcast to every enabled row, so the sender id check decides which row
        // takes the reply.
        if (info != null && info.nUserId == currentUserId)
        {
            itemInfo = info;
            isPhotoReady = false;
            // An nSex of 0 fills and shows the mname label; any other value uses the wname label,
            // and only one of the two is visible.
            if (info.nSex == 0)
            {
                userMName.text = info.wstrName;
                userMName.gameObject.SetActive(true);
                userWName.gameObject.SetActive(false);
            }
            else
            {
                userWName.text = info.wstrName;
                userWName.gameObject.SetActive(true);
                userMName.gameObject.SetActive(false);
            }
            line2.text = GetText(info);
            // A count of zero or less hides the praise label. A positive count is formatted with
            // the "total_praise" string.
            if (info.nPraiseCount <= 0)
            {
                praiseNum.gameObject.SetActive(false);
            }
            else
            {
                praiseNum.text = string.Format(CIdolConfig.GetInstance().GetStr("total_praise"), info.nPraiseCount.ToString());
            }
        }
    }

    /// <summary>
    /// Joins every positive count, in a fixed order of twelve fields, using the configured strings.
    /// Each field has its own format key, and the counter puts the "comma" string only between
    /// items. For example, 2 roses and 1 cake give the rose text, a comma, then the strawberry_cake
    /// text. If every count is zero, the result is an empty string.
    /// </summary>
    private string GetText(PopularInfo info)
    {
        int count = 0;
        string str = string.Empty;
        if (info.nRoseCount > 0)
        {
            if (count > 0)
            {
                str += string.Format(CIdolConfig.GetInstance().GetStr("comma"));
            }
            str += string.Format(CIdolConfig.GetInstance().GetStr("rose"), info.nRoseCount);
            count++;
        }
        if (info.nLilyCount > 0)
        {
            if (count > 0)
            {
                str += string.Format(CIdolConfig.GetInstance().GetStr("comma"));
            }
            str += string.Format(CIdolConfig.GetInstance().GetStr("lily"), info.nLilyCount);
            count++;
        }
        if (info.nPerfumeCount > 0)
        {
            if (count > 0)
            {
                str += string.Format(CIdolConfig.GetInstance().GetStr("comma"));
            }
            str += string.Format(CIdolConfig.GetInstance().GetStr("perfume"), info.nPerfumeCount);
            count++;
        }
        if (info.nCrystalCount > 0)
        {
            if (count > 0)
            {
                str += string.Format(CIdolConfig.GetInstance().GetStr("comma"));
            }
            str += string.Format(CIdolConfig.GetInstance().GetStr("crystal"), info.nCrystalCount);
            count++;
        }
        if (info.nTotalChamCount > 0)
        {
            if (count > 0)
            {
                str += string.Format(CIdolConfig.GetInstance().GetStr("comma"));
            }
            str += string.Format(CIdolConfig.GetInstance().GetStr("charm_value"), info.nTotalChamCount);
            count++;
        }
        if (info.nGiveFashionCount > 0)
        {
            if (count > 0)
            {
                str += string.Format(CIdolConfig.GetInstance().GetStr("comma"));
            }
            str += string.Format(CIdolConfig.GetInstance().GetStr("cloth_value"), info.nGiveFashionCount);
            count++;
        }
        if (info.nTotalBlueDiamond > 0)
        {
            if (count > 0)
            {
                str += string.Format(CIdolConfig.GetInstance().GetStr("comma"));
            }
            str += string.Format(CIdolConfig.GetInstance().GetStr("blue_diamond"), info.nTotalBlueDiamond);
            count++;
        }
        if (info.nTotalMoreMeat > 0)
        {
            if (count > 0)
            {
                str += string.Format(CIdolConfig.GetInstance().GetStr("comma"));
            }
            str += string.Format(CIdolConfig.GetInstance().GetStr("grape"), info.nTotalMoreMeat);
            count++;
        }
        if (info.nTotalFruitPie > 0)
        {
            if (count > 0)
            {
                str += string.Format(CIdolConfig.GetInstance().GetStr("comma"));
            }
            str += string.Format(CIdolConfig.GetInstance().GetStr("fruit_pie"), info.nTotalFruitPie);
            count++;
        }
        if (info.nTotalCake > 0)
        {
            if (count > 0)
            {
                str += string.Format(CIdolConfig.GetInstance().GetStr("comma"));
            }
            str += string.Format(CIdolConfig.GetInstance().GetStr("strawberry_cake"), info.nTotalCake);
            count++;
        }
        if (info.nTotalCocktail > 0)
        {
            if (count > 0)
            {
                str += string.Format(CIdolConfig.GetInstance().GetStr("comma"));
            }
            str += string.Format(CIdolConfig.GetInstance().GetStr("cocktail"), info.nTotalCocktail);
            count++;
        }
        if (info.nTotalLipstick > 0)
        {
            if (count > 0)
            {
                str += string.Format(CIdolConfig.GetInstance().GetStr("comma"));
            }
            str += string.Format(CIdolConfig.GetInstance().GetStr("lipstick"), info.nTotalLipstick);
            count++;
        }
        // The "total_send" prefix and the "period" suffix are added only when at least one item
        // was written.
        if (count > 0)
        {
            str = CIdolConfig.GetInstance().GetStr("total_send") + str;
            str += CIdolConfig.GetInstance().GetStr("period");
        }
        return str;
    }

    /// <summary>
    /// Does nothing until a reply has been stored. For your own row, it opens the card page and
    /// sends OnClkMyCard to the UI camera object. For anyone else, it opens the idol menu with the
    /// sender's id and name, sets the page to return to, and shows the highlight.
    /// </summary>
    public void ShowRightMenu()
    {
        if (itemInfo == null)
        {
            return;
        }
        if (itemInfo.nUserId == IHelp.GetMainRole().GetUserId())
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Card);
            Camera uiCam = IHelp.GetUICamera();
            GameObject g = uiCam.gameObject;
            g.SendMessage("OnClkMyCard", g, SendMessageOptions.DontRequireReceiver);
            return;
        }
        CDataArray data = new CDataArray();
        data.Push(itemInfo.nUserId);
        data.Push(itemInfo.wstrName);
        CMenuManager.GetInstance().OnShowMenu(MainMenuType.MAIN_MENU_TYPE_IDOL, MenuLevel.Menu_List_First, data);
        CWndController.GetInstance().CustomReturnPage = enumPersonPage.PersonPage_IdolShow;
        lBXZ.gameObject.SetActive(true);
    }

    public void CloseActiveEffec()
    {
        lBXZ.gameObject.SetActive(false);
    }
}
