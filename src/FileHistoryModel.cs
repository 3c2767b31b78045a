/*
 * Fetches version lists of one drawing file from ProjectAPI: its history, its temporary versions,
 * and its baseline versions within a packet. All three deserialize the reply into
 * FileHistoryVerRequestData and return data.LIST when the code is REQ_STATUS_CODE_OK, or null
 * otherwise. Only the baseline query catches exceptions, and it returns an empty list when one
 * occurs.
 */
using CDCD_JasonSerielData;
using CDCS_API;
using CDCS_Static;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace EvbeLia
{
    /// <summary>
    /// 文件历史版本model
    /// </summary>
    public class FileHistoryModel
    {

        /// <summary>
        /// 通过图纸文件ID获取图纸文件历史版本列表
        /// </summary>
        /// <param name="dwgFileID"></param>
        /// <returns></returns>
        public List<FileHistoryVer> getFileHistoryVerList(string projectID, string dwgFileID, string token)
        {
            // Null covers both an empty reply and a code other than OK, so callers cannot tell the
            // two apart.
            List<FileHistoryVer> projectfilehistoryverlist = null;
            string respone = ProjectAPI.getFileHistoryListByDwgFileID(projectID, dwgFileID, token);

            if (respone != null && !respone.Equals(""))
            {
                FileHistoryVerRequestData fileHistoryVerRequestData = JsonConvert.DeserializeObject<FileHistoryVerRequestData>(respone);
                if (fileHistoryVerRequestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    projectfilehistoryverlist = fileHistoryVerRequestData.data.LIST;
                }
            }

            return projectfilehistoryverlist;
        }


        /// <summary>
        /// 获取临时版本
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="dwgFileID"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<FileHistoryVer> getFileTempHistoryVerList(string projectID, string dwgFileID, string token)
        {
            List<FileHistoryVer> projectfilehistoryverlist = null;
            // Same flow as getFileHistoryVerList, but against the temporary-version service.
            string respone = ProjectAPI.getFileTempHistoryListByDwgFileID(projectID, dwgFileID, token);

            if (respone != null && !respone.Equals(""))
            {
                FileHistoryVerRequestData fileHistoryVerRequestData = JsonConvert.DeserializeObject<FileHistoryVerRequestData>(respone);
                if (fileHistoryVerRequestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    projectfilehistoryverlist = fileHistoryVerRequestData.data.LIST;
                }
            }

            return projectfilehistoryverlist;
        }

        /// <summary>
        /// 获取基准版 列表
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="projectPacketId"></param>
        /// <param name="dwgFileID"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<FileHistoryVer> getBaseLineFileListByDwgFileId(string projectId, string projectPacketId, string dwgFileID, string token)
        {
            List<FileHistoryVer> projectfilehistoryverlist = null;
            // Results split three ways: an exception gives an empty list, an empty or refused
            // reply gives null, and success gives the server's list.
            try
            {
                string respone = ProjectAPI.getBaseLineFileListByDwgFileId(projectId, projectPacketId, dwgFileID, token);

                if (respone != null && !respone.Equals(""))
                {
                    FileHistoryVerRequestData fileHistoryVerRequestData = JsonConvert.DeserializeObject<FileHistoryVerRequestData>(respone);
                    if (fileHistoryVerRequestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                    {
                        projectfilehistoryverlist = fileHistoryVerRequestData.data.LIST;
                    }
                }
            }
            catch
            {
                projectfilehistoryverlist = new List<FileHistoryVer>();
            }
            

            return projectfilehistoryverlist;
        }

    }
    
    

}
