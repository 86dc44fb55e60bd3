/*
 * Reads sprite geometry and textures from UI atlas objects obtained through the resource manager.
 * GetImageRect copies a sprite's inner rectangle, and GetImageTexuture falls back to a separately
 * named texture resource when no atlas material is available.
 */
using UnityEngine;
using ZaldaDor.Framework.Resource;
namespace ZaldaDor.Framework
{
    public static class CUIAtlasHelp
    {

        /// <summary>
        /// result is written only when the sprite is found. On any false return it keeps whatever
        /// the caller passed in.
        /// </summary>
        public static bool GetImageRect(ref Rect result, string atlasPath, string itemName)
        {
			GameObject atlasObj = IResourceManager.GetInstance().GetGameObj(atlasPath);
            if (null == atlasObj)
            {
                return false;
            }
            UIAtlas myAtlas = atlasObj.GetComponent<UIAtlas>();
            if (null == myAtlas)
            {
                return false;
            }
            // A sprite name not in the atlas yields null and returns false.
            UIAtlas.Sprite spr = myAtlas.GetSprite(itemName);
            if (null != spr)
            {
                result.x = spr.inner.x;
                result.y = spr.inner.y;
                result.width = spr.inner.width;
                result.height = spr.inner.height;
                return true;
            }
            return false;
        }

        public static Texture2D GetImageTexuture(string atlasPath)
        {
			GameObject atlasObj = IResourceManager.GetInstance().GetGameObj(atlasPath);
            UIAtlas myAtlas = null == atlasObj ? null : atlasObj.GetComponent<UIAtlas>();
            Material atlasMat = null == myAtlas ? null : myAtlas.spriteMaterial;
            if (null != atlasMat)
            {
                
                // If the material exists but its main texture is not a Texture2D, the result is
                // null and no fallback is tried.
                return atlasMat.mainTexture as Texture2D;
            }
            // Reached when the atlas object, its UIAtlas component or its material is missing. It
            // loads the texture named atlasPath plus "2D", so "ui/main" becomes "ui/main2D".
            return IResourceManager.GetInstance().GetTexture(atlasPath + "2D");
        }
    }

}
