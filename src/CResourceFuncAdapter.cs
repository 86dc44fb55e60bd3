/*
 * Forwards resource creation, localization path and language queries, and UI package service
 * initialization to their framework managers.
 */
using UnityEngine;
using UnityEngine.Scripting;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Framework.Resource;

[Preserve]
public static class CResourceFuncAdapter
{
    public static Object CreateResource(string resPath)
    {
        // Always passes false as the second argument to CreateResource.
        return ZaldaDor.IHelp.GetResManager().CreateResource(resPath, false);
    }
    public static string GetLocalizePath(string resPath)
    {
       return CLocalizationManager.GetLocalizePath(resPath);
    }
    
    public static string GetCurrentLanguage()
    {
        return CLocalizationManager.currentLanguage;
    }

    public static void OnInitDynamicPkgResource()
    {
        CUIPkgService.GetInstance().OnInit();
    }
}
