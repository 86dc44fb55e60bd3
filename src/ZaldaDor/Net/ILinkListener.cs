/*
 * Abstract callbacks a link uses to report connection success or failure.
 */
using ZaldaDor;

namespace ZaldaDor.Net
{
    public abstract class ILinkListener
    {
        public abstract void OnLinkSuccess();
        public abstract void OnLinkFailed();
    }
}
