/*
 * Shows a song detail popup with the cover, name, singer, BPM, star level, difficulty buttons, the
 * player's score and up to three ranking rows. Init fills the view for a song id, picks a starting
 * difficulty from the key mode and RoomLvType, and requests score and ranking data. Update then
 * polls CSongManager until the results arrive. Switching difficulty clears the score and ranking
 * and requests them again. Confirm and cancel both clear the current song id, save a path to this
 * popup in a static field, and play a fade-out that deactivates the popup. They then report the
 * choice through the callback given to Init.
 */
using ZaldaDor;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using UnityEngine;
using ZaldaDor.Logic;

public class uiSongDetail : MonoBehaviour
{
	/// <summary>
	/// Receives true from OnConfirm and false from OnCancel.
	/// </summary>
	public delegate void OnCallback(bool bConfirm);

	void Awake()
	{
		m_nCurSongId = -1;
		m_nCurSongLv = -1;
		m_bImageLoaded = false;
		m_callback = null;
	}

	public void OnPageInit()
	{
		m_uiRootDifficulty = transform.FindChild ("uiRootMin/root/rootDifficulty");
		m_uiRootButton = transform.FindChild ("uiRootMin/root/rootButton");
		m_uiSongImage = transform.Find("uiRootMin/root/cd/iconCD").GetComponent<UITexture>();
		m_uiSongName = transform.Find("uiRootMin/root/left/1/songName").GetComponent<UILabel>();
		m_uiSinger = transform.Find("uiRootMin/root/left/2/singer").GetComponent<UILabel>();
		m_uiBpm = transform.Find("uiRootMin/root/left/3/bpm").GetComponent<UILabel>();
		m_uiSongLv = transform.Find("uiRootMin/root/left/4/songLV");
		
		// Slots are filled by casting the difficulty enum values. SetDiff and OnSwitchDiffcult
		// treat a slot index as the difficulty value itself.
		m_uiDifficulty = new UIButton[3];
		m_uiDifficulty[(int)enumDifficutyLevel.Easy] = transform.Find("uiRootMin/root/rootDifficulty/Easy").GetComponent<UIButton>();
		m_uiDifficulty[(int)enumDifficutyLevel.Normal] = transform.Find("uiRootMin/root/rootDifficulty/Normal").GetComponent<UIButton>();
		m_uiDifficulty[(int)enumDifficutyLevel.Hard] = transform.Find("uiRootMin/root/rootDifficulty/Hard").GetComponent<UIButton>();
		
		m_uiMyScore = transform.Find("uiRootMin/root/right/listme/Label_name").GetComponent<UILabel>();
		m_uiRank = new Transform[3];
		m_uiRank[0] = transform.Find("uiRootMin/root/right/list1");
		m_uiRank[1] = transform.Find("uiRootMin/root/right/list2");
		m_uiRank[2] = transform.Find("uiRootMin/root/right/list3");
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if(!m_bImageLoaded)
		{
			m_bImageLoaded = LoadSongImg(m_nCurSongId);
		}

		int myScore = CSongManager.GetInstance().CurSongMyScore();
		// A negative score leaves the label unchanged, and it stays hidden after SetMyScore(-1).
		if (myScore >= 0)
		{
			m_uiMyScore.text = myScore.ToString();
			m_uiMyScore.gameObject.SetActive(true);
		}

		// RankShow is cleared only once data is non-null, so polling continues until the ranking
		// arrives. SetRank still ignores data belonging to another song or difficulty.
		if (CSongManager.GetInstance().RankShow)
		{
			CDataArray rank = CSongManager.GetInstance().CurSongDetail();
			if (rank != null)
			{
				CSongManager.GetInstance().RankShow = false;
				SetRank(rank);
			}
		}
	}
	
	void OnSwitchDiffcult(GameObject gameObj)
	{
		// The clicked button's index becomes the difficulty, and only that button shows
		// activeRoot.
		for(int i=0; i<m_uiDifficulty.Length; i++)
		{
			if(gameObj == m_uiDifficulty[i].gameObject)
			{
				m_nCurDifficulty = i;
			}
			
			m_uiDifficulty[i].transform.Find("root/activeRoot").gameObject.SetActive(m_uiDifficulty[i].gameObject == gameObj);
			m_uiDifficulty[i].transform.Find("root/disRoot").gameObject.SetActive(m_uiDifficulty[i].gameObject != gameObj);
		}
		
		// The star count depends on the difficulty, so it is re-read here before the new requests.
		m_nCurSongLv = CMusicManager.GetInstance().GetMusicDifficutyStar(m_nCurSongId,(enumDifficutyLevel)m_nCurDifficulty);
		SetSongLv(m_nCurSongLv);
		SetRank(null);
		SetMyScore(-1);
		CSongManager.GetInstance().RequestMyScore(m_nCurSongId,m_nCurDifficulty);
		CSongManager.GetInstance().RequestSongDetail(m_nCurSongId,m_nCurDifficulty);
	}
	
