// Stand-in for the vendor's web server (login.vendor.example), not the server itself: reached as an
// HTTP proxy, it serves the vendor's files from a folder and, as a stand-in for the vendor's sign-in
// and licence server, refuses every account.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace StandInServer
{
    public class VendorServer
    {
        private readonly HttpListener _Listener = new HttpListener();
        private readonly string _WwwRoot;

        /// <summary>
        /// Serves requests for any host on Port, and the files under WwwRoot.
        /// </summary>
        public VendorServer(int Port, string WwwRoot)
        {
            _WwwRoot = WwwRoot;
            _Listener.Prefixes.Add("http://*:" + Port + "/");
        }

        public void Start()
        {
            _Listener.Start();
            Thread Serving = new Thread(new ThreadStart(Serve));
            Serving.IsBackground = true;
            Serving.Start();
        }

        public void Stop()
        {
            _Listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext Context;
                try
                {
                    Context = _Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(Context);
            }
        }

        private void Answer(HttpListenerContext Context)
        {
            string UrlPath = Context.Request.Url.AbsolutePath;
            byte[] Body;
            if (UrlPath == "/update.asp" || UrlPath == "/checklogin.asp")
            {
                // The licence server always refuses.
                Body = Encoding.ASCII.GetBytes("0");
            }
            else
            {
                string FilePath = Path.Combine(_WwwRoot, Uri.UnescapeDataString(UrlPath).TrimStart('/'));
                if (File.Exists(FilePath))
                {
                    Body = File.ReadAllBytes(FilePath);
                }
                else
                {
                    Context.Response.StatusCode = 404;
                    Body = new byte[0];
                }
            }
            Context.Response.ContentLength64 = Body.Length;
            Context.Response.OutputStream.Write(Body, 0, Body.Length);
            Context.Response.Close();
        }
    }
}
