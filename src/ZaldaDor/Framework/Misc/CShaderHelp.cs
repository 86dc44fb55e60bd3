/*
 * Resolves shaders by name, trying Unity's Shader.Find first and then a static name-to-shader
 * registry filled through PushShader. Clear empties only the registry.
 */
using UnityEngine;
using System.Collections.Generic;
namespace ZaldaDor.Framework.Misc
{
    public static class CShaderHelp
    {
        private static Dictionary<string, Shader> s_list = new Dictionary<string, Shader>();
        public static void Clear()
        {
            s_list.Clear();
        }
        public static void PushShader(string name, Shader shaderVal)
        {
            // Registering an existing name overwrites the earlier shader.
            s_list[name] = shaderVal;
        }
        public static Shader FindShader(string name)
        {
            // Shader.Find wins, so a registered shader whose name Shader.Find also resolves is
            // never returned by this method.
            Shader shader = Shader.Find(name);
            if (null != shader)
            {
                return shader;
            }
            // Falls back to the registry, which returns null for a name that was never pushed.
            return FindDynamicShader(name);
        }
        public static Shader FindDynamicShader(string name)
        {
            Shader shader = null;
            if (s_list.TryGetValue(name, out shader))
            {
                return shader;
            }
            return null;
        }
    }
}
