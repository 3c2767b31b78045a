// Stand-in routes for the design area: packets, batches, subitem types, subitems, specialties,
// drawing lists, templates, creating a drawing, recording an upload as a new version and listing
// (and dropping) the superseded temporary versions for physical deletion.
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace StubServer
{
    public partial class Server
    {
        private void AddDesignAreaRoutes()
        {
            routes["ProjectAPI/getProjectPacketByProjectID"] = req => Obj(new { packetList = Find("packets", req, "projectId").ToList() });
            routes["ProjectAPI/getProjectBatchByProjectPacketId"] = req => List(Records("batches").Where(b => Same(b["projectPacketId"], req["packetId"])));
            routes["ProjectAPI/getSubitemType"] = req => List(Records("subitemTypes"));
            routes["ProjectAPI/getProjectSubitemByProjectBatchId"] = req => List(Find("subitems", req, "projectPacketId", "projectBatchId", "typeId"));
            routes["ProjectAPI/getProjectSpecialtyByProjectId"] = req => List(Find("specialties", req, "projectId"));
            routes["ProjectAPI/getProjectSubitemFileList"] = req => List(SubitemFiles(req));
            routes["ProjectAPI/getProjectSubitemFileListNew"] = req => List(SubitemFiles(req).Where(f => Same(f["designerUserId"], req["userId"])));
            routes["ProjectAPI/getNewestDWGFileByFileIds"] = req => List(Dwgs(req, "projectId").Where(f => In(f["dwgFileId"], req["dwgFileIDs"])));
            routes["ProjectAPI/getFileListOfDesignArea"] = req => List(Dwgs(req, "projectId", "projectPacketId").Where(f => Int(f["finishedFlag"]) == 0));
            routes["CooperationSystemAPI/getTemplateListByCodes"] = req => List(Records("templates").Where(t => In(t["specialtyCode"], req["spCodes"])));
            routes["ProjectAPI/createDwgFile"] = req =>
            {
                JObject param = (JObject)req["createDwgParamData"];
                if (!Find("packets", param, "projectPacketId", "projectId").Any() || !Find("subitems", param, "projectSubitemId", "projectPacketId").Any())
                    return Fail("500", "分项不存在");
                if (Find("dwgFiles", param, "projectId", "projectSubitemId", "specialtyCode", "dwgFileName").Any()) return Fail("500", "图纸名称已存在");
                JObject file = (JObject)param.DeepClone();
                file["dwgFileId"] = NewId("");
                file["dwgFileDetailId"] = NewId("");
                file["currentVersion"] = 0;
                file["temVersion"] = 0;
                file["provideFlag"] = 0;
                Records("dwgFiles").Add(file);
                Records("dwgFileVersions").Add(VersionOf(file));
                return Reply(new { OBJ = long.Parse((string)file["dwgFileId"]), dwgFileDetailId = long.Parse((string)file["dwgFileDetailId"]) });
            };
            // setFlg 0: a temporary version on the current one; 1: the next formal version
            routes["ProjectAPI/insertUploadFileInfo"] = req =>
            {
                JObject file = Find("dwgFiles", req, "projectId", "dwgFileDetailId").FirstOrDefault();
                if (file == null) return Fail("500", "图纸不存在或已被更新");
                string stored = NasFile(req["serverFilePath"]);
                if (!File.Exists(stored) || Md5(File.ReadAllBytes(stored)) != (string)req["md5"]) return Fail("500", "NAS上的文件与MD5不符");
                bool temp = Int(req["setFlg"]) == 0;
                file["currentVersion"] = Int(file["currentVersion"]) + (temp ? 0 : 1);
                file["temVersion"] = temp ? Int(file["temVersion"]) + 1 : 0;
                file["dwgFileDetailId"] = NewId("d");
                if (!string.IsNullOrEmpty((string)req["dwgFileName"])) file["dwgFileName"] = req["dwgFileName"];
                file["md5"] = req["md5"];
                file["finishedFlag"] = req["dwgFinishedFlag"];
                file["standardCheck"] = req["standardCheck"];
                file["dwgFileUpdateTime"] = req["lastUpdateTime"];
                JObject version = VersionOf(file);
                version["serverFilePath"] = req["serverFilePath"];
                version["memo"] = req["memo"];
                Records("dwgFileVersions").Add(version);
                return Reply(null);
            };
            // the temporary versions up to currentVersion, other than the drawing's current one
            routes["ProjectAPI/deleteDWGFilePhysically"] = req =>
            {
                JObject file = Find("dwgFiles", req, "projectId", "dwgFileId").FirstOrDefault();
                if (file == null) return Fail("500", "图纸不存在");
                List<JObject> old = Find("dwgFileVersions", req, "projectId", "dwgFileId").Where(v => Int(v["temVersion"]) > 0
                    && Int(v["currentVersion"]) <= Int(req["currentVersion"]) && !Same(v["dwgFileDetailId"], file["dwgFileDetailId"])).ToList();
                old.ForEach(v => v.Remove());
                return List(old.Select(v => new JObject { ["dwgFileId"] = v["dwgFileId"], ["projectSubitemId"] = file["projectSubitemId"],
                    ["specialtyCode"] = file["specialtyCode"], ["dwgFileVer"] = v["currentVersion"], ["dwgFileTmpVer"] = v["temVersion"] }));
            };
        }

        // a subitem's drawings of the given specialties, or provided by the provide specialties;
        // partsFlag 0 takes all parts, designOrFinishedFlag 0 the design area, 1 the finished one
        private IEnumerable<JObject> SubitemFiles(JObject req)
        {
            List<string> all = Ids(req["specialtyAllCodes"]), provide = Ids(req["specialtyProvideCodes"]);
            int parts = Int(req["partsFlag"]);
            return Dwgs(req, "projectSubitemId").Where(f => (all.Contains((string)f["specialtyCode"])
                || provide.Contains((string)f["specialtyCode"]) && Int(f["provideFlag"]) == 1)
                && (parts == 0 || Int(f["partsFlag"]) == parts) && Int(f["finishedFlag"]) == Int(req["designOrFinishedFlag"]));
        }

        private static JObject VersionOf(JObject file)
        {
            string[] keys = { "projectId", "dwgFileId", "dwgFileDetailId", "dwgFileName", "currentVersion", "temVersion", "md5" };
            return new JObject(keys.Select(k => new JProperty(k, file[k])));
        }

        private static int Int(JToken value)
        {
            return value == null || value.Type == JTokenType.Null ? 0 : (int)value;
        }
    }
}
