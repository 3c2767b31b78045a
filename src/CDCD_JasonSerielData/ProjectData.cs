using System.Collections.Generic;

namespace CDCD_JasonSerielData
{
    public class TokenInfo
    {
        public string access_token { get; set; }
        public string user_id { get; set; }
    }

    public class StaticRole
    {
        public string roleCode { get; set; }
        public string roleName { get; set; }
    }

    public class UserInfo
    {
        public string userId { get; set; }
        public string userLoginName { get; set; }
        public string userDisplayName { get; set; }
    }

    public class UserInfoObj
    {
        public string userLoginName { get; set; }
        public string userLoginPassword { get; set; }
    }

    public class UserProjectRoleData
    {
        public string roleCode { get; set; }
        public string roleName { get; set; }
    }

    public class InikeyValue
    {
        public string key { get; set; }
        public string value { get; set; }
        public int count { get; set; }
    }

    public class Project
    {
        public string projectId { get; set; }
        public string projectName { get; set; }
    }

    public class ProjectPacketInfo
    {
        public List<ProjectPacket> packetList { get; set; }
    }

    public class ProjectPacket
    {
        public string projectPacketId { get; set; }
        public string packetName { get; set; }
    }

    public class ProjectBatch
    {
        public string projectBatchId { get; set; }
        public string batchName { get; set; }
    }

    public class SubitemType
    {
        public string typeId { get; set; }
        public string typeName { get; set; }
    }

    public class ProjectSubitem
    {
        public string projectSubitemId { get; set; }
        public string subitemName { get; set; }
    }

    public class RelateSubitemData
    {
        public string projectSubitemId { get; set; }
        public string subitemName { get; set; }
    }

    public class ProjectSpecialty
    {
        public string specialtyCode { get; set; }
        public string specialtyName { get; set; }
    }

    public class Specialty
    {
        public string specialtyCode { get; set; }
        public string specialtyName { get; set; }
    }

    public class LayTransStandrad
    {
        public string layerName { get; set; }
        public string referSpecialtyCode { get; set; }
        public string referSpecialtyName { get; set; }
        public string layerSpecialtyCode { get; set; }
        public string layerSpecialtyName { get; set; }
        public int layerSwitchType { get; set; }   //0:临时 1:正式
        public int layerSwitch { get; set; }
        public short layerColor { get; set; }
    }

    public class ConfigFileInfo
    {
        public string configInfoId { get; set; }
        public string fileName { get; set; }
        public string md5 { get; set; }
    }

    public class ConfigFileValue
    {
        public string fileValue { get; set; }   //base64
    }

    public class VersionHistory
    {
        public string versionId { get; set; }
        public string versionName { get; set; }
    }

    public class FileHistoryVer
    {
        public string dwgFileDetailId { get; set; }
        public string dwgFileName { get; set; }
        public int currentVersion { get; set; }
        public int temVersion { get; set; }
    }

    public class NewestDwgFile
    {
        public string dwgFileId { get; set; }
        public string dwgFileDetailId { get; set; }
        public string dwgFileName { get; set; }
    }

    public class FileIDandName
    {
        public string dwgFileId { get; set; }
        public string dwgFileName { get; set; }
    }

    public class UpdateFinishedFlagData
    {
        public string dwgFileDetailId { get; set; }
        public string dwgFileName { get; set; }
    }

    public class DwgRefDetailInfoRequestListData
    {
        public string dwgFileDetailId { get; set; }
        public string dwgFileName { get; set; }
    }

    public class DwgFileExternalRefInfo
    {
        public string dwgFileDetailId { get; set; }
        public string dwgFileName { get; set; }
    }

    public class DwgFileWithDrawCode
    {
        public string dwgFileId { get; set; }
        public string dwgFileName { get; set; }
        public string drawCode { get; set; }
    }

    public class SignatureFileResultData
    {
        public string dwgFileDetailId { get; set; }
        public string dwgFileName { get; set; }
    }

    public class CreateBaseLineRequestDataList
    {
        public string baseLineId { get; set; }
        public string baseLineName { get; set; }
    }

    public class SubitemSpecialtyDynamicRoleExistRequestData
    {
        public string projectSubitemId { get; set; }
        public string specialtyCode { get; set; }
        public string userId { get; set; }
    }

    public class GetDwgRelateFileInfoPara
    {
        public string projectId { get; set; }
        public string dwgFileDetailId { get; set; }
    }

    public class CommonFileNodeForBathOperateNode
    {
        public string dwgFileName { get; set; }
        public string specialtyCode { get; set; }
        public string errorInfo { get; set; }
        public bool isSuccess { get; set; }
    }

    public class DwgFileLog
    {
        public string dwgFileName { get; set; }
        public bool success { get; set; }
        public string message { get; set; }

        public DwgFileLog(string dwgFileName, bool success, string message)
        {
            this.dwgFileName = dwgFileName;
            this.success = success;
            this.message = message;
        }
    }
}
