// Replacement of NGUI's widgets (labels, sprites, textures), atlas, font and panel: they keep the
// values the scripts set and read; nothing is drawn.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }
    public enum InsideEffect { Normal, Outline }

    string m_text = "";
    UIFont m_font;
    public int lineWidth;
    public int maxLineCount;
    public int spacingX;
    public int spacingY;
    public bool supportEncoding = true;
    public bool isApplyAlignment = true;
    public Effect effectStyle;
    public Color effectColor = Color.black;
    public Vector2 effectDistance = Vector2.one;
    public InsideEffect insideEffectStyle;
    public Color insideEffectColor = Color.black;

    public string text
    {
        get { return m_text; }
        set { m_text = value ?? ""; }
    }

    // The size the text prints at with its font, wrapped at lineWidth; colour codes take no room.
    public Vector2 printedSize
    {
        get
        {
            string shown = supportEncoding ? Regex.Replace(m_text, @"\[([0-9a-fA-F]{6}|-)\]", "") : m_text;
            int size = font.dynamicFontSize;
            float width = 0f;
            float line = 0f;
            int lines = 1;
            foreach (char ch in shown)
            {
                if ('\n' == ch)
                {
                    ++lines;
                    line = 0f;
                    continue;
                }
                CharacterInfo info;
                font.dynamicFont.GetCharacterInfo(ch, out info, size);
                float advance = info.advance + spacingX;
                if (lineWidth > 0 && line > 0f && line + advance > lineWidth)
                {
                    ++lines;
                    line = 0f;
                }
                line += advance;
                width = Mathf.Max(width, line);
            }
            if (maxLineCount > 0)
            {
                lines = Mathf.Min(lines, maxLineCount);
            }
            return new Vector2(width, lines * (size + spacingY));
        }
    }

    // A label of a blank prefab gets a blank placeholder font.
    public UIFont font
    {
        // NGUI's getter returns null for a label with no font. This one loads a Resources asset
        // named font and keeps it for later calls.
        get { return null != m_font ? m_font : m_font = Resources.Load<UIFont>("font"); }
        set { m_font = value; }
    }
}

public class UISprite : UIWidget
{
    UIAtlas m_atlas;
    public string spriteName;
    public bool holdScale;
    float m_fillAmount = 1f;
    Texture m_texture;

    public float fillAmount
    {
        get { return m_fillAmount; }
        set { m_fillAmount = Mathf.Clamp01(value); }
    }

    // A sprite of a blank prefab gets a blank placeholder atlas.
    public UIAtlas atlas
    {
        // NGUI's getter returns null when no atlas is set. This one loads a Resources asset named
        // atlas and keeps it, so sprite, mainTexture, innerUV and border never meet a null atlas
        // unless that load fails.
        get { return null != m_atlas ? m_atlas : m_atlas = Resources.Load<UIAtlas>("atlas"); }
        set { m_atlas = value; }
    }

    UIAtlas.Sprite sprite
    {
        get { return atlas.GetSprite(spriteName); }
    }

    // A texture set on the sprite stands in front of its atlas's.
    public Texture mainTexture
    {
        get { return null != m_texture ? m_texture : atlas.texture; }
        set { m_texture = value; }
    }

    // The sprite's inner rect in texture coordinates (atlas rects are in pixels).
    public Rect innerUV
    {
        get
        {
            UIAtlas.Sprite sp = sprite;
            Texture tex = mainTexture;
            if (null == sp || null == tex)
            {
                return new Rect();
            }
            return new Rect(sp.inner.x / tex.width, 1f - sp.inner.yMax / tex.height, sp.inner.width / tex.width, sp.inner.height / tex.height);
        }
    }

    public Vector4 border
    {
        get
        {
            UIAtlas.Sprite sp = sprite;
            if (null == sp)
            {
                return Vector4.zero;
            }
            return new Vector4(sp.inner.xMin - sp.outer.xMin, sp.inner.yMin - sp.outer.yMin, sp.outer.xMax - sp.inner.xMax, sp.outer.yMax - sp.inner.yMax);
        }
    }

    public void MakePixelPerfect()
    {
        UIAtlas.Sprite sp = sprite;
        if (null != sp)
        {
            transform.localScale = new Vector3(Mathf.Round(sp.outer.width), Mathf.Round(sp.outer.height), 1f);
        }
    }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public Material material;
    public Shader shader;
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
    public bool holdScale;
}

public class UIFont : MonoBehaviour
{
    public Font dynamicFont = new Font();
    public int dynamicFontSize = 16;
}

public class UIAtlas : MonoBehaviour
{
    public class Sprite
    {
        public string name;
        public Rect outer = new Rect(0f, 0f, 1f, 1f);
        public Rect inner = new Rect(0f, 0f, 1f, 1f);
    }

    public List<Sprite> spriteList = new List<Sprite>();
    public Material spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored")) { mainTexture = new Texture2D() };

    public Texture texture
    {
        get { return null == spriteMaterial ? null : spriteMaterial.mainTexture; }
    }

    public Sprite GetSprite(string name)
    {
        return spriteList.Find(s => s.name == name);
    }

    public void SetRuntimeMat(Material mat)
    {
        spriteMaterial = mat;
    }
}

public class UIDrawCall
{
    public enum Clipping { None, SoftClip }
}

public class UIPanel : MonoBehaviour
{
    public UIDrawCall.Clipping clipping;
    public Vector4 clipRange;
    public Vector2 clipSoftness = new Vector2(40f, 40f);
}
