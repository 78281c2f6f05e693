// The HTTP listener the local stand-in servers share (SheetsServer, TwitterServer.Server): it listens
// on a free port of 127.0.0.1 and, on a background thread, hands each request in turn to the server's
// answer, until it is disposed.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GoogleSheets
{
    internal sealed class LocalServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Action<HttpListenerContext> answer;

        public LocalServer(Action<HttpListenerContext> _answer)
        {
            answer = _answer;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>The listener's address (http://127.0.0.1:port).</summary>
        public string Address { get; private set; }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                answer(context);
            }
        }
    }
}
