using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Kept on a prefab in place of its scripts: when the prefab is made, InvokMonoScripts attaches
/// the named scripts and gives their fields the stored values ("Script.field" = value).
/// </summary>
public class UIMonoInvoker : MonoBehaviour
{
    public string[] m_MonoScripts = new string[0];
    public string[] m_ParamNames = new string[0];
    public string[] m_ParamVals = new string[0];

    public void InvokMonoScripts()
    {
        foreach (string scriptName in m_MonoScripts)
        {
            Type type = typeof(UIMonoInvoker).Assembly.GetType(scriptName);
            if (null == type)
            {
                continue;
            }
            Component script = gameObject.AddComponent(type);
            foreach (FieldInfo field in type.GetFields())
            {
                object val = GetParamVal(scriptName, field.Name);
                if (null != val)
                {
                    field.SetValue(script, val);
                }
            }
        }
    }

    // The stored value as the field's type, or null when none is stored.
    public object GetParamVal(string scriptName, string fieldName)
    {
        Type type = typeof(UIMonoInvoker).Assembly.GetType(scriptName);
        FieldInfo field = null != type ? type.GetField(fieldName) : null;
        int index = Array.IndexOf(m_ParamNames, scriptName + "." + fieldName);
        if (null == field || 0 > index || index >= m_ParamVals.Length)
        {
            return null;
        }
        return Convert.ChangeType(m_ParamVals[index], field.FieldType, System.Globalization.CultureInfo.InvariantCulture);
    }
}
