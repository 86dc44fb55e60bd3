// Replacement of NGUI's NGUITools: the helpers the scripts call.
using UnityEngine;

public static class NGUITools
{
    public static float soundVolume = 1f;

    static int Hex(char c)
    {
        int value = "0123456789abcdef".IndexOf(char.ToLowerInvariant(c));
        return value < 0 ? 0xF : value;
    }

    // "RRGGBB" at offset; a character that is not hex reads as F, as in NGUI.
    public static Color ParseColor(string text, int offset)
    {
        float[] rgb = new float[3];
        for (int i = 0; i < 3; ++i)
        {
            rgb[i] = ((Hex(text[offset + i * 2]) << 4) | Hex(text[offset + i * 2 + 1])) / 255f;
        }
        return new Color(rgb[0], rgb[1], rgb[2]);
    }

    public static void DestroyImmediate(Object obj)
    {
        Object.DestroyImmediate(obj);
    }
}
