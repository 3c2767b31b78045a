using System;
using System.Collections.Generic;
using System.Linq;

namespace CDCD_JasonSerielData
{
    public enum MsgType { error, warn }

    /// <summary>
    /// 标准检查的消息，按类型收集
    /// </summary>
    public class CheckMessage
    {
        public List<string> errorMsgs { get; set; } = new List<string>();
        public List<string> warnMsgs { get; set; } = new List<string>();

        public void PutMsg(string msg, MsgType type)
        {
            (type == MsgType.error ? errorMsgs : warnMsgs).Add(msg);
        }

        // 0:正确 1:警告 2:错误
        internal int GetImageType()
        {
            return errorMsgs.Count > 0 ? 2 : warnMsgs.Count > 0 ? 1 : 0;
        }

        internal string GetCheckInfo()
        {
            return string.Join(",\r\n", errorMsgs.Concat(warnMsgs));
        }
    }

    /// <summary>
    /// 标准检查中一张图纸的信息
    /// </summary>
    public class CheckData : CheckMessage
    {
        public string dwgFileName { get; set; }
        public string drawCode { get; set; }
        public string drawName { get; set; }
        public string dwgFileId { get; set; }
        public string dwgFileDetailId { get; set; }
        public string projectId { get; set; }
        public string projectPacketId { get; set; }
        public string projectSubitemId { get; set; }
        public string specialtyCode { get; set; }
        public string fileName { get; set; }
        public int dwgFileVer { get; set; }
        public int dwgFileTmpVer { get; set; }
        public List<string> md5History { get; set; }   //[0]是最新的md5
        public bool standardCheck { get; set; }
        public DateTime dwgFileUpdateTime { get; set; }
        public int partsFlag { get; set; }   //1:零件 2:主图
        public int index { get; set; }
        public bool bDownloadSuceess { get; set; } = true;
        public bool localFileIsLast { get; set; }
        public bool bNeedStandardCheck { get; set; } = true;
        public List<DrawFrameAttributeInfo> drawFrameAttributeInfoList { get; set; } = new List<DrawFrameAttributeInfo>();

        /// <summary>
        /// 图纸一行，其后每个图框一行；图纸的图标取图纸和图框中最严重的
        /// </summary>
        public void CreateDrawFrameCheckResultInfoList(List<DrawFrameCheckResultInfo> list, int index)
        {
            DrawFrameCheckResultInfo dwgRow = new DrawFrameCheckResultInfo { NodeFlag = 0, index = index, blockName = dwgFileName, checkInfo = GetCheckInfo() };
            dwgRow.ImageType = Math.Max(GetImageType(), drawFrameAttributeInfoList.Select(f => f.GetImageType()).DefaultIfEmpty(0).Max());
            list.Add(dwgRow);
            foreach (DrawFrameAttributeInfo frame in drawFrameAttributeInfoList)
            {
                list.Add(new DrawFrameCheckResultInfo { NodeFlag = 1, index = index, blockName = frame.blockName, ImageType = frame.GetImageType(), checkInfo = frame.GetCheckInfo() });
            }
        }
    }

    /// <summary>
    /// 图框的属性，21个图签字段的顺序同CommonConstant.DRAW_FRAME_ATTRIBUTES
    /// </summary>
    public class DrawFrameAttributeInfo : CheckMessage
    {
        public string blockName { get; set; }
        public string drawFrameSize { get; set; }
        public string LayoutName { get; set; }
        public string buildUnit { get; set; }
        public string projectName { get; set; }
        public string drawCode { get; set; }
        public string drawName { get; set; }
        public string designCode { get; set; }
        public string proportionValue { get; set; }
        public string phaseName { get; set; }
        public string specialtyName { get; set; }
        public string subitemName { get; set; }
        public string examineApproveUserName { get; set; }
        public string projectLeaderUserName { get; set; }
        public string professionalLeaderUserName { get; set; }
        public string examineUserName { get; set; }
        public string proofreadUserName { get; set; }
        public string designerUserName { get; set; }
        public string drawingUserName { get; set; }
        public string signatureBuildingUserName { get; set; }
        public string signatureStructureUserName { get; set; }
        public string signatureDrainageUserName { get; set; }
        public string signatureHeatingUserName { get; set; }
        public string signatureElectricalUserName { get; set; }
        public int drawFrameType { get; set; }   //0:正式图框 1:其他
        public int SourceFlag { get; set; }      //0:模型空间 其他:布局
        public bool drawCodeIsEmpty { get; set; }
        public bool drawCodeResuse { get; set; }
        public object DrawFrameCheckInfo { get; set; }
    }

