/// <summary>
/// Resource calls the pages make; the language is the one CResourceFuncAdapter reports.
/// </summary>
public static class DMResourceInterface
{
    public static string GetCurrentLanguage()
    {
        return CResourceFuncAdapter.GetCurrentLanguage();
    }
}
