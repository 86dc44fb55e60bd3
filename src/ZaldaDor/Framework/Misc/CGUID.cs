namespace ZaldaDor.Framework.Misc
{
    /// <summary>
    /// Resource id read from the resource lists; the empty id marks an unknown resource.
    /// </summary>
    public struct CGUID
    {
        public static readonly CGUID Empty = new CGUID("");

        string m_Value;

        public CGUID(string value)
        {
            m_Value = value;
        }

        public static bool IsValid(CGUID guid)
        {
            return !string.IsNullOrEmpty(guid.m_Value);
        }

        public override string ToString()
        {
            return m_Value;
        }
    }
}
