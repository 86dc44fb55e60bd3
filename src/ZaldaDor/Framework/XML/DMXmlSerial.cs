/*
 * Describes a span of an original string by start offset and length, so text such as an attribute
 * value can be referenced without copying. FromString spans a whole string. The indexer reads
 * relative to the start, EqualString compares the span in place, and RealText turns the span into
 * a string only when asked.
 */
using UnityEngine;

namespace ZaldaDor.Framework.XML
{
    // e.g. Prop="123"
    public class DMXmlSerial
    {
        /// <summary>
        /// Offset of the span's first character in m_stringOrg; callers set it and m_length after
        /// construction.
        /// </summary>
        public int m_start;
        public int m_length;

        private string m_stringOrg;

        public DMXmlSerial( string strOrg )
        {
            m_stringOrg = strOrg;
        }

        // 指向整个串
        public static DMXmlSerial FromString( string strFull )
        {
            DMXmlSerial serial = new DMXmlSerial();

            serial.m_start = 0;

            // A null source becomes an empty span, so RealText still has a string to read.
            if ( strFull != null )
            {
                serial.m_stringOrg = strFull;
                serial.m_length = strFull.Length;
            }
            else
            {
                serial.m_stringOrg = string.Empty;
                serial.m_length = 0;
            }

            return serial;
        }

        /// <summary>
        /// Built through the string constructor over an empty source, so m_length stays 0 and
        /// RealText returns an empty string.
        /// </summary>
        public static DMXmlSerial Empty = new DMXmlSerial( string.Empty );

        private DMXmlSerial() { }

        public string RealText
        {
            get 
            {
                // Clamps the length to the characters left after m_start. For example, a source of
                // length 10 with start 6 and length 8 gives lenMax 4 and returns Substring(6, 4).
                int lenMax = Mathf.Min(m_length, m_stringOrg.Length - m_start);

                // A span covering the whole source returns the original instance instead of a
                // copy.
                if (lenMax == m_stringOrg.Length)
                {
                    return m_stringOrg;
                }
                else if ( lenMax > 0 )
                {
                    return m_stringOrg.Substring(m_start, lenMax);    
                }
                
                return string.Empty;
                
            }
            private set { }
        }

        public bool EqualString( string other )
        {
            // Lengths are checked first, so string.Compare only has to look at m_length
            // characters. A null other throws here.
            if (m_length != other.Length)
            {
                return false;
            }

            return 0 == string.Compare( m_stringOrg, m_start, other, 0, m_length );
        }

        public char this[ int i ]
        {
            get
            {
                // i is relative to the span start, so index 0 reads m_stringOrg[m_start].
                return m_stringOrg[i + m_start];
            }
            private set { }
        }
    }

} // end of namespace
