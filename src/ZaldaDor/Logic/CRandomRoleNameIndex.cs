namespace ZaldaDor.Logic
{
    /// <summary>
    /// One drawn name: m_order holds three digits naming the parts' libraries, m_index0..2 the
    /// entry drawn from each.
    /// </summary>
    public class CRandomRoleNameIndex
    {
        public int m_order;
        public int m_index0;
        public int m_index1;
        public int m_index2;
    }
}
