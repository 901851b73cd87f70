// The stand-in program: mono StandInServer.exe PORT [WWWROOT] [USER PASSWORD]. Until it is stopped,
// it plays the vendor's web server on PORT and the local host program, whose start argument it
// prints; the host signs the component in as USER.
using System;
using System.IO;
using System.Threading;

namespace StandInServer
{
    public static class Program
    {
        public static void Main(string[] Args)
        {
            if (Args.Length < 1 || Args.Length > 4)
            {
                Console.WriteLine("Usage: mono StandInServer.exe PORT [WWWROOT] [USER PASSWORD]");
                return;
            }
            int Port = Int32.Parse(Args[0]);
            bool HasWwwRoot = Args.Length == 2 || Args.Length == 4;
            string WwwRoot = HasWwwRoot ? Args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "www");
            string UserName = Args.Length > 2 ? Args[Args.Length - 2] : "";
            string Password = Args.Length > 2 ? Args[Args.Length - 1] : "";

            new VendorServer(Port, WwwRoot).Start();
            Console.WriteLine("Vendor stand-in: http_proxy=http://127.0.0.1:" + Port + ", files from " + WwwRoot);
            HostServer Host = new HostServer(UserName, Password, WwwRoot);
            Host.Start();
            Console.WriteLine("Host stand-in start argument:");
            Console.WriteLine(Host.StartArg);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
