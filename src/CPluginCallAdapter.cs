/*
 * Calls plugin singletons through reflection, finding methods by name at runtime instead of
 * binding to them at compile time. The set and get calls pass a function name and a parameter
 * string to BelterioSetAny or BelterioGetAny. Screenshot sharing adapts to a ScreenShotShare
 * method that takes either one parameter or two. When an instance or method is missing, nothing is
 * invoked: the get call returns an empty string, and the share call logs an error only when the
 * instance itself is missing.
 */
using UnityEngine.Scripting;
using UnityEngine;
using ZaldaDor.Framework.Plugin;

/// <summary>
/// 插件代理类，原因：不想引用太多
/// </summary>
 [Preserve]
public static class CPluginCallAdapter
{
    /// <summary>
	/// 调用插件：调用客户端注入方法
	/// </summary>
	/// <param name="func"></param>
	/// <param name="param"></param>
	public static void DoPluginSetFunc(string func, string param)
	{
		var instance = ZaldaDor.Framework.Plugin.CBelterioApiPlugin.GetInstance();
		var type = instance?.GetType();
		var method = type?.GetMethod("BelterioSetAny");
		// The null-conditional chain skips the call without any report when the instance or the
		// method is missing.
		method?.Invoke(instance, new object[] { func, param });
	}

	/// <summary>
	/// 调用插件：调用客户端注入方法
	/// </summary>
	/// <param name="func"></param>
	/// <param name="param"></param>
	/// <returns></returns>
	public static string DoPluginGetFunc(string func, string param)
	{
		var instance = ZaldaDor.Framework.Plugin.CBelterioApiPlugin.GetInstance();
		var type = instance?.GetType();
		var method = type?.GetMethod("BelterioGetAny");
		if (null != method)
			return (string)method.Invoke(instance, new object[] { func, param });
		return string.Empty;
	}

	/// <summary>
	/// 截屏分享
	/// </summary>
	/// <param name="goVal">Go value.</param>
	/// <param name="textVal">Text value.</param>
	public static void DoScreenShotShare(GameObject goVal, string textVal)
	{
		var instance = ZaldaDor.Framework.Plugin.CShareApi.GetInstance();
		if (null == instance)
		{
			ZaldaDor.IHelp.GetLogManager().LogError("[Error]: None of CShareApi When CALL DoScreenShotShare ");
			return;
		}
		var type = instance.GetType();
		var method = type?.GetMethod("ScreenShotShare");
		if (null != method)
		{
			var paras = method.GetParameters();
			// A one-parameter method receives only the text; any other parameter count receives
			// both the GameObject and the text.
			if (null != paras && 1 == paras.Length)
			{
				method.Invoke(instance, new object[] {textVal});
			}
			else
			{
				method.Invoke(instance, new object[] { goVal, textVal });
			}
		}
	}
}
