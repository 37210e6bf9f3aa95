// The start: `dotnet run --project example -- [--scene gameplay|payment|menu] [--platform Android|...]
// [scene options]`, then input lines on stdin (see Host).
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args);
        Host.Loop(System.Console.In);
    }
}
