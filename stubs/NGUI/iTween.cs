// Stand-in for the iTween tween plugin that UI scripts call: moves and scales an object over the
// engine's frames with its easing, then sends "oncomplete" to "oncompletetarget".
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutCubic }

    Hashtable m_args;
    bool m_scale;
    bool m_local;
    Vector3 m_from;
    Vector3 m_to;
    float m_time;
    float m_delay;
    float m_elapsed;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        // An odd number of arguments silently drops the last one in this stub, while iTween logs
        // an error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, false, false); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { Launch(target, Hash("scale", scale, "time", time), true, false); }
    public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, true, true); }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            Destroy(tween);
        }
    }

    static float Number(Hashtable args, string key, float value)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : value;
    }

    static void Launch(GameObject target, Hashtable args, bool scale, bool from)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.m_args = args;
        tween.m_scale = scale;
        tween.m_local = scale || (args["islocal"] is bool local && local);
        Vector3 now = tween.Value;
        Vector3 end = args[scale ? "scale" : "position"] is Vector3 v ? v : args["position"] is Transform t ? t.position : now;
        end = new Vector3(Number(args, "x", end.x), Number(args, "y", end.y), Number(args, "z", end.z));
        tween.m_from = from ? end : now;
        tween.m_to = from ? now : end;
        tween.m_time = Number(args, "time", 1f);
        tween.m_delay = Number(args, "delay", 0f);
        if (from)
        {
            tween.Value = end;
        }
    }

    Vector3 Value
    {
        get { return m_scale ? transform.localScale : m_local ? transform.localPosition : transform.position; }
        set
        {
            if (m_scale)
            {
                transform.localScale = value;
            }
            else if (m_local)
            {
                transform.localPosition = value;
            }
            else
            {
                transform.position = value;
            }
        }
    }

    void Update()
    {
        m_elapsed += Time.deltaTime;
        if (m_elapsed < m_delay)
        {
            return;
        }
        float p = m_time > 0f ? Mathf.Clamp01((m_elapsed - m_delay) / m_time) : 1f;
        // With no easetype, or with one given as a string, motion in this stub is linear. iTween
        // also accepts the ease name as a string and, when none is given, uses its default
        // easeOutExpo.
        if (m_args["easetype"] is EaseType ease && EaseType.easeInOutCubic == ease)
        {
            p = p < 0.5f ? 4f * p * p * p : 1f - Mathf.Pow(2f - 2f * p, 3f) / 2f;
        }
        Value = Vector3.Lerp(m_from, m_to, p);
        if (m_elapsed >= m_delay + m_time)
        {
            Destroy(this);
            if (m_args["oncomplete"] is string method)
            {
                (m_args["oncompletetarget"] as GameObject ?? gameObject).SendMessage(method, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
