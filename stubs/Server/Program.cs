// Stand-in for the collaboration web service, its sign-in service and the NAS file service:
// a console program that serves them on 127.0.0.1 from the records of a seed file.
using System;
using System.IO;
using System.Threading;

namespace StubServer
{
    public static class Program
    {
        /// <summary>
        /// StubServer PORT [SEED [NASFOLDER]] : serves until stdin closes or the process is stopped
        /// </summary>
        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string seed = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json");
            Server server = new Server(File.ReadAllText(seed), args.Length > 2 ? args[2] : null);
            server.Start(port);
            Console.WriteLine("listening on 127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