	void OnConfirm()
	{
		WaitingRoomHelper.RequestChangeDanceMusic(m_nCurSongId,m_nCurDifficulty,m_nCurSongLv,enumRandomMusicRange.None);
		CSongManager.GetInstance().SelectedSongGroup = CSongManager.GetInstance().SelectedGroup;
		// Clearing the id makes the next Init rebuild the view, even for the same song.
		m_nCurSongId = -1;
		// OnFadeOutEnd is static and finds the popup again through this path.
		s_localPath = CMiscHelp.FindTransNameFromUICamera (this.transform);
		CMiscHelp.PlayUIFadeOutAnim(transform.Find("uiRootMin/root").gameObject,OnFadeOutEnd);
		if(m_callback != null)
		{
			m_callback(true);
		}
	}
	
	void OnCancel()
	{
		m_nCurSongId = -1;
		s_localPath = CMiscHelp.FindTransNameFromUICamera (this.transform);
		CMiscHelp.PlayUIFadeOutAnim(transform.Find("uiRootMin/root").gameObject,OnFadeOutEnd);
		
		if(m_callback != null)
		{
			m_callback(false);
		}
	}
	
	static void OnFadeOutEnd(bool firstCall,float fTimeDelta,int userData)
	{
		Transform pTran = CMiscHelp.FindTransFromUICamera(s_localPath);
		
		if (null != pTran)
		{
			pTran.gameObject.SetActive(false);
		}
	}
	
	public void Init(int songId,OnCallback callback)
	{
		m_callback = callback;
		// For the same song only the callback is replaced, and the shown data and pending requests
		// stay as they are.
		if(songId == m_nCurSongId)
		{
			return;	
		}
		
		m_nCurSongId = songId;
		
		m_bImageLoaded = false;
		m_bImageLoaded = LoadSongImg(m_nCurSongId);

		m_uiMyScore.gameObject.SetActive(false);

		CMusicDescription desc = CMusicManager.GetInstance().GetMusicDescription(m_nCurSongId);
		int roomLvType = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("RoomLvType",0);
		// bNeedEasy is true only when RoomLvType equals ONLY_EASY.
		bool bNeedEasy = (roomLvType == (int)enumSongLvType.ONLY_EASY ? true : false);

		// Classic key mode derives the stars from BPM. Other modes use the easy or normal star
		// count of the description.
		if(CDanceModeManager.KeyMode != ENUM_KEY_MODE.KEY_MODE_CLASSICS)
		{
			m_nCurSongLv = bNeedEasy ? desc._StarEasy : desc._StarNormal;
		}
		else
		{
			m_nCurSongLv = CMusicManager.GetInstance().GetClassicalKeyStarCount(desc._Bpm);
		}

		if(CDanceModeManager.KeyMode == ENUM_KEY_MODE.KEY_MODE_CLASSICS)
		{
			m_nCurDifficulty = (int)enumDifficutyLevel.Classical_Normal;
		}
		else
		{
			m_nCurDifficulty = (bNeedEasy ? (int)enumDifficutyLevel.Easy : (int)enumDifficutyLevel.Normal);
		}

		SetSongName(desc._MusicName);
		SetSinger(desc._Singer);
		SetSongLv(m_nCurSongLv);
		SetBpm(desc._Bpm);
		SetDiff(m_nCurDifficulty);
		SetRank(null);
		SetMyScore(-1);

		// Cancels a pending fade-out end, so a popup reopened mid-fade is not deactivated
		// afterwards.
		IHelp.GetEventManager().StopEvent(OnFadeOutEnd);
		
		CMiscHelp.PlayUIFadeInAnim(transform.Find("uiRootMin/root").gameObject);
		
		CSongManager.GetInstance().RequestMyScore(m_nCurSongId,m_nCurDifficulty);
		CSongManager.GetInstance().RequestSongDetail(m_nCurSongId,m_nCurDifficulty);

        // The difficulty row is hidden in classic mode.
        CMiscHelp.SetActive(m_uiRootDifficulty, CDanceModeManager.KeyMode != ENUM_KEY_MODE.KEY_MODE_CLASSICS);

		// Buttons sit lower (-268) when the difficulty row is visible and higher (-200) when it is
		// hidden.
		CMiscHelp.SetObjectPositionY(m_uiRootButton.gameObject,CDanceModeManager.KeyMode != ENUM_KEY_MODE.KEY_MODE_CLASSICS ? -268 : -200);
	}
	
