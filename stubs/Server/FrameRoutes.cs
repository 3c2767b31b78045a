// Stand-in routes: title-block frames and their attributes, catalog keys and frames, primary keys.
using Newtonsoft.Json.Linq;
using System.Linq;

namespace StubServer
{
    public partial class Server
    {
        // the project roles that sign a title block
        private static readonly string[] SigningRoles = { "examineApprove", "projectLeader", "professionalLeader", "examine", "proofread", "designer", "drawing" };

        private void AddFrameRoutes()
        {
            routes["CooperationSystemAPI/getDrawFrameList"] = req => List(Records("drawFrames"));
            routes["CooperationSystemAPI/updateDrawFrameAndAttribute"] = req =>
            {
                string name = (string)req["drawframeFileName"];
                if (string.IsNullOrEmpty(name)) return Fail("500", "图框名为空");
                JObject frame = Find("drawFrames", req, "drawframeFileId").FirstOrDefault();
                if (frame == null)
                {
                    frame = new JObject { ["drawframeFileId"] = NewId("df"), ["typeFlag"] = 0 };
                    Records("drawFrames").Add(frame);
                }
                // 幅面取图框名第一个和第二个"-"之间的部分
                string[] parts = name.Split('-');
                frame["drawframeFileName"] = name;
                frame["drawSize"] = parts.Length > 1 ? parts[1] : name;
                frame["serverPath"] = req["serverPath"];
                frame["md5"] = req["md5"];
                frame["drawframeAttributes"] = req["drawframeAttributes"];
                return Obj(frame);
            };
            routes["CooperationSystemAPI/removeDrawFrame"] = req =>
            {
                JObject frame = Records("drawFrames").Cast<JObject>().FirstOrDefault(f => Same(f["drawframeFileName"], req["drawFrameName"]));
                if (frame == null) return Fail("500", "图框不存在");
                frame.Remove();
                return Reply(null);
            };
            // 图签应填的项目数据：项目名称、建设单位、子项名称、设计编号和各签字角色的人员
            routes["ProjectAPI/getDrawFrameAttrDataForCurrentDwgFile"] = req =>
            {
                JObject packet = Records("packets").Cast<JObject>().FirstOrDefault(p => Same(p["projectPacketId"], req["packetId"]));
                JObject subitem = Find("subitems", req, "projectSubitemId").FirstOrDefault();
                if (packet == null || subitem == null) return Fail("500", "子项不存在");
                JObject project = Find("projects", packet, "projectId").First();
                JArray attrs = new JArray();
                foreach (string key in new[] { "projectName", "buildUnit", "designCode" }) attrs.Add(new JObject { ["attributeKey"] = key, ["attributeValue"] = project[key] });
                attrs.Add(new JObject { ["attributeKey"] = "subitemName", ["attributeValue"] = subitem["subitemName"] });
                var roles = Find("projectRoles", req, "projectSubitemId", "specialtyCode").ToList();
                foreach (string role in SigningRoles)
                {
                    var users = Records("users").Where(u => roles.Any(r => Same(r["roleCode"], role) && Same(r["userId"], u["userId"])));
                    attrs.Add(new JObject { ["attributeKey"] = role, ["attributeValue"] = new JArray(users.Select(u => new JObject { ["userDisplayName"] = u["userDisplayName"] })) });
                }
                return Obj(attrs);
            };
            routes["CommonAPI/getPrimaryKeyId"] = req => Obj(NewId(""));
            routes["CooperationSystemAPI/GetCatalogKeySortList"] = req => List(Find("catalogKeys", req, "specialtyCode"));
            routes["CooperationSystemAPI/GetCatalogDrawFrame"] = req => List(Records("drawFrames").Where(f => ((string)f["drawframeFileName"]).StartsWith("ML-")));
        }
    }
}
