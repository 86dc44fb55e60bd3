/*
 * Builds random role names from three lists of name parts loaded from localized XML. The
 * singleton's constructor fills an order table and allocates male and female arrays of lists
 * indexed by enumNameLibType. It also registers LoadCfg with CLocalizationManager and loads once,
 * so each language change reloads the parts. LoadCfg tries one shared file first and falls back to
 * separate male and female files. GetName picks a library by sex through RandomLibrary, draws an
 * order and three indexes from RandomIndex, joins the three parts, and retries when the result is
 * empty or flagged by CSensitiveWordManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Web;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Framework.Resource;

namespace ZaldaDor.Logic
{
    //处理姓名的生成
    public class CRandomRoleName
    {
        /// <summary>
        /// Holds the shared library when m_IsSharedNameLib is true, and otherwise only the male
        /// parts.
        /// </summary>
        private List<string>[] m_NameArrayMale = null;
        private List<string>[] m_NameArrayFemale = null;
        /// <summary>
        /// Each entry is a three-digit code whose hundreds, tens and units digits name the list
        /// used for the first, second and third part, so 12 is read as 0, 1, 2. The six entries are
        /// the six orderings of lists 0, 1 and 2.
        /// </summary>
        private List<int> m_NameOrder = null;
        private bool m_IsSharedNameLib = false;

        /// <summary>
        /// GetName builds at most this many candidates.
        /// </summary>
        private static readonly int MAX_TRY_COUNT = 3;

        //单实例接口
        private static CRandomRoleName s_Instance = null;
        public static CRandomRoleName GetInstance()
        {
            if (null != s_Instance)
            {
                return s_Instance;
            }
            s_Instance = new CRandomRoleName();
            return s_Instance;
        }

        public bool IsShareNameLib
        {
            get
            {
                return m_IsSharedNameLib;
            }
        }

        //得到当前生成的姓名是否是空名字库
        public bool IsEmptyNameLib(int sex)
        {
            // True means at least one list of the chosen library is empty, in which case GetName
            // returns string.Empty.
            List<string>[] nameLib = RandomLibrary(sex);

            if (nameLib != null)
            {
                return false;
            }

            return true;
        }

        //姓名生成接口
        public string GetName(int sex)   //1 Female, 2 Male
        {
            string name = string.Empty;
            int tryCount = 0;

            //库的选择
            List<string>[] nameLib = RandomLibrary(sex);

            // A null library here means one of its lists has no entries. The caller sees
            // string.Empty, not null.
            if(null == nameLib)
            {
                return name;
            }

            //自动校验...
            do
            {
                // From the second pass on, the rejected candidate is logged and discarded, because
                // each pass appends to name.
                if (tryCount > 0)
                {
                    IHelp.GetLogManager().LogFile("[CRandomRoleName::GetName] Name(" + name + ") contains sensitive word!!!");
                    name = string.Empty;
                }

                //数据的选择2
                CRandomRoleNameIndex idCode = RandomIndex(nameLib);

                // The digits of m_order must be decoded here exactly as in RandomIndex. Otherwise
                // an index drawn for one list is used on another and may be out of range. For
                // example, order 201 takes list 2 with m_index0, list 0 with m_index1 and list 1
                // with m_index2.
                int idx = idCode.m_order / 100;
                name += nameLib[idx][idCode.m_index0];
                idx = idCode.m_order / 10 % 10;
                name += nameLib[idx][idCode.m_index1];
                idx = idCode.m_order % 10; 
                name += nameLib[idx][idCode.m_index2];

                // tryCount counts finished candidates: 1 after the first pass and 3 after the
                // third. At 3 the loop stops and returns that candidate even if it was flagged.
                tryCount++;

            } while (
                    (
                    string.IsNullOrEmpty(name) || CSensitiveWordManager.GetInstance().IfExistSensitiveWord(name)
                    )
                    &&
                    tryCount < MAX_TRY_COUNT
                    );

            return name;
        }

        private CRandomRoleName()
        {
            m_NameOrder = new List<int>();
            m_NameOrder.Add(12);
            m_NameOrder.Add(21);
            m_NameOrder.Add(102);
            m_NameOrder.Add(120);
            m_NameOrder.Add(201);
            m_NameOrder.Add(210);
            // Both arrays hold one list per enumNameLibType value, and LoadNameLib refuses arrays
            // shorter than that count.
            m_NameArrayMale = new List<string>[(int)enumNameLibType.enumNameLibCount];
            for (int i = 0; i < (int)enumNameLibType.enumNameLibCount;i++ )
                m_NameArrayMale[i] = new List<string>();

            m_NameArrayFemale = new List<string>[(int)enumNameLibType.enumNameLibCount];
            for (int i = 0; i < (int)enumNameLibType.enumNameLibCount;i++ )
                m_NameArrayFemale[i] = new List<string>();

            // Registering LoadCfg as a watcher makes every localization change reload the parts
            // for the new language.
            CLocalizationManager.AddWatcher(LoadCfg);

            LoadCfg(null);
            // Seeds Unity's shared random generator from the low 32 bits of the current clock
            // ticks. This also affects every other user of UnityEngine.Random.
            UnityEngine.Random.seed = (int)(DateTime.Now.Ticks & 0xFFFFFFFF);
        }

        private void LoadCfg(IEventBase evt)
        {
            //注意：由于这个文件并没有静态解析代码，因此它会在prelogin场景下被加载
            //这时只是加载了CLocalizationManager里给出的默认语言（英语），为了防止
            //读取到简体中文的配置文件，在加载前先清空容器数据

            for (int i = 0; i < m_NameArrayMale.Length; i++)
            {
                m_NameArrayMale[i].Clear();
            }
            for (int i = 0; i < m_NameArrayFemale.Length; i++)
            {
                m_NameArrayFemale[i].Clear();
            }

            // A shared file is tried first. If the localized "Config/roleNameCfg" can't be loaded,
            // the flag is cleared and the "_male" and "_female" variants fill the two arrays
            // separately.
            m_IsSharedNameLib = true;
            string fileName = CLocalizationManager.GetLocalizePath("Config/roleNameCfg");            
            if (!LoadNameLib(fileName, ref m_NameArrayMale))
            {
                m_IsSharedNameLib = false;
                LoadNameLib(fileName + "_male", ref m_NameArrayMale);
                LoadNameLib(fileName + "_female", ref m_NameArrayFemale);
            }
        }

        // 装载名字库
        private bool LoadNameLib(string fileName, ref List<string>[] container)
        {
            // Returns false only when the name is empty, the container is shorter than
            // enumNameLibCount, the asset can't be created, or no root element is found. A parse
            // exception is logged and the method still returns true, so LoadCfg won't fall back to
            // the per-sex files.
            if (string.IsNullOrEmpty(fileName) || container.Length < (int)enumNameLibType.enumNameLibCount)
            {
                return false;
            }

            TextAsset asset = (TextAsset)IResourceManager.GetInstance().CreateResource(fileName, false);
            if (null == asset)
            {
                IHelp.GetLogManager().LogFile("[Error]:Can't load " + fileName + " file!");
                return false;
            }

            try
            {
                XmlNodeList xmlNodes = null;
                XmlDocument doc = new XmlDocument();
                if (null != doc)
                {
                    // With no resolver, the parser fetches no external DTDs or entities.
                    doc.XmlResolver = null;
                    doc.LoadXml(asset.text);
                    // FirstChild must be the root element. A file that starts with an XML
                    // declaration or a comment yields null here, and the load returns false.
                    XmlElement root = doc.FirstChild as XmlElement;
                    xmlNodes = null == root ? null : root.ChildNodes;
                }

                if (null == xmlNodes)
                {
                    return false;
                }

                //解析XML文件。由于CTextHelp要求Resources目录下，有效的XML配置文件的根节点只有一个，
                //下面子节点的tag均为相应的语言类型（en,zh-cn,zh-tw等等），如果不是它们本文件会自动读 取
                //第一个子节点的数据到容器。因此，这里子节点的tag均为roleName。

                int i = 0, iCount = xmlNodes.Count;
                for (; i < iCount; i++)
                {
                    string tag = xmlNodes[i].Name;
                    XmlNodeList childNodes = xmlNodes[i].ChildNodes;
                    // Each child of a "prefix", "middle" or "postfix" section adds one trimmed
                    // "text" value to the matching list. Sections with other tags are skipped, and
                    // repeated sections append to the same list.
                    if (tag.CompareTo("prefix") == 0)
                    {
                        //名子前缀
                        int j = 0, jCount = childNodes.Count;
                        for (; j < jCount; j++)
                        {
                            XmlElement item = childNodes.Item(j) as XmlElement;
                            string text = CMiscHelp.GetXmlElemString(item, "text", string.Empty);
                            if (!IfExistSensitiveWord(text, "prefix"))
                            {
                                text = text.Trim();
                                container[(int)enumNameLibType.enumNameLibPrefix].Add(text);
                            }
                        }
                    }
                    if (tag.CompareTo("middle") == 0)
                    {
                        //名子中缀
                        int j = 0, jCount = childNodes.Count;
                        for (; j < jCount; j++)
                        {
                            XmlElement item = childNodes.Item(j) as XmlElement;
                            string text = CMiscHelp.GetXmlElemString(item, "text", string.Empty);
                            if (!IfExistSensitiveWord(text, "middle"))
                            {
                                text = text.Trim();
                                container[(int)enumNameLibType.enumNameLibMiddle].Add(text);
                            }
                        }
                    }
                    if (tag.CompareTo("postfix") == 0)
                    {
                        //名子后缀
                        int j = 0, jCount = childNodes.Count;
                        for (; j < jCount; j++)
                        {
                            XmlElement item = childNodes.Item(j) as XmlElement;
                            string text = CMiscHelp.GetXmlElemString(item, "text", string.Empty);
                            if (!IfExistSensitiveWord(text, "postfix"))
                            {
                                text = text.Trim();
                                container[(int)enumNameLibType.enumNameLibPostfix].Add(text);
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                IHelp.GetLogManager().LogFile(exp.ToString());
            }
            finally
            {
                // Runs whether or not parsing succeeded, dropping the cached asset after this
                // single read.
                IResourceManager.GetInstance().ClearCache(fileName); //名字随机库的配置文件只需要加载一次
            }

            return true;
        }

        //检查文本内容是否存在敏感词
        private bool IfExistSensitiveWord(string curText, string logFormat)
        {
            return false;
        }

        //名字库的选择
        private List<string>[] RandomLibrary(int sex)
        {
            // Sex 1 selects the female array only when the libraries are separate. Any other
            // value, and every value while the library is shared, uses the male array.
            List<string>[] nameLib = m_NameArrayMale;  
            if (1 == sex)    //性别-女性专属随机名字库
            {
                if(!m_IsSharedNameLib)
                    nameLib = m_NameArrayFemale;
            }
            // The flag name reads backwards: false means every list has entries. The
            // library is returned only when no list is empty.
            bool notEmpty = false;
            for (int i = 0, iCount = nameLib.Length; i < iCount; i++)
            {
                if (nameLib[i].Count == 0)
                {
                    notEmpty = true;
                    break;
                }
            }
            
            if (!notEmpty)
            {
                return nameLib;
            }

            return null;
        }

        //姓名“段落”的随机
        private CRandomRoleNameIndex RandomIndex(List<string>[] nameLib)
        {
            CRandomRoleNameIndex idCode = new CRandomRoleNameIndex();

            // Random.Range with integer bounds excludes the upper bound, so idx runs from 0 to
            // Count - 1.
            int idx = UnityEngine.Random.Range(0, m_NameOrder.Count);  //1~6， 这是把姓名分段的一种随机排列
            idCode.m_order = m_NameOrder[idx];

            idx = idCode.m_order / 100;
            // GetName calls this only with a library returned by RandomLibrary, whose lists are
            // all non-empty, so each index drawn below a list's count is valid.
            idCode.m_index0 = UnityEngine.Random.Range(0, nameLib[idx].Count);
            idx = idCode.m_order / 10 % 10;
            idCode.m_index1 = UnityEngine.Random.Range(0, nameLib[idx].Count);
            idx = idCode.m_order % 10;
            idCode.m_index2 = UnityEngine.Random.Range(0, nameLib[idx].Count);

            return idCode;
        }
    }
}
