namespace ZaldaDor.Net
{
    /// <summary>
    /// Requests that start a scripted event.
    /// </summary>
    public enum enumNewGuideTriggerEvent
    {
        // The couple starts the wedding in the marry room.
        RECEIVE_MARRY = CustomClient.CustomClient_REQUEST_BEGIN_MARRAY,
    }
}
