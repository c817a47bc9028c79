/*
 * Runs a background loop that answers every request with the same UTF-8 body until Dispose closes
 * the listener.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace byond2exe.Tests
{
    /// <summary>
    /// Serves one page on 127.0.0.1 at a free port, and keeps the first request's User-Agent.
    /// </summary>
    class PageServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public string URL { get; }
        public TaskCompletionSource<string> UserAgent { get; } = new TaskCompletionSource<string>();

        public PageServer(string page)
        {
            // Binding port 0 makes the OS pick a free port, which is read into URL and then
            // released for HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            URL = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            listener.Prefixes.Add(URL);
            listener.Start();
            Task.Run(async () =>
            {
                var body = Encoding.UTF8.GetBytes(page);
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    // TrySetResult keeps only the first request's agent; later calls change
                    // nothing.
                    UserAgent.TrySetResult(context.Request.UserAgent);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
        }

        public void Dispose() => listener.Close();
    }
}
