// The host: plays the game's scene on the engine stand-in and turns typed commands, one a line,
// into a person's touches and button presses, printing what the person would then see and hear.
using System;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = "data", scene = "game", server = null;
            int seed = Environment.TickCount;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data": data = args[i + 1]; break;
                    case "--seed": seed = int.Parse(args[i + 1]); break;
                    case "--scene": scene = args[i + 1]; break;
                    case "--server": server = args[i + 1]; break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            Console.Write(Host.Start(data, seed, scene, server, TimeSpan.FromHours(1)));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.Write(Host.Command(line));
                if (line.Trim() == "quit")
                {
                    break;
                }
            }
            Host.Stop();
            return 0;
        }
    }
}
