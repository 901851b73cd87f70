using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PrinoVio.Enumeration;
using PrinoVio.Service;
using StandInServer;
using Xunit;

namespace PrinoVio.Tests
{
    /// <summary>
    /// The vendor's stand-in, on a free port, serving the data that ships beside it.
    /// </summary>
    public class VendorFixture : IDisposable
    {
        public readonly VendorServer Server;
        public readonly int Port = FreePort();

        public VendorFixture()
        {
            // The vendor files are read from the www folder beside the test assembly.
            Server = new VendorServer(Port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "www"));
            Server.Start();
        }

        public static int FreePort()
        {
            TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
            Listener.Start();
            int Port = ((IPEndPoint)Listener.LocalEndpoint).Port;
            Listener.Stop();
            return Port;
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    public class VendorTests : IClassFixture<VendorFixture>
    {
        private readonly RENSATRAComClass _Com = new RENSATRAComClass();

        public VendorTests(VendorFixture Vendor)
        {
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Vendor.Port);
            // These statics outlive a component, so they are cleared to keep an earlier test's
            // values from showing here.
            DataService.OEM = null;
            DataService.Announces_Pop = null;
            DataService.Announces_NoPop = null;
        }

        [Fact]
        public void InitReadsOemAndAnnouncementsFromTheVendor()
        {
            // No valid start argument is given, so the component works against the vendor only.
            _Com.Init_VB("-debug -x", 1, "1.0", 60);
            try
            {
                Assert.Equal(EnumerationServerLoc.Remote, _Com.ServiceLoc);
                Assert.Equal("Stand-in Title", _Com.GetOEM("tItLe"));
                Assert.Equal("Blue", _Com.GetOEM("THEME"));
                Assert.Equal("http://login.vendor.example/announce.json", _Com.GetOEM("AnnounceLink"));
                // An unknown name gives null.
                Assert.Null(_Com.GetOEM("NoSuchName"));
                // Assert.Equal on sequences also checks order, so the lists must keep the vendor's
                // order.
                Assert.Equal(new string[] { "Pop-up announcement" }, _Com.Announce_Pop.ConvertAll(delegate (AnnounceItem Item) { return Item.Context; }));
                Assert.Equal(new string[] { "Listed announcement", "Second listed announcement" }, _Com.Announces_NoPop.ConvertAll(delegate (AnnounceItem Item) { return Item.Context; }));
            }
            finally
            {
                _Com.End();
            }
        }

        [Fact]
        public void LoginRejectsMissingOrLongNamesAndPasswords()
        {
            // Null start arguments leave the component Remote.
            _Com.Init(null, 1, "1.0", 60);
            try
            {
                Assert.Equal(EnumerationLoginStatus.UserNameEmpty, _Com.Login(null, "secret", "Key"));
                // A 17-character name is rejected like a null one, as UserNameEmpty. The same
                // holds for passwords, as PasswordEmpty.
                Assert.Equal(EnumerationLoginStatus.UserNameEmpty, _Com.Login(new string('u', 17), "secret", "Key"));
                Assert.Equal(EnumerationLoginStatus.PasswordEmpty, _Com.Login("someone", "", "Key"));
                Assert.Equal(EnumerationLoginStatus.PasswordEmpty, _Com.Login("someone", new string('p', 17), "Key"));
            }
            finally
            {
                _Com.End();
            }
        }

        [Fact]
        public void TrialLoginLastsTestSeconds()
        {
            _Com.Init(null, 1, "1.0", 60);
            try
            {
                DateTime Before = DateTime.Now;
                // Test/Test signs in as a trial even though VendorServer refuses every account.
                Assert.Equal(EnumerationLoginStatus.OK, _Com.Login("Test", "Test", "Key"));
                Assert.Equal("Test", _Com.UserName);
                Assert.Equal(EnumerationUserType.Test, _Com.UserType);
                // ExpTime is login time plus the last Init argument, 60 s.
                Assert.InRange(_Com.ExpTime, Before.AddSeconds(60), DateTime.Now.AddSeconds(60));
            }
            finally
            {
                _Com.End();
            }
        }

        [Fact]
        public void VendorRefusesOtherAccounts()
        {
            _Com.Init(null, 1, "1.0", 60);
            try
            {
                // VendorServer answers "0" to checklogin.asp and update.asp. Login fails on that,
                // and Check and Out give false.
                Assert.Equal(EnumerationLoginStatus.UserNameOrPasswordError, _Com.Login("someone", "secret", "Key"));
                Assert.False(_Com.Check("someone", "secret", "Key"));
                Assert.False(_Com.Out("someone", "secret", "Key"));
            }
            finally
            {
                _Com.End();
            }
        }

        [Fact]
        public void UnreachableVendorTimesOutLoginAndPassesCheckAndOut()
        {
            _Com.Init(null, 1, "1.0", 60);
            try
            {
                // The proxy is changed after Init, so Init still read from the vendor. The new
                // port has no listener.
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + VendorFixture.FreePort());
                // An unreachable vendor fails Login with TimeOut, yet Check and Out give true.
                Assert.Equal(EnumerationLoginStatus.TimeOut, _Com.Login("someone", "secret", "Key"));
                Assert.True(_Com.Check("someone", "secret", "Key"));
                Assert.True(_Com.Out("someone", "secret", "Key"));
            }
            finally
            {
                _Com.End();
            }
        }

        [Fact]
        public void TrialRaisesTimeEndUntilEnd()
        {
            List<EnumerationOutCauses> Causes = new List<EnumerationOutCauses>();
            _Com.LoginOut += delegate (EnumerationOutCauses OutCode)
            {
                lock (Causes)
                    Causes.Add(OutCode);
            };
            // A 1-second trial, so TimeEnd is awaited for up to 10 s.
            _Com.Init(null, 1, "1.0", 1);
            Assert.Equal(EnumerationLoginStatus.OK, _Com.Login("Test", "Test", "Key"));
            DateTime Until = DateTime.Now.AddSeconds(10);
            while (DateTime.Now < Until && !Causes.Contains(EnumerationOutCauses.TimeEnd))
                Thread.Sleep(100);
            Assert.Contains(EnumerationOutCauses.TimeEnd, Causes);

            _Com.End();
            int CountAtEnd = Causes.Count;
            // 2.5 s spans more than two trial periods, and no cause may be raised after End.
            Thread.Sleep(2500);
            Assert.Equal(CountAtEnd, Causes.Count);
        }
    }
}
