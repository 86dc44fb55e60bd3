/*
 * Pages one idol's photos through a fixed row of photo slots. OnPageInit binds four or five slots
 * once from child objects. SetIdolInfo then works out the page count and resets every slot to its
 * placeholder. Update then loads each slot whose ready flag is false, and keeps retrying until the
 * loader reports success. The page buttons move the current page and reset the slots, so Update
 * fills them again.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiIdolAlbum : MonoBehaviour
{
	void Awake()
	{
		currentPhotoIndex = 0;
		// The first slot's scale is kept as the size passed to the photo loader.
		if(null != m_PhotoItems)
			photoSize = m_PhotoItems[0].transform.localScale;
	}
	void OnEnable()
	{
		// Re-enabling clears the ready flags, so Update loads every visible slot again.
		for(int i = 0; i < m_PhotoItems.Length; i++)
		{
			m_IsUserPhotoReady[i] = false;
		}
	}

	public void OnPageInit(){
		// The guard makes sure children are looked up and the arrays are built only once.
		if(isPageInit)
			return;

		isPageInit = true;
		right = gameObject.transform.Find ("Right");
		left = gameObject.transform.Find ("Left");
		if (gameObject.transform.name == "photoAlbum")
		{
			BindUIRes (5);
		}
		else
		{
			BindUIRes (4);
		}
	}
	void BindUIRes(int itemCount)
	{
		if(itemCount <= 0)return;

		// The three arrays run in parallel, and entry i comes from the first child of child i.
		m_PhotoItems = new UITexture[itemCount];
		m_noPhotoPic = new Transform[itemCount];
		m_IsUserPhotoReady = new bool[itemCount];
		for (int i = 0; i < itemCount; ++i)
		{
			Transform itemTransform = transform.GetChild(i);
			Transform itemContent = null != itemTransform ? itemTransform.GetChild(0) : null;
			// A slot without content stays null, and Update skips null slots.
			if(null == itemContent)continue;

			m_PhotoItems[i] = itemContent.Find("texture").GetComponent<UITexture>();
			m_noPhotoPic[i] = itemContent.Find("Sprite0").transform;
		}
	}
	//显示 偶像相册 的 相片 最大数
	public void SetIdolInfo(CIdolInfo idol)
	{
		info = idol;
		if (info._userID == IHelp.GetMainRole().GetUserId())
		{
			// For example, 9 photos give ceil(9/4) = 3 pages here, or ceil(9/5) = 2 pages below.
			totalPageSize = Mathf.CeilToInt(info._nPhotoCount / 4f);
		}
		else
		{
			totalPageSize = Mathf.CeilToInt(info._nPhotoCount / 5f);
		}
		// The clamp keeps the old page in range when the new idol has fewer pages; with zero
		// photos it gives page 0.
		currentPhotoIndex = Mathf.Clamp(currentPhotoIndex, 0, Mathf.Max(0, totalPageSize - 1));
		InitShowPhotoBtn(currentPhotoIndex,totalPageSize);
		InitNoPhotoPic();
	}
	void InitShowPhotoBtn(int currentPage,int totalPage)
	{
		// One page or fewer hides both arrows. The first page shows only the right arrow, and the
		// last page shows only the left.
		if (totalPage <= 1)
		{
			right.gameObject.SetActive(false);
			left.gameObject.SetActive(false);
			return;
		}
		if (currentPage == 0)
		{
			right.gameObject.SetActive(true);
			left.gameObject.SetActive(false);
			return;

		}
		if(currentPage >= totalPage-1)
		{
			left.gameObject.SetActive(true);
			right.gameObject.SetActive(false);
			return ;
			
		}
		
		left.gameObject.SetActive(true);
		right.gameObject.SetActive(true);
	}
	
	void OnOpen()
	{
		for (int i = 0; i < m_PhotoItems.Length; i++)
		{
			m_PhotoItems[i].transform.parent.GetComponent<BoxCollider>().enabled = true;
		}
	}
	
	void Update()
	{
		if(null == info || null == m_PhotoItems)
			return ;
		
		for(int k=0; k < m_PhotoItems.Length; k++)
		{
			if(m_PhotoItems[k] != null && !m_IsUserPhotoReady[k])
			{
				// For example, with 5 slots, slot 2 on page 1 maps to photo 7.
				photoIndex = k + currentPhotoIndex*m_PhotoItems.Length;
				if(photoIndex > info._nPhotoCount-1)
				{
					// A slot past the last photo shows the placeholder and cannot be clicked. Its
					// flag stays false, so it is checked again each frame.
					m_noPhotoPic[k].gameObject.SetActive(true);
					m_PhotoItems[k].gameObject.SetActive(false);
					m_PhotoItems[k].transform.parent.Find("avatarBox1").GetComponent<BoxCollider>().enabled = false;
				}
				else 
				{
					m_PhotoItems[k].transform.parent.Find("avatarBox1").GetComponent<BoxCollider>().enabled = true;
					m_noPhotoPic[k].gameObject.SetActive(false);
					m_PhotoItems[k].gameObject.SetActive(true);
					// If the loader returns false, the slot is tried again on the next frame.
					m_IsUserPhotoReady[k] = CMiscHelp.GetCustomUserPhoto(m_PhotoItems[k], info._userID, info._photoIds[photoIndex], info._sex, photoSize, false, false);
				}            						
			}
		}
	}

	void OnClkNextBt()
	{
		currentPhotoIndex++;
		// The buttons and slots are refreshed only when the new page exists.
		if(currentPhotoIndex<=totalPageSize-1)
		{
			InitShowPhotoBtn(currentPhotoIndex,totalPageSize);
		}
		else return;
		InitNoPhotoPic();
	}
	void OnClkPreBt()
	{
		currentPhotoIndex--;
		if(currentPhotoIndex>=0)
		{
			InitShowPhotoBtn(currentPhotoIndex,totalPageSize);
		}
		else return;
		InitNoPhotoPic();
	}

	public int GetCurrentPhotoIndex()
	{
		// Gives the first photo index of the current page, for example 8 for page 2 with 4 slots.
		return currentPhotoIndex * m_PhotoItems.Length;
	}

	void OnClkPhotoView(int activeIndex)
	{
		Transform parent = transform.parent;
		// The click is passed on only when this album sits under SubWnd_Main inside IdolShow.
		if (parent == null || string.Compare("SubWnd_Main", parent.gameObject.name) != 0)
			return;

		Transform parent2 = parent.parent;
		if (parent2 == null || string.Compare("IdolShow", parent2.gameObject.name) != 0)
			return;
		parent2.SendMessage ("OnChangePagePhotoViewAtIndex", activeIndex, SendMessageOptions.DontRequireReceiver);
	}
	void InitNoPhotoPic()
	{
		for (int i = 0; i < m_PhotoItems.Length; ++i)
		{
			// Every slot goes back to its placeholder with its flag cleared, and Update then
			// reloads the page.
			m_noPhotoPic[i].gameObject.SetActive(true);
			m_PhotoItems[i].gameObject.SetActive(false);
			m_IsUserPhotoReady[i] = false;
		}
	}
	UITexture[] m_PhotoItems;
	Transform[] m_noPhotoPic;
	bool[] m_IsUserPhotoReady;
	Transform right;
	Transform left;
	Vector3 photoSize = Vector3.zero;
	CIdolInfo info = null;
	int currentPhotoIndex = 0;
	int totalPageSize = 0;
	int photoIndex = 0;
	bool isPageInit = false;
}
