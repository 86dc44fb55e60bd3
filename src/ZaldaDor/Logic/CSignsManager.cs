using System.Collections.Generic;
using UnityEngine;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Red-dot signs of news (questions, guild, activities...) kept by kind. A dot is a child named
    /// "sign_" + kind under a button of a window below the UI camera; clicking the button clears
    /// the signs whose dots it holds.
    /// </summary>
    public class CSignsManager
    {
        public class TypeClass
        {
            public int MainType;
            public int SubType;

            public TypeClass(int mainType, int subType)
            {
                MainType = mainType;
                SubType = subType;
            }
        }

        // Activity signs take the activity id as their sub kind.
        private const int ACTIVITY_TYPE = 3;
        private const string SIGN_PREFIX = "sign_";
        private static CSignsManager s_Instance;
        private List<TypeClass> m_Signs = new List<TypeClass>();

        public static CSignsManager GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CSignsManager();
            }
            return s_Instance;
        }

        // A newly shown page gets its dots set.
        public void SetCurrentPageType(enumPersonPage page)
        {
            RefreshSigns();
        }

        public void AddSetMainType(TypeClass sign)
        {
            if (!ExitSign(sign.MainType, sign.SubType))
            {
                m_Signs.Add(sign);
            }
        }

        public void DeleteType(int mainType)
        {
            m_Signs.RemoveAll(s => s.MainType == mainType);
        }

        public void DeleteType(int mainType, int subType)
        {
            m_Signs.RemoveAll(s => s.MainType == mainType && s.SubType == subType);
        }

        // Whether a sign of this kind is set.
        public bool ExitSign(int mainType, int subType)
        {
            return m_Signs.Exists(s => s.MainType == mainType && s.SubType == subType);
        }

        public bool IsExistActivity(int activityID)
        {
            return ExitSign(ACTIVITY_TYPE, activityID);
        }

        /// <summary>
        /// Shows each dot under the UI camera whose kind has a sign, hides the others.
        /// </summary>
        public void RefreshSigns()
        {
            Camera uiCamera = IHelp.GetUICamera();
            if (uiCamera == null)
            {
                return;
            }
            foreach (Transform dot in uiCamera.GetComponentsInChildren<Transform>(true))
            {
                int mainType;
                if (dot.name.StartsWith(SIGN_PREFIX) && int.TryParse(dot.name.Substring(SIGN_PREFIX.Length), out mainType))
                {
                    dot.gameObject.SetActive(m_Signs.Exists(s => s.MainType == mainType));
                }
            }
        }

        /// <summary>
        /// Clears the signs whose dots lie under the object at rootPath below the UI camera.
        /// </summary>
        public void DeleteSignByRoot(string rootPath)
        {
            Camera uiCamera = IHelp.GetUICamera();
            Transform root = (uiCamera == null || rootPath == null) ? null : uiCamera.transform.Find(rootPath);
            if (root == null)
            {
                return;
            }
            foreach (Transform dot in root.GetComponentsInChildren<Transform>(true))
            {
                int mainType;
                if (dot.name.StartsWith(SIGN_PREFIX) && int.TryParse(dot.name.Substring(SIGN_PREFIX.Length), out mainType))
                {
                    DeleteType(mainType);
                    dot.gameObject.SetActive(false);
                }
            }
        }
    }
}
