// Stand-in routes: signing positions of frames, users' signature pictures and seal pictures.
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace StubServer
{
    public partial class Server
    {
        private void AddSignatureRoutes()
        {
            routes["ProjectAPI/GetSignatureDataFromServer"] = req =>
            {
                JObject info = Find("signatureInfos", req, "drawFrameName").FirstOrDefault();
                return info == null ? Fail("500", "图框没有签名信息") : Obj(info);
            };
            routes["SystemManageAPI/GetSignPictureFromServerByUserName"] = req => Picture(Find("signPictures", req, "userName"));
            // 出图章的专业为空，注册师章按姓名和专业查找
            routes["SystemManageAPI/GetSealImageByName"] = req => Picture(Find("seals", req, "name", "specialtyCode"));
        }

        // 图片为base64的PNG
        private static object Picture(IEnumerable<JObject> found)
        {
            JObject record = found.FirstOrDefault();
            return record == null ? Fail("500", "图片不存在") : Obj(record["picture"]);
        }
    }
}
