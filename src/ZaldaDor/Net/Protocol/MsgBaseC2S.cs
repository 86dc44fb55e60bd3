/*
 * Client-to-server messages serialize as a 2-byte message ID followed by their fields. Each
 * subclass supplies its ID and calls the base Serial first, so the ID always leads the body.
 */
using System;


namespace ZaldaDor.Net.Protocol
{
    /// <summary>
    /// C2S基础消息
    /// </summary>
    public abstract class INetMsgBaseC2S
    {
        public short GetMsgID()
        {
            // The enum value is narrowed to 16 bits for the wire.
            return (short)GetC2SMsgID();
        }
        public virtual void Serial(ref BetterList<byte> buffer)
        {
            ZaldaDor.Net.Help.Push(ref buffer, GetMsgID());
        }

        public abstract enumC2S GetC2SMsgID();
    }



    /// <summary>
    ///  向服务器请求注册用户
    /// </summary>
    public class CMsgAccRegister : INetMsgBaseC2S
    {
        public System.String account;                // 帐号
        public System.String secrte;                 // 密码

        public override enumC2S GetC2SMsgID()
        {
            return enumC2S.CLIENT_REGISTER;
        }

        /// <summary>
        /// Both strings go through Help.Push, so each is length-prefixed, zero-terminated and
        /// truncated to 128 and 32 chars, and neither may be null. An account of "ab" adds 8 bytes
        /// after the 2-byte ID.
        /// </summary>
        public override void Serial(ref BetterList<byte> buffer)
        {
            base.Serial(ref buffer);
            ZaldaDor.Net.Help.Push(ref buffer, account, 128);
            ZaldaDor.Net.Help.Push(ref buffer, secrte, 32);
        }
    };


    /// <summary>
    /// 客户端向服务器发送注册码
    /// </summary>
    public class CMsgActivationCode : INetMsgBaseC2S
    {
        public string activationCode;


        public override enumC2S GetC2SMsgID()
        {
            return enumC2S.CLIENT_ACTIVATION_CODE;
        }

        public override void Serial(ref BetterList<byte> buffer)
        {
            base.Serial(ref buffer);

            // The code is written as a field of at most 32 chars, with a length prefix and a
            // terminator, and it must not be null.
            ZaldaDor.Net.Help.Push(ref buffer, activationCode, 32);
        }
    };


    /// <summary>
    /// 客户端给服务器发送自定义数据
    /// </summary>
    public class CMsgCustom : INetMsgBaseC2S
    {
        public CDataArray dataArray;

        public override enumC2S GetC2SMsgID()
        {
            return enumC2S.CLIENT_CUSTOM;
        }

        public override void Serial(ref BetterList<byte> buffer)
        {
            base.Serial(ref buffer);

            // With no data array, the message is only the 2-byte ID.
            if (null != dataArray)
            {
                dataArray.ToStream(ref buffer);
            }

        }
    }
}
