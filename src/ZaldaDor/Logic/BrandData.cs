/*
 * Holds one brand's display data: its name, ID, logo file name and the ordered list of
 * introduction file names, plus two caches keyed by file name, one of loaded textures and one of
 * store links. Callers push textures and links as they arrive, read them back by file name, and
 * then trim both caches so that only keys still referenced by Logo or Introduce survive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Timer = System.Timers.Timer;
using ZaldaDor.Framework.Thread;
namespace ZaldaDor.Logic
{
    /// <summary>
    /// 品牌馆中进行展示的文化识读
    /// </summary>
    public class BrandData
    {
        private Dictionary<string, Texture2D> m_DicImage;
        private Dictionary<string, string> m_DicUrl;

        public String Name { get; set; }
        public string ID { get; set; }
        public string Logo { get; set; }
        public List<string> Introduce { get; set; }

        public BrandData()
        {
            Introduce = new List<string>();
            m_DicImage = new Dictionary<string, Texture2D>();
            m_DicUrl = new Dictionary<string, string>();
        }

        public void PushImage(string m_file,Texture2D td)
        {
            // Indexer assignment adds or overwrites, so pushing the same file name twice keeps
            // only the latest texture; PushUrl below behaves the same way.
            m_DicImage[m_file] = td;
        }
        public void PushUrl( string m_fileName,string url)
        {
            m_DicUrl[m_fileName] = url;
        }
        public bool ExistFileImage(string file)
        {
            return m_DicImage.ContainsKey(file);
        }
        public Texture2D GetImageByStrKey(string strKey)
        {
            if (m_DicImage.ContainsKey(strKey))
            {
                return m_DicImage[strKey];
            }
            return null;
        }
        public string GetURLByStrKey(string strKey)
        {
            if (m_DicUrl.ContainsKey(strKey))
            {
                return m_DicUrl[strKey];
            }
            return "";
        }

        /// <summary>
        /// 清除下载列表中多余的图片
        /// </summary>
        public void ClearALLResidueImage()
        {
            // Keys are gathered first and removed in a second pass because removing from a
            // Dictionary while enumerating its Keys throws InvalidOperationException. Example:
            // with Logo "a.png" and Introduce ["b.png"], cached "a.png", "b.png" and "c.png" leave
            // only the first two.
            List<string> deleteList = new List<string>();
            foreach (var item in m_DicImage.Keys)
            {
                if (!Introduce.Contains(item) && item != Logo)
                {
                    deleteList.Add(item);
                }
            }
            foreach (var item in deleteList)
            {
                m_DicImage.Remove(item);
            }
        }
        /// <summary>
        /// For URLs: only intro file names listed in Introduce keep their store link.
        /// </summary>
        public void ClearALLResidueUrl()
        {
            List<string> deleteList = new List<string>();
            foreach (var item in m_DicUrl.Keys)
            {
                if (!Introduce.Contains(item))
                {
                    deleteList.Add(item);
                }
            }
            foreach (var item in deleteList)
            {
                m_DicUrl.Remove(item);
            }
        }

    }
}
