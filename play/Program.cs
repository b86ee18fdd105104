using System;

/// <summary>
/// The start: builds and loads the farm scene on the engine stand-in, with PlayerPrefs kept in the
/// file named by the first argument (farm.prefs by default), then reads commands from standard
/// input, one a line, echoing each as "> line". The end of the input acts as quit.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        FarmHost host = new FarmHost(args.Length > 0 ? args[0] : "farm.prefs");
        string line;
        while (!host.Ended && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.Write(host.Run(line));
        }
        host.Run("quit");
    }
}
