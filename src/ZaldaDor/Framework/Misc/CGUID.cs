/*
 * Wraps a resource id string with value equality, so two instances with the same text are equal
 * and hash alike.
 */
namespace ZaldaDor.Framework.Misc
{
    /// <summary>
    /// Resource id read from the resource lists; the empty id marks an unknown resource.
    /// </summary>
    public class CGUID
    {
        public static readonly CGUID Empty = new CGUID("");

        string m_Value;

        public CGUID(string value)
        {
            m_Value = value;
        }

        public static bool IsValid(CGUID guid)
        {
            // Both a null reference and a null or empty value count as invalid, so Empty is never
            // valid.
            return null != guid && !string.IsNullOrEmpty(guid.m_Value);
        }

        public override bool Equals(object other)
        {
            CGUID guid = other as CGUID;
            return null != guid && guid.m_Value == m_Value;
        }

        public override int GetHashCode()
        {
            // A null value hashes to 0, which agrees with Equals treating two null values as
            // equal.
            return null != m_Value ? m_Value.GetHashCode() : 0;
        }

        public override string ToString()
        {
            return m_Value;
        }
    }
}
