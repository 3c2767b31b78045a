// Stand-in routes: sign-in, users, config files, file history, handover, program versions and
// standard-check configs.
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Security.Cryptography;

namespace StubServer
{
    public partial class Server
    {
        private void AddServiceRoutes()
        {
            routes["OAuthAPI/login"] = Login;
            routes["SystemManageAPI/getUserDetail"] = req =>
            {
                JObject user = Find("users", req, "userId").FirstOrDefault();
                if (user == null) return Fail("500", "用户不存在");
                JObject detail = (JObject)user.DeepClone();
                detail.Remove("userLoginPassword");
                return Reply(detail);
            };
            routes["CooperationSystemAPI/GetConfigFileList"] = req => List(Records("configFiles").Select(c =>
                new JObject { ["configInfoId"] = c["configInfoId"], ["fileName"] = c["fileName"], ["md5"] = Md5(Convert.FromBase64String((string)c["fileValue"])) }));
            routes["CooperationSystemAPI/GetDownLoadConfigFileValue"] = req =>
            {
                JObject file = Find("configFiles", req, "configInfoId").FirstOrDefault();
                return file == null ? Fail("500", "配置文件不存在") : Obj(new { fileValue = file["fileValue"] });
            };
            routes["ProjectAPI/getFileHistoryListByDwgFileID"] = req => List(Find("dwgFileVersions", req, "projectId", "dwgFileId").Where(v => (int)v["temVersion"] == 0));
            routes["ProjectAPI/getFileTempHistoryListByDwgFileID"] = req => List(Find("dwgFileVersions", req, "projectId", "dwgFileId").Where(v => (int)v["temVersion"] > 0));
            routes["ProjectAPI/getBaseLineFileListByDwgFileId"] = req =>
            {
                var inBaseLine = Find("baseLines", req, "projectId", "projectPacketId").SelectMany(b => b["dwgFileDetailIds"].Select(d => (string)d)).ToList();
                return List(Find("dwgFileVersions", req, "projectId", "dwgFileId").Where(v => inBaseLine.Contains((string)v["dwgFileDetailId"])));
            };
            routes["ProjectAPI/updateProvideInfo"] = req =>
            {
                JObject info = (JObject)req["provideInfo"];
                JObject file = Find("dwgFiles", info, "dwgFileId").FirstOrDefault();
                if (file == null) return Fail("500", "图纸不存在");
                file["provideFlag"] = info["provideFlag"];
                return Reply(null);
            };
            routes["CooperationSystemAPI/getNewestProgramVersionInfo"] = req =>
                List(Records("programVersions").OrderByDescending(v => Version.Parse((string)v["versionName"])).Take(1));
            routes["SystemManageAPI/getStandardCheckConfigs"] = req =>
                Reply(new { LIST = Records("checkConfigs").GroupBy(c => (string)c["checkCode"]).ToDictionary(g => g.Key, g => g.ToList()) });
        }

        // loginflag as ELoginFlag: 0 right, 1 no such user, 2 user disabled, 3 wrong password
        private object Login(JObject req)
        {
            JObject user = Records("users").Cast<JObject>().FirstOrDefault(u => Same(u["userLoginName"], req["username"]));
            int flag = user == null ? 1 : (bool?)user["disabled"] == true ? 2 : !Same(user["userLoginPassword"], req["userpass"]) ? 3 : 0;
            if (flag != 0) return Reply(new { loginflag = flag });
            string token = "tk" + Guid.NewGuid().ToString("N");
            tokens.Add(token, (string)user["userId"]);
            return Reply(new { loginflag = 0, tokenInfo = new { access_token = token, user_id = user["userId"] }, StaticRole = user["StaticRole"] });
        }

        public static string Md5(byte[] bytes)
        {
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(bytes).Select(b => b.ToString("x2")));
            }
        }
    }
}
