/*
 * Tracks, for each resource path, the version held locally, the version the server lists and the
 * file size, and saves all of it to one text file. The constructor loads the saved file: a DB
 * version on the first line, then one path,local,remote,size line per resource. LoadRemote merges
 * a downloaded three-column DB into the same entries, and SetResInfo and ForceSetResInfo record
 * the versions of finished downloads. Every change made after construction rewrites the whole file
 * through Save. GetNeedDownList compares the two versions and checks that the file exists, to pick
 * the resources to fetch.
 */
using System.Collections.Generic;
using System.Text;
using ZaldaDor.Framework.IO;
using ZaldaDor.Framework.Resource;

namespace ZaldaDor.Framework.Version
{
    /// <summary>
    /// Versions and size are 0 when their column is missing or is not a number, because ParseInt
    /// gives 0.
    /// </summary>
    public class DBResInfo
    {
        public int m_nLocalVersion;
        public int m_nRemoteVersion;
        public int m_nFileSize;
    }

    public class DBResInfoFull : DBResInfo
    {
        public string m_strFilePath;
    }

    /// <summary>
    /// Versions of the downloadable resources: the remote ones come from the version DB file the
    /// server sends (one "path,version,size" line per resource), the local ones are saved in the
    /// user's folder.
    /// </summary>
    public class CVersionDB
    {
        /// <summary>
        /// Relative path used with CReadVar and CWriteVar; Save creates the fitfundata folder
        /// before writing the file.
        /// </summary>
        const string LOCAL_FILE = "fitfundata/localVersion.txt";

        static CVersionDB s_Instance = null;
        /// <summary>
        /// Keyed by a CResPath built from the path text; this class only adds entries and never
        /// removes them.
        /// </summary>
        Dictionary<CResPath, DBResInfoFull> m_Infos = new Dictionary<CResPath, DBResInfoFull>();
        /// <summary>
        /// Version of the last remote DB loaded; it stays 0 until the saved file or LoadRemote sets
        /// it.
        /// </summary>
        int m_nLocalDBVersion = 0;

        public static CVersionDB GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CVersionDB();
            }
            return s_Instance;
        }

        private CVersionDB()
        {
            byte[] local = CReadVar.ReadFile(LOCAL_FILE);
            // With no saved file the DB starts empty, with version 0.
            if (null == local)
            {
                return;
            }
            string[] lines = Encoding.UTF8.GetString(local).Split('\n');
            // A first line that is not a number leaves the version at 0, since TryParse writes 0
            // when it fails.
            int.TryParse(lines[0], out m_nLocalDBVersion);
            for (int i = 1; i < lines.Length; ++i)
            {
                // Trim removes stray '\r' and spaces. Lines without exactly four columns are
                // skipped, for example the empty line after the last '\n'.
                string[] cols = lines[i].Trim().Split(',');
                if (cols.Length == 4)
                {
                    DBResInfoFull info = GetOrAdd(cols[0]);
                    info.m_nLocalVersion = ParseInt(cols[1]);
                    info.m_nRemoteVersion = ParseInt(cols[2]);
                    info.m_nFileSize = ParseInt(cols[3]);
                }
            }
        }

        public int GetLocalDBVersion()
        {
            return m_nLocalDBVersion;
        }

        public bool Exist(CResPath path)
        {
            return m_Infos.ContainsKey(path);
        }

        public DBResInfo GetResInfo(CResPath path)
        {
            DBResInfoFull info = null;
            m_Infos.TryGetValue(path, out info);
            return info;
        }

        public List<string> GetAllTextList()
        {
            List<string> list = new List<string>();
            foreach (DBResInfoFull info in m_Infos.Values)
            {
                // Matches paths inside a top-level text folder or inside any nested text folder,
                // such as text/a.txt or ui/text/b.txt, but not mytext/c.txt.
                if (info.m_strFilePath.StartsWith("text/") || info.m_strFilePath.Contains("/text/"))
                {
                    list.Add(info.m_strFilePath);
                }
            }
            return list;
        }

        // Resources whose local copy is older than the remote one or missing
        public List<DBResInfoFull> GetNeedDownList()
        {
            // A resource with local version 3 and remote version 5 is needed. One with equal
            // versions is still needed when its file under fitfundata is missing. The result is a
            // new list, so callers can keep it while versions change.
            return new List<DBResInfoFull>(m_Infos.Values).FindAll(info => info.m_nLocalVersion < info.m_nRemoteVersion
                || !CIOVar.IsFileExist("fitfundata/" + info.m_strFilePath));
        }

        public void SetResInfo(CResPath path, int version)
        {
            // Creates the entry if the path is unknown and writes the file at once, so each
            // recorded download survives a restart.
            GetOrAdd(path.Path).m_nLocalVersion = version;
            Save();
        }

        public void ForceSetResInfo(string path, int version, int size)
        {
            DBResInfoFull info = GetOrAdd(path);
            // Setting both versions to the same value marks the resource as up to date for
            // GetNeedDownList, as long as its file exists.
            info.m_nLocalVersion = version;
            info.m_nRemoteVersion = version;
            info.m_nFileSize = size;
            Save();
        }

        // Reads a downloaded version DB; false when it is missing or holds no resource.
        public bool LoadRemote(string dbFile, int dbVersion)
        {
            byte[] data = CReadVar.ReadFile(dbFile);
            if (null == data)
            {
                return false;
            }
            int count = 0;
            foreach (string line in Encoding.UTF8.GetString(data).Split('\n'))
            {
                string[] cols = line.Trim().Split(',');
                // Only three-column lines count; four-column local lines and blank lines are
                // ignored. Resources that the new DB does not list keep their old entries and
                // remote versions.
                if (cols.Length == 3)
                {
                    DBResInfoFull info = GetOrAdd(cols[0]);
                    info.m_nRemoteVersion = ParseInt(cols[1]);
                    info.m_nFileSize = ParseInt(cols[2]);
                    ++count;
                }
            }
            // With no resource lines nothing has changed, so the DB version stays and nothing is
            // saved.
            if (0 == count)
            {
                return false;
            }
            m_nLocalDBVersion = dbVersion;
            Save();
            return true;
        }

        public void StopDB()
        {
            Save();
        }

        DBResInfoFull GetOrAdd(string path)
        {
            // The key is a CResPath but the stored text is key.Path, so Save writes each path in
            // the form CResPath gives it.
            CResPath key = new CResPath(path);
            DBResInfoFull info = null;
            if (!m_Infos.TryGetValue(key, out info))
            {
                info = new DBResInfoFull();
                info.m_strFilePath = key.Path;
                m_Infos.Add(key, info);
            }
            return info;
        }

        void Save()
        {
            StringBuilder sb = new StringBuilder();
            // Writes the layout the constructor reads: the version line first, then
            // path,local,remote,size for each resource.
            sb.Append(m_nLocalDBVersion).Append('\n');
            foreach (DBResInfoFull info in m_Infos.Values)
            {
                sb.Append(info.m_strFilePath).Append(',').Append(info.m_nLocalVersion).Append(',')
                    .Append(info.m_nRemoteVersion).Append(',').Append(info.m_nFileSize).Append('\n');
            }
            CWriteVar.CreateDirectory("fitfundata");
            CWriteVar.WriteFile(LOCAL_FILE, sb.ToString(), true);
        }

        /// <summary>
        /// Any text that is not an int, including an empty string, gives 0.
        /// </summary>
        static int ParseInt(string val)
        {
            int result = 0;
            int.TryParse(val, out result);
            return result;
        }
    }
}
