/*
 * Carries one queued gift animation: its path, its duration and its display text.
 */
namespace ZaldaDor.Logic
{
    public class CGiftResultInfo
    {
        public string Animate;
        public float aniTime;
        public string ShowLabel;
    }
}
