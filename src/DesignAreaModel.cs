/*
 * Wraps the project service calls behind the design area. Each query method sends its ids and
 * token through ProjectAPI and deserializes the JSON reply into a matching request-data wrapper
 * with Newtonsoft.Json. It hands back the wrapper's payload only when the code equals
 * CommonConstant.REQ_STATUS_CODE_OK, and null otherwise. uploadDesignFile instead chains steps in
 * order: a NAS login, the NAS file upload and the server record of that upload. It then either
 * deletes the files the server lists for removal or, on refusal, deletes the copy it just stored.
 * The class holds no state, and every method takes the token it needs as a parameter.
 */
using CDCD_JasonSerielData;
using CDCS_API;
using CDCS_NAS;
using CDCS_Static;
using CDCS_Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace EvbeLia
{
    /// <summary>
    /// 设计区model
    /// </summary>
    public class DesignAreaModel
    {

        /// <summary>
        /// 通过项目ID获取工程包列表
        /// </summary>
        /// <param name="projectid"></param>
        /// <returns></returns>
        public List<ProjectPacket> getProjectPacketByProjectID(string projectid, string token)
        {
            // Stays null unless the reply is non-empty and its code is OK, so callers must treat
            // null as any failure, whether an empty reply or a refused request.
            List<ProjectPacket> projectpacketlist = null;
            string respone = ProjectAPI.getProjectPacketByProjectID(projectid,token);

            if (respone != null && !respone.Equals(""))
            {
                ProjectPacketRequestData projectPacketRequestData = JsonConvert.DeserializeObject<ProjectPacketRequestData>(respone);
                if (projectPacketRequestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    // Unlike the other queries in this class, the packets sit one level deeper, in
                    // data.OBJ.packetList rather than data.LIST.
                    projectpacketlist = projectPacketRequestData.data.OBJ.packetList;
                }
            }

            return projectpacketlist;
        }


        /// <summary>
        ///  通过工程包ID获取分项列表
        /// </summary>
        /// <param name="packetId"></param>
        /// <returns></returns>
        public List<ProjectBatch> getProjectBatchByProjectPacketId(string packetId, string token)
        {
            List<ProjectBatch> projectbatchlist = null;
            // Same pattern as the packet query: null comes back for an empty reply or a code other
            // than OK.
            string respone = ProjectAPI.getProjectBatchByProjectPacketId(packetId, token);
            if (respone != null && !respone.Equals(""))
            {
                ProjectBatchRequestData projectBatchRequestData = JsonConvert.DeserializeObject<ProjectBatchRequestData>(respone);
                if (projectBatchRequestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    projectbatchlist = projectBatchRequestData.data.LIST;
                }
            }

            return projectbatchlist;
        }

        /// <summary>
        /// 获取分项下拉框类型
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<SubitemType> GetSubitemType(string token)
        {
            List<SubitemType> subItemTypeList = null;
            // Takes only the token; the subitem types are not filtered by any project or packet.
            string respone = ProjectAPI.getSubitemType(token);
            if (respone != null && !respone.Equals(""))
            {
                SubitemTypeRequestData subitemTypeRequestData = JsonConvert.DeserializeObject<SubitemTypeRequestData>(respone);
                if (subitemTypeRequestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    subItemTypeList = subitemTypeRequestData.data.LIST;
                }
            }

            return subItemTypeList;
        }

        /// <summary>
        /// 通过工程包ID和分项ID获取分项列表
        /// </summary>
        /// <param name="projectPacketId"></param>
        /// <returns></returns>
        public List<ProjectSubitem> getProjectSubitemByProjectBatchId(string projectPacketId, string projectBatchId, string typeId, string token)
        {
            List<ProjectSubitem> projectSubitemList = null;
            // The packet id, batch id and type id are passed to the service unchanged and in this
            // order, so all three narrow the same query.
            string respone = ProjectAPI.getProjectSubitemByProjectBatchId(projectPacketId, projectBatchId, typeId, token);
            if (respone != null && !respone.Equals(""))
            {
                ProjectSubitemRequestData projectSubitemRequestData = JsonConvert.DeserializeObject<ProjectSubitemRequestData>(respone);
                if (projectSubitemRequestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    projectSubitemList = projectSubitemRequestData.data.LIST;
                }
            }

            return projectSubitemList;
        }

        /// <summary>
        /// 根据项目ID获取专业列表
        /// </summary>
        /// <param name="projectid"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<ProjectSpecialty> getProjectSpecialtyByProjectId(string projectid, string token)
        {
            List<ProjectSpecialty> projectSpecialtyList = null;
            // Specialties are looked up by project id alone, unlike the subitem queries that need
            // a packet.
            string respone = ProjectAPI.getProjectSpecialtyByProjectId(projectid, token);
            if (respone != null && !respone.Equals(""))
            {
                ProjectSpecialtyRequestData projectSpecialtyRequestData = JsonConvert.DeserializeObject<ProjectSpecialtyRequestData>(respone);
                if (projectSpecialtyRequestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    projectSpecialtyList = projectSpecialtyRequestData.data.LIST;
                }
            }

            return projectSpecialtyList;
        }
        /// <summary>
        /// 根据分项ID查询图纸文件信息列表
        /// </summary>
        /// <param name="projectSubitemId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
         public List<DesignAreaFile> getProjectSubitemFileList(string projectSubitemId, string[] specialtyAllCodes, string[] specialtyProvideCodes, int partsFlag,int designOrFinishedFlag, string token)
        {
            List<DesignAreaFile> dwgFileInfoList = null;
            String respone = ProjectAPI.getProjectSubitemFileList(projectSubitemId, specialtyAllCodes, specialtyProvideCodes, partsFlag, designOrFinishedFlag, token);
            if (respone != null && !respone.Equals(""))
            {
                DesignAreaFileRequestData designAreaFileRequestData = JsonConvert.DeserializeObject<DesignAreaFileRequestData>(respone);
                // Here the deserialized wrapper and its data block are both null-checked, so a
                // reply of JSON null or one without data also ends as a null list instead of an
                // exception.
                if (designAreaFileRequestData != null && designAreaFileRequestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    if (designAreaFileRequestData.data != null)
                    {
                        dwgFileInfoList = designAreaFileRequestData.data.LIST;
                    }
                }
            }

            return dwgFileInfoList;
        }

        /// <summary>
        /// 根据分项ID查询图纸文件信息
        /// </summary>
        /// <param name="projectSubitemId"></param>
        /// <param name="specialtyAllCodes"></param>
        /// <param name="specialtyProvideCodes"></param>
        /// <param name="partsFlag"></param>
        /// <param name="designOrFinishedFlag"></param>
        /// <param name="userId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<DesignAreaFile> getProjectSubitemFileListNew(string projectSubitemId, string[] specialtyAllCodes, string[] specialtyProvideCodes, int partsFlag, int designOrFinishedFlag, string userId, string token)
        {
            List<DesignAreaFile> dwgFileInfoList = null;
            // Same flow as getProjectSubitemFileList, with userId added to the service call and
            // the same null checks on the wrapper and its data.
            String respone = ProjectAPI.getProjectSubitemFileListNew(projectSubitemId, specialtyAllCodes, specialtyProvideCodes, partsFlag, designOrFinishedFlag, userId, token);
            if (respone != null && !respone.Equals(""))
            {
                DesignAreaFileRequestData designAreaFileRequestData = JsonConvert.DeserializeObject<DesignAreaFileRequestData>(respone);
                if (designAreaFileRequestData != null && designAreaFileRequestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    if (designAreaFileRequestData.data != null)
                    {
                        dwgFileInfoList = designAreaFileRequestData.data.LIST;
                    }
                }
            }

            return dwgFileInfoList;
        }


        /// <summary>
        /// 上传设计区文件
        /// </summary>
        /// <param name="serverpath"></param>
        /// <param name="serverfilename"></param>
        /// <param name="overwrite"></param>
        /// <param name="currentVersion"></param>
        /// <param name="designAreaFile"></param>
        /// <param name="uploadtemType"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public string uploadDesignFile(DesignAreaFile designAreaFile, int currentVersion, DateTime lastUpdateTime, string serverpath, string serverfilename, bool overwrite, bool uploadtemType, string memo, string token,RefMainDrawData refInfo,int dwgFinishedFlag = 0,bool standardCheck = false, List<SignatureFileResultData> signatureList = null)
        {
            // Ends as UPLOAD_SUCCESS_FLAG on success or as a MessageConstant code otherwise, so
            // callers compare the returned string against these values.
            string resultFlag = "";

            // 获取nas权限
            string nasToken = NasFileUtil.GetNasAuth();
            // The NAS token is only used for the deletions below, but it is required before
            // anything happens; without one the method returns MESSAGE_I_003 and touches neither
            // the NAS nor the server record.
            if (nasToken == null || nasToken == "")
            {
                resultFlag = MessageConstant.MESSAGE_I_003;
                return resultFlag;
            }

            UtilModel utilModel = new UtilModel();
            // Copies the local drawing to serverpath plus serverfilename on the NAS; if this
            // fails, no record is written and the result is MESSAGE_I_005.
            bool uploadnasResult = utilModel.UploadDwgFile(serverpath, serverfilename, designAreaFile.localPath);
            if (uploadnasResult)
            {

                // uploadtemType true sends 0 and false sends 1 to the server record; the same flag
                // decides below whether older files are deleted.
                int theSetFlg = uploadtemType ? 0 : 1;
                // The MD5 is read from the local file after the upload, so the file must still
                // exist at designAreaFile.localPath at this point.
                string md5 = FileUtil.GetFileMD5(designAreaFile.localPath);

                // The record stores the full server URL, built the same way as the path that the
                // refusal branch below deletes.
                string serverFilePath = CommonUtil.ToRealURL(serverpath) + serverfilename;
                // Registers the upload with the reference info, MD5, standard-check flag,
                // signatures and file name; only this reply decides whether the upload counts as
                // successful.
                string insertUploadFileInfoResult = ProjectAPI.insertUploadFileInfo(designAreaFile.projectId, designAreaFile.dwgFileDetailId, theSetFlg, serverFilePath, lastUpdateTime, memo, dwgFinishedFlag, token,refInfo,md5, standardCheck, signatureList,designAreaFile.dwgFileName);

                // A missing or empty reply parses as null and is handled as a refusal, so the
                // stored copy is deleted again.
                InsertUploadInfoRequestData insertUploadInfoRequestData = JsonConvert.DeserializeObject<InsertUploadInfoRequestData>(insertUploadFileInfoResult ?? "");
                if (insertUploadInfoRequestData != null && insertUploadInfoRequestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {

                    // 如果是覆盖模式，删除老版本的
                    if (!uploadtemType)
                    {
                        // Asks the server which stored files of this dwgFileId at currentVersion
                        // are to be removed; each returned entry carries its file id, versions,
                        // subitem and specialty.
                        string deletePhysicallyResult = ProjectAPI.deleteDWGFilePhysically(designAreaFile.projectId, designAreaFile.dwgFileId, currentVersion, token);
                        if (deletePhysicallyResult != null && !deletePhysicallyResult.Equals(""))
                        {
                            DeletePhysicallyRequestData deltePhRequestData = JsonConvert.DeserializeObject<DeletePhysicallyRequestData>(deletePhysicallyResult);
                            // An empty reply or a code other than OK here skips the cleanup
                            // without changing the result, because the upload is already recorded
                            // and the success flag is still set.
                            if (deltePhRequestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                            {
                                List<DeletePhysically> DelPhysicallyList = deltePhRequestData.data.LIST;
                                if (DelPhysicallyList.Count > 0)
                                {
                                    foreach (DeletePhysically delPh in DelPhysicallyList)
                                    {
                                        // The server file name is rebuilt from each entry's id,
                                        // version and temporary version, so it must follow the
                                        // same naming that uploads use.
                                        string tmpserverFile = CommonUtil.GetServerDwgFileName(delPh.dwgFileId, delPh.dwgFileVer, delPh.dwgFileTmpVer);
                                        // 用户实际创建专业图纸时 是含有专业目录的，因此这里需要添加专业目录
                                        string tmpserverfilepath = CommonUtil.GetServerDwgFileUrl(designAreaFile.projectId, designAreaFile.projectPacketId, delPh.projectSubitemId, delPh.specialtyCode) + tmpserverFile;

                                        // NasFileUtil.DeleteFile takes a path relative to the NAS
                                        // root, so the real URL of NAS_SERVER_PATH is replaced by
                                        // a single slash.
                                        tmpserverfilepath = tmpserverfilepath.Replace(CommonUtil.ToRealURL(CommonConstant.NAS_SERVER_PATH), "/");

                                        // Each deletion reuses the nasToken fetched at the start,
                                        // and its outcome is not checked.
                                        NasFileUtil.DeleteFile(tmpserverfilepath, false, nasToken);
                                    }
                                }
                            }
                        }
                    }

                    resultFlag = CommonConstant.UPLOAD_SUCCESS_FLAG;
                }
                else
                {
                    // Removes the NAS copy just uploaded, using the same URL-to-relative-path
                    // conversion as the cleanup loop, so that no unrecorded file stays on the NAS.
                    string filePath = CommonUtil.ToRealURL(serverpath) + serverfilename;
                    filePath = filePath.Replace(CommonUtil.ToRealURL(CommonConstant.NAS_SERVER_PATH), "/");
                    NasFileUtil.DeleteFile(filePath, false, nasToken);

                    // A refused record and a failed upload both report MESSAGE_I_005, so the
                    // result alone does not tell them apart.
                    resultFlag = MessageConstant.MESSAGE_I_005;
                }

            }
            else
            {
                resultFlag = MessageConstant.MESSAGE_I_005;
            }

            return resultFlag;
        }

        /// <summary>
        ///  /// 取得每个分项最新的图纸记录
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<NewestDwgFile> getNewestDWGFile(string projectID, string[] dwgFileIDs, string token)
        {
            List<NewestDwgFile> list = null;
            // All requested file ids go in one call, and the reply lists the newest record for
            // them.
            string respone = ProjectAPI.getNewestDWGFileByFileIds(projectID, dwgFileIDs, token);
            if (respone != null && !respone.Equals(""))
            {
                NewestDwgFileRequestData newestDwgFileRequestData = JsonConvert.DeserializeObject<NewestDwgFileRequestData>(respone);
                if (newestDwgFileRequestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    list = newestDwgFileRequestData.data.LIST;
                }
            }

            return list;
        }


        /// <summary>
        /// 获取设计区文件列表
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="projectPacketId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<DesignAreaFile> getFileListOfDesignArea(string projectId, string projectPacketId, string token)
        {
            List<DesignAreaFile> list = null;
            // Queried by project id and packet id only, with no subitem or specialty filter,
            // unlike the per-subitem file queries above.
            string respone = ProjectAPI.getFileListOfDesignArea(projectId, projectPacketId, token);
            if (respone != null && !respone.Equals(""))
            {
                DesignAreaFileRequestData designAreaFileRequestData = JsonConvert.DeserializeObject<DesignAreaFileRequestData>(respone);
                if (designAreaFileRequestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    list = designAreaFileRequestData.data.LIST;
                }
            }

            return list;
        }
    }
}
