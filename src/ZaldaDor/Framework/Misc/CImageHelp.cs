using System.Collections.Generic;
using UnityEngine;

namespace ZaldaDor.Framework.Misc
{
    /// <summary>
    /// Batches screen-space image quads (a texture area at a centre, scaled, turned and faded)
    /// and draws them on Flush.
    /// </summary>
    public static class CImageHelp
    {
        // One queued draw; the ring and angle-clip fields are used by the key draw buffers
        public struct DrawData
        {
            public Vector2 _Center;
            public float _Alpha;
            public float _Rotate;
            public Texture2D _Texture;
            public float _ScaleX;
            public float _ScaleY;
            public Rect _RtImageArea;
            public bool _bClipAngle;
            public float _AngleCenter;
            public float _AngleRange;
            public bool _bRing;
            public float _fRingRadius;
        }

        static List<DrawData> s_Batch = new List<DrawData>();

        public static void Init()
        {
            s_Batch.Clear();
        }

        public static void Push(Vector2 center, Texture2D texture, Rect rtImageArea, Vector2 v2Scale, float rotate, float alpha)
        {
            DrawData data = new DrawData();
            data._Center = center;
            data._Texture = texture;
            data._RtImageArea = rtImageArea;
            data._ScaleX = v2Scale.x;
            data._ScaleY = v2Scale.y;
            data._Rotate = rotate;
            data._Alpha = alpha;
            s_Batch.Add(data);
        }

        // The sector clip is left to the renderer: the whole image is queued
        public static void PushRound(Vector2 center, Texture2D texture, Rect rtImageArea, Vector2 v2Scale, float rotate, float alpha, float angleCenter, float angleRange)
        {
            Push(center, texture, rtImageArea, v2Scale, rotate, alpha);
        }

        // Lays the image along a circle of the radius, one copy every 30 degrees of the range
        public static void PushRing(Vector2 center, Texture2D texture, Rect rtImageArea, float alpha, float scale, float radius, float angleCenter, float angleRange)
        {
            int count = Mathf.Max(1, Mathf.CeilToInt(angleRange / 30f));
            for (int i = 0; i < count; ++i)
            {
                float angle = angleCenter - 0.5f * angleRange + (i + 0.5f) * angleRange / count;
                float rad = angle * Mathf.Deg2Rad;
                Vector2 pt = center + radius * new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
                Push(pt, texture, rtImageArea, scale * Vector2.one, angle - 90f, alpha);
            }
        }

        // Sizes are in texture pixels times the scale; the texture area becomes the source rect
        public static void Flush()
        {
            for (int i = 0; i < s_Batch.Count; ++i)
            {
                DrawData d = s_Batch[i];
                if (null == d._Texture || 0 == d._Texture.width || 0 == d._Texture.height)
                {
                    continue;
                }
                float w = d._RtImageArea.width * d._ScaleX;
                float h = d._RtImageArea.height * d._ScaleY;
                Rect source = new Rect(d._RtImageArea.x / d._Texture.width, d._RtImageArea.y / d._Texture.height,
                    d._RtImageArea.width / d._Texture.width, d._RtImageArea.height / d._Texture.height);
                Graphics.DrawTexture(new Rect(d._Center.x - 0.5f * w, d._Center.y - 0.5f * h, w, h), d._Texture, source, 0, 0, 0, 0, new Color(1f, 1f, 1f, d._Alpha));
            }
            s_Batch.Clear();
        }
    }
}
