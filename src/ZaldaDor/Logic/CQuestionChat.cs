namespace ZaldaDor.Logic
{
    /// <summary>
    /// The c question chat.
    /// </summary>
    public class CQuestionChat
    {
        /// <summary>
        /// Gets or sets the chat time.
        /// </summary>
        public string ChatTime { get; set; }

        /// <summary>
        /// Gets or sets the chat content.
        /// </summary>
        public string ChatContent { get; set; }

        /// <summary>
        /// Gets or sets the role send chat.
        /// </summary>
        public int RoleSendChat { get; set; }
    }
}
