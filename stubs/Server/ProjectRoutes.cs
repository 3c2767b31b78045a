// Stand-in routes for ProjectModel: project people and roles, the project list, drawing records,
// signatures, PDF records, finished flags, drawing lists, external references and baselines.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace StubServer
{
    public partial class Server
    {
        private void AddProjectRoutes()
        {
            #region people and roles
            routes["ProjectAPI/getProjectUserList"] = req =>
            {
                var roles = Find("projectRoles", req, "projectId", "projectPacketId", "specialtyCode").ToList();
                return List(Records("users").Where(u => roles.Any(r => Same(r["userId"], u["userId"])))
                    .Select(u => new JObject { ["userId"] = u["userId"], ["userLoginName"] = u["userLoginName"], ["userDisplayName"] = u["userDisplayName"] }));
            };
            routes["ProjectAPI/getUserProjectRoleList"] = req => List(Find("projectRoles", req, "projectId", "userId")
                .GroupBy(r => (string)r["roleCode"]).Select(g => new JObject { ["roleCode"] = g.Key, ["roleName"] = g.First()["roleName"] }));
            routes["ProjectAPI/getSpecialtyListForProfessionalLeaderBySubitemId"] = req =>
            {
                var roles = Find("projectRoles", Me(req), "projectSubitemId", "userId").Where(r => (string)r["roleCode"] == "professionalLeader").ToList();
                return List(Records("specialties").Where(s => roles.Any(r => Same(r["specialtyCode"], s["specialtyCode"]) && Same(r["projectId"], s["projectId"]))));
            };
            routes["ProjectAPI/GetResponsibleSubitemInfo"] = req =>
            {
                var roles = Find("projectRoles", Me(req), "projectId", "projectPacketId", "userId").ToList();
                return List(Find("subitems", req, "projectPacketId").Where(s => roles.Any(r => Same(r["projectSubitemId"], s["projectSubitemId"]))));
            };
            routes["ProjectAPI/GetSubitemSpecialtyDynamicRoleExist"] = req => Reply(new
            {
                LIST = Find("projectRoles", (JObject)req["param"], "projectSubitemId", "userId").Where(r => (bool?)r["dynamic"] == true)
                    .Select(r => (string)r["specialtyCode"]).Distinct().ToList()
            });
            routes["ProjectAPI/getProjectList"] = req =>
            {
                int year = (int)req["year"];
                string cmd = (string)req["cmd"], search = (string)req["search"];
                return List(Records("projects").Where(p => (year == 0 || (int)p["year"] == year)
                    && (string.IsNullOrEmpty(cmd) || (string)p["status"] == cmd)
                    && (!(bool)req["bCollect"] || (bool?)p["collected"] == true)
                    && (string.IsNullOrEmpty(search) || ((string)p["projectName"]).Contains(search) || ((string)p["designCode"]).Contains(search))));
            };
            #endregion

            #region drawing records
            routes["ProjectAPI/updDWGDesigner"] = req =>
            {
                var files = Dwgs(req, "projectId").Where(f => In(f["dwgFileId"], req["dwgFileIds"])).ToList();
                if (files.Count == 0) return Fail("500", "图纸不存在");
                foreach (JObject f in files)
                {
                    f["designerUserId"] = req["designerUserId"];
                    f["designerUserName"] = req["designerUserName"];
                }
                return Reply(null);
            };
            routes["ProjectAPI/updateDWGFileName"] = req =>
            {
                JObject param = JObject.Parse((string)req["paramJson"]);
                JObject file = Dwgs(param, "projectId", "dwgFileDetailId").FirstOrDefault();
                if (file == null) return Fail("500", "图纸不存在");
                if (NameTaken(file, param["dwgFileName"])) return Fail("500", "图纸名称已存在");
                file["dwgFileName"] = param["dwgFileName"];
                return Reply(null);
            };
            routes["ProjectAPI/logicallyDelDWG"] = req =>
            {
                JObject file = Dwgs(JObject.Parse((string)req["paramJson"]), "projectId", "dwgFileId").FirstOrDefault();
                if (file == null) return Fail("500", "图纸不存在");
                file["deleted"] = true;
                return Reply(null);
            };
            // the designer and the specialty's professional leader may delete
            routes["ProjectAPI/GetAllowLogicalDel"] = req =>
            {
                JObject file = Dwgs(req, "projectId", "dwgFileId").FirstOrDefault();
                if (file == null) return Fail("500", "图纸不存在");
                return Obj(Same(file["designerUserId"], req["userId"]) || Find("projectRoles", file, "projectId", "projectPacketId", "specialtyCode")
                    .Any(r => Same(r["userId"], req["userId"]) && (string)r["roleCode"] == "professionalLeader"));
            };
            routes["ProjectAPI/getAllowRenameDWGFile"] = req =>
            {
                JObject file = Dwgs(req, "projectId", "dwgFileDetailId").FirstOrDefault();
                return file == null ? Fail("500", "图纸不存在") : Obj(!NameTaken(file, req["dwgFileName"]));
            };
            // the names not yet used in the packet
            routes["ProjectAPI/GetAllowCreateFileNames"] = req =>
            {
                var used = Dwgs(req, "projectId", "projectPacketId").Select(f => (string)f["dwgFileName"]).ToList();
                return Reply(new { LIST = Ids(req["names"]).Except(used).ToList() });
            };
            #endregion

            #region signatures
            routes["ProjectAPI/getSignatureFieldList"] = req => List(Records("signatureFields"));
            // finished drawings not yet signed
            routes["ProjectAPI/getProjectSignatureFileList"] = req =>
                List(Dwgs(req, "projectSubitemId", "specialtyCode").Where(f => Finished(f) && (bool?)f["signed"] != true));
            routes["ProjectAPI/SignatureCheck"] = req =>
            {
                var files = req["signatureList"].Select(s => Dwgs((JObject)s, "dwgFileDetailId").FirstOrDefault()).ToList();
                if (files.Count == 0 || files.Contains(null)) return Fail("500", "图纸不存在");
                foreach (JObject f in files) f["signed"] = true;
                return Reply(null);
            };
            #endregion

            #region PDF records: "base" from CreateDwgPDF, "area" plotted to the PDF area, "qm" reviewed
            routes["ProjectAPI/CreateDwgPDF"] = req =>
            {
                JObject param = (JObject)req["param"];
                JObject file = Dwgs(param, "projectId", "dwgFileId").FirstOrDefault();
                if (file == null || !param["pdfs"].Any()) return Fail("500", "图纸不存在或没有PDF");
                AddPdfs(file, param["pdfs"], param["dwgFileDetailId"], "base");
                return Reply(null);
            };
            routes["ProjectAPI/getQMPDFInfo"] = req => List(Find("pdfFiles", req, "projectId", "dwgFileId", "dwgFileDetailId", "pdfType"));
            // the PDF area's files and the signed-in user's role in the subitem
            routes["ProjectAPI/GetFileListForPdfArea"] = req =>
            {
                JObject area = new JObject { ["projectSubitemId"] = req["subitemId"], ["pdfType"] = "area", ["userId"] = requestUser };
                return Reply(new
                {
                    LIST = Find("pdfFiles", area, "projectSubitemId", "pdfType").ToList(),
                    OBJ = Find("projectRoles", area, "projectSubitemId", "userId").Select(r => (string)r["roleCode"]).FirstOrDefault() ?? ""
                });
            };
            routes["ProjectAPI/BatchRemovePdf"] = req =>
            {
                List<string> ids = Ids(req["pdfFileIds"]);
                var pdfs = Find("pdfFiles", req, "projectId").Where(p => ids.Contains((string)p["pdfFileId"])).ToList();
                if (pdfs.Count == 0 || pdfs.Count != ids.Count) return Fail("500", "PDF不存在");
                foreach (JObject p in pdfs) p.Remove();
                return Reply(null);
            };
            // allowed while the drawing's current version is not in the PDF area
            routes["ProjectAPI/GetIsAllowedPlotDwgToPdfArea"] = req =>
            {
                JObject info = (JObject)req["plotInfo"];
                JObject file = Dwgs(info, "projectId", "dwgFileId").FirstOrDefault();
                if (file == null) return Fail("500", "图纸不存在");
                info["isAllowed"] = !Find("pdfFiles", file, "dwgFileId", "dwgFileDetailId").Any(p => (string)p["pdfType"] == "area");
                return Obj(info);
            };
            routes["ProjectAPI/InsertToDbAfterPlotedToPdfAaea"] = req =>
            {
                JObject data = (JObject)req["data"];
                JObject file = Dwgs(data, "projectId", "dwgFileId").FirstOrDefault();
                if (file == null) return Fail("500", "图纸不存在");
                AddPdfs(file, data["pdfs"], file["dwgFileDetailId"], "area");
                return Reply(null);
            };
            #endregion

            #region finished flags
            routes["ProjectAPI/UpdateDrawsFinishedFlag"] = req =>
            {
                List<string> ids = Ids(req["designIds"]).Concat(Ids(req["partIds"])).ToList();
                var files = Dwgs(req, "projectId").Where(f => ids.Contains((string)f["dwgFileId"])).ToList();
                if (files.Count == 0 || files.Count != ids.Count) return Fail("500", "图纸不存在");
                foreach (JObject f in files) f["finishedFlag"] = 1;
                return Reply(null);
            };
            routes["ProjectAPI/updateFinishedFlagByProfessionalLeader"] = req =>
            {
                var files = Dwgs(req, "projectId").Where(f => In(f["dwgFileDetailId"], req["dwgFileDetailIds"])).ToList();
                foreach (JObject f in files) f["finishedFlag"] = 1;
                return List(files);
            };
            // partsFlag 0 takes both main drawings and parts
            routes["ProjectAPI/GetFinishedFileList"] = req => List(Dwgs(req, "projectSubitemId").Where(f => Finished(f)
                && In(f["specialtyCode"], req["specialtyAllCodes"]) && ((int)req["partsFlag"] == 0 || Same(f["partsFlag"], req["partsFlag"]))));
            routes["ProjectAPI/getFileListOfFininshed"] = req => List(Dwgs(req, "projectId", "projectPacketId").Where(Finished));
            #endregion

            #region drawing lists
            routes["ProjectAPI/getMyDwgList"] = req => List(SubitemDwgs(req).Where(f => (string)f["designerUserId"] == requestUser));
            routes["ProjectAPI/getSubitemDwgList"] = req => List(SubitemDwgs(req));
            // md5History: the md5 of each stored version, the newest first
            routes["ProjectAPI/GetLatestDwgFileInfoByFileId"] = req => List(Dwgs(req, "projectId").Where(f => In(f["dwgFileId"], req["dwgFileIds"])).Select(f =>
            {
                JObject latest = (JObject)f.DeepClone();
                latest["md5History"] = new JArray(Find("dwgFileVersions", f, "projectId", "dwgFileId").Where(v => v["md5"] != null && v["md5"].Type != JTokenType.Null)
                    .OrderByDescending(v => (int)v["currentVersion"]).ThenByDescending(v => (int)v["temVersion"]).Select(v => v["md5"]));
                return latest;
            }));
            routes["ProjectAPI/GetSubitemFileDrawCodeOfDesignArea"] = req =>
                List(Dwgs(req, "projectId", "specialtyCode").Where(f => Same(f["projectSubitemId"], req["subitemId"])));
            routes["ProjectAPI/GetFileIDByFileName"] = req =>
                List(Dwgs(req, "projectId").Where(f => Same(f["projectPacketId"], req["packageId"]) && In(f["dwgFileName"], req["fileNames"])));
            // the packet's subitems that have drawings
            routes["ProjectAPI/getRelateSubitemList"] = req =>
            {
                var files = Dwgs(req, "projectId", "projectPacketId").ToList();
                return List(Find("subitems", req, "projectPacketId").Where(s => files.Any(f => Same(f["projectSubitemId"], s["projectSubitemId"]))));
            };
            // drawCodeList: specialty code -> codes; a code is reused if another drawing of the subitem and specialty has it
            routes["ProjectAPI/ChechDrawCodeReuse"] = req =>
            {
                var files = Dwgs(req, "projectId", "projectPacketId", "projectSubitemId").ToList();
                return List(((JObject)req["drawCodeList"]).Properties().SelectMany(sp => sp.Value.Where(c => files.Any(f => (string)f["specialtyCode"] == sp.Name
                    && Same(f["drawCode"], c["drawCode"]) && !Same(f["dwgFileId"], c["dwgFileId"])))));
            };
            #endregion

            #region external references: xrefRelations say which file a drawing version (dwgFileDetailId) references
            routes["ProjectAPI/CreateDwgFileExternalReferenceRelation"] = req =>
            {
                JObject refData = (JObject)req["refData"];
                if (!Dwgs(req, "projectId", "dwgFileDetailId").Any() || !Dwgs(refData, "dwgFileId").Any()) return Fail("500", "图纸不存在");
                foreach (JObject old in Find("xrefRelations", req, "projectId", "dwgFileDetailId").Where(r => Same(r["dwgFileId"], refData["dwgFileId"])).ToList())
                    old.Remove();
                Records("xrefRelations").Add(new JObject { ["projectId"] = req["projectId"], ["dwgFileDetailId"] = req["dwgFileDetailId"], ["dwgFileId"] = refData["dwgFileId"], ["md5"] = refData["md5"] });
                return Reply(null);
            };
            routes["ProjectAPI/GetRefRelationList"] = req => List(Find("xrefRelations", req, "projectId").Where(r => In(r["dwgFileDetailId"], req["dwgFileDetailIds"])));
            routes["ProjectAPI/GetRefDetailInfo"] = req => List(Referenced(req));
            // LIST: the drawings it references; LIST2: the drawings that reference it
            routes["ProjectAPI/GetDwgRelateFileInfo"] = req =>
            {
                JObject para = (JObject)req["para"];
                JObject self = Dwgs(para, "projectId", "dwgFileDetailId").FirstOrDefault();
                if (self == null) return Fail("500", "图纸不存在");
                var referrers = Find("xrefRelations", self, "projectId", "dwgFileId").ToList();
                return Reply(new
                {
                    LIST = Referenced(para).ToList(),
                    LIST2 = Dwgs(para, "projectId").Where(f => referrers.Any(r => Same(r["dwgFileDetailId"], f["dwgFileDetailId"]))).ToList()
                });
            };
            routes["ProjectAPI/getDesignXrefInfoList"] = req => List(Dwgs(req, "projectId").Where(f => In(f["dwgFileId"], req["dwgIds"])));
            routes["ProjectAPI/getFormalXrefInfoList"] = req => List(Dwgs(req, "projectId").Where(f => Finished(f) && In(f["dwgFileId"], req["dwgIds"])));
            #endregion

            #region baselines
            routes["ProjectAPI/CreateBaseLine"] = req =>
            {
                if (Find("baseLines", req, "projectId", "projectPacketId", "specialtyCode", "baseLineName").Any()) return Fail("500", "基线名称已存在");
                JObject line = (JObject)req.DeepClone();
                line["baseLineId"] = NewId("b");
                line["dwgFileDetailIds"] = new JArray();
                Records("baseLines").Add(line);
                return List(new[] { line });
            };
            routes["ProjectAPI/GetLatestBaseLine"] = req => List(Find("baseLines", req, "projectId", "projectPacketId", "specialtyCode").Reverse().Take(1));
            // the baseline takes the current versions of the given drawings of its specialty
            routes["ProjectAPI/SetBaseLineDwgs"] = req =>
            {
                JObject line = Find("baseLines", req, "baseLineId", "projectId", "projectPacketId").FirstOrDefault();
                if (line == null) return Fail("500", "基线不存在");
                line["dwgFileDetailIds"] = new JArray(Dwgs(line, "projectId", "projectPacketId", "specialtyCode")
                    .Where(f => In(f["dwgFileId"], req["dwgIds"])).Select(f => f["dwgFileDetailId"]));
                return Reply(null);
            };
            #endregion
        }

        // drawings not logically deleted
        private IEnumerable<JObject> Dwgs(JObject req, params string[] keys)
        {
            return Find("dwgFiles", req, keys).Where(f => (bool?)f["deleted"] != true);
        }

        private IEnumerable<JObject> SubitemDwgs(JObject req)
        {
            return Dwgs(req, "projectId", "projectPacketId").Where(f => In(f["projectSubitemId"], req["projectSubitemIds"]));
        }

        private IEnumerable<JObject> Referenced(JObject req)
        {
            var refs = Find("xrefRelations", req, "projectId", "dwgFileDetailId").ToList();
            return Dwgs(req, "projectId").Where(f => refs.Any(r => Same(r["dwgFileId"], f["dwgFileId"])));
        }

        private bool NameTaken(JObject file, JToken name)
        {
            return Dwgs(file, "projectId", "projectPacketId").Any(f => f != file && Same(f["dwgFileName"], name));
        }

        private void AddPdfs(JObject file, JToken pdfs, JToken dwgFileDetailId, string pdfType)
        {
            foreach (JToken pdf in pdfs)
                Records("pdfFiles").Add(new JObject
                {
                    ["pdfFileId"] = NewId("pdf"), ["projectId"] = file["projectId"], ["projectSubitemId"] = file["projectSubitemId"], ["dwgFileId"] = file["dwgFileId"],
                    ["dwgFileDetailId"] = dwgFileDetailId, ["pdfType"] = pdfType, ["fileName"] = pdf["fileName"], ["pdfFileUrl"] = pdf["pdfFileUrl"],
                    ["drawMd5code"] = pdf["drawMd5code"]
                });
        }

        // the request with the signed-in user as userId
        private JObject Me(JObject req)
        {
            JObject me = (JObject)req.DeepClone();
            me["userId"] = requestUser;
            return me;
        }

        private static bool Finished(JObject file)
        {
            return (int?)file["finishedFlag"] == 1;
        }

        // ids sent as an array or as one comma-separated string
        private static List<string> Ids(JToken ids)
        {
            if (ids == null || ids.Type == JTokenType.Null) return new List<string>();
            if (ids.Type == JTokenType.Array) return ids.Select(i => (string)i).ToList();
            return ((string)ids).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        private static bool In(JToken value, JToken ids)
        {
            return Ids(ids).Contains((string)value);
        }
    }
}
