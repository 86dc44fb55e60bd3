namespace ZaldaDor.Framework.Scene
{
    /// <summary>
    /// A jewel whose effect shows on the model item of a category.
    /// </summary>
    public class CRoleModelItem_JwelData
    {
        public int m_jewelId;
        public int m_catogroy;
    }
}
