// Starts the game: opens the garage and plays the commands read from standard input, one a line,
// until the input ends or the game quits. Saves go to ./saves.
using System;

public static class Program
{
    public static void Main()
    {
        Host host = new Host();
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            host.Run(line);
        }
    }
}
