/*
 * Stores one user's photos as a list of entries, each holding an ID plus a small and a big
 * texture, and fills missing textures through CURLManager downloads. Loading is asynchronous.
 * RequestGetPhoto queues a URL task, and the matching callback decodes the bytes into a Texture2D
 * and stores it through PushPhotoResult. Until that happens, the getters return null. FreshPhotoID
 * syncs the entries to a given ID list and rebuilds m_PhotoListIndex, which maps positions in that
 * list to entries and backs the index-based getters. The head photo lives in the same entry list.
 * Each entry owns its textures, which are destroyed when the entry is removed or cleared.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.URL;
using ZaldaDor.Net.Protocol;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// 玩家头像与偶像清单
    /// </summary>
    public class CPlayerPhotoLib
    {
        /// <summary>
        /// One photo entry. DestroyAll frees both textures and nulls the fields, so calling it
        /// twice does nothing the second time.
        /// </summary>
        private class CPhotoInfo
        {
            public long _photoID;
            public Texture2D _tex2D;
            public Texture2D _tex2DBig;
            public CPhotoInfo()
            {
                _photoID = 0;
                _tex2D = null;
                _tex2DBig = null;
            }
            public void DestroyAll()
            {
                if (null != _tex2D)
                {
                    CMiscHelp.Destroy(_tex2D);
                    _tex2D = null;
                }
                if (null != _tex2DBig)
                {
                    CMiscHelp.Destroy(_tex2DBig);
                    _tex2DBig = null;
                }
            }
        };
        //玩家头像与偶像 的索引值
        private List<CPlayerPhotoLib.CPhotoInfo> m_PhotoList;
        /// <summary>
        /// For each ID given to the last FreshPhotoID, the position of its entry in m_PhotoList, or
        /// -1. Every method that removes entries also rebuilds or clears this list, and additions
        /// only append, so stored positions stay valid.
        /// </summary>
        private List<int> m_PhotoListIndex;
        private long m_UserID;
        private int m_sex;//玩家的性别
        private long m_PhotoHeadID;//玩家头像ID
        /// <summary>
        /// Only RequestBigPhotos sets this, and nothing here resets it. Once it is true,
        /// FreshPhotoID also fetches big images for new IDs, and SetHeadPhotoID requests the big
        /// version instead of the small one.
        /// </summary>
        private bool m_NeedBigPic = false;//是否需要下载大图

        public CPlayerPhotoLib()
        {
            m_PhotoList = new List<CPlayerPhotoLib.CPhotoInfo>();
            m_PhotoHeadID = 0;
            // Passed to CMiscHelp.GetDefaultUserPhoto by GetDefaultPhoto; SetHeadPhotoID
            // overwrites it.
            m_sex = 2;
            m_UserID = 0;
            m_NeedBigPic = false;
            m_PhotoListIndex = new List<int>();
        }
        //请求玩家头像
        public Texture2D RequsetHeadPhoto()
        {
            long lPhotoID = GetHeadPhotoID();
            return RequestPhotoByID(lPhotoID, false);
        }

        /// <summary>
        /// Returns the stored texture when there is one. Otherwise it queues a download and returns
        /// null, so callers must ask again later. Each call that finds no texture queues another
        /// task. A failed download stores null, so the next call retries. IDs of 0 or below return
        /// null without any request.
        /// </summary>
        public Texture2D RequestPhotoByID(long photoID, bool isBigOne)
        {
            if (photoID <= 0)
                return null;
            Texture2D tex = GetTextureByPhotoID(photoID, isBigOne);
            if (null == tex)
                RequestGetPhoto(photoID, isBigOne);
            return tex;
        }

        //请求所有偶像相片的大图
        public void RequestBigPhotos()
        {
            // Walks every entry, including the head photo and entries not listed in
            // m_PhotoListIndex.
            m_NeedBigPic = true;
            for (int i = 0; i < m_PhotoList.Count; i++)
                RequestGetPhoto(m_PhotoList[i]._photoID, true);
        }

        //会刷新偶像相片列表
        public void FreshPhotoID(long[] ids)
        {
            List<long> newIDs = new List<long>();
            // i advances only when the entry is kept, because RemoveAt shifts the next entry into
            // slot i.
            for (int i = 0; i < m_PhotoList.Count; )
            {
                long storedID = m_PhotoList[i]._photoID;
                bool bFind = false;
                for (int j = 0; j < ids.Length; j++)
                {
                    long id = ids[j];
                    if (id == storedID)
                    {
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {//没有找到的情况,就会把图片存储删除掉
                    m_PhotoList[i].DestroyAll();
                    m_PhotoList.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            //寻找新增内容的时候,同时也说明增加了相片的记录
            for (int j = 0; j < ids.Length; j++)
            {
                long id = ids[j];
                bool bFind = false;
                for (int i = 0; i < m_PhotoList.Count; i++)
                {
                    long storedID = m_PhotoList[i]._photoID;
                    if (storedID == id)
                    {
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    CPhotoInfo newInfo = new CPhotoInfo();
                    newInfo._photoID = id;
                    newInfo._tex2D = null;
                    newInfo._tex2DBig = null;
                    m_PhotoList.Add(newInfo);
                    newIDs.Add(id);
                }
            }
            // Built after all removals and additions, so each position refers to the final list.
            // An ID that is not found maps to -1.
            m_PhotoListIndex.Clear();
            for (int i = 0; i < ids.Length; i++)
            {
                long id = ids[i];
                int indexFind = -1;
                for (int j = 0; j < m_PhotoList.Count; j++)
                {
                    if (id == m_PhotoList[j]._photoID)
                    {
                        indexFind = j;
                        break;
                    }
                }
                m_PhotoListIndex.Add(indexFind);
            }
            // Only IDs that were not already present are fetched. Existing entries keep whatever
            // textures they have, even null.
            for (int i = 0; i < newIDs.Count; i++)
            {
                RequestGetPhoto(newIDs[i], false);
                if (m_NeedBigPic)
                    RequestGetPhoto(newIDs[i], true);
            }
        }

        /// <summary>
        /// Adds an entry only for an ID not seen before, and requests only the size asked for. An
        /// existing entry triggers no request, even if its texture is still missing. Only 0 is
        /// ignored; negative IDs are stored and requested.
        /// </summary>
        public void SetPhotoID(long photoID, bool isBigOne)
        {
            if (0 == photoID)
                return;
            bool bNeedRequestPhoto = true;
            for (int i = 0; i < m_PhotoList.Count; i++)
            {
                if (photoID == m_PhotoList[i]._photoID)
                {
                    bNeedRequestPhoto = false;
                    break;
                }
            }
            if (bNeedRequestPhoto)
            {
                CPhotoInfo newInfo = new CPhotoInfo();
                newInfo._photoID = photoID;
                newInfo._tex2D = null;
                newInfo._tex2DBig = null;
                m_PhotoList.Add(newInfo);
                RequestGetPhoto(photoID, isBigOne);
            }
        }

        public void SetHeadPhotoID(long headPhotoId, int sex)
        {
            m_sex = sex;
            m_PhotoHeadID = headPhotoId;
            // With m_NeedBigPic false this fetches the small image, which is the one
            // GetHeadPhotoTexture reads.
            SetPhotoID(m_PhotoHeadID, m_NeedBigPic);
        }

        public long GetHeadPhotoID()
        {
            return m_PhotoHeadID;
        }

        /// <summary>
        /// Reads only the small texture and never queues a request, so null means either no head ID
        /// or an image not yet loaded; RequsetHeadPhoto is the call that fetches.
        /// </summary>
        public Texture2D GetHeadPhotoTexture()
        {//如果头像ID等于0的情况则返回一个NULL就是代表着所有有的玩家的头像ID都会取一次默认值
            if (0 == m_PhotoHeadID)
                return null;
            return GetTextureByPhotoID(m_PhotoHeadID, false);
        }

        /// <summary>
        /// Counts the IDs from the last FreshPhotoID, not all entries, so the head photo and
        /// SetPhotoID additions are not counted.
        /// </summary>
        public int GetPhotoCount()
        {
            return m_PhotoListIndex.Count;
        }

        /// <summary>
        /// Returns 0 for an out-of-range index or for an ID that mapped to -1.
        /// </summary>
        public long GetPhotoID(int index)
        {//这个是给偶像相片使用
            if (0 > index || m_PhotoListIndex.Count <= index)
                return 0;
            int indexGet = m_PhotoListIndex[index];
            if (0 > indexGet || m_PhotoList.Count <= indexGet)
                return 0;
            return m_PhotoList[indexGet]._photoID;
        }

        public Texture2D GetTexture(int index, bool bigOne)
        {//这个是给偶像相片使用
            Texture2D retVal = null;
            if (0 <= index && index < m_PhotoListIndex.Count)
            {
                int indexList = m_PhotoListIndex[index];
                if (0 <= indexList && indexList < m_PhotoList.Count)
                {
                    if (bigOne)
                        retVal = m_PhotoList[indexList]._tex2DBig;
                    else
                        retVal = m_PhotoList[indexList]._tex2D;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the first entry whose ID matches, or null when there is no match or the slot is
        /// not loaded yet.
        /// </summary>
        public Texture2D GetTextureByPhotoID(long photoID, bool bigOne)
        {
            Texture2D retVal = null;
            for (int i = 0; i < m_PhotoList.Count; i++)
            {
                if (m_PhotoList[i]._photoID == photoID)
                {
                    if (bigOne)
                        retVal = m_PhotoList[i]._tex2DBig;
                    else
                        retVal = m_PhotoList[i]._tex2D;
                    break;
                }
            }
            return retVal;
        }

        public void OnInit(long userID)
        {
            m_UserID = userID;
        }

        /// <summary>
        /// m_UserID, the head ID, sex and m_NeedBigPic survive, so the library can be refilled
        /// without calling OnInit again.
        /// </summary>
        public void ClearAll()
        {
            for (int i = 0; i < m_PhotoList.Count; i++)
            {
                CPhotoInfo info = m_PhotoList[i];
                info.DestroyAll();
            }
            m_PhotoListIndex.Clear();
            m_PhotoList.Clear();
        }

        /// <summary>
        /// Keeps only entries whose ID equals the head ID and frees their big texture while keeping
        /// the small one. The index is cleared, so GetPhotoCount returns 0 until the next
        /// FreshPhotoID.
        /// </summary>
        public void ClearExceptPhoto()
        {
            for (int i = 0; i < m_PhotoList.Count; )
            {
                CPhotoInfo info = m_PhotoList[i];
                if (m_PhotoHeadID == info._photoID)
                {//只有这个需要释放大图
                    if (null != info._tex2DBig)
                    {
                        CMiscHelp.Destroy(info._tex2DBig);
                        info._tex2DBig = null;
                    }
                    i++;
                    continue;
                }
                info.DestroyAll();
                m_PhotoList.RemoveAt(i);
            }
            m_PhotoListIndex.Clear();
        }

        private Texture2D GetDefaultPhoto(bool isHeadPhoto)
        {
            if (isHeadPhoto)
            {//如果是头像则则返回默认值
                return CMiscHelp.GetDefaultUserPhoto(m_sex);
            }
            return null;
        }

        /// <summary>
        /// A late result for an id that was removed in the meantime is added back as a new entry. A
        /// texture already in the slot is destroyed before being overwritten.
        /// </summary>
        private void PushPhotoResult(long PhotoID, Texture2D tex, bool bigOne)
        {
            bool bFind = false;
            for (int i = 0; i < m_PhotoList.Count; i++)
            {
                if (PhotoID == m_PhotoList[i]._photoID)
                {
                    if (bigOne)
                    {
                        if (null != m_PhotoList[i]._tex2DBig && tex != m_PhotoList[i]._tex2DBig)
                            CMiscHelp.Destroy(m_PhotoList[i]._tex2DBig);
                        m_PhotoList[i]._tex2DBig = tex;
                    }
                    else
                    {
                        if (null != m_PhotoList[i]._tex2D && tex != m_PhotoList[i]._tex2D)
                            CMiscHelp.Destroy(m_PhotoList[i]._tex2D);
                        m_PhotoList[i]._tex2D = tex;
                    }
                    bFind = true;
                    break;
                }
            }
            if (!bFind)
            {
                CPhotoInfo newInfo = new CPhotoInfo();
                newInfo._photoID = PhotoID;
                if (bigOne)
                {
                    newInfo._tex2DBig = tex;
                }
                else
                {
                    newInfo._tex2D = tex;
                }
                m_PhotoList.Add(newInfo);
            }
        }

        private void OnUrlGetTaskDown(string path, long photoID)
        {
            // The bytes come from CURLManager under the same path string the task was queued with.
            byte[] arrayInfo = CURLManager.GetInstance().GetUrlObject(path);
            if (null == arrayInfo || 0 == arrayInfo.Length)
            {
                PushPhotoResult(photoID, null, false);
            }
            else
            {
                // The 1x1 size is a placeholder; LoadImage replaces it with the decoded image
                // size. The cached bytes are released only on this success branch.
                Texture2D tex2D = new Texture2D(1, 1, TextureFormat.RGB24, false);
                tex2D.LoadImage(arrayInfo);
                PushPhotoResult(photoID, tex2D, false);
                CURLManager.GetInstance().RemoveUrlObject(path);
            }
            arrayInfo = null;
        }
        private void OnUrlGetTaskDownBig(string path, long photoID)
        {
            // Same flow as OnUrlGetTaskDown, but results go to the big slot.
            byte[] arrayInfo = CURLManager.GetInstance().GetUrlObject(path);
            if (null == arrayInfo || 0 == arrayInfo.Length)
            {
                PushPhotoResult(photoID, null, true);
            }
            else
            {
                Texture2D tex2D = new Texture2D(1, 1, TextureFormat.RGB24, false);
                tex2D.LoadImage(arrayInfo);
                PushPhotoResult(photoID, tex2D, true);
                CURLManager.GetInstance().RemoveUrlObject(path);
            }
            arrayInfo = null;
        }
        /// <summary>
        /// Example: for user 42 and photo 7, the small key is "42_7_s" and the big key is "42_7",
        /// and both are cached under "Photos/42". The photoID is handed back to the callback so the
        /// result can find its entry.
        /// </summary>
        private void RequestGetPhoto(long photoID, bool bigOne)
        {
            string pathToCache = "Photos/" + m_UserID.ToString();
            if (bigOne)
            {
                string urlKey = m_UserID.ToString() + "_" + photoID.ToString();
                CURLManager.GetInstance().PushTask(urlKey, false, pathToCache, OnUrlGetTaskDownBig, photoID);
            }
            else
            {
                string urlKey = m_UserID.ToString() + "_" + photoID.ToString() + "_s";
                CURLManager.GetInstance().PushTask(urlKey, false, pathToCache, OnUrlGetTaskDown, photoID);
            }
        }
    };
}
