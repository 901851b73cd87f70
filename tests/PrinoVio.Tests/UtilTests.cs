using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using IntegratedMarketing.GenericMessage;
using PrinoVio.Util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrinoVio.Tests
{
    /// <summary>
    /// Tests share WebRequest.DefaultWebProxy and DataService statics, so the assembly attribute
    /// turns off parallel runs.
    /// </summary>
    public class UtilTests
    {
        [Fact]
        public void BinHexConvertsBytesHexAndIntegers()
        {
            // Each byte becomes two uppercase digits. Null gives "", not an exception.
            Assert.Equal("000AFF", BinHex.Bytes2Hex(new byte[] { 0, 10, 255 }));
            Assert.Equal("", BinHex.Bytes2Hex(null));
            // Parsing accepts both letter cases.
            Assert.Equal(new byte[] { 0, 10, 255 }, BinHex.Hex2Bytes("000aFF"));
            // Bytes read big-endian: { 1, 2 } gives 258, and no bytes give 0.
            Assert.Equal(0x0102, BinHex.Bytes2Int(new byte[] { 1, 2 }));
            Assert.Equal(0x01020304, BinHex.Bytes2Int(new byte[] { 1, 2, 3, 4 }));
            Assert.Equal(0, BinHex.Bytes2Int(new byte[0]));
            // Padding goes on the left unless false is passed. Null counts as empty, and a longer
            // input is returned whole, not cut.
            Assert.Equal("00ab", BinHex.MakeupString("ab", 4, '0'));
            Assert.Equal("abxx", BinHex.MakeupString("ab", 4, false, 'x'));
            Assert.Equal("000", BinHex.MakeupString(null, 3, '0'));
            Assert.Equal("abcde", BinHex.MakeupString("abcde", 3, '0'));
        }

        [Fact]
        public void EncryptRoundTripsAndDecryptRejectsBadInput()
        {
            // A 1003-byte text with a known tail, so a lost or damaged end would show.
            byte[] Plain = Encoding.UTF8.GetBytes(new string('x', 1000) + "end");
            byte[] Encrypted = RENSATRAEncrypt.Encrypt(Plain);
            Assert.NotEqual(Plain, Encrypted);
            Assert.Equal(Plain, RENSATRAEncrypt.Decrypt(Encrypted));
            // An empty input must survive the round trip as an empty array.
            Assert.Empty(RENSATRAEncrypt.Decrypt(RENSATRAEncrypt.Encrypt(new byte[0])));

            // Bad input gives an empty array, not an exception: null, empty, or 10 bytes short.
            Assert.Empty(RENSATRAEncrypt.Decrypt(null));
            Assert.Empty(RENSATRAEncrypt.Decrypt(new byte[0]));
            byte[] Cut = new byte[Encrypted.Length - 10];
            Array.Copy(Encrypted, Cut, Cut.Length);
            Assert.Empty(RENSATRAEncrypt.Decrypt(Cut));
        }

        [Fact]
        public void PortCommConnectionRepliesHooksAndRaisesUnhooked()
        {
            TcpClient HostSide;
            PortCommConnection Client = new PortCommConnection(ConnectedPair(out HostSide));
            PortCommConnection Host = new PortCommConnection(HostSide);
            try
            {
                // Hooks match Class and Method without regard to case: "info"/"GETLOGINUSER"
                // catches "Info"/"GetLoginUser".
                Host.HookMessageReceived("info", "GETLOGINUSER", delegate (PortCommConnection Sender, MessageBase Received)
                {
                    // The reply carries Direction "R" and the request's MessageId; the test checks
                    // that id on the response.
                    MessageBase Reply = new MessageBase(Received.Class, Received.Method, "user");
                    Reply.Direction = "R";
                    Reply.MessageId = Received.MessageId;
                    Sender.SendMessage(Reply);
                });
                MessageBase Unhooked = null;
                ManualResetEvent Raised = new ManualResetEvent(false);
                // Only a message with no hook reaches MessageReceived; "Check" has none here.
                Host.MessageReceived += delegate (PortCommConnection Sender, MessageBase Message)
                {
                    Unhooked = Message;
                    Raised.Set();
                };

                MessageBase Request = new MessageBase("Info", "GetLoginUser", null);
                MessageBase Response = Client.SendWaitResponse(Request);
                Assert.Equal("user", Response.Parameters);
                Assert.Equal(Request.MessageId, Response.MessageId);

                Client.SendMessage(new MessageBase("Info", "Check", null));
                // Waits are capped at 5 s so a missing event fails the test instead of hanging it.
                Assert.True(Raised.WaitOne(5000));
                Assert.Equal("Check", Unhooked.Method);
            }
            finally
            {
                Client.Disconnect();
                Host.Disconnect();
            }
        }

        [Fact]
        public void PortCommConnectionSplitsJoinedReadsAndReadsOnAfterAHandlerThrows()
        {
            TcpClient HostSide;
            TcpClient ClientSide = ConnectedPair(out HostSide);
            PortCommConnection Host = new PortCommConnection(HostSide);
            try
            {
                Host.HookMessageReceived("Info", "Fail", delegate (PortCommConnection Sender, MessageBase Received)
                {
                    throw new InvalidOperationException();
                });
                MessageBase Unhooked = null;
                ManualResetEvent Raised = new ManualResetEvent(false);
                Host.MessageReceived += delegate (PortCommConnection Sender, MessageBase Message)
                {
                    Unhooked = Message;
                    Raised.Set();
                };

                // A message is sent raw as the encrypted bytes of ToBytes, which
                // PortCommConnection reads as one message here.
                byte[] Fail = RENSATRAEncrypt.Encrypt(new MessageBase("Info", "Fail", null).ToBytes());
                // The 100000-character parameter makes Check span many reads.
                byte[] Check = RENSATRAEncrypt.Encrypt(new MessageBase("Info", "Check", new string('x', 100000)).ToBytes());
                byte[] Joined = new byte[Fail.Length + Check.Length];
                Array.Copy(Fail, Joined, Fail.Length);
                Array.Copy(Check, 0, Joined, Fail.Length, Check.Length);
                NetworkStream Stream = ClientSide.GetStream();
                // The first write holds all of Fail plus 100 bytes of Check. If Fail is 300 bytes,
                // 400 go now and the rest after the pause. The host must keep the partial tail
                // until the rest arrives.
                Stream.Write(Joined, 0, Fail.Length + 100);
                Thread.Sleep(200);
                Stream.Write(Joined, Fail.Length + 100, Joined.Length - Fail.Length - 100);

                // Check still arrives after the Fail handler threw, so a throwing handler does not
                // stop reading.
                Assert.True(Raised.WaitOne(5000));
                Assert.Equal("Check", Unhooked.Method);
            }
            finally
            {
                Host.Disconnect();
                ClientSide.Close();
            }
        }

        [Fact]
        public void PortCommConnectionClosesWithThePeerAndFreesAWaitingCaller()
        {
            TcpClient HostSide;
            PortCommConnection Client = new PortCommConnection(ConnectedPair(out HostSide));
            // Response starts non-null, so the later null check proves SendWaitResponse itself
            // returned null.
            MessageBase Response = new MessageBase("Info", "Unset", null);
            Exception Thrown = null;
            Thread Waiting = new Thread(delegate ()
            {
                try
                {
                    Response = Client.SendWaitResponse(new MessageBase("Info", "GetLoginUser", null));
                }
                catch (Exception Error)
                {
                    Thrown = Error;
                }
            });
            Waiting.Start();
            // Nothing answers on HostSide, so after 300 ms the caller is left waiting for a reply.
            Thread.Sleep(300);
            Client.Disconnect();
            Assert.True(Waiting.Join(5000));
            // Disconnect frees the waiting caller with null, not with an exception.
            Assert.Null(Thrown);
            Assert.Null(Response);
            HostSide.Close();

            Client = new PortCommConnection(ConnectedPair(out HostSide));
            // After the peer closes, Connected must turn false within 5 s (50 × 100 ms).
            HostSide.Close();
            for (int Tick = 0; Tick < 50 && Client.Connected; Tick++)
            {
                Thread.Sleep(100);
            }
            Assert.False(Client.Connected);
        }

        /// <summary>
        /// Port 0 lets the system choose a free port. The listener is stopped once the one
        /// connection is accepted.
        /// </summary>
        private static TcpClient ConnectedPair(out TcpClient HostSide)
        {
            TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
            Listener.Start();
            TcpClient ClientSide = new TcpClient("127.0.0.1", ((IPEndPoint)Listener.LocalEndpoint).Port);
            HostSide = Listener.AcceptTcpClient();
            Listener.Stop();
            return ClientSide;
        }
    }
}
