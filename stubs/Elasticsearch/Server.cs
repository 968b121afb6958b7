// Stand-in for an Elasticsearch 5 server, which can't be had here: keeps indices, their mappings
// and documents in memory and answers the requests that the library sends, and the two that read
// back what it wrote. Started with `dotnet run --project stubs/Elasticsearch [prefix]`.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Elasticsearch
{
    public class Server
    {
        private readonly Dictionary<string, JObject> _indices = new Dictionary<string, JObject>();

        public static void Main(string[] args)
        {
            new Server(args.Length > 0 ? args[0] : "http://localhost:9200/");
            Console.WriteLine("Listening; Ctrl+C stops.");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Listens on the prefix and answers one request at a time on a background thread.
        /// </summary>
        public Server(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() => { while (true) Answer(listener.GetContext()); }) { IsBackground = true }.Start();
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath.Trim('/').Split('/');
            var (status, answer) = Handle(request.HttpMethod, path, new StreamReader(request.InputStream).ReadToEnd());
            Console.WriteLine($"{request.HttpMethod} {request.Url.AbsolutePath} {status}");
            var bytes = Encoding.UTF8.GetBytes(answer.ToString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }

        private (int, JObject) Handle(string method, string[] path, string body)
        {
            _indices.TryGetValue(path[0], out var index);
            var action = path.Length == 2 ? path[1] : null;
            if (method == "PUT" && action == null)
            {
                if (index != null) return (400, Error("index_already_exists_exception", path[0]));
                _indices[path[0]] = new JObject { ["mappings"] = JObject.Parse(body)["mappings"], ["documents"] = new JArray() };
                return (200, new JObject { ["acknowledged"] = true });
            }

            // Posting to an index that does not exist gives 404 here, unlike Elasticsearch, which
            // by default creates the index on the first document.
            if (index == null) return (404, Error("index_not_found_exception", path[0]));
            var documents = (JArray)index["documents"];
            if (method == "POST" && action != null)
            {
                var id = Guid.NewGuid().ToString("N");
                documents.Add(new JObject { ["_index"] = path[0], ["_type"] = action, ["_id"] = id, ["_source"] = JObject.Parse(body) });
                return (201, new JObject { ["_id"] = id, ["created"] = true });
            }

            if (method == "GET" && action == "_mapping") return (200, new JObject { [path[0]] = new JObject { ["mappings"] = index["mappings"] } });
            // Every stored document is returned, and at once after it is posted, unlike
            // Elasticsearch, which returns ten hits by default and shows new documents only after
            // a refresh.
            if (method == "GET" && action == "_search") return (200, new JObject { ["hits"] = new JObject { ["total"] = documents.Count, ["hits"] = documents } });
            return (400, Error("illegal_argument_exception", $"{method} {string.Join("/", path)}"));
        }

        private static JObject Error(string type, string reason) =>
            new JObject { ["error"] = new JObject { ["type"] = type, ["reason"] = reason } };
    }
}