    public class DrawFrameCheckResultInfo
    {
        public int NodeFlag { get; set; }   //0:图纸 1:图框
        public int index { get; set; }      //图纸序号
        public string blockName { get; set; }
        public string drawingFrame { get; set; }
        public int ImageType { get; set; }  //0:正确 1:警告 2:错误
        public string imageIndex { get; set; }
        public string checkInfo { get; set; }
    }

    public class DesignFileListResultData
    {
        public string dwgFileName { get; set; }
        public string dwgFileDetailId { get; set; }
        public string dwgFileId { get; set; }
        public string specialtyCode { get; set; }
        public string designerUserId { get; set; }
        public string drawCode { get; set; }
        public string drawName { get; set; }
        public string projectSubitemId { get; set; }
        public string projectId { get; set; }
        public string projectPacketId { get; set; }
        public int partsFlag { get; set; }
        public int currentVersion { get; set; }
        public int temVersion { get; set; }
        public List<string> md5History { get; set; }
        public bool standardCheck { get; set; }
        public DateTime dwgFileUpdateTime { get; set; }
    }

    public class FinishedDwgFileData
    {
        public string dwgFileName { get; set; }
        public string dwgFileDetailId { get; set; }
        public string dwgFileId { get; set; }
        public string specialtyCode { get; set; }
        public string designerUserId { get; set; }
        public int partsFlag { get; set; }
    }

    public class DesignAreaFile
    {
        public string localPath { get; set; }
        public string projectId { get; set; }
        public string projectPacketId { get; set; }
        public string dwgFileId { get; set; }
        public string dwgFileDetailId { get; set; }
        public string dwgFileName { get; set; }
        public string specialtyCode { get; set; }
    }

    public class DeletePhysically
    {
        public string dwgFileId { get; set; }
        public string projectSubitemId { get; set; }
        public string specialtyCode { get; set; }
        public int dwgFileVer { get; set; }
        public int dwgFileTmpVer { get; set; }
    }

    public class RefMainDrawData
    {
        public string md5 { get; set; }
        public string dwgFileId { get; set; }
        public string dwgFileDetailId { get; set; }
    }

    public class DrawFrameAttrDataForDwgFile
    {
        public string attributeKey { get; set; }
        public object attributeValue { get; set; }   //文本，或签字人的数组
    }

    public class DrawCodeInfoReuse
    {
        public string drawCode { get; set; }
        public string dwgFileId { get; set; }
    }

    public class StandardCheckConfigsData
    {
        public string checkDetailCode { get; set; }
        public int checkFlag { get; set; }       //0:不检查
        public int checkProcessing { get; set; } //2:错误 其他:警告
    }

    public class SignatureUser
    {
        public string userDisplayName { get; set; }
    }

    public class DrawFrame
    {
        public string drawframeFileId { get; set; }
        public string drawframeFileName { get; set; }
        public string drawSize { get; set; }
        public int typeFlag { get; set; }   //0:图框 其他:目录
    }

    public class DrawframeAttribute
    {
        public string attributeKey { get; set; }
        public string attributeName { get; set; }
    }

    public class CatalogKeySort
    {
        public string catalogKeyId { get; set; }
        public string catalogKeyName { get; set; }
    }

    public class TemplateInfo
    {
        public string templateId { get; set; }
        public string templateName { get; set; }
        public string specialtyCode { get; set; }
    }

    public class SignatureInfo
    {
        public double imgSignStartX { get; set; }
        public double imgSignStartY { get; set; }
        public double signBoxHeight { get; set; }
        public double plotSealStartX { get; set; }
        public double plotSealStartY { get; set; }
        public double registrarSealStartX { get; set; }
        public double registrarSealStartY { get; set; }
        public double countersignStartX { get; set; }
        public double countersignAcStartY { get; set; }
        public double countersignBoxHeight { get; set; }
    }

    public class XrefData
    {
        public string fileName { get; set; }
        public string filePath { get; set; }
    }
}
