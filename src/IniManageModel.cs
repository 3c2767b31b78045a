/*
 * Reads and writes the client's settings through IniUtil in one ini file whose path is fixed in
 * the constructor. Shared settings such as the workspace, login name, export path and CAD path
 * live in COMMOM_SECTION. The last-used project, packet and subitem names are stored in a section
 * named after the user id. Font, PC3 and CTB file records keep per-type counts in
 * SECTION_FILE_COUNT and file names under keys file_1, file_2 and onward. Saved login passwords go
 * to a separate ini file named by the caller.
 */
using System;
using System.Collections.Generic;
using CDCS_Util;
using CDCS_Static;
using CDCD_JasonSerielData;
using System.IO;

namespace EvbeLia
{
    /// <summary>
    /// Ini文件管理类
    /// </summary>
    public class IniManageModel
    {
        // ini文件地址
        private String FilePath;
        /// <summary>
        /// Prefix of the per-file keys; ReadFileList starts at index 1, so keys run file_1, file_2
        /// and onward.
        /// </summary>
        private const string FileKey = "file_";
        public IniManageModel()
        {
            //获取当前路径
            string currDirectory = CommonUtil.GetApplicationPath();
            //返回工作空间：CDC
            string rootDirectory = Directory.GetParent(FileUtil.ToRealDirectory(currDirectory)).Parent.FullName;
            // The config file lies in CONFIGFOLD under the directory found by taking GetParent and
            // then Parent of the application directory, not beside the executable.
            FilePath = FileUtil.ToRealDirectory(rootDirectory) + CommonConstant.CONFIGFOLD + "\\" + CommonConstant.CONFIGNAME;
        }

        /// <summary>
        /// 设置工作空间值
        /// </summary>
        /// <param name="value"></param>
        public void SetWorkSpace(String value)
        {
            // The workspace is stored in the common section, so all users share it.
            IniUtil.WriteValue(CommonConstant.COMMOM_SECTION, CommonConstant.WORK_SPACE_KEY, value, FilePath);
        }

        /// <summary>
        /// 设置科研项目id， 登录的时候设置用户的时候在用
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        public void SetProjectID(String userID, String projectID)
        {
            // Per-user values use the user id itself as the section name, so each account keeps
            // its own last project.
            IniUtil.WriteValue(userID, "ProjectID", projectID, FilePath);
        }

        public void SetProjectName(String userID, String projectName)
        {
            IniUtil.WriteValue(userID, "ProjectName", projectName, FilePath);
        }

        /// <summary>
        /// 2017-11-09 设置专业DISCIPLINE
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="prPhaseName"></param>
        public void SetProjectPhaseName(String userID, String prPhaseName)
        {
            // Stored in the same per-user section as the project id and name.
            IniUtil.WriteValue(userID, "ProjectPhaseName", prPhaseName, FilePath);
        }

        /// <summary>
        /// 2017-11-09 获取专业
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public String GetProjectPhaseName(String userID)
        {
            return IniUtil.ReadValue(userID, "ProjectPhaseName", FilePath);
        }

        /// <summary>
        /// 获取科研项目id
        /// </summary>
        /// <returns></returns>
        public String GetProjectID(String userID)
        {
            return IniUtil.ReadValue(userID, "ProjectID", FilePath);
        }
        /// <summary>
        /// 获取科研项目名
        /// </summary>
        /// <returns></returns>
        public String GetProjectName(String userID)
        {
            return IniUtil.ReadValue(userID, "ProjectName", FilePath);
        }

        /// <summary>
        /// 2017-11-15 写入设计区工程包名
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="packetName"></param>
        public void WritePacketNameOfDesignArea(String userID, String packetName)
        {
            // A null or empty name is ignored, so the previously saved selection stays in place
            // instead of being cleared.
            if (string.IsNullOrEmpty(packetName)) return;
            IniUtil.WriteValue(userID, "PacketNameOfDesignArea", packetName, FilePath);
        }

        /// <summary>
        /// 2017-11-15 写入设计区分项名
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="subItemName"></param>
        public void WriteSubitemNameOfDesignArea(String userID, String subItemName)
        {
            if (string.IsNullOrEmpty(subItemName)) return;
            IniUtil.WriteValue(userID, "SubitemNameOfDesignArea", subItemName, FilePath);
        }

        /// <summary>
        /// 2017-11-15 写入竣工区工程包名
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="packetName"></param>
        public void WritePacketNameOfFinishArea(String userID, String packetName)
        {
            if (string.IsNullOrEmpty(packetName)) return;
            // Follows the same rule as the design-area writers: empty input leaves the saved value
            // untouched.
            IniUtil.WriteValue(userID, "PacketNameOfFinishArea", packetName, FilePath);
        }

        /// <summary>
        /// 2017-11-15 写入竣工区分项名
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="subItemName"></param>
        public void WriteSubitemNameOfFinishArea(String userID, String subItemName)
        {
            if (string.IsNullOrEmpty(subItemName)) return;
            IniUtil.WriteValue(userID, "SubitemNameOfFinishArea", subItemName, FilePath);
        }

