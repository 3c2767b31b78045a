/*
 * Fetches the client's standard-check configuration for a token and unwraps the LIST map from the
 * JSON reply.
 */
using CDCD_JasonSerielData;
using CDCS_API;
using CDCS_Static;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvbeLia
{
    public class SystemModel
    {
        /// <summary>
        /// 获取客户端配置
        /// </summary>
        /// <param name="token">token</param>
        /// <returns></returns>
        public Dictionary<string, List<StandardCheckConfigsData>> getStandardCheckConfigs(string token)
        {
            Dictionary<string, List<StandardCheckConfigsData>> resultData = null;
            string resultStr = SystemManageAPI.getStandardCheckConfigs(token);
            // A null or empty reply leaves the result null, so callers must handle null as well as
            // an empty map.
            if (resultStr != null && !resultStr.Equals(""))
            {
                StandardCheckConfigsResultData standardCheckConfigs = JsonConvert.DeserializeObject <StandardCheckConfigsResultData> (resultStr);
                // Only a code equal to REQ_STATUS_CODE_OK yields data; any other code also returns
                // null.
                if (standardCheckConfigs.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    resultData = standardCheckConfigs.data.LIST;
                }
            }
            return resultData;
        }
    }
}
