using CDCD_JasonSerielData;
using CDCS_Static;
using System;
using System.Collections;
using System.Collections.Generic;

namespace CDCS_API
{
    /// <summary>
    /// 项目相关的微服务
    /// </summary>
    public static class ProjectAPI
    {
        public static string createDwgFile(Hashtable createDwgParamData, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/createDwgFile", new { createDwgParamData }, token);
        }

        public static string getProjectPacketByProjectID(string projectid, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getProjectPacketByProjectID", new { projectid }, token);
        }

        public static string getProjectBatchByProjectPacketId(string packetId, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getProjectBatchByProjectPacketId", new { packetId }, token);
        }

        public static string getSubitemType(string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getSubitemType", new { }, token);
        }

        public static string getProjectSubitemByProjectBatchId(string projectPacketId, string projectBatchId, string typeId, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getProjectSubitemByProjectBatchId", new { projectPacketId, projectBatchId, typeId }, token);
        }

        public static string getProjectSpecialtyByProjectId(string projectid, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getProjectSpecialtyByProjectId", new { projectid }, token);
        }

        public static string getProjectSubitemFileList(string projectSubitemId, string[] specialtyAllCodes, string[] specialtyProvideCodes, int partsFlag, int designOrFinishedFlag, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getProjectSubitemFileList", new { projectSubitemId, specialtyAllCodes, specialtyProvideCodes, partsFlag, designOrFinishedFlag }, token);
        }

        public static string getProjectSubitemFileListNew(string projectSubitemId, string[] specialtyAllCodes, string[] specialtyProvideCodes, int partsFlag, int designOrFinishedFlag, string userId, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getProjectSubitemFileListNew", new { projectSubitemId, specialtyAllCodes, specialtyProvideCodes, partsFlag, designOrFinishedFlag, userId }, token);
        }

        public static string insertUploadFileInfo(string projectId, string dwgFileDetailId, int setFlg, string serverFilePath, DateTime lastUpdateTime, string memo, int dwgFinishedFlag, string token, RefMainDrawData refInfo, string md5, bool standardCheck, List<SignatureFileResultData> signatureList, string dwgFileName)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/insertUploadFileInfo", new { projectId, dwgFileDetailId, setFlg, serverFilePath, lastUpdateTime, memo, dwgFinishedFlag, refInfo, md5, standardCheck, signatureList, dwgFileName }, token);
        }

        public static string deleteDWGFilePhysically(string projectId, string dwgFileId, int currentVersion, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/deleteDWGFilePhysically", new { projectId, dwgFileId, currentVersion }, token);
        }

        public static string getNewestDWGFileByFileIds(string projectID, string[] dwgFileIDs, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getNewestDWGFileByFileIds", new { projectID, dwgFileIDs }, token);
        }

        public static string getFileListOfDesignArea(string projectId, string projectPacketId, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getFileListOfDesignArea", new { projectId, projectPacketId }, token);
        }

        public static string getDrawFrameAttrDataForCurrentDwgFile(string packetId, string projectsubitemId, string specialtyCode, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getDrawFrameAttrDataForCurrentDwgFile", new { packetId, projectsubitemId, specialtyCode }, token);
        }

        public static string getFileHistoryListByDwgFileID(string projectID, string dwgFileID, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getFileHistoryListByDwgFileID", new { projectID, dwgFileID }, token);
        }

        public static string getFileTempHistoryListByDwgFileID(string projectID, string dwgFileID, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getFileTempHistoryListByDwgFileID", new { projectID, dwgFileID }, token);
        }

        public static string getBaseLineFileListByDwgFileId(string projectId, string projectPacketId, string dwgFileID, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getBaseLineFileListByDwgFileId", new { projectId, projectPacketId, dwgFileID }, token);
        }

        public static string updateProvideInfo(Hashtable provideInfo, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/updateProvideInfo", new { provideInfo }, token);
        }

