using System;
using System.Threading;

namespace ApiServer
{
    public static class Program
    {
        /// <summary>
        /// Serves the stand-in on the prefix given as the first argument, by default
        /// http://127.0.0.1:5080/api/, until the process is ended.
        /// </summary>
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/api/";
            using (var server = new ApiServer(AppDomain.CurrentDomain.BaseDirectory))
            {
                server.Start(prefix);
                Console.WriteLine("Stand-in service on " + prefix + " (Ctrl+C ends it)");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
