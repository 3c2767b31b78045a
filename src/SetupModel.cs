/*
 * Asks the cooperation service for the newest program version records and returns their list when
 * the reply code is OK, or null otherwise, so callers must handle a null result.
 */
using CDCD_JasonSerielData;
using CDCS_API;
using CDCS_Static;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvbeLia
{
    public  class SetupModel
    {
        public List<VersionHistory> getNewestProgramVersionInfo()
        {
            string resultStr = CooperationSystemAPI.getNewestProgramVersionInfo();
            VersionHistoryRequestData result = JsonConvert.DeserializeObject<VersionHistoryRequestData>(resultStr);

            if (result.code == CommonConstant.REQ_STATUS_CODE_OK)
            {
                return result.data.LIST;
            }
            else
                return null;
        }
    }
}
