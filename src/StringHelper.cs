/// <summary>
/// String helpers of the UI scripts.
/// </summary>
public static class StringHelper
{
    public static string StringFormat(string format, params object[] args)
    {
        return string.Format(format, args);
    }
}
