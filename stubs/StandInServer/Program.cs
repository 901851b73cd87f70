// The stand-in program: mono StandInServer.exe PORT [WWWROOT]. It plays the vendor's web server on
// PORT until it is stopped.
using System;
using System.IO;
using System.Threading;

namespace StandInServer
{
    public static class Program
    {
        public static void Main(string[] Args)
        {
            if (Args.Length < 1)
            {
                Console.WriteLine("Usage: mono StandInServer.exe PORT [WWWROOT]");
                return;
            }
            int Port = Int32.Parse(Args[0]);
            string WwwRoot = Args.Length > 1 ? Args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "www");
            new VendorServer(Port, WwwRoot).Start();
            Console.WriteLine("Vendor stand-in: http_proxy=http://127.0.0.1:" + Port + ", files from " + WwwRoot);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
