/*
 * Shows the photo album of a card's target user, one photo at a time, and lets the user swipe
 * between photos, set one as the head photo or delete one. Each frame, Update reads the photo
 * library again, puts the current photo into one of two texture slots, turns drag input into a
 * one-photo move, animates the move and refreshes the head button. m_active0 picks the slot that
 * holds the current photo (m_curPicIndex), while the other slot shows the outgoing photo
 * (m_OldFadeOut) during a 0.3 second slide timed by m_fTime. OnPageInit fills the object
 * references that Update and the handlers use, so it has to run before them. OnOpen resets the
 * view, and the button handlers push requests through CDataArray or send messages to the parent
 * card root.
 */
using System;

using UnityEngine;

using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiPhotoView : MonoBehaviour
{
	//用于定位base
	private GameObject m_ObjCardRoot;
	//功能按钮获得
	private GameObject    m_btnAsHead = null;
	private GameObject    m_btnDelete = null;
	//一些显示用组件
	private GameObject  m_objWait     = null;
	private UITexture   m_Texture0    = null;
	private UITexture   m_Texture1    = null;
    private UIPanel m_PanelImage = null;
    /// <summary>
    /// Local position the photo panel is reset to in OnOpen before its x is scaled; with scale 1.5,
    /// x = -160 becomes -240.
    /// </summary>
    private Vector3 m_DefaultLocal = new Vector3(-160.0f, 0.0f, 0.0f);

	//一些需要保存的状态
	private bool isPageInit	= false; 
	
	/// <summary>
	/// Index of the photo in the active slot; clamped to 0..7 in DoLoadImage and OnSetActiveIndex,
	/// and wrapped modulo the photo count in MoveOneTick.
	/// </summary>
	private int m_curPicIndex      =  0 ;
	/// <summary>
	/// Index of the photo sliding out, or -1 when there is none; DoLoadImage shows it only when it
	/// lies in 0..count-1.
	/// </summary>
	private int m_OldFadeOut ;
	/// <summary>
	/// True when m_Texture0 holds the current photo and m_Texture1 the outgoing one; MoveOneTick
	/// flips it on every move.
	/// </summary>
	private bool m_active0 ;
	
	/// <summary>
	/// True while a press that began inside the photo bounds is still held.
	/// </summary>
	private bool m_bClkingInside   = false ;
	/// <summary>
	/// Drag offset from m_ClkPos with the largest magnitude seen during the current press, sign
	/// kept.
	/// </summary>
	private Vector2 m_MaxOffset    = Vector2.zero ;
	private Vector2 m_ClkPos       = Vector2.zero ;
	
	/// <summary>
	/// Slide timer in seconds; -1 means idle, and the checks against -0.5 treat any larger value as
	/// a slide in progress.
	/// </summary>
	private float m_fTime ;
	private bool m_bToLower ;
	
	/// <summary>
	/// Page OnClkCancel returns to: 0 means edit, 1 means view; Awake and OnOpen set it to 1.
	/// </summary>
	private int m_BReturnViewPage ;
	
	void OnDestroy()
	{
		// Removes the localized EditAlbum UI resource from the resource manager's cache when this
		// view is destroyed.
		IHelp.GetResManager().ClearCache(ZaldaDor.Framework.Localization.CLocalizationManager.GetLocalizePath(
		                                 "ui/UICard/EditAlbum"));
	}
	
	/// <summary>
	/// Finds the child objects by path, only once because of the isPageInit guard; if a path no
	/// longer matches the hierarchy, Find returns null and the .gameObject access throws.
	/// </summary>
	public void OnPageInit()
	{
		if(!isPageInit)
		{
			isPageInit = true;
			
			// The parent is the card root that OnClkCancel sends its page messages to.
			m_ObjCardRoot = transform.parent.gameObject ;
			
			m_btnAsHead		  = transform.Find("Panel/anchorRight/rootMin/btn_AsHead").gameObject ;
			m_btnDelete       = transform.Find("Panel/anchorRight/rootMin/btn_Delete").gameObject ;
			
			m_objWait         = transform.Find("PhotoPanel/Wnd/wait").gameObject ;
			m_Texture0        = transform.Find("PhotoPanel/Wnd/item_PhotoTarget0").GetComponent<UITexture>() ;
			m_Texture1        = transform.Find("PhotoPanel/Wnd/item_PhotoTarget1").GetComponent<UITexture>() ;
            m_PanelImage = transform.Find("PhotoPanel").GetComponent<UIPanel>();

            m_DefaultLocal = new Vector3(-160.0f, 0.0f, 0.0f);
		}	
	}
	
	void Awake()
	{
		m_BReturnViewPage  = 1 ;
		m_curPicIndex      =  0 ;
		m_OldFadeOut       = -1 ;
		m_active0          = true ;
		m_bClkingInside    = false ;
		m_MaxOffset        = Vector2.zero ;
		m_ClkPos           = Vector2.zero ;
		// -1 marks the slide as idle, so OnUIMoving does nothing until MoveOneTick sets it to 0.
		m_fTime            = -1.0f ;
	}
	
	// Update is called once per frame
	private void Update ()
	{
		// Order matters: a slide started by DoCheckUIMove is positioned by OnUIMoving in the same
		// frame, while DoLoadImage assigns its textures to the flipped slots on the next frame.
		DoLoadImage() ;
		DoCheckUIMove() ;
		
		OnUIMoving() ;
		CheckIfHead() ;
	}
	
	private void DoLoadImage()
	{
		// The library is fetched again every frame, so the view follows changes to the target user
		// or to the album without caching.
		CPlayerPhotoLib PhotoLib = CPhotoManager.GetInstance().GetPlayerPhotoLib( EPhotoType.EPhotoType_Card,
			                                                                      logicCardManager.GetInstance().GetTargetUserID() ) ;
		// With no photos, slot 0 is cleared and hidden and the fade-out handling is skipped.
		if ( 0 == PhotoLib.GetPhotoCount() )
		{
			//isn't exist, the data will request when card info get from server
			m_Texture0.mainTexture = null;
			m_Texture0.gameObject.SetActive(false) ;
			return ;
		}
		
		m_curPicIndex = Mathf.Clamp(m_curPicIndex, 0, 7);
		
		// The lookup with true is tried first and the one with false is the fallback; if both
		// return null, the photo is treated as still being requested.
		Texture2D savedTexture = PhotoLib.GetTexture( m_curPicIndex, true );
		if ( null == savedTexture )
		{
			savedTexture = PhotoLib.GetTexture( m_curPicIndex, false );
		}
		
		if ( null == savedTexture )
		{
			//is in request, show wait
			m_objWait.SetActive(true);
			float dt = Time.timeSinceLevelLoad;
			// The spinner angle comes from the fractional part of the time, giving one reverse
			// turn per second; at dt = 2.25 the angle is 360 - 90 = 270.
			float angle = 360.0f - 360.0f*(dt - Mathf.Floor(dt));
			m_objWait.transform.localEulerAngles = new Vector3(0, 0, angle);
		}
		else
		{
			//load photo
			m_objWait.SetActive(false);
			
			//target photo is active
			if ( m_active0 )
			{
				m_Texture0.mainTexture = savedTexture;
				m_Texture0.gameObject.SetActive(true) ;
			}
			else
			{
				m_Texture1.mainTexture = savedTexture;
				m_Texture1.gameObject.SetActive(true) ;
			}
		}
		
		
		// The inactive slot shows the outgoing photo only while m_OldFadeOut is a valid index;
		// otherwise it is hidden.
		if ( 0 <= m_OldFadeOut && PhotoLib.GetPhotoCount() > m_OldFadeOut)
		{
			//old fade out is still shown
			Texture2D oldTexture = PhotoLib.GetTexture( m_OldFadeOut, true );
			if ( null == oldTexture )
			{
				oldTexture = PhotoLib.GetTexture( m_OldFadeOut, false );
			}
			
			if ( null == oldTexture )
			{
				//but photo is not exist, clear
				if ( m_active0 )
				{
					m_Texture1.gameObject.SetActive(false) ;
				}
				else
				{
					m_Texture0.gameObject.SetActive(false) ;
				}
			}
			else
			{
				if ( m_active0 )
				{
					m_Texture1.mainTexture = oldTexture ;
					m_Texture1.gameObject.SetActive(true) ;
				}
				else
				{
					m_Texture0.mainTexture = oldTexture ;
					m_Texture0.gameObject.SetActive(true) ;
				}
			}
		}
		else
		{
			//clear old fade out
			if ( m_active0 )
			{
				m_Texture1.gameObject.SetActive(false) ;
			}
			else
			{
				m_Texture0.gameObject.SetActive(false) ;
			}
		}
    }


    /// <summary>
    /// Moves both slots while a slide runs and snaps them into place once it ends.
    /// </summary>
    private void OnUIMoving()
    {
        //if not standby
        if (-0.5f > m_fTime)
            return;

        m_fTime += Time.deltaTime;
        //over
        if (0.3f <= m_fTime)
        {
            //will end
            if (m_active0)
            {
                m_Texture0.transform.localPosition = Vector3.zero;
                float pos = m_bToLower ? 640.0f : -640.0f;
                m_Texture1.transform.localPosition = new Vector3(pos, 0.0f, 0.0f);
                m_Texture1.gameObject.SetActive(false);
            }
            else
            {
                m_Texture1.transform.localPosition = Vector3.zero;
                float pos = m_bToLower ? 640.0f : -640.0f;
                m_Texture0.transform.localPosition = new Vector3(pos, 0.0f, 0.0f);
                m_Texture0.gameObject.SetActive(false);
            }

            m_fTime = -1.0f;
            return;
        }

        // A factor of 3.3 maps 0..0.3 s to about 0..0.99; at t = 0.15 the factor is 0.495, so on a
        // move to a lower index the incoming slot is at about -323 and the outgoing one at about
        // 317.
        float scale = m_fTime * 3.3f;
        //move center
        if (m_bToLower)
        {
            float pos0 = Mathf.Lerp(-640.0f, 000.0f, scale);
            float pos1 = Mathf.Lerp(000.0f, 640.0f, scale);

            if (m_active0)
            {
                m_Texture0.transform.localPosition = new Vector3(pos0, 0.0f, 0.0f);
                m_Texture1.transform.localPosition = new Vector3(pos1, 0.0f, 0.0f);
            }
            else
            {
                m_Texture1.transform.localPosition = new Vector3(pos0, 0.0f, 0.0f);
                m_Texture0.transform.localPosition = new Vector3(pos1, 0.0f, 0.0f);
            }
        }
        else
        {
            float pos0 = Mathf.Lerp(640.0f, 000.0f, scale);
            float pos1 = Mathf.Lerp(000.0f, -640.0f, scale);
            if (m_active0)
            {
                m_Texture0.transform.localPosition = new Vector3(pos0, 0.0f, 0.0f);
                m_Texture1.transform.localPosition = new Vector3(pos1, 0.0f, 0.0f);
            }
            else
            {
                m_Texture1.transform.localPosition = new Vector3(pos0, 0.0f, 0.0f);
                m_Texture0.transform.localPosition = new Vector3(pos1, 0.0f, 0.0f);
            }
        }
    }

    /// <summary>
    /// Detects a horizontal swipe over the photo and calls MoveOneTick when the press is released;
    /// it does nothing with fewer than two photos.
    /// </summary>
    private void DoCheckUIMove()
	{
		CPlayerPhotoLib PhotoLib = CPhotoManager.GetInstance().GetPlayerPhotoLib( EPhotoType.EPhotoType_Card,
			                                                                      logicCardManager.GetInstance().GetTargetUserID() ) ;
		if ( 1 >= PhotoLib.GetPhotoCount() )
		{
			//at last one, not need
			return ;
		}
		

		// Scales a 640x640 area at the origin from the 960x640 layout to the screen, each axis on
		// its own; a 1920x1080 screen gives 1280x1080.
		float ftimes = Screen.width/960.0f ;
		float ftimes1 = Screen.height/640.0f ;
		Rect showBound = new Rect(0, 0, 640, 640) ;
		showBound.x *= ftimes ;
		showBound.width *= ftimes ;
		showBound.y *= ftimes1 ;
		showBound.height *= ftimes1 ;
		
		Vector2 mousePos = Vector2.zero ;
		// A non-negative return counts as a press, with mousePos filled in.
		bool ifclick = 0 <= CInputHelp.GetMousePosition( false, ref mousePos ) ;
			
		bool bIfInside = ifclick && showBound.Contains(mousePos) ;
		
		if ( m_bClkingInside && !ifclick )
		{
			//must out
			m_bClkingInside	= ifclick ;
			
			//if move enough, come to move
			float detX = m_MaxOffset.x ;
			// The threshold scales with screen width (40 pixels at 1920 wide), and it is tested
			// against the largest offset of the press, not where the press ended; a positive
			// offset, a drag to the right, moves to the lower index.
			if ( 20.0f*ftimes <= Mathf.Abs(detX) )
			{
				MoveOneTick( 0 < detX ) ;
			}
			
			m_MaxOffset.x = 0 ;
			m_MaxOffset.y  = 0 ;
			return ;
		}
		
		if ( ifclick )
		{
			if ( m_bClkingInside )
			{
				float detX = mousePos.x - m_ClkPos.x ;
				float detY = mousePos.y - m_ClkPos.y ;
				
				
				// Keeps whichever offset has the larger magnitude, with its sign; offsets of 30
				// then -10 keep 30.
				m_MaxOffset.x = Mathf.Abs(m_MaxOffset.x) < Mathf.Abs(detX) ? detX : m_MaxOffset.x ;
				m_MaxOffset.y  = Mathf.Abs(m_MaxOffset.y) < Mathf.Abs(detY) ? detY : m_MaxOffset.y ;
			}
			else
			{
				// Tracking starts only for a press that begins inside the bounds; a press that
				// starts outside is ignored until it is released.
				if ( bIfInside && !m_bClkingInside )
				{
					m_bClkingInside = true ;
					
					m_ClkPos  = mousePos ;
					
					m_MaxOffset = Vector2.zero ;
				}
			}
		}
	}
	
	/// <summary>
	/// Starts a slide and wraps the index; with 3 photos at index 0, a move to lower gives index 2
	/// with outgoing 0, and from index 2 a move to higher gives index 0 with outgoing 2.
	/// </summary>
	private void MoveOneTick( bool bToLower )
	{
		CPlayerPhotoLib PhotoLib = CPhotoManager.GetInstance().GetPlayerPhotoLib( EPhotoType.EPhotoType_Card,
			                                                                      logicCardManager.GetInstance().GetTargetUserID() ) ;
		int photoCount = PhotoLib.GetPhotoCount() ;
		if ( 1 >= photoCount )
		{
			//at last one, not need
			return ;
		}
		
		//do move
		m_bToLower = bToLower ;
		m_fTime = 0 ;
		
		
		//change
		m_active0 = !m_active0 ;
		if ( bToLower )
		{
			m_curPicIndex = (photoCount + m_curPicIndex - 1)%photoCount ;
			m_OldFadeOut = (m_curPicIndex+1)%photoCount ;
		}
		else
		{
			m_curPicIndex = (m_curPicIndex + 1)%photoCount ;
			m_OldFadeOut = (photoCount + m_curPicIndex - 1)%photoCount ;
		}
	}
	
	//if back by reserve, set the return page inside, 0 to edit, 1 to view for default
	private void SetReturnCardPage( int BAsViewPage )
	{
		m_BReturnViewPage = BAsViewPage ;
	}
	
	private void OnOpen()
	{

        // Resetting before the scaling below keeps repeated opens from compounding the scale on x.
        m_PanelImage.transform.localPosition = m_DefaultLocal;

        CPlayerPhotoLib PhotoLib = CPhotoManager.GetInstance().GetPlayerPhotoLib( EPhotoType.EPhotoType_Card,
			                                                                      logicCardManager.GetInstance().GetTargetUserID() ) ;
		//start to request
		PhotoLib.RequestBigPhotos() ;
		
		m_BReturnViewPage = 1 ;//from view opened
		
		bool bMyself = logicCardManager.GetInstance().IfTargetMySelf() ;
		m_btnAsHead.SetActive( bMyself ) ;
        m_objWait.SetActive(false) ;
		
		m_curPicIndex      =  0 ;
		m_OldFadeOut       = -1 ;
		m_active0          = true ;
		
		m_Texture0.transform.localPosition = Vector3.zero;


		//set clip range depend on screen size
        float scaleX = CAppOSHelp.GetRealScaleX();
        float scaleY = CAppOSHelp.GetRealScaleY();
        // The smaller scale keeps the square clip inside both axes; scaleX 1.2 and scaleY 1.5 give
        // a 768x768 clip and a panel x of -192.
        float scale = Mathf.Min(scaleX, scaleY);
                
        Vector4 vecClip = m_PanelImage.clipRange;
        vecClip.x = 0;
        vecClip.y = 0;
        vecClip.z = 640 * scale;
        vecClip.w = 640 * scale;
        m_PanelImage.clipRange = vecClip;
		

		Vector3 vecPos = m_PanelImage.transform.localPosition;
		vecPos.x = vecPos.x * scale;
		m_PanelImage.transform.localPosition = vecPos;

		//delete button, just show when edit
		bool bEdit = logicCardManager.GetInstance().IsInEdit() ;
		// Delete is shown only for the user's own album, in edit mode, and with at least one
		// photo.
		m_btnDelete.SetActive( bMyself && bEdit && 0 != PhotoLib.GetPhotoCount() ) ;
	}

    /// <summary>
    /// Jumps straight to an index without a slide: clamps it to 0..7, drops the outgoing photo and
    /// makes slot 0 active.
    /// </summary>
    private void OnSetActiveIndex(int index)
    {
        int curIndex = Mathf.Clamp(index, 0, 7);
        m_curPicIndex = curIndex;
        m_OldFadeOut = -1;
        m_active0 = true;
    }


    /// <summary>
    /// For the user's own card, cancel returns to the edit page when m_BReturnViewPage is 0 or the
    /// card manager is in edit; in every other case it returns to the view page, and a missing
    /// receiver is ignored.
    /// </summary>
    private void OnClkCancel()
	{
		//back to edit or view
		if ( logicCardManager.GetInstance().IfTargetMySelf() )
		{
			if ( 0 == m_BReturnViewPage || logicCardManager.GetInstance().IsInEdit() )//from view or inedit state
			{
				m_ObjCardRoot.SendMessage("OnClkEdit", SendMessageOptions.DontRequireReceiver) ;
			}
			else
			{
				m_ObjCardRoot.SendMessage("OnClkView", SendMessageOptions.DontRequireReceiver) ;
			}
		}
		else
		{
			m_ObjCardRoot.SendMessage("OnClkView", SendMessageOptions.DontRequireReceiver) ;
		}
    }

    /// <summary>
    /// Does nothing for another user's card, during a slide or for an index outside the album, and
    /// pushes a request only when the selected photo's ID differs from the current head photo ID,
    /// which defaults to 0.
    /// </summary>
    private void OnClkSetAsHead()
    {
        bool bMyself = logicCardManager.GetInstance().IfTargetMySelf() ;
		if ( !bMyself )
		{
			return ;
		}

		if ( -0.5f < m_fTime )
		{
			//is moving
			return ;
		}

        CPlayerPhotoLib PhotoLib = CPhotoManager.GetInstance().GetPlayerPhotoLib( EPhotoType.EPhotoType_Card,
			                                                                      logicCardManager.GetInstance().GetTargetUserID() ) ;
		if ( 0 > m_curPicIndex || PhotoLib.GetPhotoCount() <= m_curPicIndex  )
		{
			//set but photo is not exist, return
			return ;
		}

		long toPhotoID = PhotoLib.GetPhotoID( m_curPicIndex ) ;


		//test who
        CUserCardParams ucParam = logicCardManager.GetInstance().AllocUserCard(logicCardManager.GetInstance().GetTargetUserID());

		long headPhotoID = ucParam.GetLong( enumCardParams.enumCardParam_HeadPhotoID, 0);
		if ( toPhotoID != headPhotoID )
		{
			// The request holds two fixed values followed by the photo ID, and Flush sends it.
			CDataArray setphoto = new CDataArray() ;
			
			setphoto.Push(1012) ;
			setphoto.Push(16) ;
			setphoto.Push(toPhotoID) ;
			
			setphoto.Flush() ;
		}
	}
	
	/// <summary>
	/// Runs every frame: the head button is shown only on the user's own card, when the current
	/// index is valid and that photo is not already the head photo of the main role.
	/// </summary>
	private void CheckIfHead()
	{
		bool bMyself = logicCardManager.GetInstance().IfTargetMySelf() ;
		if ( !bMyself )
		{
			m_btnAsHead.SetActive(false) ;
			return ;
		}

		//just if exist and different
		long MainUserID = IHelp.GetMainRole().GetUserId() ;
        CPlayerPhotoLib PhotoLib = CPhotoManager.GetInstance().GetPlayerPhotoLib( EPhotoType.EPhotoType_Card,
			                                                                      MainUserID ) ;
		if ( 0 > m_curPicIndex || PhotoLib.GetPhotoCount() <= m_curPicIndex  )
		{
			//set but photo is not exist, return
			m_btnAsHead.SetActive(false) ;
			return ;
		}

		long toPhotoID = PhotoLib.GetPhotoID( m_curPicIndex ) ;


		//test who
        CUserCardParams ucParam = logicCardManager.GetInstance().AllocUserCard(MainUserID);


        long headPhotoID = ucParam.GetLong(enumCardParams.enumCardParam_HeadPhotoID, 0);
		if ( toPhotoID != headPhotoID )
		{
			m_btnAsHead.SetActive(true) ;
		}
		else
		{
			m_btnAsHead.SetActive(false) ;
		}
	}
	
	
	private void OnClkDelete()
	{
		bool bMyself = logicCardManager.GetInstance().IfTargetMySelf() ;
		if ( !bMyself )
		{
			//should not reach here
			m_btnDelete.SetActive(false) ;
			return ;
		}
		
		if ( -0.5f < m_fTime )
		{
			//is moving
			return ;
		}
		
		long MainUserID = IHelp.GetMainRole().GetUserId() ;
        CPlayerPhotoLib PhotoLib = CPhotoManager.GetInstance().GetPlayerPhotoLib(EPhotoType.EPhotoType_Card,
			                                                                      MainUserID ) ;
		int allphonotCount = PhotoLib.GetPhotoCount() ;
		if ( 0 > m_curPicIndex || allphonotCount <= m_curPicIndex  )
		{
			//set but photo is not exist, return
			m_btnDelete.SetActive(false) ;
			return ;
		}
		
		long toPhotoID = PhotoLib.GetPhotoID( m_curPicIndex ) ;
		// A photo ID of 0 is treated as not yet loaded, so nothing is sent.
		if ( 0 == toPhotoID )
		{
			//not inited
			return ;
		}
		
		// Deleting the only photo hides the button; deleting the last index of several steps the
		// index back, so with 3 photos index 2 becomes 1 and stays in range after the album
		// shrinks.
		if ( 1 == allphonotCount )
		{
			//last one, you will remove it, so close directly, show when added
			m_btnDelete.SetActive(false) ;//disconnect this button
		}
		else
		{
			//must at least one
			if ( m_curPicIndex +1 == allphonotCount )
			{
				m_curPicIndex-- ;
			}
		}
				
		if ( allphonotCount - 1 == 0 )
		{
			m_Texture0.mainTexture = null ;
		}
		// Both slots and the spinner are hidden so that no stale image stays on screen;
		// DoLoadImage shows slots again on later frames from what the library then holds.
		m_Texture0.gameObject.SetActive(false) ;
		m_Texture1.gameObject.SetActive(false) ;
		m_objWait.gameObject.SetActive(false) ;
		
		CDataArray phodelete = new CDataArray() ;
		phodelete.Push(1051) ;
		phodelete.Push( toPhotoID ) ;
		if ( CWndController.GetInstance().ActivePage == enumPersonPage.PersonPage_IdolShow )//mark from short video page, use lib 1
		{
			phodelete.Push(1) ;
		}
		else
		{
			phodelete.Push(0) ;
		}
        phodelete.Flush() ;

    }
}
