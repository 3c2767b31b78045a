/*
 * Shared constants: drawing-frame block names and the order of their title-block attributes, NAS
 * and ini-file keys, Excel connection pieces, standard-check codes, and the project-data keys used
 * to compare title blocks with project records. Everything is const or a readonly array except
 * processBarCurrentValue, which is the only mutable static field.
 */
namespace CDCS_Static
{
    /// <summary>
    /// 常量
    /// </summary>
    public static class CommonConstant
    {
        // 微服务返回成功
        public const string REQ_STATUS_CODE_OK = "200";

        #region 图框
        /// <summary>
        /// Every entry in DRAW_FRAME_BLOCK_NAMES begins with this prefix or with the informal C-
        /// prefix, except the two ML- names.
        /// </summary>
        public const string DRAW_FORMALVIEW_KEY = "正式图";        //正式图框名前缀
        public const string DRAW_INFORMAL_LIST_KEY = "C-";         //非正式图框名前缀
        public const string UNKNOWN_DRAW_SIZE_KEY = "未知";
        // 只检查图号的图框
        public static readonly string[] DRAW_ALLCHECK_DRAWCODE_NAME = { "C-A0", "C-A1", "C-A2", "C-A3", "C-A4" };
        // 全部检查的图框
        public static readonly string[] DRAW_ALLCHECK_FRAMENAME = { "正式图-A0", "正式图-A1", "正式图-A2", "正式图-A3", "正式图-A4" };
        /// <summary>
        /// Twelve names in all: the first ten are the two check lists above joined in the same
        /// order, followed by the two ML- frames.
        /// </summary>
        public static readonly string[] DRAW_FRAME_BLOCK_NAMES = { "正式图-A0", "正式图-A1", "正式图-A2", "正式图-A3", "正式图-A4",
            "C-A0", "C-A1", "C-A2", "C-A3", "C-A4", "ML-A1", "ML-A4" };
        // 图签属性，顺序同DrawFrameAttributeInfo
        public static readonly string[] DRAW_FRAME_ATTRIBUTES = { "建设单位", "项目名称", "图号", "图名", "设计编号", "比例", "设计阶段", "专业", "子项名称",
            "审定", "注册建筑师", "专业注册师", "审核", "校对", "设计", "制图", "建筑", "结构", "给排水", "暖通", "电气" };
        // 常规签字区和会签区的属性
        public static readonly string[] ImgSignAreaUserNames = { "制图", "设计", "校对", "审核", "专业注册师", "注册建筑师", "审定" };
        /// <summary>
        /// These five countersign names are the last five entries of DRAW_FRAME_ATTRIBUTES. The
        /// seven ImgSignAreaUserNames are that array's entries from 审定 to 制图, in reverse order.
        /// </summary>
        public static readonly string[] CounterSignAreaUserNames = { "建筑", "结构", "给排水", "暖通", "电气" };
        #endregion

        #region 文件和NAS
        public const string PC3_FILE_NAME = "DWG To PDF.pc3";
        public const string NAS_SERVER_PATH = "/volume1/CDC/ProjectFile";
        public const string UPLOAD_SUCCESS_FLAG = "UPLOAD_SUCCESS";
        /// <summary>
        /// In this verbatim string a doubled quote stands for one quote character. The characters
        /// to test are therefore backslash (twice), slash, colon, star, question mark, quote, the
        /// two angle brackets and pipe.
        /// </summary>
        public const string FILE_NAME_ILLEGAL_CHA = @"\\/:*?""<>|";
        #endregion

