/*
 * Runs the activity bill page: a current/total counter label, one picture cell, swipe detection
 * and a slide animation. DoCheckUIMove watches presses in a screen area and, on release after a
 * long enough horizontal drag, calls MoveOneTick. MoveOneTick wraps the index, picks which index
 * the cell shows and restarts the timer that OnUIMoving uses to slide the cell. OnCloseAnnounce
 * instead drops the current picture from a private copy of the list and hides the page after the
 * last one. OnPageInit must run before Start, which uses the label and cell it caches.
 */
using UnityEngine;

public class uiActivityBillList : MonoBehaviour 
{
    UILabel m_billIndex;
    uiActivityBilCell m_Texture0 = null;
    uiActivityBilCell m_Texture1 = null;
    DMPanelCliper m_PanelCliper = null;

    bool isVipAlreadyShow = false;
    bool isClothAlreadyShow = false;

    private bool isPageInit = false;
	private bool isClickNext = false;

    /// <summary>
    /// Zero-based index of the shown picture; the counter label displays it plus one.
    /// </summary>
    private int m_curPicIndex = 0;
    private int m_OldFadeOut = -1;
    private bool m_active0 = true;
	private bool m_bClkingInside = false;

	private Vector2 m_MaxOffset = Vector2.zero;
	private Vector2 m_ClkPos = Vector2.zero;
	/// <summary>
	/// Slide clock in seconds: 0 starts a slide, and -1 (any value below -0.5) means no slide is
	/// running.
	/// </summary>
	private float m_fTime = -1f;
	private bool m_bToLower = false;

    void Awake()
    {
        m_curPicIndex = 0;
        m_OldFadeOut = -1;
        m_active0 = true;
		m_bClkingInside = false;
		m_MaxOffset = Vector2.zero;
		m_ClkPos = Vector2.zero;
		m_fTime = -1f;
        m_texture_index = 1;
    }

    public void OnPageInit()
    {
        // Member info is requested on every call; the lookups and the list copy below happen only
        // once.
        MemberManager.GetInstance().RequestMemberInfo();
        if (!isPageInit)
        {
            isPageInit = true;
			m_billIndex = transform.Find("billPanel/panelOther/uiRootMin/uiCenterAnchor/count").GetComponent<UILabel>();
            m_Texture0 = transform.Find("billPanel/billList/uiCenterAnchor/billListCtrl/bill_0").GetComponent<uiActivityBilCell>();
			m_PanelCliper = transform.Find("billPanel/billList").GetComponent<DMPanelCliper>();
			m_PanelCliper.SetAllignType(DMPanelCliper.Allign.Min);
            // A separate list filled with the same entries, so removals in OnCloseAnnounce do not
            // change the manager's list.
            m_newListTexture = new BetterList<Texture2D>();
            for (int i = 0; i < ZaldaDor.Logic.logicActivityPic.GetInstance().m_listTextures.size; i++)
            {
                m_newListTexture.Add(ZaldaDor.Logic.logicActivityPic.GetInstance().m_listTextures[i]);
            }
        }
    }

    void OnDestroy()
    {
    }

    void Start()
    {
        string strTextColorYellow = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("text_color_yellow");
		// The first number goes through the text_color_yellow format string; with index 0 and 5
		// pictures the label reads the formatted 1 followed by /5.
		m_billIndex.text = string.Format(strTextColorYellow, m_curPicIndex + 1) + "/" + ZaldaDor.Logic.logicActivityPic.GetInstance().GetCount().ToString();
        m_Texture0.gameObject.SetActive(true);
        m_Texture0.SetIndex(0);
        m_Texture = transform.Find("billPanel/billList/uiCenterAnchor/billListCtrl/bill_0/iconTexture").GetComponent<UITexture>();
    }

    void Update()
    {
    }

    void OnUIMoving()
    {
        if(-0.5f > m_fTime)
        {
            return;
        }
        m_fTime += Time.deltaTime;
        // After 0.3 seconds the slide ends: the cell snaps to the center when it holds the new
        // picture, or is hidden when it holds the outgoing one.
        if(0.3f <= m_fTime)
        {
            if(m_active0)
            {
                m_Texture0.transform.localPosition = Vector3.zero;
            } 
            else
            {
                m_Texture0.gameObject.SetActive(false);
            }
            m_fTime = -1f;
            return;
        }

        // rate reaches about 0.99 at 0.3 seconds, and Lerp clamps it to 0..1. For example, at t =
        // 0.15 the rate is 0.495, so an incoming cell moving from -640 sits at about -323.
        float rate = 3.3f * m_fTime;
        // Toward a lower index, an incoming picture moves from -640 to 0 and an outgoing one from
        // 0 to 640. The other direction mirrors these signs.
        if(m_bToLower)
        {
            float oldStart = Mathf.Lerp(-640f, 0f, rate);
            float oldEnd = Mathf.Lerp(0f, 640f, rate);
            if(m_active0)
            {
                m_Texture0.transform.localPosition = new Vector3(oldStart, 0f, 0f);
            } 
            else
            {
                m_Texture0.transform.localPosition = new Vector3(oldEnd, 0f, 0f);
            }
        } 
        else
        {
            float oldStart = Mathf.Lerp(640f, 0f, rate);
            float oldEnd = Mathf.Lerp(0f, -640f,  rate);
            if(m_active0)
            {
                m_Texture0.transform.localPosition = new Vector3(oldStart, 0f, 0f);
            }
            else
            {
                m_Texture0.transform.localPosition = new Vector3(oldEnd, 0f, 0f);
            }
        }
    }

