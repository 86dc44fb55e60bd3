// Replacement of NGUI's layout scripts: the root, anchors and stretches place and size their object
// against the screen, in pixels around its centre.
using UnityEngine;

/// <summary>
/// The body is empty here, whereas NGUI's UIRoot rescales its transform to fit the screen height.
/// </summary>
public class UIRoot : MonoBehaviour
{
}

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    public Camera uiCamera;
    public Side side = Side.Center;

    /// <summary>
    /// uiCamera is ignored here, while NGUI's anchor places the object through that camera's view.
    /// </summary>
    public void CheckAnchor()
    {
        float x = (Side.BottomLeft == side || Side.Left == side || Side.TopLeft == side) ? -0.5f
            : (Side.BottomRight == side || Side.Right == side || Side.TopRight == side) ? 0.5f : 0f;
        float y = (Side.BottomLeft == side || Side.Bottom == side || Side.BottomRight == side) ? -0.5f
            : (Side.TopLeft == side || Side.Top == side || Side.TopRight == side) ? 0.5f : 0f;
        transform.localPosition = new Vector3(x * Screen.width, y * Screen.height, transform.localPosition.z);
    }
}

public class UIStretch : MonoBehaviour
{
    public enum Style { None, Horizontal, Vertical, Both, BasedOnHeight, FillKeepingRatio, Minimize, BothSacle }

    public Camera uiCamera;
    public UIPanel panelContainer;
    public Style style = Style.None;
    public Vector2 relativeSize = Vector2.one;

    public void CheckStretch()
    {
        float w = Screen.width * relativeSize.x;
        float h = Screen.height * relativeSize.y;
        Vector3 scale = transform.localScale;
        switch (style)
        {
            case Style.Horizontal: scale.x = w; break;
            case Style.Vertical: scale.y = h; break;
            case Style.Both:
            case Style.BothSacle: scale.x = w; scale.y = h; break;
            case Style.BasedOnHeight: scale.x = Screen.height * relativeSize.x; scale.y = h; break;
            case Style.FillKeepingRatio: scale.x = scale.y = Mathf.Max(w, h); break;
            case Style.Minimize: scale.x = scale.y = Mathf.Min(w, h); break;
        }
        transform.localScale = scale;
    }
}
