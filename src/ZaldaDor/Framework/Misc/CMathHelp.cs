using UnityEngine;

namespace ZaldaDor.Framework.Misc
{
    public static class CMathHelp
    {
        // Goes from 'from' to 'to' while t runs 0..0.5 and back while it runs 0.5..1, and repeats.
        public static float GetPingPong(float from, float to, float t)
        {
            return Mathf.Lerp(from, to, Mathf.PingPong(t * 2f, 1f));
        }

        public static long BytesToMillion(long bytes)
        {
            return bytes / (1024 * 1024);
        }

        // Both ends are included.
        public static int RandomRange(int min, int max)
        {
            return Random.Range(min, max + 1);
        }

        public static int Sign(int val)
        {
            return val > 0 ? 1 : (val < 0 ? -1 : 0);
        }

        public static bool PtInRect(Vector2 pt, Rect rect)
        {
            return rect.Contains(pt);
        }

        public static bool RectIntersect(Rect a, Rect b)
        {
            return a.Overlaps(b);
        }
    }
}
