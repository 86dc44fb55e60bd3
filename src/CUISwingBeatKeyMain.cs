/*
 * Drives the on-screen swing-key panel. Start records an end position and a derived start position
 * for each button group, and subscribes to button presses. A press or release sets a per-group
 * click state, and Update forwards each pressed group to the CBeatKeySwingCtrollor singleton every
 * frame, with a first-press flag only on the first Update after the press. Beat keys get their UI
 * objects from CreateBeatKeyUI and hand them back through DestroyBeatKeyUI, which keeps them in
 * per-swing-type pools for reuse. The movie system is advanced in Update and finished in
 * LateUpdate, and GetInstance returns null before Start and after OnDestroy.
 */
using UnityEngine;

using ZaldaDor;

using ZaldaDor.DanceMode;

using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Movie;


public class CUISwingBeatKeyMain : MonoBehaviour
{
    /// <summary>
    /// Per-group click states. CLK_NONE means released, CLK_FIRST means pressed but not yet
    /// forwarded by Update, and CLK_HOLD means still held after that first forward.
    /// </summary>
    const int CLK_NONE = 0;
    const int CLK_FIRST = 1;
    const int CLK_HOLD = 2;


    /// <summary>
    /// Indexed by group number minus one and sized to CBeatKeySwingCtrollor.MAX_GROUP in Start.
    /// </summary>
    int[] m_keyGroupState;
    /// <summary>
    /// Begin and end positions of each group in the buttons' parent local space. Swing keys are
    /// moved along the line from begin to end.
    /// </summary>
    Vector2[] m_keyRangeBegin;
    Vector2[] m_keyRangeEnd;


    // uiList
    BetterList<ZaldaDor.DanceMode.CBeatKeySwingUI>[] m_listAll = null;

    static KeyCode[] s_KeyCodeArray;
    static int[] s_KeyState;


    static CUISwingBeatKeyMain s_instance = null;
    public static CUISwingBeatKeyMain GetInstance()
    {
        return s_instance;
    }

    void OnDestroy()
    {
        s_instance = null;
    }


    /// <summary>
    /// 外部 索取 范围
    /// </summary>
    /// <param name="groupVal"></param>
    /// <param name="begin"></param>
    /// <param name="end"></param>
    /// <returns></returns>
    public bool GetGroupRange(int groupVal, ref Vector2 begin, ref Vector2 end)
    {
        // Groups are numbered from 1 and the arrays from 0, so group 1 reads index 0. Group 0, a
        // group past the array, or a call before Start returns false and leaves begin and end
        // untouched.
        groupVal -= 1;

        if (null == m_keyRangeBegin || groupVal < 0 || groupVal >= m_keyRangeBegin.Length)
            return false;

        begin = m_keyRangeBegin[groupVal];
        end = m_keyRangeEnd[groupVal];

        return true;
    }

    public CBeatKeySwingUI CreateBeatKeyUI(enumSwingType swingType)
    {
        // The last pooled entry is taken, so the UI returned most recently is reused first. A
        // pooled UI is still inactive from DestroyBeatKeyUI.
        BetterList<CBeatKeySwingUI> ptrUICache = GetUICacheGroup(swingType);
        if (null != ptrUICache && ptrUICache.size > 0)
        {
            CBeatKeySwingUI ptrUI = ptrUICache[ptrUICache.size - 1];
            ptrUICache.RemoveAt(ptrUICache.size - 1);
            return ptrUI;
        }


        // Only SWING_SIMPLE has a template path. Every other type returns null here, so callers
        // must cope with a key that has no UI.
        string path = string.Empty;
        switch (swingType)
        {
            case enumSwingType.SWING_SIMPLE:
                {
                    path = "uiRootMin/uiRoot/Items/item1";
                }
                break;
            default:
                {
                }
                break;
        }

        Transform trans = (!string.IsNullOrEmpty(path)) ? this.transform.Find(path) : null;
        if (null == trans) return null;

        CBeatKeySwingUI ptrBeatKeyUI = new CBeatKeySwingUI(swingType);
        // Clones the template and places the copy under the same parent, with the template's local
        // scale and position.
        ptrBeatKeyUI.m_transform = (GameObject.Instantiate(trans.gameObject) as GameObject).transform;
        if (null != ptrBeatKeyUI.m_transform)
        {
            ptrBeatKeyUI.m_transform.parent = trans.parent;
            ptrBeatKeyUI.m_transform.localScale = trans.localScale;
            ptrBeatKeyUI.m_transform.localPosition = trans.localPosition;
        }

        return ptrBeatKeyUI;
    }


