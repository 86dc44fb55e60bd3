/*
 * Drives a six-button second-level category bar. It caches the active and inactive backgrounds of
 * each sub-button, keeps one highlighted, and moves the group root vertically when the bar is
 * shown. OnPageShow takes the sub-type from the shop or package manager, depending on the active
 * page, and passes it to ChangePage. ChangePage flips the highlights and notifies the handler with
 * an init flag. ChangeBtnGroup starts the slide, which Update advances each frame once a page is
 * active. OnPageInit must run before ChangePage, because ChangePage reads the cached button
 * arrays.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class PropBtnList : MonoBehaviour
{
    public void OnPageInit()
    {
        if( !isPageInit)
        {
            isPageInit = true;
            m_GroupUIRoot = transform.Find("UICatgoryRoot/SecondGroup");
            m_btnActive = new GameObject[6] {
              transform.Find("UICatgoryRoot/SecondGroup/0_Sub/Button/root/BackgroundAct") .gameObject,
              transform.Find("UICatgoryRoot/SecondGroup/1_Sub/Button/root/BackgroundAct") .gameObject,
              transform.Find("UICatgoryRoot/SecondGroup/2_Sub/Button/root/BackgroundAct") .gameObject,
              transform.Find("UICatgoryRoot/SecondGroup/3_Sub/Button/root/BackgroundAct") .gameObject,
              transform.Find("UICatgoryRoot/SecondGroup/4_Sub/Button/root/BackgroundAct") .gameObject,
              transform.Find("UICatgoryRoot/SecondGroup/5_Sub/Button/root/BackgroundAct") .gameObject,
            };

            m_btnDisactive = new GameObject[6] {
              transform.Find("UICatgoryRoot/SecondGroup/0_Sub/Button/root/Background") .gameObject,
              transform.Find("UICatgoryRoot/SecondGroup/1_Sub/Button/root/Background") .gameObject,
              transform.Find("UICatgoryRoot/SecondGroup/2_Sub/Button/root/Background") .gameObject,
              transform.Find("UICatgoryRoot/SecondGroup/3_Sub/Button/root/Background") .gameObject,
              transform.Find("UICatgoryRoot/SecondGroup/4_Sub/Button/root/Background") .gameObject,
              transform.Find("UICatgoryRoot/SecondGroup/5_Sub/Button/root/Background") .gameObject,
            };
        }
    }

    private void Awake()
    {
        // A page index of -1 means no page is selected yet, which keeps Update from animating.
        m_CurActivePage = - 1;
        m_bChangeGroup = false;
        m_bChangeGroupActiveFirst = true;
        m_bChangeTimeLabor = -1.0f ;
    }

    //適應下面的界面
    void Start()
    {
        // The smaller of the two screen scales is used on both axes, so the clip region keeps its
        // proportions. For example, with scales 1.2 and 0.9 both factors are 0.9, and a clip of
        // (100,200,400,300) becomes (90,180,360,270).
        float _factX = Mathf.Min( CAppOSHelp.GetRealScaleX() , CAppOSHelp.GetRealScaleY()) ;

        float factX = _factX ;
        float factY = _factX ;
        UIPanel panel = GetComponent<UIPanel>();

        Vector4 clipTemp = panel.clipRange;

        clipTemp.x = clipTemp.x * factX;
        clipTemp.y = clipTemp.y * factY;
        clipTemp.z = clipTemp.z * factX;
        clipTemp.w = clipTemp.w * factY;

        panel.clipRange = clipTemp;

        Vector3 _position = transform.localPosition;
        _position.x = _position.x * factX ;
        _position.y = _position.y * factY ;

        transform.localPosition = _position; //新设移动的位置
    }

    public void OnPageShow()
    {
        //show the last use group
        m_CurActivePage = -1;
        // The current page is reset to -1 first, so ChangePage cannot early-return on the same
        // index and the handler receives bInit=true.
        ChangePage(enumPersonPage.PersonPage_Shop == CWndController.GetInstance().ActivePage ? CShopManager.GetInstance().SubType: CMyPackageManager.GetInstance().SubType );
        ChangeBtnGroup(true); 
        // ChangeBtnGroup has just placed the group at y=280. Setting the timer to 0.31, past the
        // 0.3s duration, makes the next Update compute percent>=1 and snap the group to y=-50.
        m_bChangeTimeLabor = 0.31f;

        gameObject.SetActive(true);
    }

    public void OnPageHide()
    {
        gameObject.SetActive( false);
    }

    void Update()
    {
        if ( 0 > m_CurActivePage) {
            return;
        }

        OnChangeGroupAnim();
    }

    public void SetChangedHandle(ChangeHandler handler)
    {
        m_changeHandler = handler;
    }
    public delegate void ChangeHandler(int nPageIndex, bool bInit);
    private ChangeHandler m_changeHandler;

    public void ChangePage(int nPageIndex)
    {
        // The clamp allows indices 0..84, but only indices that have a cached object are touched
        // below.
        nPageIndex = Mathf.Clamp( nPageIndex , 0 , btnMaxCount - 1);

        if (nPageIndex == m_CurActivePage) {
            return;
        }

        for (int i = 0; i < btnMaxCount; i++)
        {
            bool _active = (i == nPageIndex ? true : false);
            if ( m_btnActive.Length > i && null != m_btnActive[i] ) {
                m_btnActive[i].SetActive(_active);
            }

            if ( m_btnDisactive.Length > i && null != m_btnDisactive[i] ) {
                m_btnDisactive[i].SetActive(!_active);
            }
        }
        // 因为里面有异步时间，改动幅度原来小，但是造成的影响可能过大
        Update();

        // bInit is true when no page was active before this call. The current page is stored only
        // after the handler returns, so the handler still sees the old state.
        if (m_changeHandler != null)
        {
            m_changeHandler(nPageIndex , m_CurActivePage == -1 );
        }

        m_CurActivePage = nPageIndex;
    }

    private void OnChangeGroupAnim()
    {
        if (!m_bChangeGroup) {
            return ;
        }

        // percent is the elapsed time divided by 0.3s. For example, 0.15s gives 0.5, which puts
        // the group at Lerp(280,-50,0.5)=115 when sliding active-first.
        float animTime = 0.3f;
        m_bChangeTimeLabor += Time.deltaTime;

        float percent = m_bChangeTimeLabor / animTime;
        // At the end of the slide the flag is cleared and the timer goes back to -1, so later
        // Updates return immediately.
        if (1.0f <= percent) {
            m_bChangeGroup = false;
            m_bChangeTimeLabor = -1.0f;
            percent = 1.0f;
        }

        // Active-first slides from y=280 down to y=-50; the other direction slides back up.
        float anim = m_bChangeGroupActiveFirst ? Mathf.Lerp(GroupPfefabDisYBase , GroupPfefabDActiveYBase , percent ) : Mathf.Lerp( GroupPfefabDActiveYBase , GroupPfefabDisYBase , percent );

        Vector3 _groupanim = m_GroupUIRoot.localPosition;
        _groupanim.y = anim;
        m_GroupUIRoot.localPosition = _groupanim;


    }

    private void OnClkPropAll()
    {
        ChangePage((int)ITEM_NEW_TYPE.ITEMTYPE_TOOL_ALL );
    }

    private void OnClkPropDance()
    {
        ChangePage((int)ITEM_NEW_TYPE.ITEMTYPE_TOOL_FUNCTION);
    }

    private void OnClkPropInteract()
    {
        ChangePage((int)ITEM_NEW_TYPE.ITEMTYPE_TOOL_INTERACT);
    }

    private void OnClkPropPresent()
    {
        ChangePage((int)ITEM_NEW_TYPE.ITEMTYPE_TOOL_PRESENT);
    }

    /// <summary>
    /// Activity and Misc both select the same all-tools page as OnClkPropAll.
    /// </summary>
    private void OnClkPropActivity()
    {
        ChangePage((int)ITEM_NEW_TYPE.ITEMTYPE_TOOL_ALL);
    }

    private void OnClkPropMisc()
    {
        ChangePage((int)ITEM_NEW_TYPE.ITEMTYPE_TOOL_ALL);
    }
    private void ChangeBtnGroup( bool bFirstGroup)
    {
        m_bChangeGroup = true;
        m_bChangeGroupActiveFirst = bFirstGroup;
        // The timer starts at -deltaTime so that the immediate call below adds deltaTime back to 0
        // and places the group at the start position.
        m_bChangeTimeLabor = -Time.deltaTime;
        OnChangeGroupAnim();
    }

    /// <summary>
    /// This is only the clamp ceiling for page indices; the loops stop at the real array length.
    /// </summary>
    private const int btnMaxCount = 85;
    private const float GroupPfefabDisYBase = 280.0f;
    private const float GroupPfefabDActiveYBase = -50.0f;

    private Transform m_GroupUIRoot;
    private GameObject[] m_btnActive;
    private GameObject[] m_btnDisactive;
    private bool isPageInit = false;

    private int  m_CurActivePage = -1;
    private bool m_bChangeGroup = false;
    private bool m_bChangeGroupActiveFirst = true;
    private float m_bChangeTimeLabor = -1.0f;
    
}
