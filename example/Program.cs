using System;

/// <summary>
/// The start: does the host's part that Unity does. It loads the scene MainMenu, runs frames and
/// reads one command a line from standard input (see README).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string dataDir = "./save";
        for (int i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--data")
                dataDir = args[i + 1];

        Host.Start(dataDir);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Host.Command(line))
                break;
        }
        return 0;
    }
}
