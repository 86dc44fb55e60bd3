using UnityEngine;

namespace ZaldaDor.Framework.Misc
{
    public static class CGameHelp
    {
        // The top object of the hierarchy the object is in
        public static Transform GetRootTransform(Transform trans)
        {
            return null != trans ? trans.root : null;
        }
    }
}
