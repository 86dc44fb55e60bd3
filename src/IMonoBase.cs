/*
 * Wraps a page's transform in a plain C# object that CMonoManager tracks. OnInitMono gives the
 * object a fresh ID, stores the transform and registers the object, after which the manager can
 * drive the virtual page hooks and per-frame calls. A bit mask records which update frames the
 * object was added to, so OnDestroy can ask the manager to drop it from each one. The other
 * members are lookup and binding helpers that resolve paths under the page's transform and return
 * null instead of failing when something is missing.
 */
using UnityEngine;
using ZaldaDor;

/// <summary>
/// Page script made by name through CMonoManager (not an engine component): it holds the page's
/// transform, is registered by its MonoID, and gets Update/LateUpdate once added to a frame.
/// </summary>
public class IMonoBase
{
    /// <summary>
    /// Shared by every instance and only ever incremented, so IDs are never reused. The first page
    /// gets 1, which leaves 0 as the value of an object that has not been initialised.
    /// </summary>
    static int s_NextMonoID = 0;
    /// <summary>
    /// Bit mask of frames: frame n sets bit 1 &lt;&lt; n. For example, after adding frames 1 and 2
    /// the mask is 2 | 4 = 6.
    /// </summary>
    int m_Frames = 0;

    public string ClassName { get; set; }

    public int MonoID { get; private set; }

    public Transform transform { get; private set; }

    public GameObject gameObject
    {
        // Transform is a Unity object, so a destroyed transform also compares equal to null here
        // and yields null.
        get { return null != transform ? transform.gameObject : null; }
    }

    public bool Active
    {
        // False when there is no transform, and also when the object or any of its parents is
        // inactive.
        get { return null != transform && transform.gameObject.activeInHierarchy; }
    }

    public void OnInitMono(GameObject go)
    {
        MonoID = ++s_NextMonoID;
        // The ID and the transform are set before CMonoManager.OnAlive runs, so both are already
        // in place when the manager receives the object. A null GameObject leaves the page with no
        // transform, and every path lookup then returns null.
        transform = null != go ? go.transform : null;
        CMonoManager.OnAlive(this);
    }

    public virtual void Awake()
    {
    }

    public virtual void OnPageInit()
    {
    }

    public virtual void OnPageShow()
    {
    }

    public virtual void OnPageHide()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void LateUpdate()
    {
    }

    public virtual void OnExternCallEvent(IEventBase evt)
    {
    }

    public virtual void OnDestroy()
    {
        // Each overriding page must call base.OnDestroy, or the manager keeps the object in its
        // frames.
        OnRemoveFrameAll();
    }

    public void OnAddFrame(int frame)
    {
        // Setting a bit that is already set changes nothing, so adding the same frame twice is
        // harmless.
        m_Frames |= 1 << frame;
    }

    public void OnRemoveFrame(int frame)
    {
        m_Frames &= ~(1 << frame);
    }

    public void OnRemoveFrameAll()
    {
        // Only frames 1 and 2 are checked, so a bit set for any other frame number is not passed
        // to the manager here.
        for (int frame = 1; frame <= 2; ++frame)
        {
            if (0 != (m_Frames & (1 << frame)))
            {
                CMonoManager.RemoveFrame(frame, this);
            }
        }
    }

    public static T FindObjectOfType<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    public static T Instantiate<T>(T original) where T : Object
    {
        return Object.Instantiate(original);
    }

    public Transform FindTransform(string path)
    {
        return FindTransform(transform, path);
    }

    public static Transform FindTransform(Transform root, string path)
    {
        // Transform.Find matches a slash-separated path of child names below root, not a search of
        // the whole scene.
        return null != root ? root.Find(path) : null;
    }

    public UILabel FindLabel(string path)
    {
        return FindComponent<UILabel>(path);
    }

    public UISprite FindSprite(string path)
    {
        return FindComponent<UISprite>(path);
    }

    public UITexture FindUITexture(string path)
    {
        return FindComponent<UITexture>(path);
    }

    public UIAtlas GetAtlas(string path)
    {
        GameObject go = ZaldaDor.Framework.Resource.IResourceManager.GetInstance().GetGameObj(path);
        return null != go ? go.GetComponent<UIAtlas>() : null;
    }

    public Transform BindBtnClk(string path, UIEventListener.VoidDelegate onClick)
    {
        // Returns the transform even when it is null. In that case no handler is bound, so the
        // caller can check the result.
        Transform btn = FindTransform(path);
        BindBtnClk(btn, onClick);
        return btn;
    }

    public void BindBtnClk(Transform btn, UIEventListener.VoidDelegate onClick)
    {
        if (null != btn)
        {
            // This assigns the handler rather than adding to it, so binding the same button again
            // replaces the earlier click handler.
            UIEventListener.Get(btn.gameObject).onClick = onClick;
        }
    }

    public void BindBtnClk(GameObject btn, UIEventListener.VoidDelegate onClick)
    {
        if (null != btn)
        {
            UIEventListener.Get(btn).onClick = onClick;
        }
    }

    // A press handler gets true on press and false on release.
    public void BindBtnClk(GameObject btn, UIEventListener.BoolDelegate onPress)
    {
        if (null != btn)
        {
            UIEventListener.Get(btn).onPress = onPress;
        }
    }

    T FindComponent<T>(string path) where T : Component
    {
        Transform trans = FindTransform(path);
        // Null when either the path or the component is missing, so callers must check before they
        // use the result.
        return null != trans ? trans.GetComponent<T>() : null;
    }
}
