using System.Collections.Generic;

namespace CDCD_JasonSerielData
{
    /// <summary>
    /// 微服务返回的通用结构：code + data
    /// </summary>
    public class RequestData<T>
    {
        public string code { get; set; }
        public T data { get; set; }
    }

    public class ListData<T>
    {
        public List<T> LIST { get; set; }
        public string MSG { get; set; }
    }

    public class ObjData<T>
    {
        public T OBJ { get; set; }
        public string MSG { get; set; }
    }

    public class ListRequestData<T> : RequestData<ListData<T>> { }

    public class ObjRequestData<T> : RequestData<ObjData<T>> { }

    // 只看code的返回
    public class CommonRequestData : ObjRequestData<string> { }
    public class InsertUploadInfoRequestData : CommonRequestData { }
    public class RemoveDrawFrameRequestData : CommonRequestData { }
    public class UpdateLayTransRequestData : CommonRequestData { }
    public class BatchRemovePdfRequestResult : CommonRequestData { }
    public class DwgPlotToPDFAreaReqResult : CommonRequestData { }
    public class UpdateDWGFileNameRequestData : CommonRequestData { }

    // 列表返回
    public class ConfigFileInfoRequestData : ListRequestData<ConfigFileInfo> { }
    public class ProjectBatchRequestData : ListRequestData<ProjectBatch> { }
    public class SubitemTypeRequestData : ListRequestData<SubitemType> { }
    public class ProjectSubitemRequestData : ListRequestData<ProjectSubitem> { }
    public class ProjectSpecialtyRequestData : ListRequestData<ProjectSpecialty> { }
    public class DeletePhysicallyRequestData : ListRequestData<DeletePhysically> { }
    public class DesignAreaFileRequestData : ListRequestData<DesignAreaFile> { }
    public class NewestDwgFileRequestData : ListRequestData<NewestDwgFile> { }
    public class DrawFrameRequestData : ListRequestData<DrawFrame> { }
    public class CatalogKeySortRequestData : ListRequestData<CatalogKeySort> { }
    public class FileHistoryVerRequestData : ListRequestData<FileHistoryVer> { }
    public class SpecialtyRequestData : ListRequestData<Specialty> { }
    public class VersionHistoryRequestData : ListRequestData<VersionHistory> { }
    public class DesignFileListRequestData : ListRequestData<DesignFileListResultData> { }
    public class RelateSubitemRequestResult : ListRequestData<RelateSubitemData> { }
    public class GetFileIdByNameRequestData : ListRequestData<FileIDandName> { }
    public class UpdateFinishedFlagRequestResult : ListRequestData<UpdateFinishedFlagData> { }
    public class GetDwgRefRelationInfoRequestData : ListRequestData<RefMainDrawData> { }
    public class FinishedFileListRequestData : ListRequestData<FinishedDwgFileData> { }
    public class DwgRefDetailInfoRequestData : ListRequestData<DwgRefDetailInfoRequestListData> { }
    public class SubitemSpecialtyDynamicRoleExistRequestResultData : ListRequestData<string> { }
    public class DrawCodeReuseRequestResultData : ListRequestData<DrawCodeInfoReuse> { }
    public class UserProjectRoleRequestResult : ListRequestData<UserProjectRoleData> { }
    public class DownPDFRequestResult : ListRequestData<DownPDFData> { }
    public class DwgFileWithDrawCodeRequestData : ListRequestData<DwgFileWithDrawCode> { }
    public class LayTransStandradRequestData : ListRequestData<LayTransStandrad> { }
    public class CreateBaseLineRequestResult : ListRequestData<CreateBaseLineRequestDataList> { }
    public class GetResponsibleSubitemParaRequestData : ListRequestData<ProjectSubitem> { }
    public class UserInfoListRequestData : ListRequestData<UserInfo> { }
    public class ProjectRequestData : ListRequestData<Project> { }
    public class AllowCreateFileNameResultRequestData : ListRequestData<string> { }
    public class SignatureFieldRequestResult : ListRequestData<string> { }
    public class SignatureFileRequestResult : ListRequestData<SignatureFileResultData> { }

    // 对象返回
    public class AllowLogicalDelRequestResultDada : ObjRequestData<bool> { }
    public class AllowRenameDWGFileNameRequestData : ObjRequestData<bool> { }
    public class DownLoadConfigFileValueResult : ObjRequestData<ConfigFileValue> { }
    public class ProjectPacketRequestData : ObjRequestData<ProjectPacketInfo> { }
    public class UpdateDrawFrameRequestData : ObjRequestData<DrawFrame> { }
    public class PrimaryKeyIdRequestData : ObjRequestData<string> { }
    public class DrawFrameAttrDataForDwgFileRequestData : ObjRequestData<List<DrawFrameAttrDataForDwgFile>> { }
    public class IsDwgAllowedToPdfAreaReqResult : ObjRequestData<IsPdfAllowedPlotedInfo> { }
    public class SignatureInfoRequestData : ObjRequestData<SignatureInfo> { }

    // 其他结构
    public class TemplateRequestData : RequestData<TemplateData> { }
    public class CreateDwgRequestData : RequestData<CreateDwgData> { }
    public class SignaturePictureRequestData : RequestData<SignaturePicture> { }
    public class UserInfoRequestData : RequestData<UserInfo> { }
    public class LoginVerifyRequestData : RequestData<LoginVerifyData> { }
    public class StandardCheckConfigsResultData : RequestData<StandardCheckConfigsList> { }
    public class GetDwgFileExternalRefInfoResult : RequestData<DwgFileExternalRefInfoList> { }
    public class PDFDrawFileListReuseRequestResult : RequestData<PDFDrawFileList> { }

    public class TemplateData : ListData<TemplateInfo> { }
    public class SignaturePicture : ObjData<string> { }

    public class CreateDwgData : ObjData<long>
    {
        public long dwgFileDetailId { get; set; }
    }

    public class LoginVerifyData
    {
        public int loginflag { get; set; }
        public TokenInfo tokenInfo { get; set; }
        public List<StaticRole> StaticRole { get; set; }
    }

    public class StandardCheckConfigsList
    {
        public Dictionary<string, List<StandardCheckConfigsData>> LIST { get; set; }
    }

    public class DwgFileExternalRefInfoList : ListData<DesignFileListResultData>
    {
        public List<DwgFileExternalRefInfo> LIST2 { get; set; }
    }

    public class PDFDrawFileList : ListData<PDFDrawFileData>
    {
        // 当前用户的角色代码
        public string OBJ { get; set; }
    }

    // NAS上传的返回
    public class UploadFileRequestData
    {
        public bool success { get; set; }
    }
}
