// Stand-in routes: specialties and layer standards.
using Newtonsoft.Json.Linq;
using System.Linq;

namespace StubServer
{
    public partial class Server
    {
        private void AddLayerRoutes()
        {
            routes["CommonAPI/getSpecialtyList"] = req => List(Records("specialties").GroupBy(s => (string)s["specialtyCode"]).Select(g => g.First()));
            routes["CooperationSystemAPI/getLaytransStandard"] = req => List(Records("layTransStandards"));
            // 上传的标准替换同一图层专业和参照专业的原有标准
            routes["CooperationSystemAPI/updateLaytransStandard"] = req =>
            {
                JArray list = (JArray)req["list"];
                if (list == null || list.Count == 0) return Fail("500", "图层标准为空");
                foreach (JObject item in list)
                {
                    foreach (JObject old in Find("layTransStandards", item, "layerSpecialtyCode", "referSpecialtyCode").ToList()) old.Remove();
                }
                foreach (JObject item in list) Records("layTransStandards").Add(item);
                return Reply(null);
            };
        }
    }
}
