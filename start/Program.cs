// The start: does the engine's part and no more (filled by the skeleton work).
public static class Program
{
    public static void Main(string[] args)
    {
    }
}
