namespace ZaldaDor.Framework.Version
{
    /// <summary>
    /// One way of bringing the version DB up to date: it hands out the file to download, takes
    /// the downloaded file and reports its state.
    /// </summary>
    public abstract class IVersionDownTaskBase
    {
        enumCheckState m_State = enumCheckState.enumCheckState_Init;
        string m_TaskPath = string.Empty;

        public enumCheckState GetCheckState()
        {
            return m_State;
        }

        public void SetCheckState(enumCheckState state)
        {
            m_State = state;
        }

        public virtual int GetCurTaskVersion()
        {
            return 0;
        }

        protected abstract string GetDBPath();

        // Starts the download of the DB unless it is already running or done.
        public bool StartUpdate()
        {
            if (enumCheckState.enumCheckState_Init != m_State)
            {
                return enumCheckState.enumCheckState_Success == m_State;
            }
            m_TaskPath = GetDBPath();
            m_State = enumCheckState.enumCheckState_Updating;
            return true;
        }

        // The path is handed out once; the download then runs until PushTaskResult.
        public string PopTaskPath()
        {
            string path = m_TaskPath;
            m_TaskPath = string.Empty;
            return path;
        }

        // An empty file name means the download failed.
        public virtual bool PushTaskResult(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !CVersionDB.GetInstance().LoadRemote(filePath, GetCurTaskVersion()))
            {
                m_State = enumCheckState.enumCheckState_Init;
                return false;
            }
            m_State = enumCheckState.enumCheckState_Success;
            return true;
        }
    }

    /// <summary>
    /// Downloads the merged DB of the newest version, kept in a folder named after the version.
    /// </summary>
    public class CVersionDownTask_Once : IVersionDownTaskBase
    {
        int m_nNewestVersion = 0;

        public void SetNewstDBVersion(int version)
        {
            m_nNewestVersion = version;
        }

        public override int GetCurTaskVersion()
        {
            return m_nNewestVersion;
        }

        protected override string GetDBPath()
        {
            return m_nNewestVersion + "/DBVersion_SQL.db";
        }
    }

    /// <summary>
    /// Downloads the version DB that lists every resource.
    /// </summary>
    public class CVersionDownTask_Each : IVersionDownTaskBase
    {
        protected override string GetDBPath()
        {
            return "DBVersion_SQL.db";
        }

        // A failed download leaves the local versions in use.
        public override bool PushTaskResult(string filePath)
        {
            base.PushTaskResult(filePath);
            SetCheckState(enumCheckState.enumCheckState_Success);
            return true;
        }
    }
}
