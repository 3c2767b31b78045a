// Stand-in routes for the NAS file service (Synology-style webapi): sign-in with a NAS account
// gives a session id; upload, download, delete, rename and the MD5 work on real files kept under
// the NAS folder. File contents travel as base64. Replies are {"success": ..., "data": ...} or
// {"success": false, "error": {"code": ...}}.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace StubServer
{
    public partial class Server
    {
        // NAS paths are "<NasRoot>/..." or relative to it ("/p1/...")
        public const string NasRoot = "/volume1/CDC/ProjectFile";
        private readonly string nasFolder;
        private readonly HashSet<string> sessions = new HashSet<string>();
        // task id -> NAS file
        private readonly Dictionary<string, string> tasks = new Dictionary<string, string>();

        private void AddNasRoutes()
        {
            routes["SYNO.API.Auth/login"] = req =>
            {
                if (!Find("nasAccounts", req, "account", "passwd").Any()) return NasFail(400);
                string sid = "sid" + Guid.NewGuid().ToString("N");
                sessions.Add(sid);
                return NasReply(new { sid });
            };
            Nas("SYNO.FileStation.Upload/upload", req =>
            {
                string file = NasFile(((string)req["path"]).TrimEnd('/') + "/" + req["name"]);
                if (file == null) return NasFail(400);
                if (File.Exists(file) && (bool?)req["overwrite"] != true) return NasFail(414);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, Convert.FromBase64String((string)req["content"]));
                return NasReply(null);
            });
            Nas("SYNO.FileStation.Download/download", req =>
            {
                string file = NasFile(req["path"]);
                return File.Exists(file) ? NasReply(new { content = Convert.ToBase64String(File.ReadAllBytes(file)) }) : NasFail(408);
            });
            Nas("SYNO.FileStation.Delete/delete", req =>
            {
                string file = NasFile(req["path"]);
                if (File.Exists(file)) File.Delete(file);
                else if (Directory.Exists(file)) Directory.Delete(file, (bool?)req["recursive"] == true);
                else return NasFail(408);
                return NasReply(null);
            });
            Nas("SYNO.FileStation.Rename/rename", req =>
            {
                string file = NasFile(req["path"]);
                string name = (string)req["name"];
                if (file == null || string.IsNullOrEmpty(name) || name.IndexOfAny(new[] { '/', '\\' }) >= 0) return NasFail(400);
                string target = Path.Combine(Path.GetDirectoryName(file), name);
                if (File.Exists(target) || Directory.Exists(target)) return NasFail(414);
                if (File.Exists(file)) File.Move(file, target);
                else if (Directory.Exists(file)) Directory.Move(file, target);
                else return NasFail(408);
                return NasReply(null);
            });
            Nas("SYNO.CDC.File/get", req =>
            {
                string file = NasFile(req["path"]);
                if (!File.Exists(file)) return NasFail(408);
                string taskid = NewId("task");
                tasks[taskid] = file;
                return NasReply(new { taskid });
            });
            Nas("SYNO.CDC.FileAction/calc_file_md5", req =>
            {
                string file;
                if (!tasks.TryGetValue((string)req["taskid"] ?? "", out file) || !File.Exists(file)) return NasFail(408);
                return NasReply(new { md5 = Md5(File.ReadAllBytes(file)) });
            });
        }

        // a NAS route that needs a session id; file errors answer as unknown errors
        private void Nas(string name, Func<JObject, object> route)
        {
            routes[name] = req =>
            {
                if (!sessions.Contains((string)req["_sid"] ?? "")) return NasFail(119);
                try { return route(req); }
                catch (IOException) { return NasFail(401); }
            };
        }

        /// <summary>
        /// the file under the NAS folder for a NAS path; null for the root or a path leaving it
        /// </summary>
        public string NasFile(JToken path)
        {
            string p = (string)path ?? "";
            if (p.StartsWith(NasRoot + "/")) p = p.Substring(NasRoot.Length);
            string[] parts = p.Split('/').Where(s => s.Length > 0).ToArray();
            if (!p.StartsWith("/") || parts.Length == 0 || parts.Any(s => s == "." || s == ".." || s.Contains("\\"))) return null;
            return Path.Combine(nasFolder, Path.Combine(parts));
        }

        private static object NasReply(object data)
        {
            return new { success = true, data };
        }

        private static object NasFail(int code)
        {
            return new { success = false, error = new { code } };
        }
    }
}