        /// <summary>
        /// 2017-11-18 写入Pdf区工程包名
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="packetName"></param>
        public void WritePacketNameOfPdfArea(String userID, String packetName)
        {
            if (string.IsNullOrEmpty(packetName)) return;
            // Follows the same rule as the other area writers: empty input leaves the saved value
            // untouched.
            IniUtil.WriteValue(userID, "PacketNameOfPdfArea", packetName, FilePath);
        }

        /// <summary>
        /// 2017-11-18 写入Pdf区分项名
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="subItemName"></param>
        public void WriteSubitemNameOfPdfArea(String userID, String subItemName)
        {
            if (string.IsNullOrEmpty(subItemName)) return;
            IniUtil.WriteValue(userID, "SubitemNameOfPdfArea", subItemName, FilePath);
        }

        /// <summary>
        /// 2017-11-15 设计区工程包名
        /// </summary>
        /// <param name="userID"></param>
        public String GetPacketNameOfDesignArea(String userID)
        {
            // Returns whatever IniUtil reads for the key; no default is applied here when nothing
            // was written.
            return IniUtil.ReadValue(userID, "PacketNameOfDesignArea", FilePath);
        }

        /// <summary>
        /// 2017-11-15 设计区分项名
        /// </summary>
        /// <param name="userID"></param>
        public String GetSubitemNameOfDesignArea(String userID)
        {
            return IniUtil.ReadValue(userID, "SubitemNameOfDesignArea", FilePath);
        }

        /// <summary>
        /// 2017-11-15 竣工区工程包名
        /// </summary>
        /// <param name="userID"></param>
        public String GetPacketNameOfFinishArea(String userID)
        {
            return IniUtil.ReadValue(userID, "PacketNameOfFinishArea", FilePath);
        }

        /// <summary>
        /// 2017-11-15 竣工区分项名
        /// </summary>
        /// <param name="userID"></param>
        public String GetSubitemNameOfFinishArea(String userID)
        {
            return IniUtil.ReadValue(userID, "SubitemNameOfFinishArea", FilePath);
        }

        /// <summary>
        /// 2017-11-15 Pdf区工程包名
        /// </summary>
        /// <param name="userID"></param>
        public String GetPacketNameOfPdfArea(String userID)
        {
            return IniUtil.ReadValue(userID, "PacketNameOfPdfArea", FilePath);
        }

        /// <summary>
        /// 2017-11-15 Pdf区分项名
        /// </summary>
        /// <param name="userID"></param>
        public String GetSubitemNameOfPdfArea(String userID)
        {
            return IniUtil.ReadValue(userID, "SubitemNameOfPdfArea", FilePath);
        }

        /// <summary>
        /// 记录压缩下载你的保存路径
        /// </summary>
        /// <param name="ExportPath"></param>
        public void SaveExportPath(String ExportPath)
        {
            // Kept in the common section, so one export path is shared by every user.
            IniUtil.WriteValue(CommonConstant.COMMOM_SECTION, CommonConstant.WORK_EXPORT_PATH_KEY, ExportPath, FilePath);
        }

        /// <summary>
        /// 获取压缩下载的路径
        /// </summary>
        /// <returns></returns>
        public String GetExportPath()
        {
            return IniUtil.ReadValue(CommonConstant.COMMOM_SECTION, CommonConstant.WORK_EXPORT_PATH_KEY, FilePath);
        }

        /// <summary>
        /// 记录用户名和密码到ini文件（加密文件）
        /// </summary>
        /// <param name="userInfo"></param>
        /// <param name="inifile"></param>
        public void SaveLoginUserInfoToSecretINI(UserInfoObj userInfo, string inifile)
        {
            // Stored in a section named by the login name under key PASS, in the file passed by
            // the caller rather than in FilePath.
            IniUtil.WriteValue(userInfo.userLoginName, "PASS", userInfo.userLoginPassword, inifile);
        }
        public void DelLoginUserInfoFromSecretINI(UserInfoObj userInfo,string iniFile)
        {
            // Writes null for PASS in the same section, the same call DeleteKey uses for a file
            // entry.
            IniUtil.WriteValue(userInfo.userLoginName, "PASS", null, iniFile);
        }
        public string GetLoginUserPassFromSecretINI(string loginUserName, string inifile)
        {
            return IniUtil.ReadValue(loginUserName, "PASS", inifile);
        }
        /// <summary>
        /// 获取工作空间的值
        /// </summary>
        /// <returns></returns>
        public string GetWorkSpace()
        {
            return IniUtil.ReadValue(CommonConstant.COMMOM_SECTION, CommonConstant.WORK_SPACE_KEY, FilePath);
        }

