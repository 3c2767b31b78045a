/*
 * Talks to a NAS file service over HTTP. GetNasAuth logs in with credentials from the local config
 * file to get a session id, and the other operations pass that id as _sid in the posted body.
 * Requests go through Call, which builds the entry.cgi query from api and method with version 1;
 * login uses its own auth.cgi path with version 3. Parse returns a JObject only when the reply's
 * success field is true, so callers get null both for an empty reply and for a refused request.
 */
using CDCS_API;
using CDCS_Static;
using CDCS_Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;

namespace CDCS_NAS
{
    /// <summary>
    /// NAS文件服务(Synology式webapi)：参数作为一个JSON对象POST到 NAS地址 + webapi/entry.cgi?api=..&amp;method=..，
    /// 返回 {"success":..,"data":..}；文件内容用base64传送
    /// </summary>
    public static class NasFileUtil
    {
        /// <summary>
        /// 用配置文件中的NAS账号登录，返回SID，失败返回""
        /// </summary>
        public static string GetNasAuth()
        {
            string config = CommonUtil.GetConfigFile();
            string account = IniUtil.ReadValue(CommonConstant.COMMOM_SECTION, CommonConstant.NAS_USER_KEY, config);
            string passwd = IniUtil.ReadValue(CommonConstant.COMMOM_SECTION, CommonConstant.NAS_PASSWORD_KEY, config);
            JObject reply = Parse(HttpHelper.Post(CommonConstant.NAS_URL_KEY, "webapi/auth.cgi?api=SYNO.API.Auth&method=login&version=3",
                new { account, passwd, session = "FileStation", format = "sid" }, null));
            // A failed or refused login yields an empty string rather than null, so callers have
            // to test for an empty id before using it.
            return reply == null ? "" : (string)reply["data"]["sid"];
        }

        /// <summary>
        /// 上传文件到NAS的serverPath目录下
        /// </summary>
        public static string UploadFile(string serverPath, string localFile, string serverFileName, string sid, bool overwrite)
        {
            // A missing local file returns a hand-built {"success":false} reply, the same shape
            // the service returns, and no request is made.
            if (!File.Exists(localFile)) return JsonConvert.SerializeObject(new { success = false });
            // The whole file is read into memory and base64-encoded, so the posted content is
            // about a third larger than the file.
            string content = Convert.ToBase64String(File.ReadAllBytes(localFile));
            return Call("SYNO.FileStation.Upload", "upload", new { path = serverPath, name = serverFileName, overwrite, content, _sid = sid });
        }

        /// <summary>
        /// 下载NAS文件到本地，失败时抛出异常
        /// </summary>
        public static void DownloadFile(string serverFile, string localFile, string sid)
        {
            JObject reply = Parse(Call("SYNO.FileStation.Download", "download", new { path = serverFile, _sid = sid }));
            // Download reports failure by throwing, while the other operations return the raw
            // reply string for the caller to inspect.
            if (reply == null) throw new Exception("文件下载失败：" + serverFile);
            File.WriteAllBytes(localFile, Convert.FromBase64String((string)reply["data"]["content"]));
        }

        public static string DeleteFile(string path, bool recursive, string sid)
        {
            return Call("SYNO.FileStation.Delete", "delete", new { path, recursive, _sid = sid });
        }

        public static string RenameFile(string path, string name, string sid)
        {
            return Call("SYNO.FileStation.Rename", "rename", new { path, name, _sid = sid });
        }

        public static string GetFileTaskIdFromNas(string file, string sid)
        {
            return Call("SYNO.CDC.File", "get", new { path = file, _sid = sid });
        }

        public static string GetFileMd5FromNas(string taskid, string sid)
        {
            return Call("SYNO.CDC.FileAction", "calc_file_md5", new { taskid, _sid = sid });
        }

        private static string Call(string api, string method, object param)
        {
            return HttpHelper.Post(CommonConstant.NAS_URL_KEY, "webapi/entry.cgi?api=" + api + "&method=" + method + "&version=1", param, null);
        }

        // 成功的返回，其他为null
        private static JObject Parse(string result)
        {
            JObject reply = string.IsNullOrEmpty(result) ? null : JObject.Parse(result);
            // The cast to bool? gives null when success is absent, and null never equals true, so
            // a reply without the field also counts as failure.
            return reply != null && (bool?)reply["success"] == true ? reply : null;
        }
    }
}