	#region deal with checking ui move
	void DoCheckUIMove()
	{
		// With at most one picture there is nothing to swipe to.
		if(1 >= ZaldaDor.Logic.logicActivityPic.GetInstance().GetCount())
		{
			return;
		}

		// Scales a 640x640 area at the origin of a 960x640 layout to the screen. For example, at
		// 1920x1280 both rates are 2 and the area becomes 1280x1280 pixels.
		float xRate = Screen.width / 960f;
		float yRate = Screen.height / 640f;
		Rect _rect = new Rect(0f, 0f, 640f, 640f);
		_rect.x *= xRate;
		_rect.width *= xRate;
		_rect.y *= yRate;
		_rect.height *= yRate;

		Vector2 pos = Vector2.zero;
		int nPress = ZaldaDor.Framework.Misc.CInputHelp.GetMousePosition(false, ref pos);
		// A negative result from GetMousePosition means nothing is pressed.
		bool bPress = 0 <= nPress;
		bool bInside = bPress && _rect.Contains(pos);

		// On release after a press that began inside the area, a largest horizontal drag of at
		// least 20 layout pixels (20 * xRate screen pixels) makes one step. A drag with positive x
		// goes to the lower index.
		if(m_bClkingInside && !bPress)
		{
			m_bClkingInside = bPress;
			float offX = m_MaxOffset.x;

			if(20f * xRate <= Mathf.Abs(offX))
			{
				bool bToLower = 0f < offX;
				MoveOneTick(bToLower);
			}
			m_MaxOffset.x = 0f;
			m_MaxOffset.y = 0f;

			return;
		}
		
		if(bPress)
		{
			if(m_bClkingInside)
			{
				// cal max moving distance
				float curOffX = pos.x - m_ClkPos.x;
				float curOffY = pos.y - m_ClkPos.y;
				// Keeps the signed offset with the greatest magnitude seen during the press, so
				// moving back toward the start point does not cancel the swipe.
				m_MaxOffset.x = Mathf.Abs(m_MaxOffset.x) < Mathf.Abs(curOffX) ? curOffX : m_MaxOffset.x;
				m_MaxOffset.y = Mathf.Abs(m_MaxOffset.y) < Mathf.Abs(curOffY) ? curOffY : m_MaxOffset.y;
			} 
			else if(!m_bClkingInside && bInside)
			{
				// Only a press that starts inside the area is tracked; one starting outside is
				// ignored until released.
				m_bClkingInside = true;
				m_ClkPos = pos;
				m_MaxOffset = Vector2.zero;
			}

		}
	}

	void MoveOneTick(bool bToLower)
	{
        int count = ZaldaDor.Logic.logicActivityPic.GetInstance().GetCount();
		m_bToLower = bToLower;
		m_fTime = 0f;
		// Flips the cell's role. When active it shows the newly current picture; otherwise it
		// shows the picture being left.
		m_active0 = !m_active0;

		if(bToLower)
		{
			// Wraps at both ends. For example, with 3 pictures at index 0, stepping lower gives
			// index 2 with 0 outgoing, and stepping higher gives 1 with 0 outgoing.
			m_curPicIndex = (count + m_curPicIndex - 1) % count;
			m_OldFadeOut = (m_curPicIndex + 1) % count;
		} 
		else
		{
			m_curPicIndex = (m_curPicIndex + 1) % count;
			m_OldFadeOut = (count + m_curPicIndex - 1) % count;
		}

		if(m_active0)
		{
			m_Texture0.gameObject.SetActive(true);
			m_Texture0.SetIndex(m_curPicIndex);
		}
		else
		{
			m_Texture0.gameObject.SetActive(true);
			m_Texture0.SetIndex(m_OldFadeOut);
		}
		string strTextColorYellow = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("text_color_yellow");
        m_billIndex.text = string.Format(strTextColorYellow, m_curPicIndex + 1) + "/" + ZaldaDor.Logic.logicActivityPic.GetInstance().GetCount().ToString();
	}
	#endregion


    int photoCount;
    Texture2D m_currentTexture;
    bool isRemove = false;
    UITexture m_Texture;
    public BetterList<Texture2D> m_newListTexture; 
    public void OnCloseAnnounce()
    {
        // m_texture_index is the number shown on the counter; it starts at 1 and rises with each
        // close.
        m_texture_index++;
        photoCount = m_newListTexture.size;
        ZaldaDor.Logic.logicActivityPic.GetInstance().GetCount();

        // Wraps the current index into the shrinking copy before taking its texture.
        m_curPicIndex = m_curPicIndex % photoCount;
        m_currentTexture = m_newListTexture[m_curPicIndex];
        // Closing the last remaining picture marks the bill showing as over and hides the page.
        if(photoCount == 1)
        {
            m_newListTexture.Remove(m_currentTexture);
            ZaldaDor.Logic.CActivityManager.HasActivityBillShowOver = true;
            ZaldaDor.Logic.CWndController.GetInstance().HideUI(ZaldaDor.Logic.enumPersonPage.PersonPage_ActivityBill);
            
            return;
        }
        // Puts the next entry of the copy on the cached UITexture, then removes the current one.
        m_Texture.mainTexture = m_newListTexture[m_curPicIndex + 1];
        m_newListTexture.Remove(m_currentTexture);
        photoCount--;
        
        string strTextColorYellow = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("text_color_yellow");
        m_billIndex.text = string.Format(strTextColorYellow, m_texture_index) + "/" + ZaldaDor.Logic.logicActivityPic.GetInstance().GetCount().ToString();
    }

    int m_texture_index = 1;
}