        /// <summary>
        /// 设置登录名
        /// </summary>
        /// <param name="value"></param>
        public void SetLoginName(String value)
        {
            IniUtil.WriteValue(CommonConstant.COMMOM_SECTION, CommonConstant.LOGIN_NAME_KEY, value, FilePath);
        }
        /// <summary>
        /// 获取登录名
        /// </summary>
        /// <returns></returns>
        public string GetLoginName()
        {
            return IniUtil.ReadValue(CommonConstant.COMMOM_SECTION, CommonConstant.LOGIN_NAME_KEY, FilePath);
        }
        #region CADUtil划字体/线型/样式 Ini文件操作
        /// <summary>
        /// 取记录划入或划出各类型文件数量的section中的值
        /// </summary>
        /// <param name="sectionCountList"></param>
        public void ReadSectionCount(List<InikeyValue> sectionCountList)
        {
            // Appends six entries in this fixed order without clearing the list first, so a list
            // passed in twice holds each key twice.
            ReadCountByKey(CommonConstant.SUCCESS_FONT_FILE_COUNT, sectionCountList);
            ReadCountByKey(CommonConstant.ERR_FONT_FILE_COUNT, sectionCountList);
            ReadCountByKey(CommonConstant.ERR_PC3_FILE_COUNT, sectionCountList);
            ReadCountByKey(CommonConstant.SUCCESS_PC3_FILE_COUNT, sectionCountList);
            ReadCountByKey(CommonConstant.ERR_CTB_FILE_COUNT, sectionCountList);
            ReadCountByKey(CommonConstant.SUCCESS_CTB_FILE_COUNT, sectionCountList);

        }
        /// <summary>
        /// 读取CAD路径
        /// </summary>
        /// <returns></returns>
        public string GetCADPath()
        {
            return IniUtil.ReadValue(CommonConstant.COMMOM_SECTION, CommonConstant.CAD_PATH_KEY, FilePath);
        }
        /// <summary>
        /// 读取IniFile里面指定章节下的文件列表
        /// </summary>
        /// <param name="fileCount">章节下文件个数</param>
        /// <param name="section">章节/sectionName</param>
        /// <param name="fileList">章节下文件列表</param>
        /// <returns></returns>
        public void ReadFileList(int fileCount, string section, List<InikeyValue> fileList)
        {
            // The list is cleared first, so for a zero or negative count it comes back empty.
            fileList.Clear();
            if (fileCount <= 0) return;

            for (int i = 0; i < fileCount; i++)
            {
                // Keys are 1-based: a fileCount of 3 reads file_1, file_2 and file_3.
                string keyName = FileKey + (i + 1);
                String value = IniUtil.ReadValue(section, keyName, FilePath);
                // Missing or empty entries are skipped, so the result can hold fewer than
                // fileCount items, with gaps in the key names.
                if (value == null || value.Length == 0) continue;
                InikeyValue inikeyValue = new InikeyValue();
                inikeyValue.key = keyName;
                inikeyValue.value = value;
                fileList.Add(inikeyValue);
            }
        }
        /// <summary>
        /// 更新章节下，各类型文件的个数
        /// </summary>
        /// <param name="key"></param>
        /// <param name="count"></param>
        public void RecordFileCount(string key, int count)
        {
            // Counts are stored as text and read back by ReadCountByKey.
            IniUtil.WriteValue(CommonConstant.SECTION_FILE_COUNT, key, count.ToString(), FilePath);

        }
        /// <summary>
        /// 将文件信息写入对应的章节下
        /// </summary>
        /// <param name="section">章节名称</param>
        /// <param name="fileIndex">文件在章节下的索引</param>
        /// <param name="value">文件名称</param>
        public void RecordFileInfo(string section, int fileIndex, string value)
        {
            // fileIndex becomes the key suffix as given; because ReadFileList reads from 1 up to
            // the stored count, indexes must start at 1 and stay within that count to be read
            // back.
            IniUtil.WriteValue(section, FileKey + fileIndex, value, FilePath);
        }
        /// <summary>
        /// 从IniFile指定的章节下删除指定的key
        /// </summary>
        /// <param name="section"></param>
        /// <param name="fileIndex"></param>
        public void DeleteKey(string section, int fileIndex)
        {
            // Writes null for the key, the same call DelLoginUserInfoFromSecretINI uses to clear
            // the password.
            IniUtil.WriteValue(section, FileKey + fileIndex, null, FilePath);
        }
        /// <summary>
        /// 根据key从IniFile中读取其对应的整数值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private void ReadCountByKey(string key, List<InikeyValue> sectionCountList)
        {

            var value = IniUtil.ReadValue(CommonConstant.SECTION_FILE_COUNT, key, FilePath);
            // A missing or empty key counts as zero.
            if (value == null || value.Equals("")) { value = "0"; };
            // Non-numeric or out-of-range text also becomes 0 through IntValue, such as "abc" or
            // "99999999999".
            var count = IntValue(value);

            InikeyValue inikeyvalue = new InikeyValue();
            inikeyvalue.key = key;
            // Only key and count are filled for these entries; value is not set here.
            inikeyvalue.count = count;
            sectionCountList.Add(inikeyvalue);
        }
        /// <summary>
        /// 将字符串转换为整数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private int IntValue(string value)
        {
            try
            {
                // int.Parse throws on bad format, on overflow and on null, and every one of these
                // cases returns 0.
                return int.Parse(value);
            }
            catch
            {
                return 0;
            }

        }
        #endregion

    }
}
