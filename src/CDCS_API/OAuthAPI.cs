using CDCS_Static;

namespace CDCS_API
{
    /// <summary>
    /// 登录服务
    /// </summary>
    public static class OAuthAPI
    {
        public static string login(string username, string userpass)
        {
            return HttpHelper.Post(CommonConstant.OAUTH_URL_KEY, "OAuthAPI/login", new { username, userpass }, null);
        }
    }
}
