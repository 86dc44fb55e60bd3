/*
 * Shows a ring of scene thumbnails that wraps around the scene list: a drag of at least 30 units
 * on the scroll axis, or a call to MoveOneTick, steps the active scene by one. Init records each
 * item's starting position and scale as fixed slots; m_UIStart rotates which item sits in which
 * slot, while m_SceneStart tracks the active scene and wraps at DanceSceneManager's scene count.
 * Each move calls _OnFillUI to relabel the items and notify m_ActiveReceiver. LateUpdate then
 * slides the items between slots over m_fMoveSpeed seconds and refreshes two items' textures when
 * the slide ends. cSceneTexTure loads a scene image onto an item, retrying each frame until the
 * load succeeds.
 */
using System;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;

[RequireComponent(typeof(BoxCollider))]
public class DMCDCirculateScrollView : MonoBehaviour
{

    public enum enumCDScrollType
    {
        enumCDScrollType_Horizontal = 0,
        enumCDScrollType_Vertical,
    }

    [SerializeField]
    private float m_fMoveSpeed = 0.25f;

    [SerializeField]
    enumCDScrollType m_ScrollType;

    [SerializeField]
    DMCDScrollViewItem[] m_listView;

    [SerializeField]
    GameObject m_ActiveReceiver;

    /// <summary>
    /// Slot layout captured once in Init: slot i keeps the original local position and scale of
    /// item i, and items move between these slots while the slots stay fixed.
    /// </summary>
    [SerializeField]
    stTransOrg[] m_listTransOrg;

    /// <summary>
    /// Index of the item shown in slot 0; slot i shows item (m_UIStart + i) % length.
    /// </summary>
    [SerializeField]
    int m_UIStart; //UI开始计算的位置

    /// <summary>
    /// Active scene index, kept in 0..sceneCount-1 by MoveOneTick; GetActiveLogicIndex returns it
    /// and _OnFillUI sends it to the receiver.
    /// </summary>
    [SerializeField]
    int m_SceneStart; //ScenMgr的起始场景角标
    /// <summary>
    /// Slot index of the center, (length - 1) / 2: 2 for five items, 1 for four.
    /// </summary>
    [SerializeField]
    private int m_HalfOffset;
    [SerializeField]
    private bool m_bClkingInside;
    [SerializeField]
    private Vector2 m_MaxOffset;
    [SerializeField]
    private Vector2 m_ClkPos;
    [SerializeField]
    private bool m_bMoveLower;
    [SerializeField]
    private float m_MoveTimeLabor;

    /// <summary>
    /// Set by OnPress and cleared by the next _OnCheckSlidItemsArea, which then starts tracking a
    /// drag.
    /// </summary>
    [SerializeField]
    private bool m_bPressFlag;

    /// <summary>
    /// Lets both Start and SetActiveIndex call Init while the slot layout is captured only once.
    /// </summary>
    [SerializeField]
    private bool m_bInited;

    /// <summary>
    /// Sizes m_listTransOrg from m_listView as it stands when Awake runs; Init fills one entry per
    /// item, so both arrays must have the same length by then.
    /// </summary>
    void Awake()
    {
        m_bInited = false;
        m_bPressFlag = false;
        m_HalfOffset = (m_listView.Length - 1) / 2;
        m_UIStart = 0;
        m_SceneStart = 0;
        m_listTransOrg = new stTransOrg[m_listView.Length];
    }
    
    /// <summary>
    /// Replaces m_listView with the five children under Panel/scene and makes this object the
    /// receiver of active-index messages. Init reads m_listView, so this must run before Init for
    /// these items to be used; transform.Find returns null for a missing child, and the
    /// GetComponent call on that null then throws.
    /// </summary>
    public void OnPageInit()
    {
        m_ActiveReceiver = gameObject;
        m_listView = new DMCDScrollViewItem[5];
        m_listView[0] = transform.Find("Panel/scene/scene0").GetComponent<DMCDScrollViewItem>();
        m_listView[1] = transform.Find("Panel/scene/scene1").GetComponent<DMCDScrollViewItem>();
        m_listView[2] = transform.Find("Panel/scene/scene2").GetComponent<DMCDScrollViewItem>();
        m_listView[3] = transform.Find("Panel/scene/scene3").GetComponent<DMCDScrollViewItem>();
        m_listView[4] = transform.Find("Panel/scene/scene4").GetComponent<DMCDScrollViewItem>();

    }
    void Start()
    {
        Init();
    }

    void LateUpdate()
    {
        // Input is checked before the slide step, so a move started by a release this frame
        // advances its slide in the same frame.
        _OnCheckSlidItemsArea();

        _OnItemsMove();
    }

