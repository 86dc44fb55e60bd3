// Stand-in for the game's servers: one client's TCP link in the client's own wire format
// (src/ZaldaDor/Net/CNetMsgHelp.cs): frames end with 0xEE 0xEE, any 0xEE inside is followed by 0,
// and a 4-byte header gives the length of the NetEncrypt-ed key that precedes the encrypted body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using ZaldaDor.Net;

public class CServerLink
{
    const byte END_MARK = 0xEE;
    const uint LABOR = 0xEEBCEEBC;

    TcpClient m_Client;
    byte[] m_Key;
    public long UserID;
    public string Account;
    // When the player linked: the online time awards count from it.
    public readonly DateTime Since = DateTime.Now;

    public CServerLink(TcpClient client)
    {
        m_Client = client;
        m_Key = Guid.NewGuid().ToByteArray();
    }

    public void Close()
    {
        m_Client.Close();
    }

    /// <summary>
    /// Reads frames until the link closes and hands each body to onMsg.
    /// </summary>
    public void Run(Action<CServerLink, byte[]> onMsg)
    {
        List<byte> frame = new List<byte>();
        byte[] buf = new byte[4096];
        try
        {
            Stream stream = m_Client.GetStream();
            int n;
            while ((n = stream.Read(buf, 0, buf.Length)) > 0)
            {
                for (int i = 0; i < n; ++i)
                {
                    frame.Add(buf[i]);
                    int c = frame.Count;
                    if (END_MARK == buf[i] && c >= 2 && END_MARK == frame[c - 2])
                    {
                        onMsg(this, Decode(frame));
                        frame.Clear();
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        m_Client.Close();
    }

    static byte[] Decode(List<byte> frame)
    {
        BetterList<byte> raw = new BetterList<byte>();
        for (int i = 0; i < frame.Count - 2; ++i)
        {
            raw.Add(frame[i]);
            if (END_MARK == frame[i])
            {
                ++i;
            }
        }
        int keyLen = (int)~(BitConverter.ToUInt32(raw.buffer, 0) ^ LABOR);
        raw.RemoveRange(0, 4);
        if (0 == keyLen)
        {
            return raw.ToArray();
        }
        BetterList<byte> key = new BetterList<byte>();
        NetEncrypt.Decrypt(ref key, raw, keyLen, BitConverter.GetBytes(LABOR));
        raw.RemoveRange(0, keyLen);
        BetterList<byte> body = new BetterList<byte>();
        NetEncrypt.Decrypt(ref body, raw, key.ToArray());
        return body.ToArray();
    }

    /// <summary>
    /// Sends one message body, encrypted with this link's key.
    /// </summary>
    public void Send(CWireWriter msg)
    {
        BetterList<byte> key = new BetterList<byte>();
        NetEncrypt.Encrypt(ref key, BetterList<byte>.Create(m_Key), BitConverter.GetBytes(LABOR));
        BetterList<byte> body = new BetterList<byte>();
        NetEncrypt.Encrypt(ref body, BetterList<byte>.Create(msg.ToArray()), m_Key);
        List<byte> raw = new List<byte>(BitConverter.GetBytes(~(uint)key.size ^ LABOR));
        raw.AddRange(key.ToArray());
        raw.AddRange(body.ToArray());
        List<byte> frame = new List<byte>();
        foreach (byte b in raw)
        {
            frame.Add(b);
            if (END_MARK == b)
            {
                frame.Add(0);
            }
        }
        frame.Add(END_MARK);
        frame.Add(END_MARK);
        try
        {
            lock (this)
            {
                m_Client.GetStream().Write(frame.ToArray(), 0, frame.Count);
            }
        }
        catch (Exception)
        {
            m_Client.Close();
        }
    }
}

/// <summary>
/// Writes a message body: little-endian numbers, strings as a byte length (with the 2-byte end)
/// then UTF-16 characters and a 0 char, custom units as CDataArray writes them.
/// </summary>
public class CWireWriter
{
    MemoryStream m_Stream = new MemoryStream();
    BinaryWriter m_Writer;

    public CWireWriter(short msgID)
    {
        m_Writer = new BinaryWriter(m_Stream);
        m_Writer.Write(msgID);
    }

    public CWireWriter Byte(byte v) { m_Writer.Write(v); return this; }
    public CWireWriter Short(short v) { m_Writer.Write(v); return this; }
    public CWireWriter Int(int v) { m_Writer.Write(v); return this; }
    public CWireWriter Long(long v) { m_Writer.Write(v); return this; }

    public CWireWriter Str(string v)
    {
        m_Writer.Write((short)(v.Length * 2 + 2));
        m_Writer.Write(Encoding.Unicode.GetBytes(v));
        m_Writer.Write((short)0);
        return this;
    }

    // A fixed field of the given number of UTF-16 characters, cut or padded with 0 chars.
    public CWireWriter Fixed(string v, int chars)
    {
        byte[] b = new byte[chars * 2];
        Encoding.Unicode.GetBytes(v, 0, System.Math.Min(v.Length, chars), b, 0);
        m_Writer.Write(b);
        return this;
    }

    /// <summary>
    /// A CDataArray: count, then a type byte and the value for each unit.
    /// </summary>
    public CWireWriter Units(params object[] units)
    {
        Short((short)units.Length);
        foreach (object u in units)
        {
            if (u is byte) { Byte(0).Byte((byte)u); }
            else if (u is short) { Byte(1).Short((short)u); }
            else if (u is int) { Byte(2).Int((int)u); }
            else if (u is float) { Byte(3); m_Writer.Write((float)u); }
            else if (u is string) { Byte(5).Str((string)u); }
            else if (u is long) { Byte(6).Long((long)u); }
            else { Byte(7); m_Writer.Write((double)u); }
        }
        return this;
    }

    public byte[] ToArray()
    {
        m_Writer.Flush();
        return m_Stream.ToArray();
    }
}

/// <summary>
/// Reads a message body written by the client's Help.Push and CDataArray.ToStream.
/// </summary>
public class CWireReader
{
    BinaryReader m_Reader;

    public CWireReader(byte[] body)
    {
        m_Reader = new BinaryReader(new MemoryStream(body));
    }

    public bool More() { return m_Reader.BaseStream.Position < m_Reader.BaseStream.Length; }
    public byte Byte() { return m_Reader.ReadByte(); }
    public short Short() { return m_Reader.ReadInt16(); }
    public int Int() { return m_Reader.ReadInt32(); }
    public long Long() { return m_Reader.ReadInt64(); }

    public string Str()
    {
        string v = Encoding.Unicode.GetString(m_Reader.ReadBytes(Short()));
        int end = v.IndexOf('\0');
        return end < 0 ? v : v.Substring(0, end);
    }

    public List<object> Units()
    {
        List<object> units = new List<object>();
        Short();
        while (More())
        {
            switch (Byte())
            {
                case 0: units.Add(Byte()); break;
                case 1: units.Add(Short()); break;
                case 2: units.Add(Int()); break;
                case 3: units.Add(m_Reader.ReadSingle()); break;
                case 4: units.Add(m_Reader.ReadBytes(Short())); break;
                case 5: units.Add(Str()); break;
                case 6: units.Add(Long()); break;
                case 7: units.Add(m_Reader.ReadDouble()); break;
                case 8: units.Add(m_Reader.ReadBytes(12)); break;
                default: units.Add(m_Reader.ReadBytes(16)); break;
            }
        }
        return units;
    }
}
