/*
 * Keeps a marker above one waiting-room role. Each LateUpdate picks a world anchor, updates the
 * owner, ready or couple icon, the load-progress ring and the state strip, then projects the
 * anchor to screen and moves this object there. A role whose IsValid is true is anchored at its
 * transform, using its head bone for x, z and the visibility test. Otherwise the scene point named
 * by its PosPoint property is used, and a loading effect is shown there. SetRoleObj supplies the
 * role; a null role, or one without PosPoint, only hides the effect.
 */
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Resource;
using ZaldaDor;
using ZaldaDor.Logic;

/// <summary>
/// 3d大厅或者ui大厅右上角信息
/// </summary>
public class uiReadyItem : MonoBehaviour
{
    private GameObject m_uiState    = null;
    private Transform m_RootLoading = null;
    private Transform m_iconLoading = null;
    private UILabel m_LabelLoading  = null;
    private resLocalization m_resLocal = null;
    private Transform m_LeftLoading = null;
    private Transform m_MiddleLoading = null;
    private Transform m_RightLoading = null;
    private ISceneBaseObj m_Role = null;
    /// <summary>
    /// Created the first time an invalid role is shown, and only toggled after that. The shown code
    /// does not move it again.
    /// </summary>
    private GameObject m_LoadingEffect = null;

	void Awake() {
		m_LoadingEffect = null;
	}

    public void OnPageInit()
    {
        m_resLocal = (resLocalization)transform.Find("item_Ready").GetComponent<resLocalization>();
        m_uiState = transform.Find("changeClose").gameObject;
        m_LeftLoading = transform.Find("changeClose/huan");
        m_MiddleLoading = transform.Find("changeClose/zhuang");
        m_RightLoading = transform.Find("changeClose/zhong");

        m_RootLoading = transform.Find("loadRoot");
        m_iconLoading = transform.Find("loadRoot/iconLoading");
        m_LabelLoading = (UILabel)transform.Find("loadRoot/LabelLoading").GetComponent<UILabel>();
    }

