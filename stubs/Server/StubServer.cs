// Stand-in for the servers that the parts call: a loopback HTTP server that answers each request with the JSON
// document at the request's path under a data folder (the path as it is, else with ".json"; a request for page N
// above 1, `page=N` in its query, from "<path>.pageN.json" where that exists), 404 where there is none, and logs
// each request (method, path and query, body) to standard error and to Requests.
// Run: dotnet out/Server.dll DATA_FOLDER [PORT]   (prints "listening http://127.0.0.1:PORT/")
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Stub
{
    public class StubServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string dataFolder;

        public StubServer(string dataFolder, int port = 0)
        {
            this.dataFolder = dataFolder;
            Port = port > 0 ? port : FreePort();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
        }

        public int Port { get; }

        public string Address => "http://127.0.0.1:" + Port;

        /// <summary>Paths answered with another status than 200 (a server's refusals, such as 401).</summary>
        public Dictionary<string, int> Status { get; } = new Dictionary<string, int>();

        /// <summary>What was sent: "METHOD /path?query body".</summary>
        public List<string> Requests { get; } = new List<string>();

        private static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        public StubServer Start()
        {
            listener.Start();
            Task.Run(Serve);
            return this;
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            string line = context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + (body.Length > 0 ? " " + body : "");
            lock (Requests) Requests.Add(line);
            Console.Error.WriteLine("I/SERVER: " + line);
            string path = Path.Combine(dataFolder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
            string page = context.Request.QueryString["page"];
            string file = int.TryParse(page, out int n) && n > 1 && File.Exists(path + ".page" + n + ".json") ? path + ".page" + n + ".json"
                : File.Exists(path) ? path : File.Exists(path + ".json") ? path + ".json" : null;
            byte[] answer = file != null ? File.ReadAllBytes(file) : Encoding.UTF8.GetBytes("{\"error\":\"not found\"}");
            context.Response.StatusCode = file == null ? 404 : Status.TryGetValue(context.Request.Url.AbsolutePath, out int status) ? status : 200;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = answer.Length;
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }

        public static void Main(string[] args)
        {
            using var server = new StubServer(args.Length > 0 ? args[0] : ".", args.Length > 1 ? int.Parse(args[1]) : 0).Start();
            Console.WriteLine("listening " + server.Address + "/");
            Console.Out.Flush();
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
