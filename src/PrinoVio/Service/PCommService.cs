/*
 * Decides whether the library talks to a local server over a TCP port or works in Remote mode.
 * InitService resets the mode to Remote, then treats each non-empty start argument as hex text: it
 * decrypts it and parses a message whose Parameters carry a port number. A successful connection
 * to that port on the loopback address stores the connection and selects Location mode. Arguments
 * that fail to decode are ignored, but a decoded message whose port cannot be reached shows an
 * error box and exits the process. LoginService and DataService read npConnection and ServerLoc
 * and may set them back to Remote.
 */
using System;
using System.Net.Sockets;
using System.Windows.Forms;
using PrinoVio.Util;
using IntegratedMarketing.GenericMessage;
using PrinoVio.Enumeration;

namespace PrinoVio.Service
{
    /// <summary>
    /// 进程间通讯服务
    /// </summary>
    static class PCommService
    {
        /// <summary>
        /// Stays null unless a local connection succeeds. LoginService may later disconnect it and
        /// set it back to null.
        /// </summary>
        public static PortCommConnection npConnection;
        public static EnumerationServerLoc ServerLoc = EnumerationServerLoc.Remote;
        /// <summary>
        /// 初始化服务进程.
        /// </summary>
        /// <param name="StartArgs">启动参数</param>
        public static void InitService(string[] StartArgs, int TestSeconds)
        {
            // Reset so that a later Init without valid arguments starts in Remote mode.
            ServerLoc = EnumerationServerLoc.Remote;
            if (StartArgs != null && StartArgs.Length > 0)
            {
                // Every argument is tried. A later valid one replaces the connection and mode set
                // by an earlier one.
                foreach (string sa in StartArgs)
                {
                    if (!String.IsNullOrEmpty(sa))
                    {
                        #region 连接本地服务器
                        try
                        {
                            // An exception from hex parsing, decryption, message parsing or the
                            // int cast falls to the empty catch below, so that argument is
                            // skipped.
                            byte[] Data = BinHex.Hex2Bytes(sa);
                            Data = RENSATRAEncrypt.Decrypt(Data);
                            MessageBase Mb = MessageBase.FromBytes(Data);
                            if (Mb != null)
                            {
                                // A port that refuses the link leaves tc unconnected, for the error below.
                                TcpClient tc = new TcpClient();
                                try
                                {
                                    tc.Connect("127.0.0.1", (int)Mb.Parameters);
                                }
                                catch (SocketException)
                                {
                                }
                                if (tc.Connected)
                                {
                                    npConnection = new PortCommConnection(tc);
                                    ServerLoc = EnumerationServerLoc.Location;
                                }
                                else
                                {
                                    MessageBox.Show("连接服务器失败！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    // Ends the whole process immediately.
                                    Environment.Exit(0);
                                }
                            }
                        }
                        catch
                        {
                        }
                        #endregion 连接本地服务器
                    }
                }
            }
        }

        /// <summary>
        /// 停止服务进程.
        /// </summary>
        public static void EndService()
        {
            // Only closes the link. npConnection and ServerLoc keep their values.
            if (npConnection != null && npConnection.Connected)
            {
                npConnection.Disconnect();
            }
        }
    }
}
