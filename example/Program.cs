// The start: `dotnet run --project example -- [--scene gameplay|payment|menu] [--platform Android|...]
// [scene options]`, then input lines on stdin (see Host).
public static class Program
{
    public static void Main(string[] args)
    {
        try { Host.Start(args); }
        catch (System.ArgumentException e) { System.Console.Error.WriteLine(e.Message); System.Environment.Exit(2); }
        Host.Loop(System.Console.In);
    }
}
