using CDCS_Static;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace CDCS_Util
{
    /// <summary>
    /// 文件操作
    /// </summary>
    public static class FileUtil
    {
        /// <summary>
        /// 目录末尾补上"\"
        /// </summary>
        public static string ToRealDirectory(string path)
        {
            if (path.EndsWith("\\") || path.EndsWith("/")) return path;
            return path + "\\";
        }

        /// <summary>
        /// 文件是否被占用，文件不存在时返回false
        /// </summary>
        public static bool IsFileInUse(string file)
        {
            if (!File.Exists(file)) return false;
            try
            {
                using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }

        public static string GetFileMD5(string file)
        {
            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (MD5 md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(fs));
            }
        }

        public static string GetByteFileMD5(byte[] bytes)
        {
            using (MD5 md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(bytes));
            }
        }

        private static string ToHex(byte[] hash)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        /// <summary>
        /// 创建目录，目录存在时返回true
        /// </summary>
        public static bool CreateFolder(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
            }
            catch
            {
                return false;
            }
            return Directory.Exists(path);
        }

        public static bool IsFileExist(string file)
        {
            return File.Exists(file);
        }

        public static string GetFileNameWithoutExtension(string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }

        public static string GetExtension(string path)
        {
            return Path.GetExtension(path);
        }

        public static bool CopyFile(string src, string dst)
        {
            try
            {
                File.Copy(src, dst, true);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 文件名合法时返回""，否则返回提示信息
        /// </summary>
        public static string FileNameHaveIllegalChar(string name)
        {
            if (!Regex.IsMatch(name, "[" + CommonConstant.FILE_NAME_ILLEGAL_CHA + "]")) return "";
            return "文件名" + MessageConstant.MESSAGE_I_233;
        }

        public static void DeleteFile(string file)
        {
            if (File.Exists(file)) File.Delete(file);
        }

        /// <summary>
        /// 文件所在的目录
        /// </summary>
        public static string GetFilePath(string file)
        {
            return Path.GetDirectoryName(file);
        }

        /// <summary>
        /// file相对于目录fromDir的路径，如"..\sigs\a.png"；两者没有共同的根时返回file
        /// </summary>
        public static string GetRelativePath(string fromDir, string file)
        {
            char[] separators = { '\\', '/' };
            string[] from = fromDir.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            string[] to = file.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            int same = 0;
            while (same < from.Length && same < to.Length - 1 && string.Equals(from[same], to[same], StringComparison.OrdinalIgnoreCase)) same++;
            if (same == 0) return file;
            return string.Join("\\", Enumerable.Repeat("..", from.Length - same).Concat(to.Skip(same)));
        }
    }
}
