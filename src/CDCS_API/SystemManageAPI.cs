/*
 * Thin wrappers that POST to the system-management endpoints at the address read under the
 * ServiceUrl key. Each sends its arguments as one anonymous object together with a caller-supplied
 * token, and returns the raw response string without parsing it.
 */
using CDCS_Static;

namespace CDCS_API
{
    /// <summary>
    /// 系统管理微服务：用户、标准检查配置、签名图片
    /// </summary>
    public static class SystemManageAPI
    {
        public static string getUserDetail(string userId, string accessToken)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "SystemManageAPI/getUserDetail", new { userId }, accessToken);
        }

        public static string getStandardCheckConfigs(string token)
        {
            // An empty anonymous object is sent, so the token is the only thing this request
            // carries.
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "SystemManageAPI/getStandardCheckConfigs", new { }, token);
        }

        public static string GetSignPictureFromServerByUserName(string userName, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "SystemManageAPI/GetSignPictureFromServerByUserName", new { userName }, token);
        }

        public static string GetSealImageByName(string name, string token, string specialtyCode)
        {
            // The body carries both name and specialtyCode as fields of one object.
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "SystemManageAPI/GetSealImageByName", new { name, specialtyCode }, token);
        }
    }
}
