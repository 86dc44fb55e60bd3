/*
 * Splits an incoming byte stream into messages. Bytes pile up in m_recivBuff until two end-flag
 * bytes arrive in a row. The whole block is then formatted, deserialized into a server message and
 * dispatched. Bytes after the pair are fed back in, so one call can yield several messages, and a
 * partial message waits for later calls.
 */
using ZaldaDor.Net.Protocol;
namespace ZaldaDor.Net
{
    public class CNetReceiver
    {
        BetterList<byte> m_recivBuff;
        BetterList<byte> m_TempBuf;

        public CNetReceiver()
        {
            m_recivBuff = new BetterList<byte>();
            m_TempBuf = new BetterList<byte>();
        }

		/// <summary>
		/// nLen is the exclusive end index into buf, not a count from nStartIndex. The recursive
		/// call below passes the same nLen with a later start.
		/// </summary>
		public void OnGetStream( byte[] buf, int nStartIndex, int nLen )
		{
			if (0 >= nLen)
			{
				return;
			}
            bool bFind = false;
            // bFind is seeded from the last stored byte so that a flag pair split across two calls
            // is still found. For example, with the bytes A, flag, flag, B, the block up to the
            // second flag is parsed and B is fed back in.
            if (m_recivBuff.size > 0 && Help.IsEndFlag(m_recivBuff[m_recivBuff.size - 1]))
            {
                bFind = true;
            }
            bool hasFind = false;
            int nIndex = nStartIndex;
            for (; nIndex < nLen; nIndex++)
            {
                byte b = buf[nIndex];
                m_recivBuff.Add(b);
                bool isFlag = Help.IsEndFlag(b);
                if (isFlag)
                {
                    if (bFind)//连续两个标志
                    {
                        hasFind = true;
                        nIndex++;
                        break;
                    }
                }
                bFind = isFlag;
            }
            if (hasFind)
            {
                ParseMessage();
                if (nIndex != nLen)
                {
                    OnGetStream(buf, nIndex, nLen);
                }
            }
		}

        void OnReceiveMsg(BetterList<byte> buffer, int nStartIndex, int nLen)
        {
            m_TempBuf.Clear();
            Help.FormatReceiveNetStream(ref m_TempBuf, buffer, nStartIndex, nLen);
            if (m_TempBuf.buffer != null && m_TempBuf.size > 0)
            {
                INetMsgBaseS2C obj = INetMsgBaseS2C.DeserialFromServer(m_TempBuf.buffer, 0, m_TempBuf.size);
                if(obj != null)
                    CRoot.GetInstance().GetNetService().DispatchMessage(obj);
            }
            else
            {
                IHelp.GetLogManager().LogError("[Error]: OnReceiveMsg Parse Error!");
            }
        }

        void ParseMessage()
        {
            OnReceiveMsg(m_recivBuff, 0, m_recivBuff.size);
            m_recivBuff.Clear();
        }
    }
}