        public static string GetSignatureDataFromServer(string drawFrameName, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/GetSignatureDataFromServer", new { drawFrameName }, token);
        }

        public static string getProjectUserList(string projectId, string projectPacketId, string specialtyCode, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getProjectUserList", new { projectId, projectPacketId, specialtyCode }, token);
        }

        public static string updDWGDesigner(string projectId, string[] dwgFileIds, string designerUserId, string designerUserName, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/updDWGDesigner", new { projectId, dwgFileIds, designerUserId, designerUserName }, token);
        }

        public static string getProjectList(int year, string cmd, bool bCollect, string search, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getProjectList", new { year, cmd, bCollect, search }, token);
        }

        public static string updateDWGFileName(string paramJson, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/updateDWGFileName", new { paramJson }, token);
        }

        public static string logicallyDelDWG(string paramJson, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/logicallyDelDWG", new { paramJson }, token);
        }

        public static string GetAllowLogicalDel(string projectId, string dwgFileId, string userId, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/GetAllowLogicalDel", new { projectId, dwgFileId, userId }, token);
        }

        public static string getAllowRenameDWGFile(string projectId, string dwgFileDetailId, string dwgFileName, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getAllowRenameDWGFile", new { projectId, dwgFileDetailId, dwgFileName }, token);
        }

        public static string GetAllowCreateFileNames(string projectId, string projectPacketId, List<string> names, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/GetAllowCreateFileNames", new { projectId, projectPacketId, names }, token);
        }

        public static string getSignatureFieldList(string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getSignatureFieldList", new { }, token);
        }

        public static string getProjectSignatureFileList(string projectSubitemId, string specialtyCode, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getProjectSignatureFileList", new { projectSubitemId, specialtyCode }, token);
        }

        public static string CreateDwgPDF(CreatePdfValueVO param, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/CreateDwgPDF", new { param }, token);
        }

        public static string getSpecialtyListForProfessionalLeaderBySubitemId(string projectSubitemId, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getSpecialtyListForProfessionalLeaderBySubitemId", new { projectSubitemId }, token);
        }

        public static string getMyDwgList(string projectId, string projectPacketId, string projectSubitemIds, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getMyDwgList", new { projectId, projectPacketId, projectSubitemIds }, token);
        }

        public static string getSubitemDwgList(string projectId, string projectPacketId, string projectSubitemIds, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getSubitemDwgList", new { projectId, projectPacketId, projectSubitemIds }, token);
        }

        public static string getRelateSubitemList(string projectId, string projectPacketId, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getRelateSubitemList", new { projectId, projectPacketId }, token);
        }

        public static string UpdateDrawsFinishedFlag(string projectId, string designIds, string partIds, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/UpdateDrawsFinishedFlag", new { projectId, designIds, partIds }, token);
        }

        public static string GetFileIDByFileName(string projectId, string packageId, List<string> fileNames, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/GetFileIDByFileName", new { projectId, packageId, fileNames }, token);
        }

        public static string updateFinishedFlagByProfessionalLeader(string projectId, string[] dwgFileDetailIds, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/updateFinishedFlagByProfessionalLeader", new { projectId, dwgFileDetailIds }, token);
        }

        public static string GetRefRelationList(string projectId, List<string> dwgFileDetailIds, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/GetRefRelationList", new { projectId, dwgFileDetailIds }, token);
        }

        public static string CreateDwgFileExternalReferenceRelation(RefMainDrawData refData, string dwgFileDetailId, string projectId, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/CreateDwgFileExternalReferenceRelation", new { refData, dwgFileDetailId, projectId }, token);
        }

        public static string SignatureCheck(List<SignatureFileResultData> signatureList, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/SignatureCheck", new { signatureList }, token);
        }

        public static string GetFinishedFileList(string projectSubitemId, string[] specialtyAllCodes, int partsFlag, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/GetFinishedFileList", new { projectSubitemId, specialtyAllCodes, partsFlag }, token);
        }

