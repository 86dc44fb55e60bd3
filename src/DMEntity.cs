/// <summary>
/// Entity values the scripts compare with: a role's sex as GetSex gives it (0 a boy).
/// </summary>
public class DMEntity
{
    public static class ENTITY_SEX
    {
        public const int SEX_BOY = 0;
    }
}
