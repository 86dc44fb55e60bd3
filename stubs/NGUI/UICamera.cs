// Replacement of NGUI's input side: the camera's click, the event listener, buttons, check boxes,
// inputs and pop-up lists. A click goes to the object as NGUI sends it: press, release, click.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static GameObject s_hovered;
    static int s_hoverFrame = -1;

    // The object under the pointer: the one clicked, till the pointer is up again.
    public static GameObject hoveredObject
    {
        get { return Time.frameCount <= s_hoverFrame ? s_hovered : null; }
        set { s_hovered = value; s_hoverFrame = null == value ? -1 : Time.frameCount + 1; }
    }

    // What NGUI's camera does when the user clicks the object: a disabled button, or an object whose
    // colliders are all turned off, takes no click, and UI cameras that are all disabled take no
    // input. The engine's pointer taps the centre of the object's collider on the screen, for what
    // reads the pointer (a list view's rows).
    public static void Click(GameObject go)
    {
        UICamera[] cameras = FindObjectsOfType<UICamera>();
        if (null == go || !go.activeInHierarchy || (cameras.Length > 0 && !System.Array.Exists(cameras, c => c.enabled)))
        {
            return;
        }
        foreach (UIButton button in go.GetComponents<UIButton>())
        {
            if (!button.isEnabled)
            {
                return;
            }
        }
        BoxCollider[] box = go.GetComponents<BoxCollider>();
        if (box.Length > 0 && !System.Array.Exists(box, b => b.enabled))
        {
            return;
        }
        if (box.Length > 0)
        {
            Vector3 at = go.transform.TransformPoint(box[0].center);
            Input.Tap(new Vector3(at.x + 0.5f * Screen.width, at.y + 0.5f * Screen.height, 0f));
        }
        hoveredObject = go;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;

    void OnClick()
    {
        if (null != onClick)
        {
            onClick(gameObject);
        }
    }

    void OnPress(bool isPressed)
    {
        if (null != onPress)
        {
            onPress(gameObject, isPressed);
        }
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (null == listener)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    public UIEventListener.VoidDelegate onClick;

    void OnClick()
    {
        if (null != onClick)
        {
            onClick(gameObject);
        }
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnPress, OnRelease }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;

    void OnClick()
    {
        if (enabled && Trigger.OnClick == trigger)
        {
            Send();
        }
    }

    void OnPress(bool isPressed)
    {
        if (enabled && (isPressed ? Trigger.OnPress : Trigger.OnRelease) == trigger)
        {
            Send();
        }
    }

    void Send()
    {
        if (string.IsNullOrEmpty(functionName))
        {
            return;
        }
        if (null == target)
        {
            target = gameObject;
        }
        target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIButtonScale : MonoBehaviour
{
}

public class UICheckbox : MonoBehaviour
{
    public bool isChecked;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";

    // A click turns it over and tells the receiver the new state.
    protected void OnClick()
    {
        if (enabled)
        {
            isChecked = !isChecked;
            if (null != eventReceiver && !string.IsNullOrEmpty(functionName))
            {
                eventReceiver.SendMessage(functionName, isChecked, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

// The project's name for the same check box.
public class UICheckButton : UICheckbox
{
}

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    string m_selection;

    // A changed choice goes to "OnSelectionChange" of the window above, as the prefabs wire it.
    public string selection
    {
        get { return m_selection; }
        set
        {
            if (m_selection != value)
            {
                m_selection = value;
                SendMessageUpwards("OnSelectionChange", value, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    // What the user picks (the start's `type`): one of the items.
    public string value
    {
        get { return m_selection; }
        set
        {
            if (items.Contains(value))
            {
                selection = value;
            }
        }
    }
}

public class UIInput : MonoBehaviour
{
    string m_text = "";
    UILabel m_label;
    public string defaultText = "";
    public string caratChar = "|";
    public Color activeColor = Color.white;
    public int maxChars;
    public bool isNumber;
    public bool showDefaultValueWhenEmpty;

    // As NGUI: the label is the one under the input (a blank prefab gets its "Label" child).
    public UILabel label
    {
        get
        {
            if (null == m_label)
            {
                m_label = GetComponentInChildren<UILabel>() ?? transform.Find("Label").GetComponent<UILabel>();
            }
            return m_label;
        }
        set { m_label = value; }
    }

    public string text
    {
        get { return m_text; }
        set
        {
            m_text = value ?? "";
            label.text = (0 == m_text.Length && showDefaultValueWhenEmpty) ? defaultText : m_text;
        }
    }

    // What the user types: digits only for a number field, cut at maxChars.
    public string value
    {
        get { return m_text; }
        set
        {
            string typed = value ?? "";
            if (isNumber)
            {
                typed = string.Concat(System.Linq.Enumerable.Where(typed, char.IsDigit));
            }
            if (maxChars > 0 && typed.Length > maxChars)
            {
                typed = typed.Substring(0, maxChars);
            }
            text = typed;
        }
    }
}
