// The program's start: written by the lobby issue.
public static class Program
{
    public static void Main(string[] args)
    {
    }
}
