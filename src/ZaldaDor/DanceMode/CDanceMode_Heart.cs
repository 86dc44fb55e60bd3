namespace ZaldaDor.DanceMode
{
    /// <summary>
    /// Heart: two teams dance side by side on their own spots and win sections as a team; the
    /// result ranks by sections won, then by score.
    /// </summary>
    public class CDanceMode_Heart : CDanceMode_Normal
    {
        protected override void OnSectionChanged()
        {
        }
    }
}
