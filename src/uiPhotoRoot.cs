/*
 * Displays up to eight card photos of the user whose card is being viewed, taking that user's ID
 * from logicCardManager each frame. OnPageInit collects four things for each of the eight slots:
 * its photo texture, wait indicator, background sprite and border sprite. Start hides the photos
 * and sets each slot's collider from m_bEnableViewBigPhoto, and OnOpen sets that flag and enables
 * every collider. Update requests each slot's photo by ID from the user's card photo library. A
 * loaded photo is shown with its border; until then the slot shows the background and a spinning
 * wait indicator.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiPhotoRoot : MonoBehaviour
{
    /// <summary>
    /// Four parallel arrays of eight, indexed by slot, each entry taken from the photoN child with
    /// the same number.
    /// </summary>
    private UITexture[] m_PhotoItems = null;
    private UITexture[] m_PhotoWaits = null;

    private UISprite[] m_SpriteBgs = null;
    private UISprite[] m_SpriteBoders = null;

    private bool isPageInit = false;

    /// <summary>
    /// Decides whether each slot's collider is enabled; false until OnOpen.
    /// </summary>
    private bool m_bEnableViewBigPhoto = false;

    public void OnPageInit() 
    {
        if (isPageInit)
            return;
        isPageInit = true;
        m_PhotoItems = new UITexture[8];
        m_PhotoItems[0] = transform.Find("photo0/bg_photo_0").GetComponent<UITexture>();
        m_PhotoItems[1] = transform.Find("photo1/bg_photo_0").GetComponent<UITexture>();
        m_PhotoItems[2] = transform.Find("photo2/bg_photo_0").GetComponent<UITexture>();
        m_PhotoItems[3] = transform.Find("photo3/bg_photo_0").GetComponent<UITexture>();
        m_PhotoItems[4] = transform.Find("photo4/bg_photo_0").GetComponent<UITexture>();
        m_PhotoItems[5] = transform.Find("photo5/bg_photo_0").GetComponent<UITexture>();
        m_PhotoItems[6] = transform.Find("photo6/bg_photo_0").GetComponent<UITexture>();
        m_PhotoItems[7] = transform.Find("photo7/bg_photo_0").GetComponent<UITexture>();

        m_PhotoWaits = new UITexture[8];
        m_PhotoWaits[0] = transform.Find("photo0/wait0").GetComponent<UITexture>();
        m_PhotoWaits[1] = transform.Find("photo1/wait0").GetComponent<UITexture>();
        m_PhotoWaits[2] = transform.Find("photo2/wait0").GetComponent<UITexture>();
        m_PhotoWaits[3] = transform.Find("photo3/wait0").GetComponent<UITexture>();
        m_PhotoWaits[4] = transform.Find("photo4/wait0").GetComponent<UITexture>();
        m_PhotoWaits[5] = transform.Find("photo5/wait0").GetComponent<UITexture>();
        m_PhotoWaits[6] = transform.Find("photo6/wait0").GetComponent<UITexture>();
        m_PhotoWaits[7] = transform.Find("photo7/wait0").GetComponent<UITexture>();

        m_SpriteBgs = new UISprite[8];
        m_SpriteBgs[0] = transform.Find("photo0/Sprite0").GetComponent<UISprite>();
        m_SpriteBgs[1] = transform.Find("photo1/Sprite0").GetComponent<UISprite>();
        m_SpriteBgs[2] = transform.Find("photo2/Sprite0").GetComponent<UISprite>();
        m_SpriteBgs[3] = transform.Find("photo3/Sprite0").GetComponent<UISprite>();
        m_SpriteBgs[4] = transform.Find("photo4/Sprite0").GetComponent<UISprite>();
        m_SpriteBgs[5] = transform.Find("photo5/Sprite0").GetComponent<UISprite>();
        m_SpriteBgs[6] = transform.Find("photo6/Sprite0").GetComponent<UISprite>();
        m_SpriteBgs[7] = transform.Find("photo7/Sprite0").GetComponent<UISprite>();

        m_SpriteBoders = new UISprite[8];
        m_SpriteBoders[0] = transform.Find("photo0/Sprite1").GetComponent<UISprite>();
        m_SpriteBoders[1] = transform.Find("photo1/Sprite1").GetComponent<UISprite>();
        m_SpriteBoders[2] = transform.Find("photo2/Sprite1").GetComponent<UISprite>();
        m_SpriteBoders[3] = transform.Find("photo3/Sprite1").GetComponent<UISprite>();
        m_SpriteBoders[4] = transform.Find("photo4/Sprite1").GetComponent<UISprite>();
        m_SpriteBoders[5] = transform.Find("photo5/Sprite1").GetComponent<UISprite>();
        m_SpriteBoders[6] = transform.Find("photo6/Sprite1").GetComponent<UISprite>();
        m_SpriteBoders[7] = transform.Find("photo7/Sprite1").GetComponent<UISprite>();
    }

    void Awake()
    {
        m_bEnableViewBigPhoto = false;
    }

    void Start()
    {
        // Needs the arrays that OnPageInit fills.
        for (int i = 0; i < m_PhotoItems.Length; i++)
        {
            m_PhotoItems[i].gameObject.SetActive(false);
            // The collider sits on the photoN parent of each photo texture, so colliders start
            // disabled unless OnOpen has run before Start.
            m_PhotoItems[i].transform.parent.GetComponent<BoxCollider>().enabled = m_bEnableViewBigPhoto;
        }
    }

    void OnOpen()
    {
        m_bEnableViewBigPhoto = true;

        for (int i = 0; i < m_PhotoItems.Length; i++)
        {
            m_PhotoItems[i].transform.parent.GetComponent<BoxCollider>().enabled = true;
        }
    }

    void Update()
    {
        //当持有人更换的时候显示不同人的相片
        long card_UserId = logicCardManager.GetInstance().GetTargetUserID();
        CPlayerPhotoLib tPhotoLib = CPhotoManager.GetInstance().GetPlayerPhotoLib(EPhotoType.EPhotoType_Card, card_UserId);
        int count = tPhotoLib.GetPhotoCount();

        float LastTime = Time.timeSinceLevelLoad;
        // One spinner angle, a full turn per second counting down, is computed per frame and
        // shared by all waiting slots.
        float fdegree = 360 - 360 * (LastTime - Mathf.Floor(LastTime));
        Vector3 vDgree = new Vector3(0f, 0f, fdegree);

        CUserCardParams tParams = logicCardManager.GetInstance().GetUserCardInfo(card_UserId);
        for (int i = 0; i < m_PhotoItems.Length; i++)
        {

            // A slot is used only while its index is below both counts: a library of 5 and card
            // data of 3 show slots 0 to 2.
            if (count <= i || tParams.GetPhotoCount() <= i)
            {
                m_PhotoWaits[i].gameObject.SetActive(false);
                m_PhotoItems[i].gameObject.SetActive(false);
            }
            else
            {
                // Photos are requested by the ID the card data lists for the slot, not by library
                // index.
                Texture2D tex = tPhotoLib.RequestPhotoByID(tParams.GetPhotoID(i), false);
                if (null != tex)
                {
                    m_PhotoItems[i].mainTexture = tex;
                    m_PhotoItems[i].gameObject.SetActive(true);
                    m_PhotoWaits[i].gameObject.SetActive(false);
                    // A loaded photo swaps the background for the border sprite; while waiting,
                    // the reverse.
                    CMiscHelp.SetActive(m_SpriteBgs[i], false);
                    CMiscHelp.SetActive(m_SpriteBoders[i], true);
                }
                else
                {
                    m_PhotoItems[i].gameObject.SetActive(false);
                    CMiscHelp.SetActive(m_SpriteBgs[i], true);
                    CMiscHelp.SetActive(m_SpriteBoders[i], false);
                    m_PhotoWaits[i].gameObject.transform.localEulerAngles = vDgree;
                    m_PhotoWaits[i].gameObject.SetActive(true);
                }
            }
        }
    }

}
