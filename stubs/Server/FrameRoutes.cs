// Stand-in routes: title-block frames and their attributes, catalog keys and frames, primary keys.
using Newtonsoft.Json.Linq;
using System.Linq;

namespace StubServer
{
    public partial class Server
    {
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
            routes["CommonAPI/getPrimaryKeyId"] = req => Obj(NewId(""));
            routes["CooperationSystemAPI/GetCatalogKeySortList"] = req => List(Find("catalogKeys", req, "specialtyCode"));
            routes["CooperationSystemAPI/GetCatalogDrawFrame"] = req => List(Records("drawFrames").Where(f => ((string)f["drawframeFileName"]).StartsWith("ML-")));
        }
    }
}
