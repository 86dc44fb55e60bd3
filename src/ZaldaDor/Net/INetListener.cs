/*
 * Subclasses must handle incoming server messages, and they may override the hooks for link
 * success and disconnection.
 */
using ZaldaDor.Net.Protocol;

namespace ZaldaDor.Net
{
    //for net logic

    public abstract class INetListener
    {
        public abstract void OnReceiverMsg(INetMsgBaseS2C msgFromS);

        public virtual void OnLinkSuccess()
        {

        }

        public virtual void OnLinkUnConnected()
        {

        }
    }
}
