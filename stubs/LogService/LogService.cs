// Stand-in for the log service that LogOutputHandler posts each log to. It is a loopback HTTP
// receiver meant to be the HTTP proxy of the process (HttpClient.DefaultProxy), so a request for
// any host reaches it; it answers each request with 200 and reports its path and query.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace LogService
{
    public sealed class LogReceiver : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);

        /// <summary>Path and query of each request received, in order.</summary>
        public readonly BlockingCollection<string> Requests = new BlockingCollection<string>();

        public LogReceiver()
        {
            _listener.Start();
            Task.Run(Serve);
        }

        /// <summary>The address to use as the proxy.</summary>
        public Uri Url { get { return new Uri("http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port + "/"); } }

        private async Task Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(client));
            }
        }

        private void Answer(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string requestLine = reader.ReadLine();
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                // A proxy receives the absolute URL: "GET http://host/path?query HTTP/1.1".
                string target = requestLine?.Split(' ')[1] ?? "/";
                Requests.Add(Uri.TryCreate(target, UriKind.Absolute, out var url) ? url.PathAndQuery : target);
                byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                stream.Write(answer, 0, answer.Length);
            }
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
