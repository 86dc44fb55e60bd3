/*
 * Keeps one TCP connection to a server and runs connect, read and write asynchronously, passing
 * received bytes to a receiver and telling a listener when the link comes up or fails. Init closes
 * any earlier client, turns on keep-alive and starts connecting. OnEndConnect stores the client
 * and starts a read loop in which each finished read hands its bytes on and then issues the next
 * read. An error in sending, reading or writing closes the client and calls OnLinkFailed.
 * m_TcpClient is shared by callers and callback threads, and null in it means there is no link.
 */
using System;
using System.Net;
using System.Net.Sockets;


namespace ZaldaDor.Net
{
    /// <summary>
    /// Base for links: keeps the receiver and listener and turns a BetterList slice into a stream
    /// send, while subclasses supply the transport.
    /// </summary>
    public abstract class INetLink
    {
        /// <summary>
        /// Created in the constructor; subclasses feed every block of received bytes into it.
        /// </summary>
        protected CNetReceiver m_Receiver;
        private ILinkListener m_Listener;

        public abstract bool IsValid();
        public abstract bool Init(string serverIP, int port);
        public abstract void Close();
        public abstract bool Send(System.IO.MemoryStream buffer, int nStartIndex, int nSendLen);
        /// <summary>
        /// Returns false for a null buffer or a length of zero or less. Otherwise it copies the
        /// slice into a new stream that starts at zero, which is why the inner Send is given start
        /// index 0.
        /// </summary>
        public bool Send(BetterList<byte> buffer,int nStartIndex,int nSendLen)
        {
            if (null == buffer || 0 >= nSendLen)
            {
                return false;
            }

            System.IO.MemoryStream msBuffer = new System.IO.MemoryStream();
            msBuffer.Write(buffer.ToArray(), nStartIndex, nSendLen);

            return Send(msBuffer, 0, nSendLen);
        }

        public void SetListener(ILinkListener pListener)
        {
            m_Listener = pListener;
        }
        protected ILinkListener GetListener()
        {
            return m_Listener;
        }
        protected INetLink()
        {
            m_Receiver = new CNetReceiver();
            m_Listener = null;
        }

