using CDCS_Static;

namespace CDCS_API
{
    /// <summary>
    /// 共通微服务
    /// </summary>
    public static class CommonAPI
    {
        public static string getPrimaryKeyId()
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "CommonAPI/getPrimaryKeyId", new { }, null);
        }

        public static string getSpecialtyList(string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "CommonAPI/getSpecialtyList", new { }, token);
        }
    }
}
