/*
 * Wraps the server calls for project members, DWG drawings, signatures, PDF-area plotting,
 * external references and baselines. Each public method forwards its arguments to a matching
 * static method on ProjectAPI, takes back a JSON string and parses it with Json.NET into a
 * response type. Some methods return that parsed object unchecked. Most check for a non-empty
 * reply and compare its code with CommonConstant.REQ_STATUS_CODE_OK before handing back data.LIST,
 * data.OBJ or a success flag, and a few report through ref or out flags and caught exceptions.
 * Methods without a token parameter read ApplicationVariable.tokenInfo.access_token, so a session
 * token must be set before they run.
 */
using CDCD_JasonSerielData;
using CDCS_API;
using CDCS_Static;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EvbeLia
{
    /// <summary>
    /// The class has no fields, so an instance keeps no state between calls. Four methods are
    /// static: the two private JSON builders and the two public PDF-area methods at the end, which
    /// can be called without an instance.
    /// </summary>
    public class ProjectModel
    {
        #region  选人窗口
        /// <summary>
        /// 获取专业和角色配置的人员列表
        /// </summary>
        /// <param name="projectId"> 项目Id </param>
        /// <param name="projectPacketId"> 项目包 Id </param>
        /// <param name="specialtyCode"> SubItemId </param>
        /// <param name="token"> token </param>
        /// <returns></returns>
        public UserInfoListRequestData getProjectUserList(string projectId, string projectPacketId, string specialtyCode, string token)
        {
            //获取服务器上项目包中指定子项的专业和角色列表
            string result = ProjectAPI.getProjectUserList(projectId, projectPacketId, specialtyCode, token);
            // The reply is parsed as it comes, with no emptiness or status check, so the caller
            // must read the status from the returned object. An empty reply string parses to null,
            // and a null reply makes Json.NET throw ArgumentNullException out of this method.
            UserInfoListRequestData userList = JsonConvert.DeserializeObject<UserInfoListRequestData>(result);
            return userList;
        }
        #endregion
        /// <summary>
        /// 更新DWG档的设计人
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="dwgFileIds"></param>
        /// <param name="designerUserId"></param>
        /// <param name="designerUserName"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public UpdateDWGFileNameRequestData updDWGDesigner(string projectId, string[] dwgFileIds, string designerUserId, string designerUserName, string token)
        {
            // The whole id array goes out in one request together with a single designer id and
            // name. The caller gets back the same response type that the rename call uses.
            string result = ProjectAPI.updDWGDesigner(projectId, dwgFileIds, designerUserId, designerUserName, token);
            // Like getProjectUserList, this has no emptiness or status check, so the caller must
            // inspect the parsed result, and it may be null when the reply is empty.
            UpdateDWGFileNameRequestData resultData = JsonConvert.DeserializeObject<UpdateDWGFileNameRequestData>(result);
            return resultData;
        }
        /// <summary>
        /// 获取项目列表
        /// </summary>
        /// <param name="year"></param>
        /// <param name="cmd"></param>
        /// <param name="bCollect"></param>
        /// <param name="search"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public ProjectRequestData getProjectList(int year, string cmd, bool bCollect, string search, string token)
        {
            // Year, command, collect flag and search text are passed through unchanged, and this
            // method adds no defaults or validation of its own.
            string result = ProjectAPI.getProjectList(year, cmd, bCollect, search, token);
            ProjectRequestData projectList = JsonConvert.DeserializeObject<ProjectRequestData>(result);
            return projectList;
        }
        /// <summary>
        /// 根据DWG档的Id更新服务器上fileName（图纸编号）和fileFSize
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="dwgFileDetailId"></param>
        /// <param name="newFileName"></param>
        /// <returns></returns>
        public UpdateDWGFileNameRequestData updateDWGFileName(string projectId, string dwgFileDetailId, string newFileName)
        {
            // Unlike most calls here, the request body is built locally as a JSON string. It holds
            // keys projectId, dwgFileDetailId and dwgFileName, in the sorted order explained in
            // createInputParamUpdateDWGName.
            string param = createInputParamUpdateDWGName(projectId, dwgFileDetailId, newFileName);
            // Reads the session token directly, so ApplicationVariable.tokenInfo must already be
            // set or this line throws NullReferenceException.
            string result = ProjectAPI.updateDWGFileName(param, ApplicationVariable.tokenInfo.access_token);

            // The parsed reply is returned without a status check, so the caller decides whether
            // the rename took effect.
            UpdateDWGFileNameRequestData resultData = JsonConvert.DeserializeObject<UpdateDWGFileNameRequestData>(result);
            return resultData;
        }

        /// <summary>
        /// 对设计成果图进行逻辑删除
        /// </summary>
        /// <param name="projectId"> 项目Id </param>
        /// <param name="dwgFileId"> DWG档Id </param>
        /// <returns></returns>
        public UpdateDWGFileNameRequestData LogicallyDelDWG(string projectId, string dwgFileId)
        {
            // Same pattern as the rename: the helper serializes projectId and dwgFileId into one
            // JSON body, and that string is the only request payload.
            string param = createInputParamLogicallyDelDWG(projectId, dwgFileId);
            string result = ProjectAPI.logicallyDelDWG(param, ApplicationVariable.tokenInfo.access_token);

            // Returned unchecked, using the same response type as the rename and designer updates.
            UpdateDWGFileNameRequestData resultData = JsonConvert.DeserializeObject<UpdateDWGFileNameRequestData>(result);
            return resultData;
        }
        /// <summary>
        /// 判断是否有删除设权限
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="dwgFileId"></param>
        /// <param name="userId"></param>
        /// <param name="bError"></param>
        /// <param name="bAllowDel"></param>
        public void GetAllowLogicalDel(string projectId, string dwgFileId, string userId, ref bool bError, ref bool bAllowDel)
        {
            // Both flags are reset before anything else, so values the caller passed in never leak
            // into the outcome. Whenever bError ends up true, bAllowDel is false and carries no
            // answer.
            bError = false;
            bAllowDel = false;
            try
            {
                // Sends the user id along with the file id. The permission decision comes entirely
                // from the server's reply.
                string result = ProjectAPI.GetAllowLogicalDel(projectId, dwgFileId, userId, ApplicationVariable.tokenInfo.access_token);
                // A null or empty reply jumps to the else branch further down and is reported as
                // an error, not as a denial.
                if (result != null && !result.Equals(""))
                {
                    AllowLogicalDelRequestResultDada resultData = JsonConvert.DeserializeObject<AllowLogicalDelRequestResultDada>(result);
                    // JSON whose content parses to nothing, such as the literal null, is flagged
                    // as an error here instead of failing on the code check below.
                    if (resultData == null)
                    {
                        bError = true;
                        return;
                    }
                    // Calling Equals on the constant rather than on resultData.code means a
                    // missing code counts as a failed status and causes no null dereference.
                    if (CommonConstant.REQ_STATUS_CODE_OK.Equals(resultData.code))
                    {
                        // Only an explicit true in data.OBJ grants deletion; the else branch keeps
                        // bAllowDel false.
                        if (resultData.data.OBJ == true)
                        {
                            bAllowDel = true;
                        }
                        else
                        {
                            bAllowDel = false;
                        }
                    }
                    else
                    {
                        // A reply with a non-OK code is an error, not a refusal. Callers can
                        // therefore tell "server said no" (bError false, bAllowDel false) apart
                        // from "no usable answer" (bError true).
                        bError = true;
                    }
                }
                else
                {
                    bError = true;
                }
            }
            catch (Exception e)
            {
                // This is the only method in the class that shows UI itself. The other methods
                // that catch exceptions turn them silently into flags or null/false returns.
                MessageBox.Show(e.Message);
                bError = true;
            }

        }
        /// <summary>
        /// 做重命名图纸编号前检核
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="dwgFileDetailId"></param>
        /// <param name="dwgFileName"></param>
        /// <returns></returns>
        public AllowRenameDWGFileNameRequestData getAllowRenameDWGFile(string projectId, string dwgFileDetailId, string dwgFileName)
        {
            // The summary marks this as the check done before a drawing-number rename. The parsed
            // reply is returned without checks, so the caller reads both the verdict and the
            // status from it.
            string result = ProjectAPI.getAllowRenameDWGFile(projectId, dwgFileDetailId, dwgFileName, ApplicationVariable.tokenInfo.access_token);
            AllowRenameDWGFileNameRequestData resultData = JsonConvert.DeserializeObject<AllowRenameDWGFileNameRequestData>(result);
            return resultData;
        }
        /// <summary>
        /// 在本地AutoCAD中新建DWG检核相同图纸编号是否存在
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="projectPacketId"></param>
        /// <param name="names"></param>
        /// <returns></returns>
        public AllowCreateFileNameResultRequestData GetAllowCreateFileNames(string projectId, string projectPacketId, List<string> names)
        {
            // All candidate names go in one request, and the reply is returned unchecked for the
            // caller to inspect.
            string result = ProjectAPI.GetAllowCreateFileNames(projectId, projectPacketId, names, ApplicationVariable.tokenInfo.access_token);
            AllowCreateFileNameResultRequestData resultData = JsonConvert.DeserializeObject<AllowCreateFileNameResultRequestData>(result);
            return resultData;
        }
        /// <summary>
        /// 获取签名字段
        /// </summary>
        /// <returns></returns>
        public SignatureFieldRequestResult getSignatureFieldList()
        {
            // The session token is the only input, and the parsed reply is returned without
            // checks.
            string result = ProjectAPI.getSignatureFieldList(ApplicationVariable.tokenInfo.access_token);
            SignatureFieldRequestResult resultData = JsonConvert.DeserializeObject<SignatureFieldRequestResult>(result);
            return resultData;
        }
        /// <summary>
        /// 获取设计区签名信息
        /// </summary>
        /// <param name="projectSubitemId"></param>
        /// <param name="specialtyCode"></param>
        /// <returns></returns>
        public SignatureFileRequestResult getProjectSignatureFileList(string projectSubitemId, string specialtyCode)
        {
            // Takes the subitem id and specialty code plus the session token, and returns the
            // parsed reply unchecked.
            string result = ProjectAPI.getProjectSignatureFileList(projectSubitemId, specialtyCode, ApplicationVariable.tokenInfo.access_token);

            SignatureFileRequestResult resultData = JsonConvert.DeserializeObject<SignatureFileRequestResult>(result);

            return resultData;
        }
        /// <summary>
        /// 将图纸放置到pdf 区域
        /// </summary>
        /// <param name="param"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool CreateDwgPDF(CreatePdfValueVO param, string token)
        {
            // Starts as false, so an empty reply and a non-OK code both report failure. Non-JSON
            // text makes DeserializeObject throw, and with no catch here that exception reaches
            // the caller.
            bool result = false;
            string resultData = ProjectAPI.CreateDwgPDF(param, token);
            if (resultData != null && !resultData.Equals(""))
            {
                CommonRequestData resObj = JsonConvert.DeserializeObject<CommonRequestData>(resultData);
                // Success means only that the server's code matched the OK constant; no other
                // field of the reply is read.
                if (resObj.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 负责人指定专业
        /// </summary>
        /// <param name="projectSubitemId"></param>
        /// <returns></returns>
        public List<ProjectSpecialty> getSpecialtyListForProfessionalLeaderBySubitemId(string projectSubitemId)
        {
            // Null, not an empty list, is what the caller gets when the reply is empty or the
            // status is not OK. Callers must null-check before iterating.
            List<ProjectSpecialty> specialtyList = null;
            string result = ProjectAPI.getSpecialtyListForProfessionalLeaderBySubitemId(projectSubitemId, ApplicationVariable.tokenInfo.access_token);
            if (result != null && !result.Equals(""))
            {
                ProjectSpecialtyRequestData resultData = JsonConvert.DeserializeObject<ProjectSpecialtyRequestData>(result);
                if (resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    // The list is handed over exactly as parsed, with no filtering or copying
                    // here.
                    specialtyList = resultData.data.LIST;
                }
            }
            return specialtyList;
        }
        /// <summary>
        /// 查询某个区域下的DWG图纸列表（我的DWG快捷新建出图用）
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="projectPacketId"></param>
        /// <param name="projectSubitemIds"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<DesignFileListResultData> getMyDwgList(string projectId, string projectPacketId, string projectSubitemIds, string token)
        {
            // Same null-on-failure contract as the specialty list: an empty reply or a non-OK code
            // leaves this null.
            List<DesignFileListResultData> fileList = null;
            string result = ProjectAPI.getMyDwgList(projectId, projectPacketId, projectSubitemIds, token);
            if (result != null && !result.Equals(""))
            {
                DesignFileListRequestData resultData = JsonConvert.DeserializeObject<DesignFileListRequestData>(result);
                if (resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    // Returns the parsed LIST as is, which may itself be null if the reply carried
                    // no list.
                    fileList = resultData.data.LIST;
                }
            }

            return fileList;
        }
        /// <summary>
        /// 查询涉及子项一栏
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="projectPacketId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<RelateSubitemData> getRelateSubitemList(string projectId, string projectPacketId, string token)
        {
            // Null means there was no usable reply; a successful reply passes its LIST through
            // untouched.
            List<RelateSubitemData> subitemList = null;
            string result = ProjectAPI.getRelateSubitemList(projectId, projectPacketId, token);
            if (result != null && !result.Equals(""))
            {
                RelateSubitemRequestResult resultData = JsonConvert.DeserializeObject<RelateSubitemRequestResult>(result);
                if (resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    subitemList = resultData.data.LIST;
                }
            }
            return subitemList;
        }

        /// <summary>
        /// 创建了出图和打印PDF后，更新定稿标志
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="designIds"></param>
        /// <param name="partIds"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool updateDrawsFinishedFlag(string projectId, string designIds, string partIds, string token)
        {
            // Same success-flag pattern as CreateDwgPDF: true only when a non-empty reply parses
            // and its code equals the OK constant.
            bool result = false;
            // designIds and partIds are passed as single strings, exactly as the caller formatted
            // them.
            string resultData = ProjectAPI.UpdateDrawsFinishedFlag(projectId, designIds, partIds, token);
            if (resultData != null && !resultData.Equals(""))
            {
                CommonRequestData resObj = JsonConvert.DeserializeObject<CommonRequestData>(resultData);
                if (resObj.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 查询子项所有的图纸
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="projectPacketId"></param>
        /// <param name="projectSubitemIds"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<DesignFileListResultData> getSubitemDwgList(string projectId, string projectPacketId, string projectSubitemIds, string token)
        {
            // Uses the same response type as getMyDwgList, so both lists hold
            // DesignFileListResultData. This one returns null when the reply is empty or not OK.
            List<DesignFileListResultData> subitemFileList = null;
            string result = ProjectAPI.getSubitemDwgList(projectId, projectPacketId, projectSubitemIds, token);
            if (result != null && !result.Equals(""))
            {
                DesignFileListRequestData resultData = JsonConvert.DeserializeObject<DesignFileListRequestData>(result);
                if (resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    subitemFileList = resultData.data.LIST;
                }
            }

            return subitemFileList;
        }
        /// <summary>
        /// 图托出图根据图纸名称获取图纸Id
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="packageId"></param>
        /// <param name="fileNames"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<FileIDandName> GetFileIDByFileName(string projectId, string packageId, List<string> fileNames, string token)
        {
            // Starts as an empty list rather than null, so an empty reply or a non-OK status gives
            // the caller an empty list to iterate.
            List<FileIDandName> FileInfos = new List<FileIDandName>();
            string result = ProjectAPI.GetFileIDByFileName(projectId, packageId, fileNames, token);
            if (result != null && !result.Equals(""))
            {
                GetFileIdByNameRequestData resultData = JsonConvert.DeserializeObject<GetFileIdByNameRequestData>(result);
                if (resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    // This replaces the default wholesale. If a successful reply omits LIST, the
                    // method returns null, so the empty-list default covers only the failure
                    // paths.
                    FileInfos = resultData.data.LIST;
                }
            }
            return FileInfos;
        }
        /// <summary>
        /// 负责人给图纸设置定稿框
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="dwgFileDetailIds"></param>
        /// <param name="token"></param>
        public List<UpdateFinishedFlagData> updateFinishedFlagByProfessionalLeader(string projectId, string[] dwgFileDetailIds, string token)
        {
            // Null on an empty reply or a non-OK status; otherwise the server's list of updated
            // flags is returned.
            List<UpdateFinishedFlagData> finishedFlagList = null;
            // The id array goes out in one request, and the reply lists the per-file results that
            // the caller receives.
            string result = ProjectAPI.updateFinishedFlagByProfessionalLeader(projectId, dwgFileDetailIds, token);
            if (result != null && !result.Equals(""))
            {
                UpdateFinishedFlagRequestResult resultData = JsonConvert.DeserializeObject<UpdateFinishedFlagRequestResult>(result);
                if (resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    finishedFlagList = resultData.data.LIST;
                }
            }

            return finishedFlagList;
        }

        /// <summary>
        /// 获取专业下所有dwg图纸的外参关系
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="dwgFileDetailIds"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<RefMainDrawData> GetRefRelationList(string projectId, List<string> dwgFileDetailIds, string token)
        {
            // An empty-list default, as in GetFileIDByFileName, so failure paths yield an empty
            // list instead of null.
            List<RefMainDrawData> refDrawDataList = new List<RefMainDrawData>();
            string result = ProjectAPI.GetRefRelationList(projectId, dwgFileDetailIds, token);
            if (result != null && !result.Equals(""))
            {
                GetDwgRefRelationInfoRequestData resultData = JsonConvert.DeserializeObject<GetDwgRefRelationInfoRequestData>(result);
                if (resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    refDrawDataList = resultData.data.LIST;
                }
            }

            return refDrawDataList;
        }
        /// <summary>
        /// 创建设计区外参关系数据
        /// </summary>
        /// <param name="refData"></param>
        /// <param name="dwgFileDetailId"></param>
        /// <param name="projectId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool CreateDwgFileExternalReferenceRelation(RefMainDrawData refData, string dwgFileDetailId, string projectId, string token)
        {
            // True only for a non-empty reply whose code matches the OK constant; the reference
            // data itself is not echoed back.
            bool result = false;
            string resultData = ProjectAPI.CreateDwgFileExternalReferenceRelation(refData, dwgFileDetailId, projectId, token);
            if (resultData != null && !resultData.Equals(""))
            {
                CommonRequestData resObj = JsonConvert.DeserializeObject<CommonRequestData>(resultData);
                if (resObj.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// 签名完成check Marking成果图签名位置
        /// </summary>
        /// <param name="signatureList"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool SignatureCheck(List<SignatureFileResultData> signatureList, string token)
        {
            // Same success-flag pattern. The whole signature list is sent in one request, so the
            // result is a single pass or fail for the batch.
            bool result = false;
            string resultData = ProjectAPI.SignatureCheck(signatureList, token);
            if (resultData != null && !resultData.Equals(""))
            {
                CommonRequestData resObj = JsonConvert.DeserializeObject<CommonRequestData>(resultData);
                if (resObj.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 查询设计区设计成果图一栏
        /// </summary>
        /// <param name="projectSubitemId"></param>
        /// <param name="specialtyAllCodes"></param>
        /// <param name="partsFlag"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<FinishedDwgFileData> GetFinishedFileList(string projectSubitemId,
                                        string[] specialtyAllCodes, int partsFlag, string token)
        {
            // Null covers three cases: no reply, a non-OK code, and an OK reply with no data
            // block.
            List<FinishedDwgFileData> finishedFileList = null;

            string result = ProjectAPI.GetFinishedFileList(projectSubitemId, specialtyAllCodes, partsFlag, token);
            // The reply is parsed before the emptiness check below; a missing reply parses as
            // empty text, which gives null.
            FinishedFileListRequestData requestData = JsonConvert.DeserializeObject<FinishedFileListRequestData>(result ?? "");
            if (result != null && !result.Equals(""))
            {
                if (requestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    // Unlike most list methods here, this one checks data for null before reading
                    // LIST, so an OK reply without data returns null instead of throwing.
                    if (requestData.data != null)
                    {
                        finishedFileList = requestData.data.LIST;
                    }
                }
            }
            return finishedFileList;
        }
        /// <summary>
        /// 查询加载写生图所需的DWG图纸
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="projectPacketId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<FinishedDwgFileData> GetFileListOfFininshed(string projectId, string projectPacketId, string token)
        {
            // Null default, with the same three null cases as GetFinishedFileList.
            List<FinishedDwgFileData> finishedFileList = null;
            string result = ProjectAPI.getFileListOfFininshed(projectId, projectPacketId, token);
            // The parsed value is dereferenced only inside the emptiness check below, which is why
            // parsing before that check does no harm.
            FinishedFileListRequestData requestData = JsonConvert.DeserializeObject<FinishedFileListRequestData>(result ?? "");
            if (result != null && !result.Equals(""))
            {
                if (requestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    // The data null check lets an OK reply without a payload return null instead
                    // of throwing.
                    if (requestData.data != null)
                    {
                        finishedFileList = requestData.data.LIST;
                    }
                }
            }
            return finishedFileList;
        }

        /// <summary>
        /// 获得外部参照基本信息及名称
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="dwgFileDetailId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<DwgRefDetailInfoRequestListData> GetRefDetailInfo(string projectId, string dwgFileDetailId, string token)
        {
            // Null unless the reply is non-empty, its code is OK and it carries a data block.
            List<DwgRefDetailInfoRequestListData> refDetailInfoList = null;

            string result = ProjectAPI.GetRefDetailInfo(projectId, dwgFileDetailId, token);//json
            // Uses the same parse-first order as the two finished-file methods; the guard below
            // keeps the null from an empty reply from being dereferenced.
            DwgRefDetailInfoRequestData requestData = JsonConvert.DeserializeObject<DwgRefDetailInfoRequestData>(result ?? "");

            if (result != null && !result.Equals(""))
            {
                if (requestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    if (requestData.data != null)
                    {
                        refDetailInfoList = requestData.data.LIST;
                    }
                }
            }
            return refDetailInfoList;
        }
        /// <summary>
        /// 查询某DWG图纸的本子项某专业下，对应的子项最新成果的图纸（快捷新建时用）
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="dwgFileIds"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<DesignFileListResultData> GetLatestDwgFileInfoByFileId(string projectId, string dwgFileIds, string token)
        {
            // Null on an empty reply or a non-OK status. It shares DesignFileListRequestData with
            // getMyDwgList and getSubitemDwgList.
            List<DesignFileListResultData> DwgFileList = null;
            string result = ProjectAPI.GetLatestDwgFileInfoByFileId(projectId, dwgFileIds, token);
            if (result != null && !result.Equals(""))
            {
                DesignFileListRequestData resultData = JsonConvert.DeserializeObject<DesignFileListRequestData>(result);
                if (resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    DwgFileList = resultData.data.LIST;
                }
            }

            return DwgFileList;
        }

        /// <summary>
        /// 子项下具有位置为arch-struc的专业CodeList
        /// </summary>
        /// <param name="param"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<String> GetSubitemSpecialtyDynamicRoleExist(SubitemSpecialtyDynamicRoleExistRequestData param, string token)
        {
            // An empty-list default, so on failure the caller sees "no specialties" rather than
            // null.
            List<string> resultList = new List<string>();
            string result = ProjectAPI.GetSubitemSpecialtyDynamicRoleExist(param, token);
            if (result != null && !result.Equals(""))
            {
                SubitemSpecialtyDynamicRoleExistRequestResultData resultData = JsonConvert.DeserializeObject<SubitemSpecialtyDynamicRoleExistRequestResultData>(result);
                if (resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    // On success, the server's list of specialty codes replaces the empty default.
                    resultList = resultData.data.LIST;
                }
            }
            return resultList;
        }
        /// <summary>
        /// 检核是否存在相同的图号
        /// </summary>
        /// <param name="ProjectId"></param>
        /// <param name="projectPacketId"></param>
        /// <param name="projectSubitemId"></param>
        /// <param name="drawCodeList"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<DrawCodeInfoReuse> ChechDrawCodeReuse(string ProjectId, string projectPacketId, string projectSubitemId, Dictionary<string, List<DrawCodeInfoReuse>> drawCodeList, string token)
        {
            // Null on failure. The whole dictionary of draw codes is sent as given, so grouping
            // and duplicate detection are left to the server's reply.
            List<DrawCodeInfoReuse> resultList = null;
            string result = ProjectAPI.ChechDrawCodeReuse(ProjectId, projectPacketId, projectSubitemId, drawCodeList, token);
            if (result != null && !result.Equals(""))
            {
                DrawCodeReuseRequestResultData resultData = JsonConvert.DeserializeObject<DrawCodeReuseRequestResultData>(result);
                if (resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    // On an OK status, returns the server's list of draw-code entries.
                    resultList = resultData.data.LIST;
                }
            }

            return resultList;
        }


        /// <summary>
        /// 获取用户角色信息
        /// </summary>
        /// <param name="projectid"></param>
        /// <param name="userId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<UserProjectRoleData> GetUserProjectRoleList(string projectid, string userId, string token)
        {
            // Null on an empty reply or a non-OK status; otherwise the server's role list is
            // returned.
            List<UserProjectRoleData> resultList = null;
            string result = ProjectAPI.getUserProjectRoleList(projectid, userId, token);
            if (result != null && !result.Equals(""))
            {
                UserProjectRoleRequestResult resultData = JsonConvert.DeserializeObject<UserProjectRoleRequestResult>(result);
                if (resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    resultList = resultData.data.LIST;
                }
            }

            return resultList;

        }

        /// <summary>
        /// 查询基础PDF版信息
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="dwgFileId"></param>
        /// <param name="dwgFileDetailId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<DownPDFData> getBasePDFInfo(string projectId, string dwgFileId, string dwgFileDetailId, string token)
        {
            // Calls the same ProjectAPI method as getQMPDFInfo below. The literal "base" is the
            // only argument that differs; the other sends "qm".
            List<DownPDFData> pdfData = null;
            string result = ProjectAPI.getQMPDFInfo(projectId, dwgFileId, dwgFileDetailId, "base", token);
            if (result != null && !result.Equals(""))
            {
                DownPDFRequestResult resultData = JsonConvert.DeserializeObject<DownPDFRequestResult>(result);
                if (resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    // On success, the parsed PDF entries are returned; otherwise this stays null.
                    pdfData = resultData.data.LIST;
                }
            }
            return pdfData;
        }

        /// <summary>
        /// 查询审核PDF版信息
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="dwgFileId"></param>
        /// <param name="dwgFileDetailId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<DownPDFData> getQMPDFInfo(string projectId, string dwgFileId, string dwgFileDetailId, string token)
        {
            List<DownPDFData> pdfData = null;
            // Same request as getBasePDFInfo except for the "qm" selector, and both parse into
            // DownPDFRequestResult.
            string result = ProjectAPI.getQMPDFInfo(projectId, dwgFileId, dwgFileDetailId, "qm", token);
            if (result != null && !result.Equals(""))
            {
                DownPDFRequestResult resultData = JsonConvert.DeserializeObject<DownPDFRequestResult>(result);
                if (resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    pdfData = resultData.data.LIST;
                }
            }
            return pdfData;
        }
        /// <summary>
        /// 获取设计区图纸的一览信息
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="subitemId"></param>
        /// <param name="specialtyCode"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<DwgFileWithDrawCode> GetSubitemFileDrawCodeOfDesignArea(string projectId, string subitemId, string specialtyCode, string token)
        {
            // Null when the reply is empty or not OK; otherwise the parsed list of files with draw
            // codes is returned.
            List<DwgFileWithDrawCode> drawCodeFileList = null;
            string result = ProjectAPI.GetSubitemFileDrawCodeOfDesignArea(projectId, subitemId, specialtyCode, token);
            if (result != null && !result.Equals(""))
            {
                DwgFileWithDrawCodeRequestData resultData = JsonConvert.DeserializeObject<DwgFileWithDrawCodeRequestData>(result);
                if (resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    drawCodeFileList = resultData.data.LIST;
                }
            }
            return drawCodeFileList;
        }

        /// <summary>
        /// 查询设计区图纸最新修改信息
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="userId"></param>
        /// <param name="dwgIds"></param>
        /// <returns></returns>
        public List<DesignAreaFile> GetDesignXrefInfoList(string projectId, string userId, List<String> dwgIds)
        {
            // Uses the session token rather than a parameter, so ApplicationVariable.tokenInfo
            // must be populated before calling.
            List<DesignAreaFile> fileList = null;

            string result = ProjectAPI.getDesignXrefInfoList(projectId, userId, dwgIds, ApplicationVariable.tokenInfo.access_token);
            if (result != null && !result.Equals(""))
            {
                DesignAreaFileRequestData resultData = JsonConvert.DeserializeObject<DesignAreaFileRequestData>(result);
                if (resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    fileList = resultData.data.LIST;
                }
            }
            return fileList;
        }
        /// <summary>
        /// 查询成果区图纸最新修改信息
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="userId"></param>
        /// <param name="dwgIds"></param>
        /// <returns></returns>
        public List<FinishedDwgFileData> GetFormalXrefInfoList(string projectId, string userId, List<String> dwgIds)
        {
            // Parses into FinishedFileListRequestData, the same type GetFinishedFileList uses, so
            // both return FinishedDwgFileData lists.
            List<FinishedDwgFileData> fileList = null;

            // The list of dwg ids is sent in one request with the user id and the session token.
            string result = ProjectAPI.getFormalXrefInfoList(projectId, userId, dwgIds, ApplicationVariable.tokenInfo.access_token);
            if (result != null && !result.Equals(""))
            {
                FinishedFileListRequestData resultData = JsonConvert.DeserializeObject<FinishedFileListRequestData>(result);
                if (resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    fileList = resultData.data.LIST;
                }
            }
            return fileList;
        }

        /// <summary>
        /// 创建基线
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="projectPacketId"></param>
        /// <param name="specialtyCode"></param>
        /// <param name="baseLineName"></param>
        /// <param name="createUserId"></param>
        /// <param name="createUserName"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CreateBaseLineRequestDataList> CreateBaseLine(string projectId, string projectPacketId, string specialtyCode, string baseLineName, string createUserId, string createUserName, out string errMsg)
        {
            // errMsg must be assigned because it is an out parameter. Outcomes: an OK reply gives
            // the list and a null errMsg; a non-OK reply gives a null list and the server's
            // data.MSG; an empty reply gives null for both.
            errMsg = null;
            List<CreateBaseLineRequestDataList> fileList = null;
            string result = ProjectAPI.CreateBaseLine(projectId, projectPacketId, specialtyCode, baseLineName, createUserId, createUserName, ApplicationVariable.tokenInfo.access_token);
            if (result != null && !result.Equals(""))
            {
                CreateBaseLineRequestResult resultData = JsonConvert.DeserializeObject<CreateBaseLineRequestResult>(result);
                // The else branch reads the server's message from data.MSG, so callers can show
                // why the baseline was not created.
                if (resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    fileList = resultData.data.LIST;
                }    
                else errMsg = resultData.data.MSG;
            }
            return fileList;
        }
        /// <summary>
        /// 获取最新基线
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="projectPacketId"></param>
        /// <param name="specialtyCode"></param>
        /// <returns></returns>
        public List<CreateBaseLineRequestDataList> GetLatestBaseLine(string projectId, string projectPacketId, string specialtyCode)
        {
            // Reuses CreateBaseLineRequestResult, so the latest baseline comes back in the same
            // list shape CreateBaseLine returns.
            List<CreateBaseLineRequestDataList> fileList = null;
            string result = ProjectAPI.GetLatestBaseLine(projectId, projectPacketId, specialtyCode, ApplicationVariable.tokenInfo.access_token);
            if (result != null && !result.Equals(""))
            {
                CreateBaseLineRequestResult resultData = JsonConvert.DeserializeObject<CreateBaseLineRequestResult>(result);
                if (resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    fileList = resultData.data.LIST;
                }
            }
            return fileList;
        }
        /// <summary>
        /// 查询设计dwg或者设计成果dwg文件对应的外部参照信息
        /// 用于读外参dwg归类
        /// </summary>
        /// <param name="dwgRelateFileInfoPara"></param>
        /// <param name="token"></param>
        /// <param name="bError"></param>
        /// <param name="refInfoList"></param>
        /// <param name="fileList"></param>
        public void GetDwgFileExternalRefInfo(GetDwgRelateFileInfoPara dwgRelateFileInfoPara, string token, ref bool bError, List<DwgFileExternalRefInfo> refInfoList, List<DesignFileListResultData> fileList)
        {
            // bError is reset first so it reflects only this call.
            bError = false;
            try
            {
                // The caller owns both lists, and they are refilled in place. Clearing happens
                // before the request, so earlier contents are gone even if the call then fails. A
                // null list throws here and is caught below as bError true.
                refInfoList.Clear();
                fileList.Clear();
                string result = ProjectAPI.GetDwgRelateFileInfo(dwgRelateFileInfoPara, token);
                if (result != null && !result.Equals(""))
                {
                    GetDwgFileExternalRefInfoResult resultData = JsonConvert.DeserializeObject<GetDwgFileExternalRefInfoResult>(result);
                    // A non-OK status, like an empty reply, leaves both lists empty with bError
                    // still false. Only an exception sets the flag.
                    if (CommonConstant.REQ_STATUS_CODE_OK.Equals(resultData.code))
                    {
                        // LIST2 feeds refInfoList and LIST feeds fileList. Each is copied only
                        // when present, so a reply with just one of them fills just one list.
                        if (resultData.data != null && resultData.data.LIST2 != null)
                            refInfoList.AddRange(resultData.data.LIST2);
                        if (resultData.data != null && resultData.data.LIST != null)
                            fileList.AddRange(resultData.data.LIST);
                    }
                }
            }
            catch (Exception)
            {
                // The exception is swallowed without a message. Any entries added before the
                // failure stay in the lists.
                bError = true;
            }
        }
        /// <summary>
        /// 设置基线dwg
        /// </summary>
        /// <param name="baseLineId"></param>
        /// <param name="projectId"></param>
        /// <param name="projectPacketId"></param>
        /// <param name="createUserId"></param>
        /// <param name="dwgIds"></param>
        /// <returns></returns>
        public bool SetBaseLineDwgs(string baseLineId, string projectId, string projectPacketId, string createUserId, List<string> dwgIds)
        {
            // False covers an empty reply, a non-OK code and any exception raised while calling or
            // parsing.
            bool result = false;
            try
            {
                // The dwg id list goes out in one request under the given baseline id, with the
                // session token.
                string resultData = ProjectAPI.SetBaseLineDwgs(baseLineId, projectId, projectPacketId, createUserId, dwgIds, ApplicationVariable.tokenInfo.access_token);
                if (resultData != null && !resultData.Equals(""))
                {
                    CommonRequestData resObj = JsonConvert.DeserializeObject<CommonRequestData>(resultData);
                    if (resObj.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                    {
                        result = true;
                    }
                }
            }
            catch (Exception)
            {
                // A caught exception yields false, the same result as a rejected request.
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 查询项目包下订阅子项参照信息
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="projectPacketId"></param>
        /// <returns></returns>
        public GetResponsibleSubitemParaRequestData GetResponsibleSubitemInfo(string projectId, string projectPacketId)
        {
            // An exception, an empty reply and a non-OK code all return null, so callers cannot
            // tell these cases apart.
            try
            {
                string resultData = ProjectAPI.GetResponsibleSubitemInfo(projectId, projectPacketId, ApplicationVariable.tokenInfo.access_token);
                if (resultData != null && !resultData.Equals(""))
                {
                    GetResponsibleSubitemParaRequestData resObj = JsonConvert.DeserializeObject<GetResponsibleSubitemParaRequestData>(resultData);
                    if (resObj.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                    {
                        // Unlike the list methods, this returns the whole parsed response object,
                        // not its data.LIST.
                        return resObj;
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Appends rows to the caller's pdfDrawFileList and reports the server's data.OBJ through
        /// roleCode. Failures are signalled through bError instead of a return value.
        /// </summary>
        public void GetFileListForPdfArea(List<PDFDrawFileData> pdfDrawFileList, string subitemId, string token, ref bool bError, ref string roleCode)
        {
            // Both outputs are reset so nothing from a previous call survives. roleCode stays
            // empty unless a list actually arrives.
            bError = false;
            roleCode = "";
            try
            {
                // The request is made with the session token from ApplicationVariable.
                string result = ProjectAPI.GetFileListForPdfArea(subitemId, ApplicationVariable.tokenInfo.access_token);
                if (result != null && !result.Equals(""))
                {
                    PDFDrawFileListReuseRequestResult resultData = JsonConvert.DeserializeObject<PDFDrawFileListReuseRequestResult>(result);
                    // A non-OK status falls through with bError still false and the list
                    // untouched; only missing data, an empty reply or an exception set the flag.
                    if (resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                    {
                        if (resultData.data != null && resultData.data.LIST != null)
                        {
                            // AddRange appends without clearing, unlike GetDwgFileExternalRefInfo,
                            // so rows already in the caller's list are kept.
                            pdfDrawFileList.AddRange(resultData.data.LIST);
                            // roleCode comes from the same reply as the list, so it is set only
                            // when the list was added.
                            roleCode = resultData.data.OBJ;
                        }
                        else
                        {
                            // An OK reply that lacks data or its LIST is treated as an error.
                            bError = true;
                        }
                    }
                }
                else
                {
                    // A null or empty reply is also flagged as an error.
                    bError = true;
                }
            }
            catch (Exception)
            {
                // Exceptions are swallowed into the flag; rows appended before the failure remain
                // in the caller's list.
                bError = true;
            }
        }

        /// <summary>
        /// 批量删除图纸
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="pdfFileIds"></param>
        /// <returns></returns>
        public bool BatchRemovePdf(string projectId, string pdfFileIds)
        {
            // Returns true only for a non-empty reply that parses to an object with the OK code;
            // every other path, including exceptions, returns false.
            try
            {
                // pdfFileIds is a single string sent as the caller formatted it.
                string result = ProjectAPI.BatchRemovePdf(projectId, pdfFileIds, ApplicationVariable.tokenInfo.access_token);
                if (result != null && !result.Equals(""))
                {
                    BatchRemovePdfRequestResult resultData = JsonConvert.DeserializeObject<BatchRemovePdfRequestResult>(result);
                    // The null check on resultData covers JSON that parses to nothing, such as the
                    // literal null, before code is read.
                    if (resultData != null && resultData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                // Exceptions are swallowed and reported as a plain false.
                return false;
            }
        }

        /// <summary>
        /// 构造更改DWG档名称的json字符串
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="dwgFileDetailId"></param>
        /// <param name="newFileName"></param>
        /// <returns></returns>
        private static string createInputParamUpdateDWGName(string projectId, string dwgFileDetailId, string newFileName)
        {
            // A SortedDictionary writes the keys in sorted order whatever the Add order. The JSON
            // therefore comes out as dwgFileDetailId, dwgFileName, projectId, for example
            // {"dwgFileDetailId":"d1","dwgFileName":"A-01","projectId":"p1"}. A null argument is
            // kept and serialized as a JSON null.
            SortedDictionary<string, string> sortDic = new SortedDictionary<string, string>();
            sortDic.Add("projectId", projectId);
            sortDic.Add("dwgFileDetailId", dwgFileDetailId);
            sortDic.Add("dwgFileName", newFileName);

            // Json.NET serializes the dictionary as a flat JSON object of string values.
            string result = JsonConvert.SerializeObject(sortDic);
            return result;
        }
        /// <summary>
        /// 构造对设计成果图这逻辑删除json字符串
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="dwgFileId"></param>
        /// <returns></returns>
        private static string createInputParamLogicallyDelDWG(string projectId, string dwgFileId)
        {
            // The same sorted-key approach gives {"dwgFileId":…,"projectId":…} in that order.
            SortedDictionary<string, string> sortDic = new SortedDictionary<string, string>();
            sortDic.Add("projectId", projectId);
            sortDic.Add("dwgFileId", dwgFileId);

            string result = JsonConvert.SerializeObject(sortDic);
            return result;
        }
        /// <summary>
        /// 读DWG到设计区前，检核是否可以读DWG到设计区
        /// </summary>
        /// <param name="plotInfo"></param>
        /// <returns></returns>
        public static IsPdfAllowedPlotedInfo IsAllowedPlotDwgToPdfArea(IsPdfAllowedPlotedInfo plotInfo)
        {
            // Static, so PDF-area code can call it without an instance. It depends on
            // ApplicationVariable.tokenInfo being set.
            string result = CDCS_API.ProjectAPI.GetIsAllowedPlotDwgToPdfArea(plotInfo, ApplicationVariable.tokenInfo.access_token);
            if (result != null && !result.Equals(""))
            {
                IsDwgAllowedToPdfAreaReqResult resultData = JsonConvert.DeserializeObject<IsDwgAllowedToPdfAreaReqResult>(result);
                // On success, the server's OBJ comes back in the same type as the input
                // description. An empty reply or a non-OK code returns null, so callers must
                // null-check.
                if (resultData.code == CommonConstant.REQ_STATUS_CODE_OK)
                {
                    return resultData.data.OBJ;
                }
            }
            return null;
        }
        /// <summary>
        /// 把读到设计区的信息插入数据库
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool InsertToDbAfterPlotedToPdfAaea(DataOfDwgPlotedToPDFArea data)
        {
            // Static like the check above, and also reliant on the session token. The payload
            // describes the drawing already plotted to the PDF area.
            string result = CDCS_API.ProjectAPI.InsertToDbAfterPlotedToPdfAaea(data, ApplicationVariable.tokenInfo.access_token);
            if (result != null && !result.Equals(""))
            {
                DwgPlotToPDFAreaReqResult resultData = JsonConvert.DeserializeObject<DwgPlotToPDFAreaReqResult>(result);
                if (resultData.code == CommonConstant.REQ_STATUS_CODE_OK)
                {
                    // True only when a non-empty reply parses and its code equals the OK constant;
                    // the method does not catch exceptions.
                    return true;
                }
            }
            return false;
        }
    }
}
