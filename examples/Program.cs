using System;
using System.Collections;
using CDCD_JasonSerielData;
using CDCS_Static;
using CDCS_Util;
using EvbeLia;

namespace Example
{
    /// <summary>
    /// Example SERVICE_URL USER PASSWORD: signs in and prints what the service holds for the user.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            IniUtil.WriteValue(CommonConstant.COMMOM_SECTION, CommonConstant.SERVICE_URL_KEY, args[0], CommonUtil.GetConfigFile());
            IniUtil.WriteValue(CommonConstant.COMMOM_SECTION, CommonConstant.OAUTH_URL_KEY, args[0], CommonUtil.GetConfigFile());

            Hashtable login = new LoginModel().loginVertify(args[1], args[2]);
            if (!"0".Equals(login["verifyflag"]))
            {
                Console.WriteLine("sign-in failed: " + login["ErrorInfo"]);
                return 1;
            }
            ApplicationVariable.tokenInfo = (TokenInfo)login["tokeninfo"];
            Console.WriteLine("signed in as " + ((UserInfo)login["userinfo"]).userDisplayName);

            foreach (ConfigFileInfo file in new ConfigInfoModel().GetConfigFileList(ApplicationVariable.tokenInfo.access_token))
            {
                Console.WriteLine("config file: " + file.fileName + " md5 " + file.md5);
            }
            foreach (VersionHistory version in new SetupModel().getNewestProgramVersionInfo())
            {
                Console.WriteLine("newest program version: " + version.versionName);
            }
            return 0;
        }
    }
}