	void SetRank(CDataArray rank)
	{
		if (rank == null)
		{
			for (int i = 0; i < m_uiRank.Length; i++)
			{
				m_uiRank[i].gameObject.SetActive(false);
			}
			return;
		}
		
		// The index starts at 1 and is pre-incremented, so the song id is read at 2, the
		// difficulty at 3 and the count at 4. Each entry then takes five slots: entry 0 uses 5–9
		// and entry 1 uses 10–14. On a mismatch the method returns without touching the rows.
		int parameter = 1;
		if (m_nCurSongId != rank.GetInt(++parameter, 0)
		    || m_nCurDifficulty != rank.GetInt(++parameter, 0))
			return;
		
		int count = rank.GetInt(++parameter, 0);
		for (int i = 0; i < count; i++)
		{
			// Only as many entries as there are rows are read, and later entries are not parsed.
			if (i >= m_uiRank.Length)
				break;
			
			m_uiRank[i].gameObject.SetActive(true);

			long userkey = rank.GetLong(++parameter,0);
			string nickname = rank.GetWideStr(++parameter, "");
			int nameLevel = rank.GetInt(++parameter, 1);
			int vipLevel = rank.GetInt(++parameter, 0);
			int score = rank.GetInt(++parameter, 0);
			
			m_uiRank[i].Find("score").gameObject.GetComponent<UILabel>().text = score.ToString();
			m_uiRank[i].Find("name").gameObject.GetComponent<UILabel>().text = nickname;

			// The name color comes from the user key and name level, with the member level fixed
			// at None.
			m_uiRank[i].Find("name").gameObject.GetComponent<UILabel>().color = CMiscHelp.GetRoleNameColor((int)enumMemberLevel.None,userkey, nameLevel);

			if (0 < vipLevel)
			{
				m_uiRank[i].Find("vip").gameObject.SetActive(true);
				CVipManager.SetVipLevel(m_uiRank[i].Find("vip").GetComponent<UISprite>(),vipLevel);
			}
			else
			{
				m_uiRank[i].Find("vip").gameObject.SetActive(false);
			}
		}
	}
	
	void SetMyScore(int score)
	{
		if (score < 0)
		{
			m_uiMyScore.gameObject.SetActive(false);
			return;
		}
		
		m_uiMyScore.gameObject.SetActive(true);
		m_uiMyScore.text = score.ToString();
	}
	
	void SetSongLv(int lv)
	{
		// Star objects lv1 to lv9 are shown up to lv. A level of 4 shows lv1 to lv4, a level of 0
		// or less shows none, and any level above 9 shows all nine.
		for(int i=1;i<=9;++i)
		{
			m_uiSongLv.Find("lv"+i).gameObject.SetActive(lv >= i);
		}
	}

	void SetSongName(string name)
	{
		m_uiSongName.text = name;
	}
	
	void SetSinger(string name)
	{
		m_uiSinger.text = name;
	}
	
	void SetBpm(int bpm)
	{
		m_uiBpm.text = bpm.ToString();
	}
	
	void SetDiff(int diff)
	{
		ZaldaDor.Framework.Scene.CProperty prop = IHelp.GetSceneManager().GetSceneNetProperty();
		int roomType = prop.GetInt("RoomLvType",0);

		Debug.Log("[SetDiff]" + "RoomType:" + roomType);

		
		for(int i=0; i<m_uiDifficulty.Length; i++)
		{
			m_uiDifficulty[i].transform.Find("root/activeRoot").gameObject.SetActive(diff == i);
			m_uiDifficulty[i].transform.Find("root/disRoot").gameObject.SetActive(!(diff == i));
			
			// Buttons at indices below the Normal value stay enabled. The others are enabled only
			// when RoomLvType is NORMAL_AND_EASY.
			m_uiDifficulty[i].isEnabled = (i < (int)enumDifficutyLevel.Normal || roomType == (int)enumSongLvType.NORMAL_AND_EASY);
		}
	}
	
	bool LoadSongImg(int songId)
	{
		// A null resource returns false, so Update tries again next frame.
		Texture2D texture = IResourceManager.GetInstance().CreateResource("SoundInfo/image/" + songId,true) as Texture2D;
		if (null == texture)
		{
			return false;
		}
		m_uiSongImage.mainTexture = texture;
		return true;
	}
	
	UITexture m_uiSongImage;
	UILabel  m_uiSongName;
	UILabel  m_uiSinger;
	UILabel  m_uiBpm;
	Transform m_uiSongLv;
	UIButton[] m_uiDifficulty;
	UILabel m_uiMyScore;
	Transform[] m_uiRank;

	/// <summary>
	/// This is -1 when no song is shown, and it is reset by confirm and cancel.
	/// </summary>
	int		m_nCurSongId;
	bool	m_bImageLoaded;
	int		m_nCurDifficulty;
	int		m_nCurSongLv;

	Transform m_uiRootDifficulty;
	Transform m_uiRootButton;

	OnCallback m_callback;
	
	/// <summary>
	/// This is shared by all instances, and the latest confirm or cancel overwrites it.
	/// </summary>
	static string s_localPath;
}
