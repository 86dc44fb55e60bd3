namespace ZaldaDor.Logic
{
    /// <summary>
    /// One material an upgrade in the magic workshop needs: its config id and how many.
    /// </summary>
    public class MagicWSMaterialItem
    {
        public int ConfigId;
        public int Num;
    }
}
