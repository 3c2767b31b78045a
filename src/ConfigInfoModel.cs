/*
 * Lists the configuration files and downloads one of them, both through CooperationSystemAPI with
 * a token the caller supplies. DownLoadConfig decodes the base64 payload and checks its MD5
 * against the expected value. It writes the bytes with WriteFile, then hashes the saved file again
 * to confirm the copy on disk. Failures come back as a false result plus a fixed Error message,
 * not as exceptions.
 */
using CDCD_JasonSerielData;
using CDCS_API;
using CDCS_Static;
using CDCS_Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace EvbeLia
{
	public class ConfigInfoModel
	{
		/// <summary>
		/// Never returns null: an empty response, a non-OK code, or any exception during the call
		/// or JSON parsing all give an empty list.
		/// </summary>
		public List<ConfigFileInfo> GetConfigFileList(string token)
		{
			List<ConfigFileInfo> result = null;
			try
			{
				string resultdata = CooperationSystemAPI.GetConfigFileList(token);
				if (resultdata != null && resultdata != "")
				{
					ConfigFileInfoRequestData requestdata = JsonConvert.DeserializeObject<ConfigFileInfoRequestData>(resultdata);
					if (requestdata.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
					{
						result = requestdata.data.LIST;
					}
				}
				if (result == null)
				{
					result = new List<ConfigFileInfo>();
				}
			}
			catch
			{
				result = new List<ConfigFileInfo>();
			}
			return result;
		}

		/// <summary>
		/// Returns true only when the decoded bytes and the file re-read from disk both hash to
		/// md5. Every failure path sets Error and returns false. The comparison is an exact string
		/// match, so md5 must use the same letter case as FileUtil's hash output.
		/// </summary>
		public bool DownLoadConfig(string path, string name, string configInfoId, string md5, string token, ref string Error)
		{
			bool Returnvalue = false;
			try
			{
				path = FileUtil.ToRealDirectory(path);
				bool bInUse = FileUtil.IsFileInUse(path + name);
				if (bInUse)
				{
					Error = "文件被占用";
					return Returnvalue;
				}
				string resultdata = CooperationSystemAPI.GetDownLoadConfigFileValue(configInfoId, token);
				if (resultdata != null && resultdata != "")
				{
					DownLoadConfigFileValueResult requestdata = JsonConvert.DeserializeObject<DownLoadConfigFileValueResult>(resultdata);
					if (requestdata != null && requestdata.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
					{
						string base64string = null;
						if (requestdata.data.OBJ != null)
						{
							base64string = requestdata.data.OBJ.fileValue;
						}
						if (base64string != null)
						{
							// Malformed base64 throws here, and the outer catch turns that into a
							// false result.
							byte[] fileBytes = Convert.FromBase64String(base64string);
							string tempmd5 = FileUtil.GetByteFileMD5(fileBytes);
							if (!md5.Equals(tempmd5))
							{
								Error = "网络传输过程丢失数据";
								return Returnvalue;
							}
							Returnvalue = WriteFile(fileBytes, path + name);
							if (Returnvalue)
							{
								tempmd5 = FileUtil.GetFileMD5(path + name);
								Returnvalue = md5.Equals(tempmd5);
								if (!Returnvalue)
								{
									Error = "替换原文件失败";
								}
							}
							else
							{
								Error = "替换原文件失败";
							}
						}
						else
						{
							Error = "下载文件失败";
						}
					}
					else
					{
						Error = "调用微服务异常";
					}
				}
				else
				{
					Error = "调用微服务异常";
				}
			}
			catch (Exception)
			{
				Returnvalue = false;
				Error = "调用微服务失败";
			}
			return Returnvalue;
		}

		/// <summary>
		/// FileMode.Create overwrites any existing file. A write failure returns false, and the
		/// stream is still closed in finally.
		/// </summary>
		private bool WriteFile(byte[] byteArray, string fileName)
		{
			FileStream fs = null;
			try
			{
				fs = new FileStream(fileName, FileMode.Create);
				fs.Write(byteArray, 0, byteArray.Length);
			}
			catch
			{
				return false;
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
			}
			return true;
		}
	}
}
