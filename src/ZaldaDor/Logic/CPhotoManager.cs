/*
 * Keeps one photo library per user for each photo type, held in an array of dictionaries indexed
 * by the EPhotoType value and keyed by user ID, and hands them out through a lazily created
 * singleton. GetPlayerPhotoLib is the way in: it creates, initializes and stores a library the
 * first time a user is looked up for a type. Alongside the libraries the manager holds selection
 * state: an active user ID, the currently chosen texture with its local path, and a camera flag.
 * ClearAll destroys the card and idol libraries and resets that state. ClearExceptSceneRoles trims
 * card libraries by whether the user is still in the scene.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Framework;
using ZaldaDor.Net.Protocol;
using ZaldaDor.Framework.URL;

namespace ZaldaDor.Logic
{
    public class CPhotoManager
    {
        /// <summary>
        /// Every slot is filled by the constructor, so an in-range index never yields a null
        /// dictionary.
        /// </summary>
        private Dictionary<long, CPlayerPhotoLib>[] m_rolePhotoLibArray;
        private static CPhotoManager s_Instance;
        /// <summary>
        /// Created on the first call and reused by every later call.
        /// </summary>
        public static CPhotoManager GetInstance()
        {
            if (null != s_Instance)
            {
                return s_Instance;
            }
            s_Instance = new CPhotoManager();
            return s_Instance;
        }

        private long m_activeUserID;
        private Texture2D m_curActivePhoto;
        private string m_curActivePhotoPath;
        private bool m_curTypeCamera;

        private CPhotoManager()
        {
            // One dictionary per EPhotoType value; GetPhotoContainer accepts the same indices.
            int arrayLen = (int)EPhotoType.EPhotoType_MAX;
            m_rolePhotoLibArray = new Dictionary<long, CPlayerPhotoLib>[arrayLen];
            for (int i = 0; i < arrayLen; i++)
                m_rolePhotoLibArray[i] = new Dictionary<long, CPlayerPhotoLib>();
            // -1 means no active user; ClearAll restores these same defaults.
            m_activeUserID = -1;
            m_curActivePhoto = null;
            m_curActivePhotoPath = string.Empty;
            m_curTypeCamera = true;
        }

        public void ClearAll()
        {
            Dictionary<long, CPlayerPhotoLib> rolePhotoLib = GetPhotoContainer(EPhotoType.EPhotoType_Card);
            Dictionary<long, CPlayerPhotoLib> idolPhotoLib = GetPhotoContainer(EPhotoType.EPhotoType_Idol);
            // Each library's textures are destroyed before the dictionary is emptied, so dropping
            // an entry never leaves its textures alive; only the card and idol containers are
            // touched here.
            Dictionary<long, CPlayerPhotoLib>.Enumerator it_lib = rolePhotoLib.GetEnumerator();
            while (it_lib.MoveNext())
            {
                CPlayerPhotoLib lib = it_lib.Current.Value;
                lib.ClearAll();
            }
            rolePhotoLib.Clear();
            it_lib = idolPhotoLib.GetEnumerator();
            while (it_lib.MoveNext())
            {
                CPlayerPhotoLib lib = it_lib.Current.Value;
                lib.ClearAll();
            }
            idolPhotoLib.Clear();
            m_activeUserID = -1;
            m_curActivePhoto = null;
            m_curActivePhotoPath = string.Empty;
            m_curTypeCamera = true;
        }

        /// <summary>
        /// Card libraries stay in the dictionary either way; they are only emptied. Idol libraries
        /// are all emptied and removed. The active user, photo and camera flag are not reset here.
        /// </summary>
        public void ClearExceptSceneRoles()
        {
            Dictionary<long, CPlayerPhotoLib> rolePhotoLib = GetPhotoContainer(EPhotoType.EPhotoType_Card);
            Dictionary<long, CPlayerPhotoLib> idolPhotoLib = GetPhotoContainer(EPhotoType.EPhotoType_Idol);
            Dictionary<long, CPlayerPhotoLib>.Enumerator it_lib = rolePhotoLib.GetEnumerator();
            while (it_lib.MoveNext())
            {
                // A user no longer found in the scene loses every photo. A user still present
                // keeps only the head photo entry, through ClearExceptPhoto.
                if (null == IHelp.GetSceneManager().FindRoleByUserID(it_lib.Current.Key))
                {
                    CPlayerPhotoLib lib = it_lib.Current.Value;
                    lib.ClearAll();
                }
                else
                {
                    CPlayerPhotoLib lib = it_lib.Current.Value;
                    lib.ClearExceptPhoto();
                }
            }
            it_lib = idolPhotoLib.GetEnumerator();
            while (it_lib.MoveNext())
            {
                CPlayerPhotoLib lib = it_lib.Current.Value;
                lib.ClearAll();
            }
            idolPhotoLib.Clear();
        }

        public long GetActiveUserID()
        {
            return m_activeUserID;
        }

        public void SetActiveUserID(long userID)
        {
            m_activeUserID = userID;
        }

        public Texture2D GetCurActivePhoto()
        {
            return m_curActivePhoto;
        }

        public string GetCurActivePhotoLocalPath()
        {
            return m_curActivePhotoPath;
        }

        public void SetCurActivePhoto(Texture2D tex, string path)
        {
            m_curActivePhoto = tex;
            m_curActivePhotoPath = path;
        }

        public void SetCurChooseCamera(bool b)
        {
            m_curTypeCamera = b;
        }

        public bool IfCurChooseCamera()
        {
            return m_curTypeCamera;
        }

        /// <summary>
        /// Returns null only when photoType is out of range. Otherwise a missing entry is created,
        /// given the userID through OnInit and stored, so later calls for the same type and user
        /// return the same instance.
        /// </summary>
        public CPlayerPhotoLib GetPlayerPhotoLib(EPhotoType photoType, long userID)
        {
            Dictionary<long, CPlayerPhotoLib> dicPhotoLib = GetPhotoContainer(photoType);
            CPlayerPhotoLib ret = null;
            // TryGetValue fills ret when the user already has a library, and the creation block is
            // skipped.
            if (null != dicPhotoLib && (!dicPhotoLib.TryGetValue(userID, out ret)))
            {
                ret = new CPlayerPhotoLib();
                ret.OnInit(userID);
                dicPhotoLib.Add(userID, ret);
            }
            return ret;
        }

        /// <summary>
        /// Out-of-range values, such as a negative cast or EPhotoType_MAX itself, return null
        /// instead of throwing an index exception.
        /// </summary>
        private Dictionary<long, CPlayerPhotoLib> GetPhotoContainer(EPhotoType photoType)
        {
            int indexArray = (int)(photoType);
            if (0 <= indexArray && indexArray < (int)EPhotoType.EPhotoType_MAX)
            {
                return m_rolePhotoLibArray[indexArray];
            }
            return null;
        }
    };
}
