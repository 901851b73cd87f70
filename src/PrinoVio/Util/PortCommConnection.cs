/*
 * Frames, encrypts and exchanges messages over one TCP client, and routes incoming ones to waiting
 * senders, per-message hooks or a general event. The constructor starts an asynchronous read chain
 * in which EndRead gathers bytes, cuts out whole packets, decrypts and parses them, then calls
 * OnMessageReceived and issues the next read. SendWaitResponse registers a slot in the wait list
 * before sending, and OnMessageReceived fills that slot when a reply with the same id arrives.
 * Disconnect closes the socket and empties the wait and hook lists, which also ends any pending
 * wait.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using IntegratedMarketing.GenericMessage;
using System.Threading;

namespace PrinoVio.Util
{
    internal class PortCommConnection
    {
        /// <summary>
        /// Size of the single read buffer allocated for each connection (10 × 1024 × 1024 bytes);
        /// it is reused for every read.
        /// </summary>
        public const int BUFFER_LENGTH = 10485760;

        /// <summary>
        /// Four separate locks guard the socket and stream, the event delegate, the wait list and
        /// the hook list, so handlers and waiters do not block sends on the socket.
        /// </summary>
        private object _InstanceLock = new object();
        private object _EventLock = new object();
        private object _WaitListLock = new object();
        private object _HookLock = new object();

        private Guid _connID;
        
        private TcpClient _client;
        private NetworkStream _stream;
        private Dictionary<Guid, MessageBase> _WaitList = new Dictionary<Guid, MessageBase>();
        private Dictionary<string, MessageReceivedEventHandler> _HookList = new Dictionary<string, MessageReceivedEventHandler>();
        private MessageReceivedEventHandler _MessageReceived;
        private List<byte> _ReadBytes = new List<byte>();

        public Guid ConnID { get { return _connID; } }
        public bool Connected { get { return _client != null && _client.Connected; } }
        public event MessageReceivedEventHandler MessageReceived { add { lock (_EventLock) { _MessageReceived += value; } } remove { lock (_EventLock) { _MessageReceived -= value; } } }
        /// <summary>
        /// Routing is exclusive. A reply ("R") whose id is being waited on is stored and goes no
        /// further. A message whose class and method match a hook goes only to that hook.
        /// Everything else, including a null message, reaches the event.
        /// </summary>
        protected virtual void OnMessageReceived(MessageBase message)
        {
            if (message != null)
            {
                lock (_WaitListLock)
                    if (message.Direction == "R" && _WaitList.ContainsKey(message.MessageId))
                    {
                        _WaitList[message.MessageId] = message;
                        return;
                    }

                // This key formula must stay identical to the one in HookMessageReceived and
                // UnhookMessageReceived. The lower-casing makes matching case-insensitive.
                string key = message.Class.ToLower().GetHashCode() + "|" + message.Method.ToLower().GetHashCode();
                lock (_HookLock)
                {
                    if (_HookList.ContainsKey(key))
                    {
                        _HookList[key](this, message);
                        return;
                    }
                }
            }
            lock (_EventLock)
                if (_MessageReceived != null)
                    _MessageReceived(this, message);
        }

        public PortCommConnection(TcpClient client)
        {
            // On a null or unconnected client nothing is assigned, so Connected stays false and no
            // read is started.
            if (client == null || !client.Connected) return;

            _connID = Guid.NewGuid();
            
            lock (_InstanceLock)
            {
                _client = client;
                _stream = client.GetStream();
                byte[] readBuffer = new byte[BUFFER_LENGTH];
                _stream.BeginRead(readBuffer, 0, BUFFER_LENGTH, new AsyncCallback(EndRead), readBuffer);
            }
        }

        public void Disconnect()
        {
            lock (_InstanceLock)
            {
                // Once closed, or never connected, there is nothing left to close.
                if (_client == null) return;

                // A fresh id means anything holding the old ConnID no longer matches this
                // connection.
                _connID = Guid.NewGuid();

                _client.Close();
                _client = null;
                _stream.Close();
                _stream.Dispose();
                _stream = null;
                // The lists are emptied, not dropped: a waiting caller sees its entry vanish.
                lock (_WaitListLock)
                    _WaitList.Clear();
                lock (_HookLock)
                    _HookList.Clear();
            }
        }

        /// <summary>
        /// Data is silently dropped when not connected. Completion of the write is handled in
        /// EndSendData.
        /// </summary>
        public void SendData(byte[] Data)
        {
            lock (_InstanceLock)
            {
                if (Connected)
                {
                    byte[] encBytes = RENSATRAEncrypt.Encrypt(Data);

                    _stream.BeginWrite(encBytes, 0, encBytes.Length, new AsyncCallback(EndSendData), null);
                    _stream.Flush();
                }
            }
        }
        public void SendMessage(MessageBase Msg) { SendData(Msg.ToBytes()); }
        /// <summary>
        /// Only messages with Direction "S" wait. Other messages are sent and null is returned. The
        /// result is null on timeout, or when Disconnect clears the wait list during the wait.
        /// </summary>
        public MessageBase SendWaitResponse(MessageBase Msg)
        {
            if (Msg == null) return null;
            const int TICK = 100;
            const int TIMEOUT = 60000;

            MessageBase ret = null;
            if (Msg.Direction == "S")
            {
                // The slot is created or reset to null before sending, so a reply that arrives
                // before polling begins is still caught.
                lock (_WaitListLock)
                    if (_WaitList.ContainsKey(Msg.MessageId))
                        _WaitList[Msg.MessageId] = null;
                    else
                        _WaitList.Add(Msg.MessageId, null);

                SendMessage(Msg);

                DateTime StartTime = DateTime.Now;
                // The loop polls every 100 ms for at most 60 000 ms, which is about 600 checks.
                while ((DateTime.Now - StartTime).TotalMilliseconds < TIMEOUT)
                {
                    lock (_WaitListLock)
                    {
                        if (!_WaitList.ContainsKey(Msg.MessageId))
                            break;

                        if (_WaitList[Msg.MessageId] != null)
                        {
                            ret = _WaitList[Msg.MessageId];
                            break;
                        }
                    }

                    Thread.Sleep(TICK);
                }
                // The entry is removed on every exit path, so a later reply with this id falls
                // through to hooks or the event.
                lock (_WaitListLock)
                    _WaitList.Remove(Msg.MessageId);
            }
            else
                SendMessage(Msg);

            return ret;
        }

        /// <summary>
        /// Only one hook is kept per class/method pair, and a new registration replaces the old
        /// one. Empty names or a null function are ignored.
        /// </summary>
        public void HookMessageReceived(string Class, string Method, MessageReceivedEventHandler hookFunction)
        {
            if (string.IsNullOrEmpty(Class) || string.IsNullOrEmpty(Method) || hookFunction == null)
                return;

            string key = Class.ToLower().GetHashCode() + "|" + Method.ToLower().GetHashCode();
            lock (_HookLock)
            {
                if (_HookList.ContainsKey(key))
                    _HookList[key] = hookFunction;
                else
                    _HookList.Add(key, hookFunction);
            }
        }
        public void UnhookMessageReceived(string Class, string Method)
        {
            if (string.IsNullOrEmpty(Class) || string.IsNullOrEmpty(Method))
                return;

            string key = Class.ToLower().GetHashCode() + "|" + Method.ToLower().GetHashCode();
            lock (_HookLock)
                _HookList.Remove(key);
        }

        private void EndSendData(IAsyncResult result)
        {
            lock (_InstanceLock)
            {
                // A write on a closed link fails here; Connected then turns false.
                try
                {
                    _stream.EndWrite(result);
                    _stream.Flush();
                }
                catch { }
            }
        }
        /// <summary>
        /// Any exception is swallowed here, and no further BeginRead is issued, which ends the read
        /// chain.
        /// </summary>
        private void EndRead(IAsyncResult result)
        {
            try
            {
                if (Connected)
                {
                    int readbytesCount = _stream.EndRead(result);
                    byte[] readData = (byte[])result.AsyncState;

                    if (readbytesCount > 0)
                    {
                        // Reads are gathered until the header shows a whole message; each whole
                        // message is decrypted and parsed on its own.
                        byte[] tmpBytes = new byte[readbytesCount];
                        Array.Copy(readData, 0, tmpBytes, 0, readbytesCount);
                        _ReadBytes.AddRange(tmpBytes);
                        long packetLength;
                        // For example, with 150 bytes gathered and a header giving 100, one packet
                        // is taken and the remaining 50 bytes wait for the next read. The loop
                        // stops when the header reports no length or the packet is still
                        // incomplete.
                        while ((packetLength = RENSATRAEncrypt.PacketLength(_ReadBytes)) > 0 && packetLength <= _ReadBytes.Count)
                        {
                            tmpBytes = _ReadBytes.GetRange(0, (int)packetLength).ToArray();
                            _ReadBytes.RemoveRange(0, (int)packetLength);
                            tmpBytes = RENSATRAEncrypt.Decrypt(tmpBytes);
                            MessageBase tmpMsg = MessageBase.FromBytes(tmpBytes);
                            // A hook or handler that throws must not stop the reading.
                            try
                            {
                                OnMessageReceived(tmpMsg);
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        // The peer closed the link.
                        Disconnect();
                        return;
                    }

                    // The same buffer is reused, because its contents were already copied into
                    // _ReadBytes above.
                    lock (_InstanceLock)
                        _stream.BeginRead(readData, 0, BUFFER_LENGTH, new AsyncCallback(EndRead), readData);
                }
            }
            catch { }
        }
    }
}
