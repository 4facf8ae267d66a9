// Stand-in for the phone: runs the app and takes the user's commands from standard input, one a line.
using System;

namespace StandIn
{
    public static class Program
    {
        public const string EndOfScreen = "----";

        public static int Main()
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            var handset = new Handset();
            Console.WriteLine(handset.Start());
            Console.WriteLine(EndOfScreen);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                if (line == "quit") break;
                Console.WriteLine("> " + line);
                Console.WriteLine(handset.Do(line));
                Console.WriteLine(EndOfScreen);
            }
            return 0;
        }
    }
}
