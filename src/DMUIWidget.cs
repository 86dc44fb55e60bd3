/*
 * Draws one dynamic mesh through its own MeshFilter and MeshRenderer. One Set overload renders a
 * texture with a material it creates once from m_ShaderName; the other uses a material supplied by
 * the caller, with Color32 colours. Both reuse the mesh and rebuild the triangle cache through
 * TryReBuildIndices. Hide empties the mesh and disables the renderer until the next Set.
 */
using UnityEngine;

public class DMUIWidget : MonoBehaviour {
    private Material m_mat;
    private Mesh m_mesh;
    private MeshRenderer m_render;
    private MeshFilter mFilter;

    private string m_ShaderName;

    /// <summary>
    /// True from Set until Hide, so Hide clears a mesh only once.
    /// </summary>
    private bool  m_bValid;

    private BetterList<Vector3> m_listVertices;
    private BetterList<Vector2> m_listUvs;
    private BetterList<Color  > m_listColors;
    private BetterList<int    > m_listindices;

    /// <summary>
    /// Cached triangle list, kept between calls so that an unchanged index list needs no new array.
    /// </summary>
    private int[] m_realIndices;


    
    void Awake() {
        m_ShaderName = string.Empty;
        m_bValid = false;

        m_listVertices = new BetterList<Vector3>();
        m_listUvs      = new BetterList<Vector2>();
        m_listColors   = new BetterList<Color>();
        m_listindices  = new BetterList<int>();
        m_realIndices  = null;
    }
    void OnDestroy() {
        NGUITools.DestroyImmediate(m_mesh);
    }

    public void Hide() {
        if (null != m_mesh && m_bValid) {
            m_mesh.Clear();
            m_bValid = false;
        }
        
        if (null != m_render) {
            m_render.enabled = false;
        }
    }

    public void ShaderName(string shaderName) {
        m_ShaderName	= shaderName;
    }

    /// <summary>
    /// Hands out the widget's own lists, emptied, for the caller to fill and pass back to Set; they
    /// are cleared again on the next call.
    /// </summary>
    public void GetMeshVertices(ref BetterList<Vector3> vertices, ref BetterList<Vector2> uvs, ref BetterList<Color> colors, ref BetterList<int> indices) {
        m_listVertices.Clear();
        vertices = m_listVertices;
        m_listUvs.Clear();
        uvs = m_listUvs;
        m_listColors.Clear();
        colors = m_listColors;
        m_listindices.Clear();
        indices = m_listindices;
    }

    public void Set(Texture2D texture, BetterList<Vector3> vertices, BetterList<Vector2> uvs, BetterList<Color> colors, BetterList<int> indices) {
        // Components are looked up before being added, so an existing filter or renderer on the
        // object is reused.
        if (null == mFilter) {
            mFilter = gameObject.GetComponent<MeshFilter>();
        }

        if (null == mFilter) {
            mFilter		= gameObject.AddComponent<MeshFilter>();
        }

        if (null == m_render) {
            m_render = gameObject.GetComponent<MeshRenderer>();
        }

        if (null == m_render)
        {
            m_render = gameObject.AddComponent<MeshRenderer>();
            // for batch
            m_render.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            m_render.useLightProbes = false;
            m_render.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
            m_render.receiveShadows = false;
        }
        m_render.enabled = true;

        // The material is built only once, so ShaderName must be set before the first texture Set;
        // later calls only swap its main texture.
        if (null == m_mat) {
            m_mat	= new Material(ZaldaDor.Framework.Misc.CShaderHelp.FindShader(m_ShaderName));
            // for batch
            m_render.sharedMaterial = m_mat;
        }
        m_mat.mainTexture = texture;

        if (null == m_mesh) {
            m_mesh	= new Mesh();
            m_mesh.hideFlags = HideFlags.DontSave;
            m_mesh.name		= "Mesh for " + gameObject.name;
            m_mesh.RecalculateBounds();
            m_mesh.MarkDynamic();

            mFilter.mesh = m_mesh;
            // A new mesh is empty, so whether the indices changed does not matter here.
            TryReBuildIndices(indices);
        }
        else {
            // Clearing first drops the old triangles, which could otherwise refer to vertices past
            // the end of a shorter new vertex array.
            if (TryReBuildIndices(indices)) {
                m_mesh.Clear();
            }
        }

        m_mesh.vertices		= vertices.ToArray();
        m_mesh.colors		= colors.ToArray();
        m_mesh.uv			= uvs.ToArray();
        m_mesh.triangles	= m_realIndices;

        m_bValid = true;
    }

	public void Set(Material mat, BetterList<Vector3> vertices, BetterList<Vector2> uvs, BetterList<Color32> colors, BetterList<int> indices) {
        if (null == mFilter) {
            mFilter = gameObject.GetComponent<MeshFilter>();
        }

        if (null == mFilter) {
            mFilter		= gameObject.AddComponent<MeshFilter>();
        }

        if (null == m_render) {
            m_render = gameObject.GetComponent<MeshRenderer>();
        }

        if (null == m_render) {
            m_render = gameObject.AddComponent<MeshRenderer>();
            // for batch
            m_render.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            m_render.useLightProbes = false;
            m_render.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
            m_render.receiveShadows = false;
        }
        m_render.enabled = true;
        // The shared material is set on every call because the caller may pass a different one.
        m_render.sharedMaterial = mat;

        if (null == m_mesh) {
            m_mesh	= new Mesh();
            m_mesh.hideFlags = HideFlags.DontSave;
            m_mesh.name		= "Mesh for " + gameObject.name;
            m_mesh.MarkDynamic();

            mFilter.mesh = m_mesh;
            TryReBuildIndices(indices);
        }
        else {
            if (TryReBuildIndices(indices)) {
                m_mesh.Clear();
            }
        }

        m_mesh.vertices		= vertices.ToArray();
        // This overload takes Color32 and sets colors32, while the texture overload sets colors.
        m_mesh.colors32		= colors.ToArray();
        m_mesh.uv			= uvs.ToArray();
        m_mesh.triangles	= m_realIndices;

		m_bValid = true;
    }

    private bool TryReBuildIndices(BetterList<int> indices) {
        bool b = true;
        // A size change, for example six cached indices against twelve new ones, reallocates the
        // array, copies every entry and returns true.
        if (null == m_realIndices || m_realIndices.Length != indices.size) {
            b = false;
            m_realIndices = new int[indices.size];
        }

        if (b) {
            for (int i = 0; i < indices.size; i++ ) {
                // After the first mismatch, the remaining entries are copied without comparing.
                if (!b) {
                    m_realIndices[i] = indices[i];
                }
                else {
                    if (m_realIndices[i] != indices[i]) {
                        b = false;
                        m_realIndices[i] = indices[i];
                    }
                }
            }
        }
        else {
            for (int i = 0; i < indices.size; i++ ) {
                m_realIndices[i] = indices[i];
            }
        }
        // True means the index list differed from the cache, which now holds the new values.
        return (!b);
    }
}
