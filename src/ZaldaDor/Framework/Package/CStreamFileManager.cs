using System.Collections.Generic;
using System.Text;
using System.Xml;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Version;
using UnityEngine;

namespace ZaldaDor.Framework.Package
{
    /// <summary>
    /// One entry of the stream list: a path relative to the packaged assets and its version.
    /// </summary>
    public class CStreamFileData  //一个文件两个属性
    {
        /// <summary>
        /// 文件路径 
        /// </summary>
        public string _filePath = null;
        /// <summary>
        /// 文件版本号 
        /// </summary>
        public int _fileVersion;
    }

    public class CStreamFileManager 
    {
        /// <summary>
        /// Builds an Android APK URL: the app's archive is read as a jar, and the files sit under
        /// its assets folder.
        /// </summary>
        public static string GetFileRealPath(string filePath)         //得到文件的真实路径
        {
            return "jar:file://" + Application.dataPath + "!/assets/" + filePath; 
        }

        public static string GetStreamFileCfg()              //得到最外层打包目录文件的名称
        { 
            return GetFileRealPath( "streamList.txt");
        }

        /// <summary>
        /// Returns null on a download error, on bad XML or on no root children. Every child of the
        /// root element must be an element, or the cast throws and null is returned.
        /// </summary>
        public static List<CStreamFileData> GetStreamFileList(WWW wwwTarget)     //返回 CStreamFileData的所有数据列表 
        {
            if (null == wwwTarget || !string.IsNullOrEmpty(wwwTarget.error))
                return null;

            try
            {
                XmlDocument docXml = new XmlDocument();
                // No resolver, so external DTDs and entities are never fetched while parsing.
                docXml.XmlResolver = null;
                // Decoded with the platform default encoding, not an explicit UTF-8.
                string fileContext = Encoding.Default.GetString(wwwTarget.bytes);
                docXml.LoadXml(fileContext);
                XmlNode nodeList = docXml.DocumentElement;       
                XmlNodeList elemList = nodeList != null ? nodeList.ChildNodes : null;
				if (null == elemList)
					return null;
                List<CStreamFileData> list = new List<CStreamFileData>();
                for (int i = 0; i < elemList.Count; ++i)
                {
                    XmlElement elem = (XmlElement)elemList.Item(i);
                    CStreamFileData info = new CStreamFileData();
                    info._filePath = CMiscHelp.GetXmlElemString(elem, "name");
                    // A missing version attribute defaults to 1.
                    info._fileVersion = CMiscHelp.GetXmlElemInt( elem,"version",1);
                    list.Add(info);
                }

                docXml = null;
                return list;
            }
            catch
            {
                return null;
            }
        }
    }
}