        public static string getFileListOfFininshed(string projectId, string projectPacketId, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getFileListOfFininshed", new { projectId, projectPacketId }, token);
        }

        public static string GetRefDetailInfo(string projectId, string dwgFileDetailId, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/GetRefDetailInfo", new { projectId, dwgFileDetailId }, token);
        }

        public static string GetLatestDwgFileInfoByFileId(string projectId, string dwgFileIds, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/GetLatestDwgFileInfoByFileId", new { projectId, dwgFileIds }, token);
        }

        public static string GetSubitemSpecialtyDynamicRoleExist(SubitemSpecialtyDynamicRoleExistRequestData param, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/GetSubitemSpecialtyDynamicRoleExist", new { param }, token);
        }

        public static string ChechDrawCodeReuse(string projectId, string projectPacketId, string projectSubitemId, Dictionary<string, List<DrawCodeInfoReuse>> drawCodeList, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/ChechDrawCodeReuse", new { projectId, projectPacketId, projectSubitemId, drawCodeList }, token);
        }

        public static string getUserProjectRoleList(string projectid, string userId, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getUserProjectRoleList", new { projectid, userId }, token);
        }

        public static string getQMPDFInfo(string projectId, string dwgFileId, string dwgFileDetailId, string pdfType, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getQMPDFInfo", new { projectId, dwgFileId, dwgFileDetailId, pdfType }, token);
        }

        public static string GetSubitemFileDrawCodeOfDesignArea(string projectId, string subitemId, string specialtyCode, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/GetSubitemFileDrawCodeOfDesignArea", new { projectId, subitemId, specialtyCode }, token);
        }

        public static string getDesignXrefInfoList(string projectId, string userId, List<string> dwgIds, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getDesignXrefInfoList", new { projectId, userId, dwgIds }, token);
        }

        public static string getFormalXrefInfoList(string projectId, string userId, List<string> dwgIds, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/getFormalXrefInfoList", new { projectId, userId, dwgIds }, token);
        }

        public static string CreateBaseLine(string projectId, string projectPacketId, string specialtyCode, string baseLineName, string createUserId, string createUserName, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/CreateBaseLine", new { projectId, projectPacketId, specialtyCode, baseLineName, createUserId, createUserName }, token);
        }

        public static string GetLatestBaseLine(string projectId, string projectPacketId, string specialtyCode, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/GetLatestBaseLine", new { projectId, projectPacketId, specialtyCode }, token);
        }

        public static string GetDwgRelateFileInfo(GetDwgRelateFileInfoPara para, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/GetDwgRelateFileInfo", new { para }, token);
        }

        public static string SetBaseLineDwgs(string baseLineId, string projectId, string projectPacketId, string createUserId, List<string> dwgIds, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/SetBaseLineDwgs", new { baseLineId, projectId, projectPacketId, createUserId, dwgIds }, token);
        }

        public static string GetResponsibleSubitemInfo(string projectId, string projectPacketId, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/GetResponsibleSubitemInfo", new { projectId, projectPacketId }, token);
        }

        public static string GetFileListForPdfArea(string subitemId, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/GetFileListForPdfArea", new { subitemId }, token);
        }

        public static string BatchRemovePdf(string projectId, string pdfFileIds, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/BatchRemovePdf", new { projectId, pdfFileIds }, token);
        }

        public static string GetIsAllowedPlotDwgToPdfArea(IsPdfAllowedPlotedInfo plotInfo, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/GetIsAllowedPlotDwgToPdfArea", new { plotInfo }, token);
        }

        public static string InsertToDbAfterPlotedToPdfAaea(DataOfDwgPlotedToPDFArea data, string token)
        {
            return HttpHelper.Post(CommonConstant.SERVICE_URL_KEY, "ProjectAPI/InsertToDbAfterPlotedToPdfAaea", new { data }, token);
        }
    }
}
