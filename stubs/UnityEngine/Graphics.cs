// Stand-in for the Unity engine: immediate screen drawing. There is no screen, so a draw shows nothing.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color)
        {
        }
    }
}
