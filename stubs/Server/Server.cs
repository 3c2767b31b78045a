// Stand-in for the collaboration web service, its sign-in service and the NAS file service: an
// HttpListener on 127.0.0.1 that keeps its records in memory, starting from a seed JSON file, and
// the NAS files under a folder. Each route is "<Class>/<method>" (NAS: "webapi/...?api=<api>&method=
// <method>", routed as "<api>/<method>") and takes the method's arguments as one JSON object.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace StubServer
{
    public partial class Server
    {
        public const string OK = "200";
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Func<JObject, object>> routes = new Dictionary<string, Func<JObject, object>>();
        // signed-in user by token
        private readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        // the user whose token came with the request being handled
        private string requestUser;
        // records by collection name
        private readonly JObject db;

        public Server(string seedJson, string nasFolder = null)
        {
            db = JObject.Parse(seedJson);
            this.nasFolder = nasFolder ?? Path.Combine(Path.GetTempPath(), "StubNas" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.nasFolder);
            AddServiceRoutes();
            AddFrameRoutes();
            AddLayerRoutes();
            AddProjectRoutes();
            AddNasRoutes();
            AddDesignAreaRoutes();
            AddSignatureRoutes();
        }

        public void Start(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                byte[] reply;
                lock (db)
                {
                    reply = Encoding.UTF8.GetBytes(Handle(ctx.Request));
                }
                ctx.Response.ContentType = "application/json;charset=UTF-8";
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.Close();
            }
        }

        private string Handle(HttpListenerRequest request)
        {
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            JObject req = body.Length == 0 ? new JObject() : JObject.Parse(body);
            string token = request.Headers["Authorization"];
            Func<JObject, object> route;
            object result;
            requestUser = null;
            string name = request.QueryString["api"] == null ? request.Url.AbsolutePath.Trim('/') : request.QueryString["api"] + "/" + request.QueryString["method"];
            if (!routes.TryGetValue(name, out route))
                result = Fail("404", "no such route");
            else if (token != null && !tokens.TryGetValue(token, out requestUser))
                result = Fail("401", "token invalid");
            else
                result = route(req);
            return JsonConvert.SerializeObject(result);
        }

        #region replies and records
        public static object Reply(object data)
        {
            return new { code = OK, data };
        }

        public static object List(IEnumerable<JToken> list)
        {
            return Reply(new { LIST = list.ToList() });
        }

        public static object Obj(object obj)
        {
            return Reply(new { OBJ = obj });
        }

        public static object Fail(string code, string msg)
        {
            return new { code, data = new { MSG = msg } };
        }

        public JArray Records(string collection)
        {
            if (db[collection] == null) db[collection] = new JArray();
            return (JArray)db[collection];
        }

        /// <summary>
        /// the records whose fields equal the request's values under the given keys (names compared
        /// without case, so projectID matches projectId)
        /// </summary>
        public IEnumerable<JObject> Find(string collection, JObject req, params string[] keys)
        {
            return Records(collection).Cast<JObject>().Where(r => keys.All(k => Same(Value(r, k), Value(req, k))));
        }

        public static JToken Value(JObject obj, string key)
        {
            return obj.GetValue(key, StringComparison.OrdinalIgnoreCase);
        }

        public static bool Same(JToken a, JToken b)
        {
            return a != null && b != null && a.ToString() == b.ToString();
        }

        // new id in a collection
        public string NewId(string prefix)
        {
            JValue next = (JValue)(db["nextId"] ?? (db["nextId"] = 1000));
            db["nextId"] = (int)next + 1;
            return prefix + next;
        }
        #endregion
    }
}
