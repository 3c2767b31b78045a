using System.Collections.Generic;

namespace CDCD_JasonSerielData
{
    public class CreatePDFTempFileNode
    {
        public string dwgFileName { get; set; }
        public string dwgFileDetailId { get; set; }
        public string dwgFileId { get; set; }
        public string specialtyCode { get; set; }
        public string projectId { get; set; }
        public string projectPacketId { get; set; }
        public string projectSubitemId { get; set; }
        public string userId { get; set; }
        public string localfile { get; set; }
        public string errorInfo { get; set; }
        public int type { get; set; }   //1:设计区 0:成品区
        public int partsFlag { get; set; }
        public bool isNeedClose { get; set; }
    }

    public class CreatePDFInfo
    {
        public int type { get; set; }
        public string projectId { get; set; }
        public string projectPacketId { get; set; }
        public string projectSubitemId { get; set; }
        public string ctbFilename { get; set; }
        public List<FinishedDwgFileData> finishedFileList { get; set; }
        public List<DesignFileListResultData> designFileList { get; set; }
    }

    public class NameandError
    {
        public string errorInfo { get; set; }
        public string fileName { get; set; }
    }

    public class CreateDdfData
    {
        public string localFile { get; set; }
        public string fileName { get; set; }
        public string drawMd5code { get; set; }
        public string pdfFileUrl { get; set; }
    }

    public class LayerCreatePdfResultInfo
    {
        public List<CreateDdfData> pdfList { get; set; } = new List<CreateDdfData>();
        public string errorInfo { get; set; } = "";
    }

    public class CreatePdfValueVO
    {
        public List<CreateDdfData> pdfs { get; set; }
        public string projectID { get; set; }
        public string dwgFileDetailId { get; set; }
        public string dwgFileId { get; set; }
        public string specialtyCode { get; set; }
        public string projectSubitemId { get; set; }
        public string projectPacketId { get; set; }
        public string dwgFileName { get; set; }
    }

    public class DownPDFData
    {
        public string pdfFileId { get; set; }
        public string pdfFileUrl { get; set; }
        public string fileName { get; set; }
    }

    public class PDFDrawFileData
    {
        public string pdfFileId { get; set; }
        public string fileName { get; set; }
    }

    public class IsPdfAllowedPlotedInfo
    {
        public string projectId { get; set; }
        public string dwgFileId { get; set; }
        public bool isAllowed { get; set; }
    }

    public class DataOfDwgPlotedToPDFArea
    {
        public string projectId { get; set; }
        public string dwgFileId { get; set; }
        public List<CreateDdfData> pdfs { get; set; }
    }
}
