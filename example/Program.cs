using System;

// dotnet run --project example -- GAME [MODE], then one command a line (see README.md).
public static class Program
{
    public static int Main(string[] args)
    {
        if (!Start.Begin(args.Length > 0 ? args[0] : "", args.Length > 1 ? args[1] : "NEW_GAME")) return 1;
        string line;
        while ((line = Console.ReadLine()) != null) Start.Execute(line);
        return 0;
    }
}
