/*
 * Sends the given provide-info table to the project service; a reply whose code is not the OK
 * status makes UpdateProvideInfo throw an exception, and a successful call returns nothing.
 */
using CDCD_JasonSerielData;
using CDCS_Static;
using Newtonsoft.Json;
using System;
using System.Collections;
using CDCS_Util;
using CDCS_API;

namespace EvbeLia
{
    public class ProvideModel
    {
        public void UpdateProvideInfo(Hashtable provideInfo, string token)
        {
            string resultStr = ProjectAPI.updateProvideInfo(provideInfo, token);
            CommonRequestData result = JsonConvert.DeserializeObject<CommonRequestData>(resultStr);
            if (!result.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
            {
                throw new System.Exception("更新提资状态失败！");
            }
        }
    }
}
