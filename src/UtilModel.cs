/*
 * Moves DWG files between the local disk and NAS storage, fetching a fresh NAS auth token on each
 * call. An upload counts as successful only when the server's MD5 for the stored file matches the
 * local one. The batch downloads copy files pair by pair, and one overload also stamps each file's
 * times.
 */
using CDCS_NAS;
using CDCS_Util;
using CDCD_JasonSerielData;
using Newtonsoft.Json;
using System;
using CDCS_Static;

namespace EvbeLia
{
    public class UtilModel
    {
        /// <summary>
        /// 上传DWG文件到服务器
        /// </summary>
        /// <param name="serverpath">服务器路径，相对路径</param>
        /// <param name="serverfilename">服务器上传的文件名，需要唯一标识</param>
        /// <param name="localfile">本地文件路径</param>
        /// <returns></returns>
        public bool UploadDwgFile(string serverpath, string serverfilename, string localfile)
        {
            string tokenValue = NasFileUtil.GetNasAuth();
            // The hash is taken before the upload; if the local file is missing, no hash is
            // computed but the upload is still attempted.
            string localFileMD5 = "";
            if (FileUtil.IsFileExist(localfile))
            {
                localFileMD5 = FileUtil.GetFileMD5(localfile);
            }
            string result = NasFileUtil.UploadFile(serverpath, localfile, serverfilename, tokenValue, false);
            UploadFileRequestData uploadFileRequestData = JsonConvert.DeserializeObject<UploadFileRequestData>(result);
            if (uploadFileRequestData.success)
            {
                //查看服务器md5 
                NasFileModel nasFileModel = new NasFileModel();
                string serverMD5 = nasFileModel.GetFileMD5FromNas(CommonUtil.ToRealURL(serverpath) + serverfilename, tokenValue);
                // string.Equals is ordinal and case-sensitive, so both hashes must use the same
                // hex letter case to match.
                return localFileMD5.Equals(serverMD5);
            }
            return false;
        }
        /// <summary>
        /// 批量下载DWG文件
        /// </summary>
        /// <param name="serverfiles">要下载的文件列表</param>
        /// <param name="localfiles">本地保存路径列表</param>
        /// <param name="createTime">创建时间列表</param>
        public void DownloadDwgFile(string[] serverfiles, string[] localfiles, string[] createTime)
        {
            string tokenValue = NasFileUtil.GetNasAuth();
            // The arrays are read in parallel by index up to serverfiles.Length, so localfiles and
            // createTime must be at least that long.
            for (int i = 0; i < serverfiles.Length; i++)
            {
                NasFileUtil.DownloadFile(serverfiles[i], localfiles[i], tokenValue);
                //设置本地下载文件的创建时间
                if (System.IO.File.Exists(localfiles[i]))
                {
                    // Times are set only when the file exists after the download, so a failed
                    // download is skipped without error. Convert.ToDateTime parses with the
                    // current culture and throws FormatException on bad text.
                    DateTime time = System.Convert.ToDateTime(createTime[i]);
                    System.IO.File.SetCreationTime(localfiles[i], time);
                    System.IO.File.SetLastWriteTime(localfiles[i], time);
                }
            }
        }
        /// <summary>
        /// 批量下载DWG文件，不设置时间
        /// </summary>
        /// <param name="serverfiles">要下载的文件列表</param>
        /// <param name="localfiles">本地保存路径列表</param>
        public void DownloadDwgFile(string[] serverfiles, string[] localfiles)
        {
            // A single token serves the whole batch.
            string tokenValue = NasFileUtil.GetNasAuth();
            for (int i = 0; i < serverfiles.Length; i++)
            {
                NasFileUtil.DownloadFile(serverfiles[i], localfiles[i], tokenValue);
            }
        }
    }
}
