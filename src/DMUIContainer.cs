/*
 * Pools child DMUIWidget objects that are refilled each frame for drawing. LateUpdate resets the
 * text cursor and every image widget's used flag, calls the root's Paint, then hides text widgets
 * beyond the cursor and image widgets left unused. PushText reuses text widgets in call order and
 * adds new ones as needed. GetImagePtr hands out an unused image widget for the texture together
 * with its cleared vertex lists to fill, and PushImage then uploads them.
 */
using UnityEngine;

public class DMUIContainer : MonoBehaviour {
    private class stWidgetData
    {
        public bool  m_bUsed = false;
        public DMUIWidget m_widget = null;
        public Texture2D m_tex2D = null;
    }
    private BetterList<stWidgetData>  m_listWidgets = new BetterList<stWidgetData>();
    private BetterList<DMUIWidget> m_listWidgetsText = new BetterList<DMUIWidget>();
    /// <summary>
    /// Counts the text widgets filled this frame; it is also the slot that the next PushText
    /// reuses.
    /// </summary>
    private int m_indexText = 0;

    void OnDestroy() {
        m_listWidgets.Clear();
        m_listWidgetsText.Clear();
    }
	void LateUpdate () {
        m_indexText = 0;
        for (int i = 0; i < m_listWidgets.size; i++) {
            m_listWidgets[i].m_bUsed = false;
        }

        ZaldaDor.CRoot.GetInstance().Paint();

        for (int i = m_indexText; i < m_listWidgetsText.size; i++) {
            m_listWidgetsText[i].Hide();
        }
        for (int i = 0; i < m_listWidgets.size; i++) {
            if (!m_listWidgets[i].m_bUsed && null != m_listWidgets[i].m_widget) {
                m_listWidgets[i].m_widget.Hide();
            }
        }
	}
	public void PushText(Material mat, BetterList<Vector3> vertices, BetterList<Vector2> uvs, BetterList<Color32> colors, BetterList<int> indices) {
        DMUIWidget widget = null;

        if (m_indexText < m_listWidgetsText.size)
        {
            widget = m_listWidgetsText[m_indexText];
        }
        else
        {
	        GameObject go	= new GameObject();
	        go.SetActive(true);
	        // HideAndDontSave keeps the pooled objects out of the hierarchy view and out of saved
	        // scenes.
	        go.hideFlags	= HideFlags.HideAndDontSave;
            go.layer        = LayerMask.NameToLayer("ui");
	        go.transform.parent	= this.transform;
	        go.name = "subWidgetText" + m_listWidgetsText.size;
            go.transform.localPosition = new Vector3(0, 0, 0);
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;

	        widget	= go.AddComponent<DMUIWidget>();
            m_listWidgetsText.Add(widget);
        }
        widget.Set(mat, vertices, uvs, colors, indices);

        m_indexText++;
	}
    public DMUIWidget GetImagePtr(Texture2D texture, ref BetterList<Vector3> vertices, ref BetterList<Vector2> uvs, ref BetterList<Color> colors, ref BetterList<int> indices) {
        DMUIWidget widget = null;

        // try to find free one
        for(int i = 0; i < m_listWidgets.size; i++) {
            // A match needs the same texture and an unused entry, so drawing one texture three
            // times in a frame takes three widgets.
            if(m_listWidgets[i].m_tex2D == texture && !m_listWidgets[i].m_bUsed){
                m_listWidgets[i].m_bUsed = true;
                widget = m_listWidgets[i].m_widget;
                break;
            }
        }

        if (null == widget) {
	        GameObject go	= new GameObject();
	        go.SetActive(true);
	        go.hideFlags	= HideFlags.HideAndDontSave;
            go.layer        = LayerMask.NameToLayer("ui");
	        go.transform.parent	= this.transform;
	        go.name = "subWidget" + m_listWidgets.size;
            go.transform.localPosition = new Vector3(0,0,0);
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;
	        widget	= go.AddComponent<DMUIWidget>();
	        // Only image widgets get this shader; text widgets use the material passed to
	        // PushText.
	        widget.ShaderName("ZaldaDor/UI/uiDrawTextureEx");

            stWidgetData data = new stWidgetData();
            data.m_bUsed = true;
            data.m_tex2D = texture;
            data.m_widget = widget;
            m_listWidgets.Add(data);
        }

        // The ref lists now point at the widget's own cleared lists, so whatever the caller adds
        // goes straight into them.
        widget.GetMeshVertices(ref vertices, ref uvs, ref colors, ref indices);
        return widget;
    }
	/// <summary>
	/// Expects the widget and lists returned by GetImagePtr.
	/// </summary>
	public void PushImage(DMUIWidget target, Texture2D texture, BetterList<Vector3> vertices, BetterList<Vector2> uvs, BetterList<Color> colors, BetterList<int> indices) {
		target.Set (texture, vertices, uvs, colors, indices);
	}
}
