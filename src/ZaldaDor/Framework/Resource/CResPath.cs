/*
 * Wraps a resource path string in one canonical form, lowercase with forward slashes, so paths
 * compare, hash and sort by that text; for example "UI\Main\Login" and "ui/main/login" become
 * equal.
 */
using System.Xml.Serialization;
using ZaldaDor.Framework.Misc;
using System;

namespace ZaldaDor.Framework.Resource
{
    public class CResPath : IComparable, IComparable<CResPath>, IEquatable<CResPath>
    {
        public string Path
        {
            get { return m_path; }
            private set
            {
                // Null and empty input both store string.Empty, so IsNullOrEmpty treats them the
                // same.
                if (string.IsNullOrEmpty(value))
                {
                    m_path = string.Empty;
                }
                else
                {
                    m_path = value.Replace('\\', '/').ToLower();
                }
            }
        }

        public static bool IsNullOrEmpty(CResPath pathVal)
        {
            if (null == pathVal || string.IsNullOrEmpty(pathVal.m_path))
            {
                return true;
            }

            return false;
        }

        public CResPath(string pathVal)
        {
            Path = pathVal;
        }

        /// <summary>
        /// With goodFormat true the text is stored exactly as given, so the caller must pass an
        /// already normalized path or equality with normalized paths fails; a null also stays null
        /// here.
        /// </summary>
        public CResPath(string pathVal, bool goodFormat)
        {
            if (!goodFormat)
            {
                Path = pathVal;
            }
            else
            {
                m_path = pathVal;
            }
        }

        public bool Equals(CResPath other)
        {
            if (null == other)
            {
                return false;
            }
            return string.Equals(m_path, other.m_path);
        }

        /// <summary>
        /// The string argument is compared as given, without normalizing, so "UI/Main" does not
        /// equal a path built from "UI/Main", which holds "ui/main".
        /// </summary>
        public bool Equals(string other)
        {
            return string.Equals(m_path, other);
        }

        public override string ToString()
        {
            return Path;
        }

        public override int GetHashCode()
        {
            if (null == m_path)
            {
                return 0;
            }

            return m_path.GetHashCode();
        }
        
        /// <summary>
        /// Null and objects that are neither paths nor strings make this path compare as greater,
        /// since 1 is returned for them.
        /// </summary>
        public int CompareTo(object other)
        {
            if (null == other)
            {
                return 1;
            }

            if (other is CResPath)
            {
                return m_path.CompareTo(((CResPath)other).m_path);
            }
            else if (other is string)
            {
                return m_path.CompareTo(other);
            }

            return 1;
        }

        public int CompareTo(CResPath other)
        {
            return m_path.CompareTo(other.m_path);
        }

        // 资源路径(统一路径模式,小写,/)
        private string m_path = string.Empty;
    }
}
