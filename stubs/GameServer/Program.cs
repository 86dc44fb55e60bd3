// Stand-in for the game's servers (filled by the net part): serves 127.0.0.1 only.
public static class Program
{
    public static void Main(string[] args)
    {
    }
}
