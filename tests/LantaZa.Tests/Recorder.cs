/*
 * Runs a local HTTP endpoint for tests: the constructor finds a free loopback port, starts
 * listening and hands the accept loop to a background task. Each request is stored with its
 * method, raw URL, content type, full body and Authorization header. It is then answered with the
 * first queued status and body, or with 200 and the text null when the queue is empty, so answers
 * must be queued before their request arrives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace LantaZa.Tests
{
    /// <summary>A listener on 127.0.0.1 that records each request and answers with the next queued status and body.</summary>
    public sealed class Recorder : IDisposable
    {
        public record Request(string Method, string Url, string ContentType, string Body, string Authorization);

        private readonly HttpListener listener = new HttpListener();
        public readonly List<Request> Requests = new List<Request>();
        public readonly Queue<(int Status, string Body)> Answers = new Queue<(int, string)>();
        public string Address { get; }

        public Recorder()
        {
            // Binding port 0 lets the system choose a free port. The probe is stopped so the HTTP
            // listener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(Address);
            listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // Dispose closes the listener, which makes the pending accept throw and ends this
                // loop.
                try { context = await listener.GetContextAsync(); } catch { return; }
                using (var reader = new StreamReader(context.Request.InputStream))
                    lock (Requests)
                        Requests.Add(new Request(context.Request.HttpMethod, context.Request.RawUrl, context.Request.ContentType,
                            reader.ReadToEnd(), context.Request.Headers["Authorization"]));
                var (status, body) = Answers.Count > 0 ? Answers.Dequeue() : (200, "null");
                context.Response.StatusCode = status;
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose() => listener.Close();
    }
}
