/*
 * Wraps NAS file requests: each method calls NasFileUtil, parses the JSON reply with Newtonsoft
 * into a result type, and reduces it to an int code or a string. RenameFile and DeleteFile get
 * their own SID from GetNasAuth on every call, while GetFileMD5FromNas expects the caller to pass
 * one in. Empty replies, unsuccessful replies and parse exceptions all collapse to 0 or "", so
 * callers cannot tell these cases apart.
 */
using CDCD_JasonSerielData;
using CDCD_JasonSerielData.CommonRespond;
using CDCS_NAS;
using Newtonsoft.Json;

namespace EvbeLia
{
    public class NasFileModel
    {
        /// <summary>
        /// 重命名文件或者目录
        /// </summary>
        /// <param name="path">文件或者目录相对路径</param>
        /// <param name="name">需要重命名的名字</param>
        /// <returns>0-报错,1-重命名成功，2-获取SID失败</returns>
        public int RenameFile(string path, string name)
        {
            // A new SID is requested on every call; a null or empty one returns 2 before any
            // rename request is sent.
            string sid = NasFileUtil.GetNasAuth();
            if (sid == null || sid.Length == 0)
            {
                return 2;
            }
            string result = NasFileUtil.RenameFile(path, name, sid);
            // An empty reply is treated as failure without parsing.
            if (result == null || result.Length == 0)
            {
                return 0;
            }

            try
            {
                // A JSON reply of "null" deserializes to null and is checked next, while malformed
                // JSON throws and is caught below.
                NasReNameResult renameResult = JsonConvert.DeserializeObject<NasReNameResult>(result);
                if (renameResult == null) return 0;
                if (renameResult.success)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 删除文件或者目录
        /// </summary>
        /// <param name="path">文件或者目录相对路径</param>
        /// <param name="recursive">是否删除目录下子目录</param>
        /// <returns>0-报错，1-删除成功，2-获取SID失败</returns>
        public int DeleteFile(string path, bool recursive)
        {
            // As in RenameFile, a missing SID gives 2 before the delete request is made.
            string sid = NasFileUtil.GetNasAuth();
            if (sid == null || sid.Length == 0)
            {
                return 2;
            }

            string result = NasFileUtil.DeleteFile(path, recursive, sid);
            if (result == null || result.Length == 0)
            {
                return 0;
            }

            try
            {
                // Only success true maps to 1; a null parse, success false or an exception all
                // give 0.
                NasDeleteFileResult deleteFileResult = JsonConvert.DeserializeObject<NasDeleteFileResult>(result);
                if (deleteFileResult == null) return 0;
                if (deleteFileResult.success)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 从NAS端获取文件的MD5值
        /// </summary>
        /// <param name="file">文件相对路径</param>
        /// <param name="sid">Nas SID</param>
        /// <returns>文件MD5值，失败返回""</returns>
        public string GetFileMD5FromNas(string file, string sid)
        {
            // "" is the value returned for every failure path.
            string md5 = "";
            try
            {
                //通过SYNO.CDC.File的get方式读取文件的id
                string result = NasFileUtil.GetFileTaskIdFromNas(file, sid);
                // The MD5 takes two requests: the first returns a task id, and the second passes
                // that id to get the hash. A null result makes DeserializeObject throw, which the
                // catch turns into "".
                NasTaskIdResult task = JsonConvert.DeserializeObject<NasTaskIdResult>(result);
                if (task != null && task.success)
                {
                    // If task.data is null, this access throws and is caught, giving "".
                    string taskid = task.data.taskid;
                    if (taskid != null && taskid.Length > 0)
                    {
                        //通过上面取到的文件id，我们通过SYNO.CDC.FileAction的calc_file_md5读取文件的MD5值
                        result = NasFileUtil.GetFileMd5FromNas(taskid, sid);
                        NasMd5Result md5Result = JsonConvert.DeserializeObject<NasMd5Result>(result);
                        // An unsuccessful MD5 reply leaves md5 at "".
                        if (md5Result != null && md5Result.success)
                        {
                            md5 = md5Result.data.md5;
                        }
                    }
                }
            }
            catch
            {
                md5 = "";
            }
            finally
            {

            }
            return md5;
        }
    }
}
