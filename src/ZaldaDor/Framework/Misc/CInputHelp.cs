using UnityEngine;

namespace ZaldaDor.Framework.Misc
{
    /// <summary>
    /// The touch (or mouse) state of this frame, read once a frame by Detect. Positions start at
    /// the top left, as GUI rects do (the list views' and the role's hit rects grow downward).
    /// </summary>
    public static class CInputHelp
    {
        static bool s_bPressed = false;
        static bool s_bFirstPressed = false;
        static Vector2 s_Pos = Vector2.zero;

        public static void Detect()
        {
            s_bFirstPressed = Input.GetMouseButtonDown(0);
            s_bPressed = Input.GetMouseButton(0) || s_bFirstPressed;
            s_Pos = ToLogic(Input.mousePosition);
        }

        // Index of the touch held (0), or -1 when nothing is pressed.
        public static int GetMousePosition(bool bLogic, ref Vector2 pos)
        {
            if (!s_bPressed)
            {
                return -1;
            }
            pos = s_Pos;
            return 0;
        }

        // pressType is 1 on the frame the press starts, 2 while it is held.
        public static bool CheckMouseContains(Rect rect, ref Vector2 retLocal, ref int pressType)
        {
            if (!s_bPressed || !rect.Contains(s_Pos))
            {
                return false;
            }
            retLocal = s_Pos - new Vector2(rect.x, rect.y);
            pressType = s_bFirstPressed ? 1 : 2;
            return true;
        }

        public static bool IsRectAreaFirstClicked(Rect rect)
        {
            return s_bFirstPressed && rect.Contains(s_Pos);
        }

        public static bool IsRectAreaLogicFirstClicked(Rect rect, ref Vector2 ptClk)
        {
            if (!s_bFirstPressed || !rect.Contains(s_Pos))
            {
                return false;
            }
            ptClk = s_Pos;
            return true;
        }

        // Screen position to the UI's, which has its origin at the centre of the screen, y up.
        public static Vector2 ToNGUIPosition(Vector2 screenPos)
        {
            return new Vector2(screenPos.x - 0.5f * Screen.width, 0.5f * Screen.height - screenPos.y);
        }

        static Vector2 ToLogic(Vector2 screenPos)
        {
            return new Vector2(screenPos.x, Screen.height - screenPos.y);
        }
    }
}
