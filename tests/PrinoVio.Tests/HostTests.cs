using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using PrinoVio.Enumeration;
using PrinoVio.Util;
using StandInServer;
using Xunit;

namespace PrinoVio.Tests
{
    /// <summary>
    /// xUnit builds a new instance per test, so each test gets its own component and HostServer.
    /// The VendorServer fixture is shared by the whole class.
    /// </summary>
    public class HostTests : IClassFixture<VendorFixture>, IDisposable
    {
        private readonly RENSATRAComClass _Com = new RENSATRAComClass();
        private readonly HostServer _Host = new HostServer("alice", "secret", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "www"));

        private readonly string _VendorProxy;

        public HostTests(VendorFixture Vendor)
        {
            _VendorProxy = "http://127.0.0.1:" + Vendor.Port;
            // The proxy is process-wide, which is why the assembly runs its tests one at a time.
            WebRequest.DefaultWebProxy = new WebProxy(_VendorProxy);
            _Host.Start();
        }

        public void Dispose()
        {
            _Host.Stop();
        }

        [Fact]
        public void InitSignsInTheHostsUserWithTheHostsOem()
        {
            DateTime Before = DateTime.Now;
            // Init_VB takes the whole command line as one string. The last argument is the seconds
            // added to ExpTime. If Init starts at t and returns at t+2s, ExpTime must lie in
            // [t+60s, t+62s].
            _Com.Init_VB("-debug " + _Host.StartArg, 1, "1.0", 60);
            try
            {
                Assert.Equal(EnumerationServerLoc.Location, _Com.ServiceLoc);
                Assert.Equal("alice", _Com.UserName);
                Assert.Equal("secret", _Com.Password);
                Assert.Equal(EnumerationUserType.User, _Com.UserType);
                Assert.InRange(_Com.ExpTime, Before.AddSeconds(60), DateTime.Now.AddSeconds(60));
                // Names are looked up without regard to case: "title" and "WEBSITE" both match.
                Assert.Equal("Stand-in Title", _Com.GetOEM("title"));
                Assert.Equal("http://login.vendor.example/help.html", _Com.GetOEM("HelpLink"));
                Assert.Equal("http://login.vendor.example/", _Com.GetOEM("WEBSITE"));
                Assert.Equal("Blue", _Com.GetOEM("Theme"));
                // With the host reached, AdLink is "about:blank". Without it, the vendor's ad page
                // is used, as the last test shows.
                Assert.Equal("about:blank", _Com.GetOEM("AdLink"));
            }
            finally
            {
                _Com.End();
            }
        }

        [Fact]
        public void ClientProgramGetsLinkLostAndLivesOnWhenTheHostGoesAway()
        {
            // The path is quoted so a base folder with spaces still forms one argument.
            ProcessStartInfo Start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Example.exe") + "\" someone secret " + _Host.StartArg);
            Start.UseShellExecute = false;
            Start.RedirectStandardInput = true;
            Start.RedirectStandardOutput = true;
            // DefaultWebProxy set in this process does not carry over to the child, so the proxy
            // is passed through http_proxy.
            Start.EnvironmentVariables["http_proxy"] = _VendorProxy;
            // The timer kills the client after 60 s, so a hung client fails the test instead of
            // blocking the run.
            using (Process Client = Process.Start(Start))
            using (Timer Guard = new Timer(delegate { Client.Kill(); }, null, 60000, Timeout.Infinite))
            {
                // Seeing Location here shows the client reached the host through the start
                // argument.
                Assert.Equal("ServiceLoc: Location", Client.StandardOutput.ReadLine());
                string Line;
                // This skips the OEM and announcement lines. A null line means the client has
                // already exited.
                while ((Line = Client.StandardOutput.ReadLine()) != null && Line != "Press Enter to sign out.")
                {
                }
                // The client is blocked in ReadLine when the link drops. It must report LinkLost
                // while still running.
                _Host.Stop();
                while ((Line = Client.StandardOutput.ReadLine()) != null && Line != "LoginOut: LinkLost")
                {
                }
                Assert.Equal("LoginOut: LinkLost", Line);
                // Enter makes the client call Out and End. Exit code 0 shows it survived the lost
                // link.
                Client.StandardInput.WriteLine();
                Client.WaitForExit();
                Assert.Equal(0, Client.ExitCode);
            }
        }

        [Fact]
        public void StartArgumentThatIsNotHexOrNotAMessageLeavesRemote()
        {
            // This is valid hex that decrypts to bytes which are not a message. "zz" is not hex at
            // all, so neither argument can yield a port.
            string NotAMessage = BinHex.Bytes2Hex(RENSATRAEncrypt.Encrypt(Encoding.ASCII.GetBytes("not a message")));
            _Com.Init(new string[] { "zz", NotAMessage }, 1, "1.0", 60);
            try
            {
                Assert.Equal(EnumerationServerLoc.Remote, _Com.ServiceLoc);
                Assert.Equal("http://login.vendor.example/ad.html", _Com.GetOEM("AdLink"));
            }
            finally
            {
                _Com.End();
            }
        }
    }
}
