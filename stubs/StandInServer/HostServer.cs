// Stand-in for the local host program that starts the component with a start argument, not the
// program itself: it listens on 127.0.0.1, and answers the component's GetLoginUser and GetOEMInfo
// requests over the component's own PortCommConnection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using IntegratedMarketing.GenericMessage;
using Newtonsoft.Json.Linq;
using PrinoVio.Enumeration;
using PrinoVio.Util;

namespace StandInServer
{
    public class HostServer
    {
        private readonly TcpListener _Listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly List<PortCommConnection> _Connections = new List<PortCommConnection>();
        private readonly string _UserName;
        private readonly string _Password;
        private readonly string _OEMFile;

        /// <summary>
        /// Signs the component in as UserName, always as a User, and answers the OEM values of
        /// API/OEM.php under WwwRoot.
        /// </summary>
        public HostServer(string UserName, string Password, string WwwRoot)
        {
            _UserName = UserName;
            _Password = Password;
            _OEMFile = Path.Combine(WwwRoot, "API/OEM.php");
        }

        /// <summary>
        /// The start argument that names this host's port, as the host hands it to a client program.
        /// </summary>
        public string StartArg
        {
            get
            {
                int Port = ((IPEndPoint)_Listener.LocalEndpoint).Port;
                return BinHex.Bytes2Hex(RENSATRAEncrypt.Encrypt(new MessageBase("Host", "Port", Port).ToBytes()));
            }
        }

        public void Start()
        {
            _Listener.Start();
            Thread Accepting = new Thread(new ThreadStart(Accept));
            Accepting.IsBackground = true;
            Accepting.Start();
        }

        /// <summary>
        /// Stops listening and closes every link.
        /// </summary>
        public void Stop()
        {
            _Listener.Stop();
            lock (_Connections)
            {
                foreach (PortCommConnection Connection in _Connections)
                {
                    Connection.Disconnect();
                }
                _Connections.Clear();
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient Client;
                try
                {
                    Client = _Listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                PortCommConnection Connection = new PortCommConnection(Client);
                Connection.HookMessageReceived("Info", "GetLoginUser", new MessageReceivedEventHandler(AnswerLoginUser));
                Connection.HookMessageReceived("Info", "GetOEMInfo", new MessageReceivedEventHandler(AnswerOEMInfo));
                lock (_Connections)
                {
                    _Connections.Add(Connection);
                }
            }
        }

        private void AnswerLoginUser(PortCommConnection Sender, MessageBase Request)
        {
            Message_Info_GetLoginUser_Resp User = new Message_Info_GetLoginUser_Resp();
            User.UserName = _UserName;
            User.Password = _Password;
            User.UserType = (int)EnumerationUserType.User;
            Reply(Sender, Request, User);
        }

        private void AnswerOEMInfo(PortCommConnection Sender, MessageBase Request)
        {
            JObject OEM = JObject.Parse(File.ReadAllText(_OEMFile));
            Message_Info_GetOEMInfo_Resp Info = new Message_Info_GetOEMInfo_Resp();
            Info.Title = (string)OEM["Title"];
            Info.HelpLink = (string)OEM["HelpLink"];
            Info.WebSite = (string)OEM["Website"];
            Info.Theme = (string)OEM["Theme"];
            Reply(Sender, Request, Info);
        }

        private static void Reply(PortCommConnection Sender, MessageBase Request, object Parameters)
        {
            MessageBase Response = new MessageBase(Request.Class, Request.Method, Parameters);
            Response.Direction = "R";
            Response.MessageId = Request.MessageId;
            Sender.SendMessage(Response);
        }
    }
}