    public void DestroyBeatKeyUI(CBeatKeySwingUI ptrUI)
    {
        if (null == ptrUI || null == ptrUI.m_transform)
            return;

        // The UI is hidden rather than destroyed, then pooled under its own swing type so that
        // CreateBeatKeyUI can hand it out again.
        CMiscHelp.SetActive(ptrUI.m_transform, false);

        enumSwingType swingType = (null != ptrUI) ? ptrUI.GetSwingType() : enumSwingType.SWING_NONE;
        BetterList<CBeatKeySwingUI> ptrUICache = GetUICacheGroup(swingType);
        if (null != ptrUICache)
        {
            ptrUICache.Add(ptrUI);
        }
    }

    BetterList<CBeatKeySwingUI> GetUICacheGroup(enumSwingType swingType)
    {
        int index = (int)swingType;
        if (null != m_listAll && index >= 0 && index < m_listAll.Length)
        {
            return m_listAll[index];
        }
        return null;
    }

    void OnBtnGroupPress(GameObject go, bool state)
    {

        // Buttons are named "btnGroup" followed by the group number, so "btnGroup3" parses to 3.
        // Any name that fails to parse, including one shorter than the prefix, gives -1, which
        // OnGroupClkState ignores.
        int beginPos = "btnGroup".Length;
        int retVal = 0;
        try
        {
            retVal = int.Parse(go.name.Substring(beginPos, go.name.Length - beginPos));
        }
        catch
        {
            retVal = -1;
        }

        OnGroupClkState(retVal, state);
    }

    void OnGroupClkState(int groupVal, bool bClked)
    {
        // Only groups 1 to 6 are accepted. A press always sets CLK_FIRST and a release always sets
        // CLK_NONE, whatever the previous state.
        if (groupVal >= 1 && groupVal <= 6)
        {
            groupVal -= 1;
            m_keyGroupState[groupVal] = ( bClked ? CLK_FIRST : CLK_NONE );
        }
    }


    void Start()
    {
        // A group whose button is not found keeps zero begin and end positions.
        m_keyRangeBegin = new Vector2[CBeatKeySwingCtrollor.MAX_GROUP];
        m_keyRangeEnd = new Vector2[CBeatKeySwingCtrollor.MAX_GROUP];
        m_keyGroupState = new int[CBeatKeySwingCtrollor.MAX_GROUP];

        // uiList
        m_listAll = new BetterList<CBeatKeySwingUI>[(int)enumSwingType.SWING_TYPE_MAX];
        for (int i1 = 0; i1 < (int)enumSwingType.SWING_TYPE_MAX; ++i1)
            m_listAll[i1] = new BetterList<CBeatKeySwingUI>();


        // 输入区
        for (int i1 = 0; i1 < CBeatKeySwingCtrollor.MAX_GROUP; ++i1)
        {
            m_keyGroupState[i1] = CLK_NONE;

            Transform obj = this.transform.Find("uiRootMin/uiRoot/Button/btnGroup" + (i1 + 1));
            if (null != obj)
            {
                // 终点
                Vector2 rangeEnd = Vector2.zero;
                rangeEnd.x = obj.localPosition.x;
                rangeEnd.y = obj.localPosition.y;
                m_keyRangeEnd[i1] = rangeEnd;

                // 起点
                Vector2 rangeBegin = Vector2.zero;
                // Begin sits 430 units above the button, at 0.8 of its x. For example, a button at
                // (100, -200) gets a begin of (80, 230).
                rangeBegin.y = rangeEnd.y + 430f;
                rangeBegin.x = 0.8f * rangeEnd.x;
                m_keyRangeBegin[i1] = rangeBegin;

                // 判定
                UIEventListener uiListener = UIEventListener.Get(obj.gameObject);
                uiListener.onPress += OnBtnGroupPress;
            }
        }

        // The instance is published only after the arrays and pools exist. Until then, the static
        // helpers in CBeatKeySwingCtrollor return null or false.
        s_instance = this;

        CRoot.GetInstance();
        // Removes all movie sequences and resets the movie system before the first Update runs.
        CRoot.GetInstance().GetMovieSystem().DelSequenceAll();
        IHelp.GetMovieSystem().Reset();
    }

    void Update()
    {
        CRoot.GetInstance().GetMovieSystem().Update(Time.deltaTime);

        // Every held group calls CallCmd_HitGroup on each frame. The flag is true only on the
        // first call after a press, because the state then becomes CLK_HOLD and later calls pass
        // false.
        for (int i1 = 0; i1 < CBeatKeySwingCtrollor.MAX_GROUP; ++i1)
        {
            int state = m_keyGroupState[i1];
            if (state > CLK_NONE)
            {
                CBeatKeySwingCtrollor.GetInstance().CallCmd_HitGroup(i1 + 1, ( CLK_FIRST == state) );
                m_keyGroupState[i1] = CLK_HOLD;
            }
        }
    }

    void LateUpdate()
    {
        CRoot.GetInstance().GetMovieSystem().OnAfterUpdate();
    }

}
