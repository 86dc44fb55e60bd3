namespace ZaldaDor.Net
{
    /// <summary>
    /// Requests a role sends from inside a room.
    /// </summary>
    public static class CRoomOutMsg
    {
        public enum Cmd
        {
            // Back to the lobby.
            EXIT_REQ = 100,
            // The host shares wedding candies with the room.
            MASTER_SHARE_REQ = CustomClient.CustomClient_REQUEST_GIVE_CANDIES,
        }
    }
}
