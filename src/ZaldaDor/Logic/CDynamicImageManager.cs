/*
 * Loads an XML config of image groups. Each group has an ID, a show type and a list of image
 * units, and each unit has a localized path, an anchor side and a stretch style. The singleton's
 * constructor queues "text/dynamicImageConfig" through its ITextBase base. OnLoad turns each child
 * element of the root into a DynamicImageGroup, dropping groups without an ID and units without a
 * path. Callers look up a group by ID and get back a randomly chosen unit from it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework;
using ZaldaDor.Framework.IO;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Framework.Misc;
using UnityEngine;

namespace ZaldaDor.Logic
{
    public class DynamicImageUnit
    {
        public string Path;                     // 图片路径
        public UIAnchor.Side AnchorType;        // 锚点类型
        public UIStretch.Style StretchType;     // 拉伸方式

        public DynamicImageUnit()
        {
            Path = string.Empty;
            AnchorType = UIAnchor.Side.Center;
            StretchType = UIStretch.Style.None;
        }

        /// <summary>
        /// Returns false for a null element or an empty path, and the caller then discards the
        /// unit. A missing anchor or stretch value passes "" to the converters.
        /// </summary>
        public bool Deserial(XmlElement root)
        {
            if (null == root)
            {
                return false;
            }

            Path = CMiscHelp.GetXmlElemString(root, "path", "");
            if (string.IsNullOrEmpty(Path))
            {
                return false;
            }
            // The path is stored already localized, so callers get the path for the current
            // language.
            Path = CLocalizationManager.GetLocalizePath(Path);
            AnchorType = CMiscHelp.ConvertAnchorSideFromStr(CMiscHelp.GetXmlElemString(root, "anchor", ""));
            StretchType = CMiscHelp.ConvertStretchStyleFromStr(CMiscHelp.GetXmlElemString(root, "stretch", ""));

            return true;
        }
    }

    public class DynamicImageGroup
    {
        public string ID;                                           // 组ID
        public ImageShowType ShowType;                              // 显示方式
        public List<DynamicImageUnit> ImageGroup;                   // 图片列表

        public DynamicImageGroup()
        {
            ID = string.Empty;
            // Max marks a group whose show type has not been read yet.
            ShowType = ImageShowType.Max;
            ImageGroup = new List<DynamicImageUnit>();
        }

        public void Clear()
        {
            ID = string.Empty;
            ShowType = ImageShowType.Max;
            ImageGroup.Clear();
        }

        public bool Deserial(XmlElement root)
        {
            if (null == root)
            {
                return false;
            }

            ID = CMiscHelp.GetXmlElemString(root, "id", "");
            if (string.IsNullOrEmpty(ID))
            {
                return false;
            }
            // A missing showType is read as 0.
            ShowType = (ImageShowType)CMiscHelp.GetXmlElemInt(root, "showType", 0);
           
            // Every child element is tried as an image unit; any whose Deserial fails is left out.
            XmlNodeList curNodeList = root.ChildNodes;
            int curCount = curNodeList.Count;
            for (int index = 0; index < curCount; index++)
            {
                XmlElement curElement = curNodeList[index] as XmlElement;
                if (null == curElement)
                {
                    continue;
                }
                DynamicImageUnit curDynamicUnit = new DynamicImageUnit();
                if (curDynamicUnit.Deserial(curElement))
                {
                    ImageGroup.Add(curDynamicUnit);
                }
            }
            // Returns true even when no unit survived, so a group can be kept with zero images.
            return true;
        }

        public int GetImageCount()
        {
            return ImageGroup.Count;
        }

        public DynamicImageUnit GetImageUnitByIndex(int index)
        {
            if (index < 0 || index >= ImageGroup.Count)
            {
                return null;
            }

            return ImageGroup[index];
        }

        public DynamicImageUnit GetRandomImageUnit()
        {
            // Range(0, n) with ints never returns n. For an empty group Range(0, 0) gives 0,
            // Clamp(0, 0, -1) gives -1, and GetImageUnitByIndex(-1) returns null.
            int randIndex = UnityEngine.Random.Range(0, ImageGroup.Count);
            randIndex = UnityEngine.Mathf.Clamp(randIndex, 0, ImageGroup.Count - 1);

            return GetImageUnitByIndex(randIndex);
        }
    }

    public class CDynamicImageManager : ITextBase
    {
        private List<DynamicImageGroup> m_DynamicImageLib;          // 被加载的动态图片库
        private static CDynamicImageManager s_Instance;

        // c'tor
        private CDynamicImageManager()
        {
            m_DynamicImageLib = new List<DynamicImageGroup>();

            // Queues the config path with user data 0; OnLoad receives the text along with that
            // user data.
            PushTask("text/dynamicImageConfig", 0);
        }

        public static CDynamicImageManager GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CDynamicImageManager();
            }

            return s_Instance;
        }

        public DynamicImageUnit GetRandomImageUnit(string groupID)
        {
            DynamicImageGroup imageGroup = GetImageGroup(groupID);
            if (null == imageGroup)
            {
                return null;
            }

            return imageGroup.GetRandomImageUnit();
        }

        public DynamicImageGroup GetImageGroup(string groupID)
        {
            if (string.IsNullOrEmpty(groupID))
            {
                return null;
            }

            // Returns the first group whose ID matches, or null if none does.
            return m_DynamicImageLib.Find(curGroup =>
            {
                return curGroup.ID == groupID;
            });
        }

        public override void Clear()
        {
            m_DynamicImageLib.Clear();
        }
        protected override bool OnLoad(string loadedObj, int userData)
        {
            try
            {
                XmlDocument curXmlDoc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities.
                curXmlDoc.XmlResolver = null;
                curXmlDoc.LoadXml(loadedObj);
                // If the first child is not an element (for example an XML declaration), the root
                // is looked up by the "root" XPath instead.
                XmlElement curRootEle = curXmlDoc?.FirstChild as XmlElement;
                if (null == curRootEle)
                {
                    curRootEle = CXMLHelper.GetXmlNodeByXpath(curXmlDoc, "root");
                }
                XmlNodeList curNodeList = curRootEle?.ChildNodes;
                if (null == curNodeList)
                {
                    // False is returned only when no root element is found; a root with no usable
                    // groups still returns true.
                    return false;
                }

                int curCount = curNodeList.Count;
                for (int index = 0; index < curCount; index++)
                {
                    XmlElement curElement = curNodeList[index] as XmlElement;
                    if (null == curElement)
                    {
                        continue;
                    }

                    string curGroupID = CMiscHelp.GetXmlElemString(curElement, "id", "");
                    // A group already loaded under this ID is reused and cleared before it is
                    // filled again.
                    DynamicImageGroup curImageGroup = GetImageGroup(curGroupID);
                    if (null == curImageGroup)
                    {
                        curImageGroup = new DynamicImageGroup();
                    }
                    else
                    {
                        curImageGroup.Clear();
                    }

                    if (curImageGroup.Deserial(curElement))
                    {
                        m_DynamicImageLib.Add(curImageGroup);
                    }
                }
            }
            catch(Exception e)
            {
                // Errors go to both the Unity console and the log file. The method still returns
                // true, and groups parsed before the error stay loaded.
                string curErrMsg = "[CDyanamicImageManager.OnLoad] errorMsg = " + e.Message;
                Debug.LogError(curErrMsg);
                IHelp.GetLogManager().LogFile(curErrMsg);

            }
            return true;
        }
    }
}
