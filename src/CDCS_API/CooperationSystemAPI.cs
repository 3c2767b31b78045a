using CDCD_JasonSerielData;
using CDCS_Static;
using System.Collections.Generic;

namespace CDCS_API
{
    /// <summary>
    /// 协同系统的微服务：配置文件、模板、图框、图层标准、程序版本
    /// </summary>
    public static class CooperationSystemAPI
    {
        public static string GetConfigFileList(string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "CooperationSystemAPI/GetConfigFileList", new { }, token);
        }

        public static string GetDownLoadConfigFileValue(string configInfoId, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "CooperationSystemAPI/GetDownLoadConfigFileValue", new { configInfoId }, token);
        }

        public static string getTemplateListByCodes(string[] spCodes, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "CooperationSystemAPI/getTemplateListByCodes", new { spCodes }, token);
        }

        public static string getDrawFrameList(string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "CooperationSystemAPI/getDrawFrameList", new { }, token);
        }

        public static string updateDrawFrameAndAttribute(string drawframeFileId, string drawframeFileName, string serverPath, string md5, List<DrawframeAttribute> drawframeAttributes, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "CooperationSystemAPI/updateDrawFrameAndAttribute", new { drawframeFileId, drawframeFileName, serverPath, md5, drawframeAttributes }, token);
        }

        public static string removeDrawFrame(string drawFrameName, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "CooperationSystemAPI/removeDrawFrame", new { drawFrameName }, token);
        }

        public static string GetCatalogKeySortList(string specialtyCode)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "CooperationSystemAPI/GetCatalogKeySortList", new { specialtyCode }, null);
        }

        public static string GetCatalogDrawFrame()
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "CooperationSystemAPI/GetCatalogDrawFrame", new { }, null);
        }

        public static string getLaytransStandard(string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "CooperationSystemAPI/getLaytransStandard", new { }, token);
        }

        public static string updateLaytransStandard(List<LayTransStandrad> list, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "CooperationSystemAPI/updateLaytransStandard", new { list }, token);
        }

        public static string getNewestProgramVersionInfo()
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "CooperationSystemAPI/getNewestProgramVersionInfo", new { }, null);
        }
    }
}
