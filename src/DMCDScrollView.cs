/*
 * Shows a bounded strip of items whose active logic index runs from 0 to m_maxCount - 1. A drag of
 * 30 units or more, or a call to MoveOneTick, steps that index by one unless the step would leave
 * the range. Init records each item's starting position and scale as fixed slots, and m_UIStart
 * rotates the items through them, kept equal to the active index modulo the item count. After each
 * move, _OnFillUI relabels the items with consecutive logic indices and notifies m_ActiveReceiver,
 * and LateUpdate slides them between slots over m_fMoveSpeed seconds.
 */
using System.Linq;
using UnityEngine;
using ZaldaDor;

[RequireComponent(typeof(BoxCollider))]
public class DMCDScrollView : MonoBehaviour
{
    public enum enumCDScrollType
    {
        enumCDScrollType_Horizontal = 0,
        enumCDScrollType_Vertical,
    }

    public enumCDScrollType m_ScrollType;

    public DMCDScrollViewItem[] m_listView;

    public GameObject m_ActiveReceiver;

    private stTransOrg[] m_listTransOrg;

    /// <summary>
    /// Logic index of slot 0; slot i shows m_LogicStart + i, so the active index is m_LogicStart +
    /// m_HalfOffset. It starts at -m_HalfOffset, which makes the first active index 0.
    /// </summary>
    private int m_LogicStart;

    private int m_UIStart;

    private int m_HalfOffset;
    private bool m_bClkingInside;
    private Vector2 m_MaxOffset;
    private Vector2 m_ClkPos;
    private bool m_bMoveLower;
    /// <summary>
    /// -1 when idle, otherwise seconds into the current slide.
    /// </summary>
    private float m_MoveTimeLabor;

    public float m_fMoveSpeed = 0.25f;
    /// <summary>
    /// Number of logic indices; Awake sets it to twice the item count until SetMaxCount is called.
    /// </summary>
    private int m_maxCount;

    private bool m_bPressFlag;

    private bool m_bInited;

    void Awake()
    {
        m_bInited = false;
        m_bPressFlag = false;
        m_HalfOffset = (m_listView.Length -1) / 2;
        m_LogicStart = -m_HalfOffset;
        m_UIStart = 0;
        m_maxCount = 2 * m_listView.Length;
        m_listTransOrg = new stTransOrg[m_listView.Length];
    }

    void Start()
    {
        Init();
    }

    void LateUpdate()
    {
        _OnCheckSlidItemsArea();

        _OnItemsMove();
    }

    /// <summary>
    /// SetMaxItemCount is sent before SetLogicIndex, so each item's first OnLogicIndexChanged fires
    /// while the item still holds its previous index.
    /// </summary>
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

        int halfOffset = (m_listView.Length - 1) / 2;
        for (int i = 0; i < m_listView.Length; ++i)
        {
            stTransOrg to = new stTransOrg();
            DMCDScrollViewItem item = m_listView[i];
            to._position = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, item.transform.localPosition.z);
            to._scale = new Vector3(item.transform.localScale.x, item.transform.localScale.y, item.transform.localScale.z);

            m_listTransOrg[i] = to;
            item.SetMaxItemCount(m_maxCount);
            item.SetLogicIndex(i - halfOffset);
        }
        m_listView[m_HalfOffset].SetActiveItem(true);
        _OnSetLogicActiveIndex(0);

    }

    public void SetMaxCount(int max)
    {
        // Negative values become 0. The current active index is left as it is; later calls to
        // MoveOneTick and SetActiveIndex check against the new count.
        m_maxCount = Mathf.Max(0, max);
        for (int i = 0; i < m_listView.Length; i++)
        {
            DMCDScrollViewItem item = m_listView[i];
            item.SetMaxItemCount(m_maxCount);
        }
    }

    public void SetActiveIndex(int index)
    {
        Init();
        // Clamps the index and sets m_UIStart to the same index modulo the item count. For
        // example, index 7 with five items gives m_LogicStart 5 and m_UIStart 2, so item (2 + 2) %
        // 5 = 4 becomes active.
        int logicIndex = Mathf.Clamp(index, 0, m_maxCount - 1);
        m_MoveTimeLabor = -1;

        m_LogicStart = logicIndex - m_HalfOffset;
        m_UIStart = (logicIndex + m_listTransOrg.Length) % m_listTransOrg.Length;

        _OnFillUI();
    }

    public int GetActiveLogicIndex()
    {
        return m_LogicStart + m_HalfOffset;
    }

    /// <summary>
    /// Returns false while a slide is running or when the step would pass index 0 or m_maxCount -
    /// 1. Otherwise it shifts m_LogicStart and m_UIStart together by one and starts a slide.
    /// </summary>
    public bool MoveOneTick(bool bLower)
    {
        // 移动过程中不能移动
        if (m_MoveTimeLabor<1&&m_MoveTimeLabor> -0.5f)
        { return false; }
        int logicIndex = GetActiveLogicIndex();
        if (bLower)
        {
            if (0 >= logicIndex)
            {
                return false;
            }
            --m_LogicStart;
        }
        else
        {
            if (m_maxCount <= logicIndex + 1)
            {
                return false;
            }
            ++m_LogicStart;
        }
        m_bMoveLower = bLower;

        if (m_bMoveLower)
        {
            // Adding length - 1 steps back by one without a negative intermediate value; with five
            // items, 0 becomes 4.
            m_UIStart += m_listTransOrg.Length - 1;
            m_UIStart %= m_listTransOrg.Length;
        }
        else
        {
            ++m_UIStart;
            m_UIStart %= m_listTransOrg.Length;
        }
        _OnFillUI();

        return true;

    }

    /// <summary>
    /// Each item blends from its pre-rotation neighbour slot to its own slot, then snaps exactly
    /// onto the slot once the ratio reaches 1.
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
        if (bFinish)
        {
            for (int i = 0; i < m_listView.Length; ++i)
            {
                stTransOrg tmpTo = m_listTransOrg[i];
                int logicIdx = (m_UIStart + i + 0) % m_listView.Length;
                DMCDScrollViewItem item = m_listView[logicIdx];
                item.transform.localPosition = new Vector3(Mathf.Round(tmpTo._position.x), Mathf.Round(tmpTo._position.y), tmpTo._position.z);
                item.transform.localScale = new Vector3(tmpTo._scale.x, tmpTo._scale.y, tmpTo._scale.z);
            }
            return;
        }
        for (int i = 0; i < m_listView.Length; ++i)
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

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            m_bPressFlag = true;
        }
    }

    /// <summary>
    /// A press starts tracking, the largest signed offset on each axis is kept, and on release an
    /// offset of at least 30 units on the scroll axis calls MoveOneTick, with a positive offset
    /// stepping toward lower indices.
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
    /// Starts the slide, reports the active index, marks only the center-slot item active, and
    /// numbers the slots consecutively from m_LogicStart, so the end slots can hold indices below 0
    /// or at m_maxCount and above.
    /// </summary>
    void _OnFillUI()
    {
        m_MoveTimeLabor = 0;
        _OnSetLogicActiveIndex(m_LogicStart + m_HalfOffset);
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
            m_listView[logicIdx].SetLogicIndex(m_LogicStart + i);
        }
    }

    private class stTransOrg
    {
        public Vector3 _position;
        public Vector3 _scale;
    }
}
