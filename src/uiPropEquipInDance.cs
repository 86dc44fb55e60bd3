/*
 * Runs the in-dance prop and face panel: three equipped prop slots, their lock overlays and four
 * face buttons. OnPageInit runs once, finds the parts and calls OnEnable, which hides the locks
 * and turns prop use off in a qualifying game; OnDisable turns it back on. Start initialises each
 * slot and shows a lock over equipped props that cannot be used. Update refreshes slot counts when
 * CPropEquipManager.IsChanged is set, then clears it. A face click broadcasts a message and starts
 * a 4 s cooldown fill, followed by a 0.4 s scale pulse on the face icons.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Movie;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;

public class uiPropEquipInDance : MonoBehaviour {

	#region UI组件

    /// <summary>
    /// 道具装备列表
    /// </summary>
    private uiEquipItemInDance[] m_uiEquipPropArr;

    private Transform[] m_roots;

    private UISprite[] m_faceList;

    private Transform[] locks;

    private AudioClip m_midi;

	#endregion

	private bool isPageInit = false;

    /// <summary>
    /// Seconds into the face cooldown; -1 means idle, and the -0.5 checks treat any negative value
    /// as off.
    /// </summary>
    private float m_timeLabor;
    /// <summary>
    /// Seconds into the end-of-cooldown pulse; -1 means idle.
    /// </summary>
    private float m_endLabor;

	/// <summary>
	/// 页面初始化
	/// </summary>
	public void OnPageInit() {
		if (!isPageInit) {
			isPageInit = true;
			m_uiEquipPropArr = new uiEquipItemInDance[3];
            {//获取消耗品组件管理器
                m_uiEquipPropArr[0] = transform.Find("Panel/uiRootMin/anchorLB/root/props/icon1").GetComponent<uiEquipItemInDance>();
                m_uiEquipPropArr[1] = transform.Find("Panel/uiRootMin/anchorLB/root/props/icon11").GetComponent<uiEquipItemInDance>();
                m_uiEquipPropArr[2] = transform.Find("Panel/uiRootMin/anchorLB/root/props/icon111").GetComponent<uiEquipItemInDance>();
                locks = new Transform[3];
                locks[0] = m_uiEquipPropArr[0].transform.Find("lock");
                locks[1] = m_uiEquipPropArr[1].transform.Find("lock");
                locks[2] = m_uiEquipPropArr[2].transform.Find("lock");

                m_roots = new Transform[2];
                m_roots[0] = transform.Find("Panel/uiRootMin/anchorLB/root");
                m_roots[1] = transform.Find("Panel/uiRootMin/anchorRB/root");
            }
            m_faceList = new UISprite[4];
            m_faceList[0] = transform.Find("Panel/uiRootMin/anchorRB/root/faceRoot/face0/item").GetComponent<UISprite>();
            m_faceList[1] = transform.Find("Panel/uiRootMin/anchorRB/root/faceRoot/face1/item").GetComponent<UISprite>();
            m_faceList[2] = transform.Find("Panel/uiRootMin/anchorRB/root/faceRoot/face2/item").GetComponent<UISprite>();
            m_faceList[3] = transform.Find("Panel/uiRootMin/anchorRB/root/faceRoot/face3/item").GetComponent<UISprite>();

            m_midi = IResourceManager.GetInstance().GetAudioClip("Midi/ButtonClick");
        
        // OnEnable returned early before the flag was set, so it is called here to apply the lock
        // and prop-use state on first setup.
        OnEnable();
		}
	}

    void OnEnable() {
        if (!isPageInit) {
            return;
        }
        if (CQualifyingManager.GetInstance().IsQualifyingGame) {
            CPropEquipManager.GetInstance().SetCanUseProp(false);
        }
        foreach (Transform item in locks) {
            CMiscHelp.SetActive(item, false);
        }
    }

    void OnDisable() {
        CPropEquipManager.GetInstance().SetCanUseProp(true);
    }

	void Start() {
        m_timeLabor = -1;
        m_endLabor = -1;

		//消耗品初始化
		if(null != m_uiEquipPropArr)
		{
			for(int i = 0; i < m_uiEquipPropArr.Length; i++)
			{
				if(null != m_uiEquipPropArr[i])
				{
					m_uiEquipPropArr[i].Init(i);

                    CPropEquipManager.EquipPropInfo tmpInfo = CPropEquipManager.GetInstance().GetEquipPropInfoByIndex(i);
                    if (tmpInfo != null && tmpInfo.IsEquip()) {
                        // Locks appear only on equipped slots and only while prop use is disabled.
                        CMiscHelp.SetActive(locks[i], !CPropEquipManager.GetInstance().GetCanUseProp());
                    }
				}
			}
		}
	}

	public void OnInit(Transform GameCtrlor)
    {
        CGameDancing game = null != GameCtrlor ? GameCtrlor.GetComponent<CGameDancing>() : null;
        if (null != game)
        {
            // Hands both corner roots to CGameDancing.AddBroadTransform; a null controller or one
            // without that component is skipped.
            for (int i = 0; i < m_roots.Length; ++i )
                game.AddBroadTransform(m_roots[i]);
        }
    }

	void Update() {
        if (-0.5f < m_timeLabor) {
            float val = 0;
            m_timeLabor += Time.deltaTime;
            // Fill rises by 0.25 per second, e.g. 2 s gives 0.5; reaching 4 s sets it to 1 and
            // starts the pulse.
            if (4f <= m_timeLabor) {
                m_timeLabor = -1;
                val = 1;
                m_endLabor = 0;
            } else {
                val = m_timeLabor * 0.25f;
            }
            for (int i = 0; i < m_faceList.Length; ++i) {
                m_faceList[i].fillAmount = val;
            }
        }
        if (-0.5f < m_endLabor) {
            m_endLabor += Time.deltaTime;
            float scale = 1;
            // Pulse scale comes from CMathHelp.GetPingPong between 1.0 and 1.2, driven by
            // m_endLabor * 2.5, which runs from 0 to 1 over 0.4 s; after that the scale resets to
            // 1.
            if (0.4f <= m_endLabor) {
                m_endLabor = -1;
            } else {
                scale = CMathHelp.GetPingPong(1.0f, 1.2f, m_endLabor * 2.5f);
            }
            Vector3 sVal = Vector3.one;
            sVal.x = scale;
            sVal.y = scale;
            for (int i = 0; i < m_faceList.Length; ++i) {
                m_faceList[i].transform.parent.localScale = sVal;
            }
        }

		if(null == m_uiEquipPropArr)
		{
			return;
		}

		// IsChanged is cleared only after every slot has refreshed, so each change is handled
		// once.
		if (CPropEquipManager.GetInstance().IsChanged)
		{
			for(int i = 0; i < m_uiEquipPropArr.Length; i++)
			{
				if(null != m_uiEquipPropArr[i])
				{
					m_uiEquipPropArr[i].FreshCount();
				}
            }
            CPropEquipManager.GetInstance().IsChanged = false;
        }
    }

    private void OnClkFace0() {
        OnClkFace(0);
    }
    private void OnClkFace1() {
        OnClkFace(1);
    }
    private void OnClkFace2() {
        OnClkFace(2);
    }
    private void OnClkFace3() {
        OnClkFace(3);
    }
    /// <summary>
    /// Clicks during the cooldown are ignored; otherwise the message carries 2, the user id and the
    /// face number counted from 1.
    /// </summary>
    private void OnClkFace(int index) {
        if (-0.5f < m_timeLabor) {
            return;
        }
        m_timeLabor = 0;
        CDataArray data = CMiscHelp.CreateBroadCastMsg();
        data.Push(2);
        data.Push(IHelp.GetMainRole().GetUserId());
        data.Push(index + 1);
        data.Flush();
        {
            CRoot.GetInstance().GetSoundManager().PlayOnce(m_midi);
        }
    }
}
