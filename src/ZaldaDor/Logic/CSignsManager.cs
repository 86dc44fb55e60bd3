using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// The red-dot signs of the lobby pages. A held sign (main type, sub type) shows as the child
    /// "sign" of each root that text/signCfg names for it on the current page.
    /// </summary>
    public class CSignsManager : ITextBase
    {
        public class TypeClass
        {
            public int m_MainType;
            public int m_SubType;

            public TypeClass(int mainType, int subType)
            {
                m_MainType = mainType;
                m_SubType = subType;
            }
        }

        // Where one kind of sign shows: a path under the UI camera on a page
        class SignRoot
        {
            public TypeClass m_Type;
            public enumPersonPage m_Page;
            public string m_Root;
        }

        private static CSignsManager s_Instance;
        private List<TypeClass> m_Signs = new List<TypeClass>();
        private List<SignRoot> m_Roots = new List<SignRoot>();
        private enumPersonPage m_CurPage = enumPersonPage.PersonPage_Main;

        public static CSignsManager GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CSignsManager();
                s_Instance.PushTask("text/signCfg", 0);
            }
            return s_Instance;
        }

        public override void Clear()
        {
            m_Roots.Clear();
        }

        protected override bool OnLoad(XmlElement rootNode, int userData)
        {
            foreach (XmlNode node in rootNode.ChildNodes)
            {
                XmlElement elem = node as XmlElement;
                if (elem != null)
                {
                    m_Roots.Add(new SignRoot
                    {
                        m_Type = new TypeClass(CMiscHelp.GetXmlElemInt(elem, "mainType", 0), CMiscHelp.GetXmlElemInt(elem, "subType", 0)),
                        m_Page = (enumPersonPage)Enum.Parse(typeof(enumPersonPage), CMiscHelp.GetXmlElemString(elem, "page", "PersonPage_Main")),
                        m_Root = CMiscHelp.GetXmlElemString(elem, "root", ""),
                    });
                }
            }
            return true;
        }

        private int IndexOf(int mainType, int subType)
        {
            return m_Signs.FindIndex(s => s.m_MainType == mainType && s.m_SubType == subType);
        }

        public void AddSetMainType(TypeClass type)
        {
            if (IndexOf(type.m_MainType, type.m_SubType) < 0)
                m_Signs.Add(type);
        }

        public bool ExitSign(int mainType, int subType)
        {
            return IndexOf(mainType, subType) >= 0;
        }

        public bool IsExistActivity(int activityID)
        {
            return ExitSign((int)ENSignType.ENSIGN_TYPE_ACTIVITY, activityID);
        }

        public void DeleteType(int mainType)
        {
            m_Signs.RemoveAll(s => s.m_MainType == mainType);
            RefreshSigns();
        }

        // The user opened what the sign under this root told of
        public void DeleteSignByRoot(string root)
        {
            foreach (SignRoot r in m_Roots)
            {
                if (r.m_Root == root)
                    m_Signs.RemoveAll(s => s.m_MainType == r.m_Type.m_MainType && s.m_SubType == r.m_Type.m_SubType);
            }
            RefreshSigns();
        }

        public void SetCurrentPageType(enumPersonPage page)
        {
            m_CurPage = page;
            RefreshSigns();
        }

        public void RefreshSigns()
        {
            foreach (SignRoot r in m_Roots)
            {
                if (r.m_Page != m_CurPage)
                    continue;
                Transform root = CMiscHelp.FindTransFromUICamera(r.m_Root);
                if (root != null)
                    CMiscHelp.SetActive(root.Find("sign").gameObject, ExitSign(r.m_Type.m_MainType, r.m_Type.m_SubType));
            }
        }
    }
}
