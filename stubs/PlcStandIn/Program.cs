// A stand-in for a PLC: starts one protocol's listener on 127.0.0.1 until Enter is pressed.
using System;

namespace PlcStandIn
{
    public static class Program
    {
        /// <summary>
        /// PlcStandIn [mc|fins|hostlink|pclink] [port]
        /// </summary>
        public static int Main(string[] args)
        {
            string proto = args.Length > 0 ? args[0].ToLower() : "mc";
            StandIn s;
            int port;
            switch (proto)
            {
                case "mc": s = new Mc3EStandIn(); port = 5000; break;
                case "fins": s = new FinsStandIn(); port = 9600; break;
                case "hostlink": s = new HostLinkStandIn(); port = 8501; break;
                case "pclink": s = new PcLinkStandIn(); port = 12289; break;
                default:
                    Console.Error.WriteLine("usage: PlcStandIn [mc|fins|hostlink|pclink] [port]");
                    return 1;
            }
            if (args.Length > 1) port = int.Parse(args[1]);
            s.Start(port);
            Console.WriteLine(proto + " stand-in listening on 127.0.0.1:" + s.Port + " (TCP and UDP); Enter stops it");
            if (Console.ReadLine() == null) System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            s.Dispose();
            return 0;
        }
    }
}