    void LateUpdate()
    {
        if( null == m_Role || !m_Role.GetNetProperty().Check("PosPoint") ) {
            CMiscHelp.SetActive( m_LoadingEffect, false );
            return;
        }
        Vector3 roleTranslate = Vector3.zero;
        bool hasTarget = false;
        Transform roleTrans = null;

        Vector3 headPos = Vector3.zero;
        Vector3 headPosScreen = Vector3.zero;

        if (m_Role.IsValid())
        { // valid
            
            Vector3 pos0;
            Quaternion rot0;
            roleTrans = m_Role.GetTransform();

            if (null != roleTrans)
            {
                hasTarget = true;
                roleTranslate = roleTrans.position;
            }


            pos0 = Vector3.zero;
            rot0 = Quaternion.identity;
            // pos0 and rot0 are initialised because they are passed by ref. The head's world
            // position then feeds both the visibility test and the horizontal anchor.
            Transform bonHead = m_Role.GetChildBoneTrans("Bip01 Head", ref pos0, ref rot0);
            if (null != bonHead)
            {
                pos0 = bonHead.position;

                headPosScreen.Set( pos0.x, pos0.y, pos0.z );

                roleTranslate.x = pos0.x;
                roleTranslate.z = pos0.z;
            }
        }
        else
        { // invalid
            
            // The role's PosPoint property picks the scene point used as anchor, and that point's
            // position doubles as the visibility test point.
            int pos = m_Role.GetNetProperty().GetInt("PosPoint", 0);
            roleTrans = IHelp.GetSceneManager().GetScenePointTrans(pos);

            if (null != roleTrans)
            {
                hasTarget = true;
                roleTranslate = roleTrans.position;

                headPosScreen.Set(roleTranslate.x, roleTranslate.y, roleTranslate.z);
            }

        }

        // Without an anchor nothing else is updated this frame, so the marker keeps its last state
        // and position.
        if (false == hasTarget)
        {
            return;
        }

        long userId = m_Role.GetUserId();
        // Outside the marriage level, the waiting-room markers apply. Inside it, only couples get
        // an icon and other roles get none.
        if (!CLevelManager.GetInstance().IsLevel("marriage"))
        {
            //loading
            if (m_Role.IsValid())
            {
                CMiscHelp.SetActive( m_LoadingEffect, false );
            }
            else {
				// The effect is placed once, at the anchor plus the prefab's local offset.
				if( null==m_LoadingEffect ) {
					GameObject org = IResourceManager.GetInstance().GetGameObj("Effect/Combine/202/202");
					m_LoadingEffect = null!=org ? (GameObject)CMiscHelp.Instantiate(org) : null;
					if( null!=m_LoadingEffect ) {
						m_LoadingEffect.transform.position = roleTranslate + org.transform.localPosition;
	                   	m_LoadingEffect.transform.localScale = org.transform.localScale;
					}
				}
                CMiscHelp.SetActive( m_LoadingEffect, true );
            }

            //ready, owner
            if (WaitingRoomHelper.IsRoomOwner(userId))
            {
				if( WaitingRoomHelper.IsBusy(userId) ) {
					m_resLocal.ChangePath("ui/waitingroom/fangzhu1");
				}
				else {
                	m_resLocal.ChangePath("ui/waitingroom/fangzhu");
				}
                CMiscHelp.SetActive(m_resLocal.gameObject, true);
            }
            else
            {
                m_resLocal.ChangePath("ui/waitingroom/ready");

                int roomMainType = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("RoomMainType", 0);
                // A chat room (main type 5) never shows the ready marker.
                if ((int)CRoomMananger.RoomMainType.RoomType_ChatRoom != roomMainType)
                {
                    // Non-owners show the ready icon only when their ReadyState is non-zero.
                    CMiscHelp.SetActive(m_resLocal.gameObject, (0 != m_Role.GetNetProperty().GetInt("ReadyState", 0)));
                }
                else
                {
                    CMiscHelp.SetActive(m_resLocal, false);
                }
            }

            // This is the fraction of the current second since level load, from 0 to just under 1.
            // The ring angle 360 × (1 − t) turns once per second; for example, t = 0.25 gives 270
            // degrees.
            float time = Time.timeSinceLevelLoad - Mathf.Floor(Time.timeSinceLevelLoad);
            if (null != m_RootLoading)
			{
				int loadState = m_Role.GetNetProperty().GetInt("LoadState", 0);
				// A LoadState of 0, or 100 and above, hides the ring; 37 shows it labelled 37%.
				if( 0==loadState || 100<=loadState ) {
					m_RootLoading.gameObject.SetActive(false);
				} else {
					m_RootLoading.gameObject.SetActive(true);
					m_LabelLoading.text = string.Format("{0:D}%", loadState);
					m_iconLoading.localRotation = Quaternion.Euler(0, 0, 360 * (1 - time));
				}
			}

        }
        else if(WaitingRoomHelper.IsCouple(userId))
        {
            m_resLocal.ChangePath("ui/waitingroom/lewuxinren");
            m_resLocal.gameObject.SetActive(true);
        }
        else
        {
            m_resLocal.gameObject.SetActive(false);
        }

		int state = CStateManager.GetInstance().GetRoleState(userId);
        CMiscHelp.SetActive(m_uiState, (0 != state));


        SetStateLocaltion();

		Camera camera = CRoot.GetInstance().GetCamera().GetActiveCamera();
        // If the head point is outside the active camera, the progress ring and icon are hidden.
        // This runs after the branches above, so it overrides what they set this frame.
        if (null != camera && !ICameraBase.PointInCamera(camera, headPosScreen))
        {
            //隐藏occlusion剔除的本地玩家头顶的UI
            CMiscHelp.SetActive(m_RootLoading, false);
            CMiscHelp.SetActive(m_resLocal, false);
        }

        if (null == camera)
        {
            return;
        }

        Vector3 rtTranslate = roleTranslate;
        bool isShowTitle = CTitleManager.GetInstance().IsValidTitle(m_Role.GetNetProperty().GetInt("Title", 0));
        // The marker sits 1.96 units above the anchor, plus CTitleManager's title spacing when the
        // role's Title is valid.
        Vector3 lookTranslate = new Vector3(rtTranslate.x, isShowTitle ? rtTranslate.y + 1.96f + CTitleManager.GetInstance().GetDesToWaitTag() : rtTranslate.y + 1.96f, rtTranslate.z);
        Vector3 screenPos = camera.WorldToScreenPoint(lookTranslate);
        // Converts screen pixels to coordinates centred on the screen with y up. Flipping y twice
        // leaves y minus half the height, so on a 1920x1080 screen the point (960, 540) maps to
        // (0, 0).
        screenPos.y = Screen.height - screenPos.y;
        screenPos.x = screenPos.x - 0.5f * Screen.width;
        screenPos.y = 0.5f * Screen.height - screenPos.y;

        //修正缩放比
        float kx = CAppOSHelp.GetRealScaleX();
        float ky = CAppOSHelp.GetRealScaleY();
        // Dividing by the smaller of the two scale factors turns centred pixels into local UI
        // units.
        float k = Mathf.Min(kx, ky);
        Vector3 localPos = gameObject.transform.localPosition;
        localPos.x = screenPos.x/k;
        localPos.y = screenPos.y/k;
        gameObject.transform.localPosition = localPos;

        if (null != m_Role.GetTransform() && false == m_Role.GetTransform().gameObject.activeSelf && m_resLocal != null && m_resLocal.gameObject.activeSelf)
        {
            CMiscHelp.SetActive(m_resLocal, false);
        }
    }

