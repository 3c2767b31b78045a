using CDCS_Static;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;

namespace CDCS_Util
{
    /// <summary>
    /// 共通方法
    /// </summary>
    public static class CommonUtil
    {
        /// <summary>
        /// 对象转字符串，null和DBNull返回""
        /// </summary>
        public static string objToStr(object obj)
        {
            if (obj == null || obj == DBNull.Value) return "";
            return obj.ToString();
        }

        /// <summary>
        /// 插件所在的目录
        /// </summary>
        public static string GetApplicationPath()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// 配置文件：插件目录上两级的配置目录下
        /// </summary>
        public static string GetConfigFile()
        {
            string rootDirectory = Directory.GetParent(FileUtil.ToRealDirectory(GetApplicationPath())).Parent.FullName;
            return FileUtil.ToRealDirectory(rootDirectory) + CommonConstant.CONFIGFOLD + "\\" + CommonConstant.CONFIGNAME;
        }

        /// <summary>
        /// URL末尾补上"/"
        /// </summary>
        public static string ToRealURL(string url)
        {
            if (url.EndsWith("/")) return url;
            return url + "/";
        }

        /// <summary>
        /// 状态图标的全路径
        /// </summary>
        public static string GetImagePath(string imageName)
        {
            return Path.Combine(GetApplicationPath(), "Images", imageName);
        }

        /// <summary>
        /// NAS上的图纸目录：NAS根/项目/工程包/分项/专业/
        /// </summary>
        public static string GetServerDwgFileUrl(string projectId, string projectPacketId, string projectSubitemId, string specialtyCode)
        {
            return ToRealURL(CommonConstant.NAS_SERVER_PATH) + projectId + "/" + projectPacketId + "/" + projectSubitemId + "/" + specialtyCode + "/";
        }

        /// <summary>
        /// NAS上的PDF目录：图纸目录下的PDF/
        /// </summary>
        public static string GetNasPdfFilePath(string projectId, string projectPacketId, string projectSubitemId, string specialtyCode)
        {
            return GetServerDwgFileUrl(projectId, projectPacketId, projectSubitemId, specialtyCode) + "PDF/";
        }

        /// <summary>
        /// NAS上一个版本的文件名：图纸ID_版本_临时版本.dwg
        /// </summary>
        public static string GetServerDwgFileName(string dwgFileId, int ver, int tmpVer)
        {
            return dwgFileId + "_" + ver + "_" + tmpVer + ".dwg";
        }

        /// <summary>
        /// 本地设计区目录：工作空间\项目\工程包\分项\专业\
        /// </summary>
        public static string GetLocalDwgFilePath(string projectId, string projectPacketId, string projectSubitemId, string specialtyCode)
        {
            return FileUtil.ToRealDirectory(ApplicationVariable.workSpace) + projectId + "\\" + projectPacketId + "\\" + projectSubitemId + "\\" + specialtyCode + "\\";
        }

        /// <summary>
        /// 本地成品区目录：工作空间\项目\工程包\Finished\分项\专业\
        /// </summary>
        public static string GetLocalDwgFinishFilePath(string projectId, string projectPacketId, string projectSubitemId, string specialtyCode)
        {
            return FileUtil.ToRealDirectory(ApplicationVariable.workSpace) + projectId + "\\" + projectPacketId + "\\Finished\\" + projectSubitemId + "\\" + specialtyCode + "\\";
        }

        /// <summary>
        /// 外部参照的相对路径：从主图的专业目录到同一工程包下的参照图
        /// </summary>
        public static string GetRelativeFile(string subitemId, string specialtyCode, string dwgFileName)
        {
            return "..\\..\\" + subitemId + "\\" + specialtyCode + "\\" + dwgFileName;
        }

        /// <summary>
        /// 取枚举的Description
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute attr = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attr == null ? value.ToString() : attr.Description;
        }

        /// <summary>
        /// 任一字符串为null或""时返回true
        /// </summary>
        public static bool StringsIsNullOrEmpty(string[] strs)
        {
            return strs.Any(string.IsNullOrEmpty);
        }

        /// <summary>
        /// 系统临时目录，末尾带分隔符
        /// </summary>
        public static string GetSystemTempFolder()
        {
            return FileUtil.ToRealDirectory(Path.GetTempPath());
        }

        /// <summary>
        /// Base64字符串解码为图片，按给定格式保存
        /// </summary>
        public static void Base64StringToImage(string base64, string saveFile, ImageFormat format)
        {
            using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(base64)))
            using (Image image = Image.FromStream(ms))
            using (FileStream fs = new FileStream(saveFile, FileMode.Create))
            {
                image.Save(fs, format);
            }
        }
    }
}
