/*
 * Lazily created singleton whose only state is CurPropConfigID, which starts at -1 until a caller
 * sets it; it derives from IMonoCtrllor.
 */
using ZaldaDor.Framework;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;
using ZaldaDor.Logic;
using UnityEngine;

namespace ZaldaDor.Logic
{
    public class CPropsDetailManager : global::IMonoCtrllor
    {
        public int CurPropConfigID { get; set; }

        private CPropsDetailManager()
        {
            CurPropConfigID = -1;
        }
        private static CPropsDetailManager _instance;
        public static CPropsDetailManager GetInstance()
        {
            if (_instance == null)
                _instance = new CPropsDetailManager();
            return _instance;
        }
    }
}
