namespace ZaldaDor.Logic
{
    /// <summary>
    /// Another role as the server describes it.
    /// </summary>
    public class CAvatarInfo
    {
        int m_Sex;

        public CAvatarInfo(int sex)
        {
            m_Sex = sex;
        }

        public int GetSex()
        {
            return m_Sex;
        }
    }
}
