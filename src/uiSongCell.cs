/*
 * Shows one song in a list: its cover, name, singer and BPM. A short, nearly stationary press
 * becomes a song detail request. SetIndex binds the cell to an index within a catalogue group,
 * hides it when the index is past the group size, and highlights the background of the current
 * room song. Cover loading retries from Update until LoadSongImage reports success. OnPressItem
 * and OnReleaseItem record the press time and the largest vertical pointer movement to tell a tap
 * from a scroll drag.
 */
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

public class uiSongCell : MonoBehaviour
{
	void Awake()
	{
		m_songIndex = -1;
		m_catalogue = -1;
		m_bImageLoaded = false;
		m_vPressPos = Vector3.zero;
		m_dPressTime = 0;

		m_OriginalSize = m_uiImage.transform.localScale;

		m_fMaxOffsetY = 0;
		m_bPressed = false;
		m_vPressPos = Vector3.zero;
		m_dPressTime = 0;
	}

	public void OnPageInit()
	{
		m_uiRoot = transform.Find("root").gameObject;
		m_uiImage = transform.Find("root/iconCD").GetComponent<UITexture>();
		m_uiName = transform.Find("root/SongName").GetComponent<UILabel>();
		m_uiBPM = transform.Find("root/BPM").GetComponent<UILabel>();
		m_uiSinger = transform.Find("root/SingerName").GetComponent<UILabel>();
		m_uiBackground = transform.Find("root/bg_cd").GetComponent<UISprite>();
	}
	
	void Update()
	{
		if (m_bPressed)
		{
			// While pressed, this keeps the largest vertical distance from the press point, not
			// the latest one.
			m_fMaxOffsetY = Mathf.Max(m_fMaxOffsetY, Mathf.Abs(Input.mousePosition.y - m_vPressPos.y));
		}
		if(!m_bImageLoaded)
		{
			// Retries every frame until the texture is set.
			m_bImageLoaded = LoadSongImage(m_songId);
		}
	}

	void OnSongDetail()
	{
		Debug.Log("OnSelect" + m_songId);

		if (uiSongList.GetInstance() != null)
		{
			uiSongList.GetInstance().OnRequireSongDetail(m_songId);
		}
	}

	void OnPressItem()
	{
		m_bPressed = true;
		m_fMaxOffsetY = 0;
		m_vPressPos = Input.mousePosition;
		m_dPressTime = Time.timeSinceLevelLoad;
	}

	void OnReleaseItem()
	{
		m_bPressed = false;
		float fDeltaTime = Time.timeSinceLevelLoad - m_dPressTime;
		// Presses held longer than one second never open details.
		if (fDeltaTime > 1.0f)
		{
			return;
		}
		// The drag limit scales with the screen factor, floored at 1. At scale 2 the limit is 60,
		// so a press that drifted 45 units opens details there but not at scale 1.
		float realScale = Mathf.Max(CAppOSHelp.GetRealScaleY(), 1.0f);
		if (m_fMaxOffsetY < 30 * realScale)
		{
			OnSongDetail();
		}
	}
	
	bool LoadSongImage(int songId)
	{
		// The random-music entry loads the image at id -1 instead of its own id.
		if (songId == CMusicManager.GetInstance().GetRandomMusicID())
		{
			songId = -1;
		}
		return CMiscHelp.SetTextureIcon(m_uiImage, "SoundInfo/image/" + songId,m_OriginalSize);
	}
	
	void SetSongName(string name)
	{
		m_uiName.text = name;
	}
	
	void SetSingerName(string name)
	{
		m_uiSinger.text = name;
	}
	
	void SetBPM(int bpm)
	{
		m_uiBPM.text = bpm > 0 ? bpm.ToString() : "";
	}
	
	public void SetIndex(int index,int catalogue)
	{
		m_songIndex = index;
		m_catalogue = catalogue;
		m_bImageLoaded = false;
		// Indexes at or past the group size disable the whole cell.
		if (index >= CSongManager.GetInstance().GetGroupSize(m_catalogue))
		{
			m_uiRoot.SetActive(false);
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
			m_uiRoot.SetActive(true);
			m_songId = CSongManager.GetInstance().GetSongId(m_catalogue,index);
			if (m_songId == CMusicManager.GetInstance().GetRandomMusicID())
			{
				SetBPM(-1);
				SetSongName(CTextHelp.GetInstance().GetText("random_music_name"));
				SetSingerName("");
			}
			else
			{
				CMusicDescription desc = CMusicManager.GetInstance().GetMusicDescription(m_songId);
				SetBPM(desc._Bpm);
				SetSongName(desc._MusicName);
				SetSingerName(desc._Singer);
			}

			// When auto-move is on and the room uses local random with a nonzero RandomMusicId,
			// only the random entry gets the highlight sprite. Otherwise the entry matching
			// MusicId gets it. When auto-move is off, every cell uses the plain sprite.
			if (CSongManager.GetInstance().IsNeedAutoMoveToCurrentSong())
			{
				int randomMusicId = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("RandomMusicId",0);
				if (CSongManager.GetInstance().IsRandomLocal && randomMusicId != 0)
				{
					m_uiBackground.spriteName = m_songId == CMusicManager.GetInstance().GetRandomMusicID() ? "cdBGgq" : "cdBG";
				}
				else
				{
					int curSongId = IHelp.GetSceneManager().GetSceneNetProperty().GetInt ("MusicId", 0);
					m_uiBackground.spriteName = m_songId == curSongId ? "cdBGgq" : "cdBG";
				}
			}
			else
			{
				m_uiBackground.spriteName = "cdBG";
			}
            // If the image is not ready yet, Update keeps trying.
            m_bImageLoaded = LoadSongImage(m_songId);
		}

	}
	
	GameObject m_uiRoot;
	UITexture m_uiImage;
	UILabel  m_uiName;
	UILabel  m_uiBPM;
	UILabel  m_uiSinger;
	UISprite  m_uiBackground;
	
	int		m_songId;
	int		m_songIndex;
	int		m_catalogue;
	bool	m_bImageLoaded;
	Vector3	m_OriginalSize;

	// Drag threshold
	Vector3	m_vPressPos;
	/// <summary>
	/// This is compared against 30 times the screen scale on release.
	/// </summary>
	float	m_fMaxOffsetY;
	/// <summary>
	/// This is the press start in seconds since level load.
	/// </summary>
	float m_dPressTime;
	bool m_bPressed;
}
