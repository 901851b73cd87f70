// A client program of the component: mono Example.exe USER PASSWORD [START_ARG...]
using System;
using System.Collections.Generic;
using PrinoVio;
using PrinoVio.Enumeration;
using PrinoVio.Service;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] Args)
        {
            // User and password are required because Args[0] and Args[1] are read unchecked
            // further down.
            if (Args.Length < 2)
            {
                Console.WriteLine("Usage: mono Example.exe USER PASSWORD [START_ARG...]");
                return;
            }
            // With only user and password given, StartArgs stays null and Init gets null. "u p a
            // b" gives StartArgs { "a", "b" }.
            string[] StartArgs = null;
            if (Args.Length > 2)
            {
                StartArgs = new string[Args.Length - 2];
                Array.Copy(Args, 2, StartArgs, 0, StartArgs.Length);
            }

            RENSATRAComClass Com = new RENSATRAComClass();
            // Subscribed before Init so that no out cause is missed. HostTests waits for the
            // "LoginOut: LinkLost" line this prints.
            Com.LoginOut += delegate (EnumerationOutCauses OutCode)
            {
                Console.WriteLine("LoginOut: " + OutCode);
            };
            Com.Init(StartArgs, 1, "1.0", 5);
            // HostTests expects this to be the first line the program writes, so nothing may print
            // before it.
            Console.WriteLine("ServiceLoc: " + Com.ServiceLoc);
            foreach (string Name in new string[] { "Title", "HelpLink", "Website", "Theme", "AdLink", "AnnounceLink" })
            {
                Console.WriteLine("OEM " + Name + ": " + Com.GetOEM(Name));
            }
            PrintAnnounces("Pop-up announcement", Com.Announce_Pop);
            PrintAnnounces("Announcement", Com.Announces_NoPop);

            EnumerationLoginStatus Status = Com.Login(Args[0], Args[1], "Example");
            Console.WriteLine("Login: " + Status + ", UserName " + Com.UserName + ", UserType " + Com.UserType + ", ExpTime " + Com.ExpTime);
            Console.WriteLine("Check: " + Com.Check(Args[0], Args[1], "Example"));
            // HostTests waits for this exact text before stopping the host.
            Console.WriteLine("Press Enter to sign out.");
            Console.ReadLine();
            Console.WriteLine("Out: " + Com.Out(Args[0], Args[1], "Example"));
            Com.End();
        }

        private static void PrintAnnounces(string Kind, List<AnnounceItem> Announces)
        {
            // Either announcement list may be null, and then nothing is printed for it.
            if (Announces == null)
                return;
            foreach (AnnounceItem Item in Announces)
            {
                Console.WriteLine(Kind + ": " + Item.Context + " " + Item.Url);
            }
        }
    }
}
