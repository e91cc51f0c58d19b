// Stand-in for an SMP module (a SELVINEX robot module) reached over TCP: the program that starts one.
// Usage: ModuleStub <port> [address]  -  listens on 127.0.0.1:<port> until standard input closes.
using System;

namespace ModuleStub
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port;
            byte address = Module.DEFAULT_ADDRESS;
            if (args.Length < 1 || !int.TryParse(args[0], out port) || (args.Length > 1 && !byte.TryParse(args[1], out address)))
            {
                Console.Error.WriteLine("Usage: ModuleStub <port> [address]");
                return 2;
            }

            using (var module = new Module(port, address))
            {
                Console.WriteLine("SMP module {0} listening on 127.0.0.1:{1}", address, module.Port);
                while (Console.In.ReadLine() != null)
                {
                }
            }
            return 0;
        }
    }
}