    /// <summary>
    /// 设置状态图片位置
    /// </summary>
    private void SetStateLocaltion()
    {
        // Each piece is placed right after the previous one by adding that piece's x scale to its
        // x. With the left piece at x 10 and scale 40, the middle piece goes to 50.
        if (m_LeftLoading == null || m_MiddleLoading == null || m_RightLoading == null)
        {
            return;
        }

        //中间图片位置
        m_MiddleLoading.transform.localPosition = 
                new Vector3(m_LeftLoading.transform.localPosition.x + m_LeftLoading.transform.localScale.x,
                m_MiddleLoading.transform.localPosition.y,
                 m_MiddleLoading.transform.localPosition.z);

        //右边图片位置
        m_RightLoading.transform.localPosition = 
                new Vector3(m_MiddleLoading.transform.localPosition.x+m_MiddleLoading.transform.localScale.x, 
                m_RightLoading.transform.localPosition.y, 
                m_RightLoading.transform.localPosition.z);
    }

    /// <summary>
    /// 设置UI图片大小
    /// </summary>
    private void SelfAdaptionSprite(UISprite objtarget)
    {
        // Scales the sprite to its inner UV size in texels. An inner UV 0.25 wide on a 512-wide
        // texture gives an x scale of 128.
        Vector3 spritesize = objtarget.gameObject.transform.localScale;
        Rect rectshow = objtarget.innerUV;
        spritesize.x = rectshow.width * objtarget.mainTexture.width;
        spritesize.y = objtarget.innerUV.height * objtarget.mainTexture.height;
        spritesize.z = 1.0f;
        objtarget.gameObject.transform.localScale = spritesize;
    }

    /// <summary>
    /// Passing null also hides the loading effect, and later LateUpdates return early until a role
    /// is set.
    /// </summary>
    public void SetRoleObj(ISceneBaseObj obj)
    {
        m_Role = obj;
        if (null == m_Role) {
            CMiscHelp.SetActive( m_LoadingEffect, false );
        }
    }
}