    void Init()
    {
        if (m_bInited)
        {
            return;
        }
        m_bInited = true;
        m_bClkingInside = false;
        m_MaxOffset = Vector2.zero;
        m_ClkPos = Vector2.zero;
        m_MoveTimeLabor = -1;
        m_bMoveLower = true;

        // With five items this gives logic indices -2, -1, 0, 1, 2.
        int halfOffset = (m_listView.Length - 1) / 2;
        for (int i = 0; i < m_listView.Length; ++i)
        {
            stTransOrg to = new stTransOrg();
            DMCDScrollViewItem item = m_listView[i];
            to._position = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, item.transform.localPosition.z);
            to._scale = new Vector3(item.transform.localScale.x, item.transform.localScale.y, item.transform.localScale.z);

            m_listTransOrg[i] = to;
            item.SetLogicIndex(i - halfOffset);
           
        }
        // Items 0 to 2 show scenes 0 to 2 and the last two items show the last two scenes, so with
        // five items every item gets a cSceneTexTure. OnInitUI has to come before SetTexture,
        // which does nothing until the UITexture has been found.
        for (int i = 0; i < 3; i++)
        {
            cSceneTexTure sceneTexture = m_listView[i].gameObject.AddComponent<cSceneTexTure>();
            sceneTexture.OnInitUI();
            sceneTexture.SetTexture(i);
        }
        // Example: with 8 scenes the last two items show scenes 6 and 7.
        int sceneCount = ZaldaDor.Logic.DanceSceneManager.GetInstance().GetSceneCount();
        for (int i = 2; i > 0; --i)
        {
            cSceneTexTure sceneTextur = m_listView[m_listView.Length - i].gameObject.AddComponent<cSceneTexTure>();
            sceneTextur.OnInitUI();
            sceneTextur.SetTexture(sceneCount - i);
        }
        // Marks the center item active and reports scene 0, matching the starting m_SceneStart and
        // m_UIStart of 0.
        m_listView[m_HalfOffset].SetActiveItem(true);
        _OnSetLogicActiveIndex(0);

    }

    public void SetMaxCount(int max)
    {
    }

    /// <summary>
    /// Rotates the items so that slot 0 shows item index, wrapped into 0..length-1; for example, -1
    /// with five items gives 4. The index must be at least -length. Only m_UIStart changes. The -1
    /// cancels a running slide, and _OnFillUI then restarts the timer at 0.
    /// </summary>
    public void SetActiveIndex(int index)
    {
        Init();
        m_MoveTimeLabor = -1;

        m_UIStart = (index + m_listTransOrg.Length) % m_listTransOrg.Length;

        _OnFillUI();
    }

    public int GetActiveLogicIndex()
    {
        return m_SceneStart;
    }
    
    /// <summary>
    /// Shifts m_UIStart by one around the items and m_SceneStart by one around the scene list, then
    /// relabels the items and starts a slide. Returns false without any change while a slide is
    /// running.
    /// </summary>
    public bool MoveOneTick(bool bLower)
    {
        // 移动过程中不能移动
        if (m_MoveTimeLabor<1&&m_MoveTimeLabor> -0.5f)
        { return false; }
        m_bMoveLower = bLower;

        // Lower steps back and wraps scene 0 to the last scene; with 8 scenes, 0 becomes 7 and 3
        // becomes 2.
        if (m_bMoveLower)
        {
            if (0 != m_SceneStart)
            {
                m_UIStart = (m_UIStart - 1 + m_listView.Length) % m_listTransOrg.Length;
                m_SceneStart = (m_SceneStart - 1 + ZaldaDor.Logic.DanceSceneManager.GetInstance().GetSceneCount()) % ZaldaDor.Logic.DanceSceneManager.GetInstance().GetSceneCount();  
            }
            else {
                m_UIStart = (m_UIStart - 1 + m_listView.Length) % m_listTransOrg.Length;
                m_SceneStart = ZaldaDor.Logic.DanceSceneManager.GetInstance().GetSceneCount()-1;
            }
            
        }
        else
        {
            // Upper steps forward and wraps the last scene to 0; with 8 scenes, 7 becomes 0.
            if (m_SceneStart < ZaldaDor.Logic.DanceSceneManager.GetInstance().GetSceneCount()-1)
            {
                m_UIStart = (m_UIStart + 1) % m_listTransOrg.Length;
                m_SceneStart = (m_SceneStart + 1) % ZaldaDor.Logic.DanceSceneManager.GetInstance().GetSceneCount();
            }
            else {
                m_UIStart = (m_UIStart + 1) % m_listTransOrg.Length;
                m_SceneStart = 0;
            }

        }

        Debug.Log(string.Format("update Data  : uistart= {0}, sceneStart={1} ", m_UIStart, m_SceneStart));
        _OnFillUI();

        return true;

    }

    /// <summary>
    /// Advances the slide started by _OnFillUI. The blend ratio is the elapsed time over
    /// m_fMoveSpeed; for example, 0.1 s into a 0.25 s slide gives 0.4.
    /// </summary>
    void _OnItemsMove()
    {
        if (-0.5f > m_MoveTimeLabor)
        {
            return;
        }
       

        bool bFinish = false;
        m_MoveTimeLabor += Time.deltaTime;
        float fRatio = m_MoveTimeLabor / m_fMoveSpeed;
        if (1.0f <= fRatio)
        {
            fRatio = 1.0f;
            m_MoveTimeLabor = -1;
            bFinish = true;
        }
        // The finishing frame skips blending and snaps each item exactly onto its slot.
        if (bFinish)
        {
            for (int i = 0; i < m_listView.Length; ++i)
            {
                stTransOrg tmpTo = m_listTransOrg[i];
                int logicIdx = (m_UIStart + i + 0) % m_listView.Length;
                DMCDScrollViewItem item = m_listView[logicIdx];
                item.transform.localPosition = new Vector3(Mathf.Round(tmpTo._position.x), Mathf.Round(tmpTo._position.y), tmpTo._position.z);
                item.transform.localScale = new Vector3(tmpTo._scale.x, tmpTo._scale.y, tmpTo._scale.z);

                int sceneCount = ZaldaDor.Logic.DanceSceneManager.GetInstance().GetSceneCount();
                // Example with five items, 8 scenes, m_UIStart 1 and m_SceneStart 1: item 4 gets
                // scene (1 + 8 - 2) % 8 = 7 and item 3 gets scene 3. Items without a cSceneTexTure
                // are skipped.
                cSceneTexTure sceneTextureLeft = m_listView[(m_UIStart - m_HalfOffset + m_listView.Length) % m_listView.Length].GetComponent<cSceneTexTure>();
                cSceneTexTure sceneTextureRight = m_listView[(m_UIStart + m_HalfOffset) % m_listView.Length].GetComponent<cSceneTexTure>();
                if (sceneTextureLeft!=null)
                {
                    int logic =  (m_SceneStart + sceneCount - m_HalfOffset) % sceneCount;
                    sceneTextureLeft.SetTexture(logic);      
                }
                if (sceneTextureRight!=null)
                {
                    int logic = (m_SceneStart + m_HalfOffset) % sceneCount;
                    sceneTextureRight.SetTexture(logic);
                }
                Debug.Log(string.Format("Last update Texture: leftogj={0} withLogic{1}  ,rightobj={2} withLogic{3}", 
                    sceneTextureLeft.name, (m_SceneStart + sceneCount - m_HalfOffset) % sceneCount,sceneTextureRight.name, (m_SceneStart + m_HalfOffset) % sceneCount));
                
            }
            return;
        }
        // Each item slides from the slot it held before the rotation, slot i-1 after a lower move
        // and slot i+1 after an upper one, so the item that wrapped around travels from the far
        // end. The z value comes from the target slot, and x and y are rounded to whole units.
        for (int i = 0; i < m_listView.Length; i++)
        {
            int logicTrans = i;
            if (m_bMoveLower)
            {
                logicTrans = (logicTrans - 1 + m_listView.Length) % m_listView.Length;
            }
            else
            {
                logicTrans = (logicTrans + 1) % m_listView.Length;
            }
            stTransOrg to = m_listTransOrg[logicTrans];
            stTransOrg tmpTo = m_listTransOrg[i];
            int idx = (this.m_UIStart + i + 0) % m_listView.Length;
            DMCDScrollViewItem item = m_listView[idx];
            Vector3 tmpPos = Vector3.Lerp(to._position, tmpTo._position, fRatio);
            tmpPos.z = tmpTo._position.z;
            tmpPos.x = Mathf.Round(tmpPos.x);
            tmpPos.y = Mathf.Round(tmpPos.y);
            item.transform.localPosition = tmpPos;
            item.transform.localScale = Vector3.Lerp(to._scale, tmpTo._scale, fRatio);
           

        }
    }

    /// <summary>
    /// Only the press-down is recorded; _OnCheckSlidItemsArea detects the release itself from
    /// polled input.
    /// </summary>
    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            m_bPressFlag = true;
        }
    }

    /// <summary>
    /// Polls the pointer every frame and turns a finished drag into at most one MoveOneTick. A
    /// GetMousePosition result of zero or more counts as touching.
    /// </summary>
    void _OnCheckSlidItemsArea()
    {
        Vector2 v2MousePos = new Vector2();
        int iCount = ZaldaDor.Framework.Misc.CInputHelp.GetMousePosition(false, ref v2MousePos);
        bool bHasTouch = (0 <= iCount);

        if (m_bPressFlag)
        {
            m_bPressFlag = false;
            m_bClkingInside = bHasTouch;
            m_bClkingInside = true;
            m_ClkPos = v2MousePos;
            m_MaxOffset = Vector2.zero;
            return;
        }
        if (m_bClkingInside && !bHasTouch)
        {
            m_bClkingInside = bHasTouch;
            // Only the configured axis decides. A largest offset of 30 units or more moves once,
            // with a positive offset stepping lower; for example, dragging to +45 and back to +10
            // keeps 45 and steps lower.
            float fMaxLength = m_ScrollType == enumCDScrollType.enumCDScrollType_Horizontal ? m_MaxOffset.x : m_MaxOffset.y;
            if (30.0f <= Mathf.Abs(fMaxLength))
            {
                MoveOneTick(0.0f < fMaxLength ? true : false);
            }
            m_MaxOffset.x = 0f;
            m_MaxOffset.y = 0f;
            return;
        }
        if (bHasTouch && m_bClkingInside)
        {
            float fOffsetX = v2MousePos.x - m_ClkPos.x;
            float fOffsetY = v2MousePos.y - m_ClkPos.y;
            // Keeps the signed offset of greatest magnitude rather than the latest one, so moving
            // back toward the press point does not cancel the gesture.
            m_MaxOffset.x = Mathf.Abs(m_MaxOffset.x) < Mathf.Abs(fOffsetX) ? fOffsetX : m_MaxOffset.x;
            m_MaxOffset.y = Mathf.Abs(m_MaxOffset.y) < Mathf.Abs(fOffsetY) ? fOffsetY : m_MaxOffset.y;
        }
    }

    void _OnSetLogicActiveIndex(int index)
    {   
        if (null != m_ActiveReceiver)
        {
            m_ActiveReceiver.SendMessage("OnCDScrollSetActive", index, SendMessageOptions.DontRequireReceiver);
        }
        
    }

    /// <summary>
    /// Starts the slide by setting the timer to 0. The item in the center slot, (m_UIStart +
    /// m_HalfOffset) % length, is marked active and gets OnActive; every other item gets
    /// OnDisactive.
    /// </summary>
    void _OnFillUI()
    {
        m_MoveTimeLabor = 0;

        _OnSetLogicActiveIndex(m_SceneStart);
        int halfOffset = (m_listTransOrg.Length + m_UIStart + m_HalfOffset) % m_listTransOrg.Length;

        for (int i = 0; i < m_listView.Length; ++i)
        {
            int logicIdx = (m_UIStart + i + 0) % m_listTransOrg.Length;
            bool bActive = logicIdx == halfOffset ? true : false;
            m_listView[logicIdx].SetActiveItem(bActive);
            if (bActive)
            {
                m_listView[logicIdx].transform.SendMessage("OnActive", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                m_listView[logicIdx].transform.SendMessage("OnDisactive", SendMessageOptions.DontRequireReceiver);
            }
            // Logic indices are not wrapped into the scene range. C# keeps the sign of %, so scene
            // 0 with a half offset of 2 gives -2 to 2, and scene 7 of 8 gives 5 to 9.
            m_listView[logicIdx].SetLogicIndex(((m_SceneStart - m_HalfOffset) % ZaldaDor.Logic.DanceSceneManager.GetInstance().GetSceneCount()) + i);

        }
    }

    [Serializable]
    class stTransOrg
    {
        public Vector3 _position;
        public Vector3 _scale;
    }
}

