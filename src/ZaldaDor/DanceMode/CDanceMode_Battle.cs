namespace ZaldaDor.DanceMode
{
    /// <summary>
    /// Battle: the master and the challenger duel each section on the centre spots, as in the
    /// normal mode; the result ranks by sections won, then by score.
    /// </summary>
    public class CDanceMode_Battle : CDanceMode_Normal
    {
    }
}
