/*
 * Keeps the current language code in a shared observable string and turns resource paths into
 * per-language paths under 'Localization/<language>/'. Writes to currentLanguage are mirrored into
 * CGameSetting, and AddWatcher registers callbacks on the same model. LocalizeUIAtlas uses
 * GetLocalizePath to load a language-specific texture and installs it on an atlas as a runtime
 * material.
 */
using System;

using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Framework.Localization
{
    public class CLocalizationManager
    {
        static bool s_inited = false;
        static CDataModelString s_LanSite = new CDataModelString("CN_SIMPLIFIED");
        public static string currentLanguage
        {
            get
            {
                // The first read creates the CGameSetting instance before the value is returned;
                // the model itself starts as 'CN_SIMPLIFIED'.
                if (!s_inited)
                {
                    s_inited = true;
                    CGameSetting.GetInstance();
                }

                return s_LanSite.Data;
            }
            set
            {
                // Null, empty or unchanged values are ignored, so CGameSetting is written only on
                // a real change.
                if (value != s_LanSite.Data && !string.IsNullOrEmpty(value))
                {
                    s_LanSite.Data = value;
                    CGameSetting.GetInstance().CurLanguage = s_LanSite.Data;
                }
            }
        }
        /// <summary>
        /// Example with language 'EN': 'UI\\a.png' and '/UI/a.png' both become
        /// 'Localization/EN/UI/a.png'. A path that already contains the prefix anywhere is returned
        /// unchanged, so applying this twice gives the same result.
        /// </summary>
        public static string GetLocalizePath(string nonLocalizedPath)
        {
            if (string.IsNullOrEmpty(nonLocalizedPath))
            {
                return nonLocalizedPath;
            }
            nonLocalizedPath = nonLocalizedPath.Replace('\\', '/');
            string LocalizePathPre = "Localization/" + currentLanguage;
            if (!nonLocalizedPath.StartsWith("/"))
            {
                LocalizePathPre += "/";
            }
            int nIndex = nonLocalizedPath.IndexOf(LocalizePathPre);
            if (0 <= nIndex)
            {
                return nonLocalizedPath;
            }
            return LocalizePathPre + nonLocalizedPath;
        }
        public static void LocalizeUIAtlas(string pathAtlas, string pathTextureRes)
        {
            if (string.IsNullOrEmpty(pathAtlas) || string.IsNullOrEmpty(pathTextureRes))
            {
                return;
            }
            GameObject objAtlas = IResourceManager.GetInstance().GetGameObj(pathAtlas);
            UIAtlas UIBase = objAtlas != null ? objAtlas.GetComponent<UIAtlas>() : null;
            if (null == objAtlas)
            {
                return;
            }
            // When UI packages are enabled, an atlas that already has a texture is left as it is.
            if (CUIPkgService.IfEnableUIPkg() && null != UIBase.texture)
            {
                return;
            }
            string finalResPath = GetLocalizePath(pathTextureRes);
            Texture uiTex = ZaldaDor.IHelp.GetResManager().CreateResource(finalResPath, false) as Texture;
            if (null != uiTex)
            {
                // The new material keeps the atlas's current shader, or uses 'Unlit/Transparent
                // Colored' when the atlas has no sprite material.
                string shaderName = UIBase.spriteMaterial != null ? UIBase.spriteMaterial.shader.name : "Unlit/Transparent Colored";
                Material runTimeMat = new Material(CShaderHelp.FindShader(shaderName));
                runTimeMat.mainTexture = uiTex;
                UIBase.SetRuntimeMat(runTimeMat);
            }
        }
        public static void AddWatcher(IEventDispatcher.OnEventCallBack site)
        {
            s_LanSite.AddWatcher(site);
        }
    }
}
