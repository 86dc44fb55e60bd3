using System;
using System.Net.Http;

namespace ZaldaDor.Framework.Thread
{
    /// <summary>
    /// HTTP GET of m_url on the web thread; the body is kept for OnEndExcute.
    /// </summary>
    public class CThreadMsgWebGet : IWebGetMsgBase
    {
        static HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        byte[] m_Buffer;

        public override byte[] GetBuffer()
        {
            return m_Buffer;
        }

        public override int GetSize()
        {
            return null != m_Buffer ? m_Buffer.Length : 0;
        }

        public override void OnBackGroundExcute()
        {
            m_Buffer = null;
            try
            {
                m_Buffer = s_Client.GetByteArrayAsync(m_url).Result;
            }
            catch (Exception)
            {
                SetFailded();
            }
        }
    }
}
