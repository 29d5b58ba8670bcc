// Stands in for the game's server ("Atlas"): the console program that starts it on 127.0.0.1 at the port given on its command line.
using System;
using System.IO;
using System.Threading;

namespace StandIn.Server
{
    /// <summary>
    /// Usage: Server PORT [--refuse-install] [--data DIR]. Runs until Ctrl+C or the process is ended.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0;
            bool refuseInstall = false;
            string dataDirectory = Path.Combine(AppContext.BaseDirectory, "data");

            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--refuse-install")
                {
                    refuseInstall = true;
                }
                else if (args[i] == "--data" && i + 1 < args.Length)
                {
                    dataDirectory = args[++i];
                }
                else if (!int.TryParse(args[i], out port))
                {
                    return Usage("unknown argument: " + args[i]);
                }
            }

            if (port <= 0 || port > 65535)
            {
                return Usage("a port is needed");
            }

            var server = new StandInServer(port, dataDirectory);
            if (refuseInstall)
            {
                server.State.Settings["refuse_install"] = true;
            }
            try
            {
                server.Start();
            }
            catch (System.Net.HttpListenerException e)
            {
                Console.Error.WriteLine("cannot listen on {0}: {1}", server.BaseUrl, e.Message);
                return 1;
            }
            Console.WriteLine("Server stand-in listening on {0} (data: {1})", server.BaseUrl, dataDirectory);

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.WaitOne();
            server.Stop();
            return 0;
        }

        private static int Usage(string error)
        {
            Console.Error.WriteLine(error);
            Console.Error.WriteLine("usage: Server PORT [--refuse-install] [--data DIR]");
            return 2;
        }
    }
}
