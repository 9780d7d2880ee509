// The start: launches the app as Android does (an optional push url as the first argument), then reads commands from standard input and prints the screen after each.
using System;

namespace AndroidHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var screen = Screen.Start(args.Length > 0 ? args[0] : "");
            Console.Out.Write(screen.Show());
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                if (Console.IsInputRedirected)
                {
                    Console.Out.WriteLine("> " + line);
                }
                Console.Out.Write(screen.Do(line));
                if (line.Trim() == "quit")
                {
                    Console.Out.WriteLine();
                    return;
                }
            }
            screen.Do("quit");
        }
    }
}
