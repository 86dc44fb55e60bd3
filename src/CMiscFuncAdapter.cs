/*
 * Static pass-throughs that group miscellaneous helpers: emotion index lookup, byte counting and
 * clamping, colour lookup, the user root path, prefab instantiation, script invocation, page
 * prefab names and shader lookup. Each method forwards its arguments unchanged to one helper or
 * config singleton and adds no checks. Only the emotion lookup reads extra state, which is the
 * main role's membership level.
 */
using UnityEngine;
using UnityEngine.Scripting;
using System;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.IO;
using ZaldaDor.Framework.Misc;

[Preserve]
public static class CMiscFuncAdapter
{
    /// <summary>
    /// 获取表情放到服务端的字符串
    /// </summary>
    /// <param name="emotionName"></param>
    /// <returns></returns>
    public static string GetEmotionIndexFromName(string emotionName)
    {
        // Reads the main role's "mbship_lv" net property, with 0 as the fallback argument, and
        // passes it with the name so the config can choose an index for that level.
        return CEmotionConfig.GetInstance().GetEmotionIndexFromName(emotionName, IHelp.GetMainRole().GetNetProperty().GetInt("mbship_lv", 0));
    }

    public static int GetByteCount(string originalStr)
    {
        return CMiscHelp.GetByteCount(originalStr);
    }

    public static string ClampStringByteCount(string originalStr, int maxByteCount)
    {
        return CMiscHelp.ClampStringByteCount(originalStr, maxByteCount);
    }
    
    /// <summary>
    /// 获取颜色库中对应的颜色值
    /// </summary>
    /// <param name="colorKey">颜色关键字</param>
    /// <returns>返回颜色库中对应的颜色值</returns>
    public static string GetColorValue(string colorKey)
    {
        return ColorMap.GetColorValue(colorKey);
    }
    
    public static string GetUserRootPath()
    {
        return CIOVar.GetUserRootPath();
    }

    /// <summary>
    /// The return type is written as UnityEngine.Object because System is also imported and a bare
    /// Object would be ambiguous.
    /// </summary>
    public static UnityEngine.Object Instantiate(string path)
    {
        return CMiscHelp.Instantiate(path);
    }
    /// <summary>
    /// 执行指定脚本
    /// </summary>
    /// <param name="transf"></param>
    /// <param name="scriptName"></param>
    public static void InvokMonoScript(Transform transf, string scriptName)
    {
        CMiscHelp.InvokMonoScript(transf, scriptName);
    }

    /// <summary>
    /// 根据信息获取界面名称实例
    /// </summary>
    /// <param name="name"></param>
    /// <param name="typeName"></param>
    /// <returns></returns>
    public static string GetPagePrefabName(string name, string typeName)
    {
        return CWndConfig.GetInstance().GetPrefabName(name, typeName);
    }

    public static Shader FindShader(string shaderName)
    {
        // The lookup goes through the dynamic shader helper rather than calling Shader.Find
        // directly.
        return CShaderHelp.FindDynamicShader(shaderName);
    }
}
