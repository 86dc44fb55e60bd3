/*
 * Manages the shop's brand area: a list of BrandData built from a JSON brand list fetched on the
 * web thread, the brand images those entries reference, and a map from goods ID to a store link.
 * Each request method builds a web message, gives it a URL under the configured ShopBrandRootURL
 * and pushes it to the web thread; the message classes write their results back into the shared
 * instance when they finish. Images come from a local BrandLogo folder when present and are
 * otherwise downloaded and decoded into textures. The current brand and introduction index drive a
 * carousel that ChangeIndexPre and ChangeIndexNext step through, setting IsNeedFreshUI for the UI
 * to notice.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZaldaDor.Framework.Thread;
using ZaldaDor.Net;
using ZaldaDor.Framework.IO;
using System.IO;
using LitJson;
using ZaldaDor.Framework.Misc;
using System.Collections.Concurrent;
using UnityEngine;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// 商城商品品牌区域
    /// </summary>
    class ShopBrandRegion
    {

        private class CBrandRegionGetList : CThreadMsgWebGet
        {
            public override void OnEndExcute()
            {
                if (!IsSuccess())
                {
                    base.OnEndExcute();
                    return;
                }

                // A missing or empty body gives an empty string, and the brand list is then left
                // as it is.
                string szXml = (0 >= GetSize())
                    ? System.String.Empty
                    : System.Text.Encoding.UTF8.GetString(GetBuffer(), 0, GetSize());
                if (!string.IsNullOrEmpty(szXml))
                {
                    JsonReader dataPack = new JsonReader(szXml);
                    // The body is read as a JSON array of brand objects with brandid, name,
                    // logo_file and an introduction array of intro_file and store_url pairs.
                    JsonData reader = JsonMapper.ToObject(dataPack);//将json用JsonMapper解析
                    if (reader != null)
                    {
                        for (int index = 0; index < reader.Count; index++)
                        {
                            JsonData jdd = reader[index];

                            // The numeric brandid is offset by 75 to form the brand ID, e.g.
                            // brandid "3" becomes "78", which is the value ISBrandRegion later
                            // compares against a region type. int.Parse throws on a non-numeric
                            // brandid.
                            string ID = (int.Parse(jdd["brandid"].ToString()) + 75).ToString();
                            // An existing brand object is reused so images already loaded for it
                            // survive a refresh.
                            BrandData data = ShopBrandRegion.GetInstance().GetBrandDataByID(ID);
                            if (data == null)
                            {
                                data = new BrandData();
                            }
                            data.ID = ID;
                            data.Name = jdd["name"].ToString();
                            data.Logo = jdd["logo_file"].ToString();
                            JsonData introductionData = jdd["introduction"];
                            for (int jdex = 0; jdex < introductionData.Count; jdex++)
                            {
                                string str_store_url = introductionData[jdex]["store_url"].ToString();
                                string str_intro_file = introductionData[jdex]["intro_file"].ToString();
                                data.PushUrl(str_intro_file, str_store_url);
                                // Intro file names are appended once each, so a name seen again
                                // keeps its first position while its store link is overwritten.
                                if (!data.Introduce.Contains(str_intro_file))
                                {
                                    data.Introduce.Add(str_intro_file);
                                }
                            }
                            // The brand must be in the list before images are requested, because
                            // both the local-file path in RequestDownLoadImage and the finished
                            // download look it up by ID.
                            ShopBrandRegion.GetInstance().AddBrandData(data);
                            //如果不存在，则开始下载
                            if (!data.ExistFileImage(data.Logo))
                            {                                
                                ShopBrandRegion.GetInstance().RequestDownLoadImage(data.Logo,data.ID);
                            }
                            foreach (var introItem in data.Introduce)
                            {
                                if (!data.ExistFileImage(introItem))
                                {
                                    ShopBrandRegion.GetInstance().RequestDownLoadImage(introItem, data.ID);
                                }
                            }
                            // Afterwards, only the logo's image and the images and URLs keyed by
                            // a name in Introduce remain.
                            data.ClearALLResidueImage();
                            data.ClearALLResidueUrl();
                        }
                    }
                }
                base.OnEndExcute();
            }
        }

        private class CBrandPicDownImageMsg : CThreadMsgWebGet
        {
            public string m_BrandId;
            public string m_fileName;
            public Texture2D m_target = null;
            private byte[] result = null;
            public override void OnBackGroundExcuteEnd()
            {
                // Saves the raw response as "BrandLogo/" plus the file name and copies exactly
                // nSize bytes out of the message buffer into result, which OnEndExcute then
                // decodes.
                int nSize = GetSize();
                result = null;
                if (IsSuccess() && 0 < nSize)
                {
                    if (!String.IsNullOrEmpty(m_fileName))
                    {
                        CWriteVar.WriteFile("BrandLogo/" + m_fileName, GetBuffer(), 0, nSize, true);
                    }

                    try
                    {
                        result = new byte[nSize];
                        Array.Copy(GetBuffer(), result, nSize);
                    }
                    catch
                    {
                        result = null;
                    }
                }
            }

            public override void OnEndExcute()
            {
                // Only a successful fetch with copied bytes produces a texture; otherwise the
                // brand's image cache stays as it was, and the next brand refresh requests the
                // image again.
                if (IsSuccess() && null != result && 0 < result.Length)
                {
                    try
                    {
                        m_target = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                        m_target.LoadImage(result);
                    }
                    catch
                    {
                        m_target = null;
                    }
                    // The brand is looked up again by ID at this point, so a brand cleared in the
                    // meantime receives nothing.
                    BrandData data = ShopBrandRegion.GetInstance().GetBrandDataByID(m_BrandId);
                    if (data != null)
                    {
                        data.PushImage(m_fileName, m_target);
                    }
                }
                result = null;
                m_target = null;
                base.OnEndExcute();
            }
        }

        private class CShopBrandGetURLMsg : CThreadMsgWebGet
        {
            public string goodsID;
            public override void OnEndExcute()
            {
                if (!IsSuccess())
                {
                    base.OnEndExcute();
                    return;
                }
                // The whole response body is stored as the goods link; an empty body stores an
                // empty string, while a failed request stores nothing.
                string szXml = (0 >= GetSize())
                    ? System.String.Empty
                    : System.Text.Encoding.UTF8.GetString(GetBuffer(), 0, GetSize());
               
                ShopBrandRegion.GetInstance().PushURl(goodsID,szXml.ToString());
                base.OnEndExcute();
            }
        }

        //请求品牌馆数据
        public void RequestBrandList()
        {
            CBrandRegionGetList downMsg = new CBrandRegionGetList();
            string strRootnew = CNetServerConfig.GetInstance().GetConfigString("ShopBrandRootURL", "");
            string strRoot = strRootnew + "brand/brand.html";
            downMsg.SetUrl(strRoot);
            CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, downMsg);

        }

        /// <summary>
        /// 返回品牌分区的全部列表
        /// </summary>
        /// <returns></returns>
        public List<BrandData> GetBrandList()
        {
            return m_BrandList;
        }
        public void AddBrandData(BrandData needAddData)
        {
            // Brands are matched by ID; only an unknown ID is appended, so an existing brand keeps
            // its list entry.
            BrandData condition = m_BrandList.Find(delegate(BrandData bd) { return bd.ID == needAddData.ID; });
            if (condition == null)
            {
                m_BrandList.Add(needAddData);
            }
            else
            {
                condition = needAddData;
            }
        }
        /// <summary>
        /// 清空全部品牌数据
        /// </summary>
        public void ClearAllBrandData()
        {
            m_BrandList.Clear();
        }
        public int CurrentUseHeadIndex { get; set; }

        public string CurrentUseBrandID { get; set; }

        public bool IsNeedFreshUI { get; set; }

        /// <summary>
        /// Steps back through the current brand's introduction images and wraps: with three images,
        /// index 0 goes to 2. IsNeedFreshUI is set even when no brand is selected.
        /// </summary>
        public void ChangeIndexPre()
        {
            BrandData data = GetCurBrandData();
            if (data != null)
            {
                if (CurrentUseHeadIndex > 0)
                    CurrentUseHeadIndex--;
                else
                    CurrentUseHeadIndex = data.Introduce.Count - 1;
            }
            IsNeedFreshUI = true;
        }
        public void ChangeIndexNext()
        {
            BrandData data = GetCurBrandData();
            if (data != null)
            {
                // Steps forward and wraps: with three images, index 2 goes back to 0.
                if (CurrentUseHeadIndex < data.Introduce.Count - 1)
                    CurrentUseHeadIndex++;
                else
                    CurrentUseHeadIndex = 0;
            }

            IsNeedFreshUI = true;
        }
        /// <summary>
        /// 当前分区是否是品牌分区
        /// </summary>
        /// <returns></returns>
        public bool ISBrandRegion(int type)
        {
            // A region type counts as a brand region when its decimal text equals some brand's ID,
            // e.g. type 78 for brandid 3.
            BrandData condition = m_BrandList.Find(delegate(BrandData bd) { return bd.ID == type.ToString(); });
            if (condition == null)
            {
                return false;
            }
            return true;
        }

        public BrandData GetCurBrandData()
        {
            return GetBrandDataByID(CurrentUseBrandID);
        }
        public BrandData GetBrandDataByIndex(int index)
        {
            if (index < m_BrandList.Count)
            {
                return m_BrandList[index];
            }
            return null;
        }

        public void RequestDownLoadImage(string filename,string brandID)
        {                        
            // A non-empty name must resolve to a path inside the BrandLogo folder; a name such as
            // "../x.png" that escapes it gets neither a disk read nor a request.
            if (!String.IsNullOrEmpty(filename) && !IsInBrandLogoFolder(filename))
            {
                return;
            }
            string szPath = CIOVar.GetUserRootPath() + "/BrandLogo/" + filename;            
            // A copy already on disk is decoded at once and pushed into the brand, so its image is
            // available before this call returns.
            if (File.Exists(szPath))//本地已经存在文件
            {
                Texture2D target = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                target.LoadImage(CReadVar.ReadFileFullPath(szPath));
                GetBrandDataByID(brandID).PushImage(filename, target);
                return;
            }
            else
            {
                CBrandPicDownImageMsg picDwonloadMsg = new CBrandPicDownImageMsg();
                picDwonloadMsg.m_fileName = filename;
                picDwonloadMsg.m_BrandId = brandID;
                // The download URL is the configured root followed directly by the file name; the
                // result arrives later through CBrandPicDownImageMsg.
                picDwonloadMsg.SetUrl(CNetServerConfig.GetInstance().GetConfigString("ShopBrandRootURL", "") + filename);
                picDwonloadMsg.m_target = null;
                CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, picDwonloadMsg);
            }
        }
        private static bool IsInBrandLogoFolder(string filename)
        {
            try
            {
                // Both paths go through Path.GetFullPath so ".." segments are resolved before
                // comparing; the base gets exactly one trailing separator, so a sibling folder
                // such as BrandLogo2 cannot pass the prefix test, and the length test rejects the
                // folder itself. Any exception while resolving the path gives false.
                string baseDir = Path.GetFullPath(CIOVar.GetUserRootPath() + "/BrandLogo/")
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(CIOVar.GetUserRootPath() + "/BrandLogo/" + filename);
                return fullPath.StartsWith(baseDir, StringComparison.Ordinal) && fullPath.Length > baseDir.Length;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //服务器请求商品对应URL
        public void RequestGetGoodsURL(string goodID)
        { 
            CShopBrandGetURLMsg downMsg = new CShopBrandGetURLMsg();
            downMsg.goodsID = goodID;
            string strRoot = CNetServerConfig.GetInstance().GetConfigString("ShopBrandRootURL", "");
            // The goods ID is placed into "item/{0}.html" under the root; the response is stored
            // by CShopBrandGetURLMsg and read back with GetURLByID.
            string strUrl = String.Format(strRoot +"item/{0}.html",goodID);
            downMsg.SetUrl(strUrl);
            CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, downMsg);
        }

        public BrandData GetBrandDataByID(string ID)
        {
            BrandData condition = m_BrandList.Find(delegate(BrandData bd) { return bd.ID == ID; });
            if (condition != null)
            {
                return condition;
            }
            return null;
        }

        public void PushURl(string goodsID,string url)
        {
            m_GoodsURL[goodsID] = url;
        }

        public string GetURLByID(string ID)
        {
            // An ID not yet answered, or never requested, gives an empty string.
            if (m_GoodsURL.ContainsKey(ID))
            {
                return m_GoodsURL[ID];
            }
            return "";
        }

        public ShopBrandRegion()
        {
            m_BrandList = new List<BrandData>();
            m_GoodsURL = new Dictionary<string, string>();
        }

        static private ShopBrandRegion s_Instance;
        private List<BrandData> m_BrandList;
        private Dictionary<string, string> m_GoodsURL;

        public static ShopBrandRegion GetInstance()
        {
            if (s_Instance != null)
            {
                return s_Instance;
            }

            s_Instance = new ShopBrandRegion();

            return s_Instance;
        }
        /// <summary>
        /// Has the signature of a System.Timers.Timer Elapsed handler and advances the carousel by
        /// one image.
        /// </summary>
        void BeNext(object obj, System.Timers.ElapsedEventArgs e)
        {
            ChangeIndexNext();
        }
    }
}