/// 
/// 独立组件
/// 滚动时 纹理贴图修改
/// 
public class cSceneTexTure : MonoBehaviour
{
    /// <summary>
    /// True when no load is pending; SetTexture clears it and Update retries until the load helper
    /// reports success.
    /// </summary>
    bool isLoaded = true;
    Vector3 initScale;
    string iconPath;
    UITexture textrue;

    /// <summary>
    /// Finds the iconScene child's UITexture and records its scale, which is passed along with each
    /// load.
    /// </summary>
    public void OnInitUI()
    {
        textrue = transform.Find("iconScene").GetComponent<UITexture>();
        initScale = textrue.transform.localScale;
        isLoaded = true;
    }

    public void SetTexture(int sceneIdx)
    {
        // The path is stored even when the method returns early; with an empty path no load is
        // queued.
        iconPath=ZaldaDor.Logic.DanceSceneManager.GetInstance().GetSceneImagePath(sceneIdx);
        if (null == textrue || string.IsNullOrEmpty(iconPath))
        {
            return;
        }
        isLoaded = false;
    }

    void Update()
    {
        if (!isLoaded)
        {
            isLoaded = ZaldaDor.Framework.Misc.CMiscHelp.SetTextureIcon(textrue, iconPath, initScale);
        }
    }

}
