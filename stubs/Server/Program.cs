// Stand-in for the app's back end: runs BackEnd on 127.0.0.1 (--port N, default 8090) until killed.
using System;
using System.Threading;

namespace StubServer
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            int port = 8090;
            int i = Array.IndexOf(args, "--port");
            if (i >= 0 && i + 1 < args.Length)
                port = int.Parse(args[i + 1]);
            using (BackEnd backEnd = new BackEnd(port))
            {
                backEnd.Start();
                Console.WriteLine(backEnd.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