        #region Ini文件
        /// <summary>
        /// Folder and file name of the ini file; the section and key names below are read from it.
        /// </summary>
        public const string CONFIGFOLD = "Config";
        public const string CONFIGNAME = "config.ini";
        public const string COMMOM_SECTION = "COMMON";
        public const string SECTION_FILE_COUNT = "FILE_COUNT";
        public const string WORK_SPACE_KEY = "WorkSpace";
        public const string WORK_EXPORT_PATH_KEY = "ExportPath";
        public const string LOGIN_NAME_KEY = "LoginName";
        public const string CAD_PATH_KEY = "CADPath";
        public const string SERVICE_URL_KEY = "ServiceUrl";     //微服务地址
        public const string OAUTH_URL_KEY = "OAuthUrl";         //登录服务地址
        public const string NAS_URL_KEY = "NasUrl";             //NAS地址
        public const string NAS_USER_KEY = "NasUser";
        public const string NAS_PASSWORD_KEY = "NasPassword";
        public const string SUCCESS_FONT_FILE_COUNT = "SuccessFontFileCount";
        public const string ERR_FONT_FILE_COUNT = "ErrFontFileCount";
        public const string ERR_PC3_FILE_COUNT = "ErrPc3FileCount";
        public const string SUCCESS_PC3_FILE_COUNT = "SuccessPc3FileCount";
        public const string ERR_CTB_FILE_COUNT = "ErrCtbFileCount";
        public const string SUCCESS_CTB_FILE_COUNT = "SuccessCtbFileCount";
        #endregion

        #region Excel
        /// <summary>
        /// Provider and extended-properties fragments of an ACE OLE DB connection string. HDR=YES
        /// makes the first sheet row supply the column names, such as the EXCEL_COLNAME_ headers
        /// below.
        /// </summary>
        public const string EXCEL_CONNECT_PROVIDER = "Provider=Microsoft.ACE.OLEDB.12.0;";
        public const string EXCEL_CONNECT_PROPERTIES = "Extended Properties='Excel 12.0;HDR=YES'";
        public const string EXCEL_COLNAME_COLOR = "颜色";
        public const string EXCEL_COLNAME_TEMP_SWITCH = "临时切换";
        public const string EXCEL_COLNAME_FORMAL_SWITCH = "正式切换";
        public const string EXCEL_COLNAME_LAYER = "图层";
        #endregion

        #region 标准检查
        public const string IMAGE_NAME_REF_CORRECT = "correct.png";
        public const string IMAGE_NAME_REF_ERROR = "error.png";
        public const string IMAGE_NAME_REF_WARNING = "warning.png";
        public const string DWG_FILE_NAME_SPECIAL_CHAR_CHECK = "DWG_FILE_NAME_SPECIAL_CHAR_CHECK";
        public const string DRAWCODE_SPECIAL_CHAR_CHECK = "DRAWCODE_SPECIAL_CHAR_CHECK";
        public const string PROJEC_INFO_CHECK = "PROJECT_INFO_CHECK";
        public const string REQUIRED_FIELDS_CHECK = "REQUIRED_FIELDS_CHECK";
        public const string USER_ACCORDWITH_ROLE_CHECK = "USER_ACCORDWITH_ROLE_CHECK";
        // 项目数据的键，签字人的键即项目角色代码
        public const string ATTR_PROJECT_NAME_KEY = "projectName";
        public const string ATTR_CONSTRUCTION_UNIT_KEY = "buildUnit";
        public const string ATTR_SUBITEM_NAME_KEY = "subitemName";
        public const string ATTR_DESIGN_CODE_KEY = "designCode";
        public const string ATTR_EXAMINE_APPROVE_USER_KEY = "examineApprove";
        /// <summary>
        /// The registered-architect constant maps to projectLeader and the specialty-registered one
        /// maps to professionalLeader. Role lookups therefore use these values, not the title-block
        /// labels.
        /// </summary>
        public const string ATTR_REGISTERED_ARCHITECT_KEY = "projectLeader";
        public const string ATTR_ATTR_SPECIALTY_REGISTERED_KEY = "professionalLeader";
        public const string ATTR_EXAMINE_USER_KEY = "examine";
        public const string ATTR_PROOFREAD_USER_KEY = "proofread";
        public const string ATTR_DESIGNER_USER_KEY = "designer";
        public const string ATTR_DRAWING_USER_KEY = "drawing";
        #endregion

        // 签名进度条当前值
        public static int processBarCurrentValue = 0;
    }
}
