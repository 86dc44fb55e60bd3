using UnityEngine;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Framework.Resource;

/// <summary>
/// Shows the current language's version of a texture on this object's UITexture.
/// </summary>
public class resLocalization : MonoBehaviour
{
    public void ChangePath(string path)
    {
        UITexture tex = GetComponent<UITexture>();
        if (null != tex)
        {
            tex.mainTexture = IResourceManager.GetInstance().GetTexture(CLocalizationManager.GetLocalizePath(path));
        }
    }
}