        /// <summary>
        /// Enables TCP keep-alive on the socket; both times are given in milliseconds.
        /// </summary>
        protected static void SetKeepAlive(Socket socket, ulong keepAliveTime, ulong intervalTime)
        {
            int bitLen = 4;
           
            // Twelve bytes holding three 4-byte little-endian values: the on flag, the idle time
            // and the probe interval.
            byte[] inOptionValues = new byte[bitLen * 3];

            ulong[] list = new ulong[3];
            list[0] = 1;
            list[1] = keepAliveTime;
            list[2] = intervalTime;

            int byteSize = 8;
            // Each value is split low byte first. For example, 4000 is 0x0FA0, which gives the
            // bytes A0 0F 00 00.
            for (int i = 0; i < list.Length; ++i)
            {
                inOptionValues[i * bitLen + 3] = (byte)(list[i] >> ((bitLen - 1) * byteSize) & 0xff);
                inOptionValues[i * bitLen + 2] = (byte)(list[i] >> ((bitLen - 2) * byteSize) & 0xff);
                inOptionValues[i * bitLen + 1] = (byte)(list[i] >> ((bitLen - 3) * byteSize) & 0xff);
                inOptionValues[i * bitLen + 0] = (byte)(list[i] >> ((bitLen - 4) * byteSize) & 0xff);
            }

            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, inOptionValues);
            // The plain option reads only the on flag; the times (in ms) are set in seconds.
            socket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.TcpKeepAliveTime, (int)(keepAliveTime / 1000));
            socket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.TcpKeepAliveInterval, (int)(intervalTime / 1000));
        }

    }


    /// <summary>
    /// 网络连接
    /// </summary>
    public class CNetLink
        : INetLink
    {
        /// <summary>
        /// Upper limit on the bytes taken by a single read.
        /// </summary>
        const int BUFFER_LEN = 4 * 1024;    // 每次传输的默认缓冲区大小 4K

        TcpClient m_TcpClient = null;
        /// <summary>
        /// Shared by every read, so its contents are valid only until the next BeginRead.
        /// </summary>
        byte[] m_Buffer;

        /// <summary>
        /// True only while Close runs, so a read callback fired by the close can return quietly.
        /// </summary>
        bool m_beforeClose = false;

        public CNetLink():base()
        {
            m_TcpClient = null;
            m_Buffer = new byte[BUFFER_LEN];
        }

        public override bool IsValid()
        {
            if (null == m_TcpClient)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 连接服务器
        /// </summary>
        public override bool Init(string serverIP,int port)
        {
            // Dropping the old client first means its read callbacks fail the AsyncState check in
            // OnEndReadBytes.
            Close();

            TcpClient tcpClient = new TcpClient();
            // Starts probing after 4 s of idle time and repeats every 2 s.
            SetKeepAlive(tcpClient.Client, 4000, 2000);

            try
            {
                // m_TcpClient stays null until OnEndConnect succeeds, so IsValid and Send fail
                // until then. A true result means only that connecting began, and a bad address
                // string ends in the catch and returns false.
                tcpClient.BeginConnect(IPAddress.Parse(serverIP), port,
                    new AsyncCallback(OnEndConnect), tcpClient);
            }
            catch (Exception)
            {
                m_TcpClient = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        public override void Close()
        {
            // Taken at once, so the read thread and the caller cannot both close one client.
            TcpClient tcpClient = System.Threading.Interlocked.Exchange(ref m_TcpClient, null);
            if (null != tcpClient)
            {
                // Read by OnEndReadBytes, which may run on another thread while the stream is
                // being disposed.
                m_beforeClose = true;

                if(tcpClient.Connected)
                {
                    tcpClient.GetStream().Dispose();
                }

                tcpClient.Close();

                m_beforeClose = false;

                System.GC.Collect();
            }
            
        }

        /// <summary>
        /// 异步发送字节流
        /// </summary>
        public override bool Send(System.IO.MemoryStream buffer,int nStartIndex,int nSendLen)
        {
            if (!IsValid())
            {
                return false;
            }

            try
            {
                System.IO.Stream stream = m_TcpClient.GetStream();

                // The data comes from buffer.ToArray(), so nStartIndex counts from the start of
                // the stream. The stream is passed as state and is disposed in OnEndWriteBytes.
                m_TcpClient.GetStream()
                    .BeginWrite(buffer.ToArray(), nStartIndex, nSendLen, new AsyncCallback(OnEndWriteBytes), buffer);

                stream.Flush();

                return true;
            }
            catch (SocketException e)
            {
                IHelp.GetLogManager().LogAuto(string.Format("[Net SocketException Send]:{0},ErrorCode:{1:D}", e.Message, e.ErrorCode));
            }
            catch (Exception ex)
            {
                IHelp.GetLogManager().LogAuto("[Net Exception Send]:" + ex.Message);
            }
            // The client is dropped before the listener is told, so a handler that calls Init
            // starts from a clean state.
            Close();
            if (GetListener() != null)
            {
                GetListener().OnLinkFailed();
            }
            return false;
        }


        void OnEndConnect(IAsyncResult ar)
        {
            try
            {
                TcpClient tcpClient = ar.AsyncState as TcpClient;

                // The client's own Connected flag decides the outcome, and the listener gets
                // exactly one of success or failure.
                bool bSuccess = (null != tcpClient.Client && tcpClient.Connected);

                if (bSuccess)
                {
                    m_TcpClient = tcpClient;

                    tcpClient.EndConnect(ar);
                    m_TcpClient.GetStream().BeginRead(m_Buffer, 0, BUFFER_LEN, new AsyncCallback(OnEndReadBytes), m_TcpClient);
                }
                // Told only once the client is held, so a send on the news finds the link valid.
                if (null != GetListener())
                {
                    if (bSuccess)
                    {
                        GetListener().OnLinkSuccess();
                    }
                    else
                    {
                        GetListener().OnLinkFailed();
                    }
                }

            }
            catch(Exception e)
            {
                IHelp.GetLogManager().LogAuto("[Net Exception Connect]:" + e.Message);
            }
        }


        void OnEndReadBytes(IAsyncResult ar)
        {
            // Ignores callbacks for a client that has since been closed or replaced, because the
            // state carries the client that started the read.
            if (!IsValid() || ar.AsyncState != m_TcpClient)
            {
                return ;
            }

            int bytesRedLen = 0;

            try
            {
                if (!m_TcpClient.GetStream().CanRead && m_beforeClose)
                {
                    return;
                }

                bytesRedLen = m_TcpClient.GetStream().EndRead(ar);
                // A count of zero means the peer closed the connection, and the link is reported
                // as failed.
                if (0 >= bytesRedLen) // 读取错误
                {
                    Close();
                    if (GetListener() != null)
                    {
                        GetListener().OnLinkFailed();
                    }
                    return;
                }
                // Must come before the next BeginRead, since that read overwrites m_Buffer.
                m_Receiver.OnGetStream(m_Buffer, 0, bytesRedLen); // 得到数据分发
                m_TcpClient.GetStream().BeginRead(m_Buffer, 0, BUFFER_LEN, new AsyncCallback(OnEndReadBytes), m_TcpClient);

                return;
            }
            catch (SocketException e)
            {
                IHelp.GetLogManager().LogAuto(string.Format("[Net SocketException End Read]:{0},ErrorCode:{1:D}", e.Message, e.ErrorCode));
            }
            catch (Exception ex)
            {
                IHelp.GetLogManager().LogAuto("[Net Exception End Read]:" + ex.Message);
            }
            Close();
            if (GetListener() != null)
            {
                GetListener().OnLinkFailed();
            }
            return;
        }

        /// <summary>
        /// 异步发送函数回调函数
        /// </summary>
        void OnEndWriteBytes(IAsyncResult ar)
        {
            try
            {
                m_TcpClient.GetStream().EndWrite(ar);
                // The state is the stream given to BeginWrite, and it is disposed once the write
                // has finished.
                System.IO.MemoryStream ms = (System.IO.MemoryStream)ar.AsyncState;
                if (null != ms)
                {
                    ms.Dispose();
                    ms = null;
                }
                return ;
            }
            catch (SocketException e)
            {
                IHelp.GetLogManager().LogAuto(string.Format("[Net SocketException End Send]:{0},ErrorCode:{1:D}", e.Message, e.ErrorCode));
            }
            catch (Exception ex)
            {
                IHelp.GetLogManager().LogAuto("[Net Exception End Send]:" + ex.Message);
            }
            Close();
            if (GetListener() != null)
            {
                GetListener().OnLinkFailed();
            }
        }
   
        /// <summary>
        /// Checks the live socket rather than only whether a client is held.
        /// </summary>
        public bool IsOnline()
        {
            if(null == m_TcpClient
                || null == m_TcpClient.Client)
            {
                return false;
            }

            // Poll waits 10 microseconds. A socket that is readable yet has nothing available
            // means the peer has closed, so it counts as offline, just as a socket that is no
            // longer Connected does.
            return !((m_TcpClient.Client.Poll(10, SelectMode.SelectRead) && m_TcpClient.Client.Available == 0) || !m_TcpClient.Client.Connected);
        }
    }
}
