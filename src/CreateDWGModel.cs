/*
 * Wraps the steps of making a new drawing. It lists templates per specialty code from
 * CooperationSystemAPI, downloads a template from NAS storage, and copies it into place as a new
 * DWG, keeping a dated copy of any file it replaces. CreateDwgFileToDB then registers the file
 * through ProjectAPI and hands back its ids as strings. A non-OK response from either API throws
 * an Exception carrying the server's MSG.
 */
using CDCD_JasonSerielData;
using CDCS_API;
using CDCS_NAS;
using CDCS_Static;
using CDCS_Util;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace EvbeLia
{
	public class CreateDWGModel
	{
		/// <summary>
		/// Every requested code gets an entry, even if its list is empty, and templates whose code
		/// was not requested are dropped. For spCodes {"a","b"} and templates coded a, a, c, the
		/// table holds a with two items and b with none. A repeated code in spCodes makes
		/// Hashtable.Add throw.
		/// </summary>
		public Hashtable getTemplateListBySPCodes(string[] spCodes, string token)
		{
			string resultdata = CooperationSystemAPI.getTemplateListByCodes(spCodes, token);
			Hashtable temptable = new Hashtable();
			TemplateRequestData requestdata = JsonConvert.DeserializeObject<TemplateRequestData>(resultdata);
			if (requestdata.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
			{
				List<TemplateInfo> tempdatalist = requestdata.data.LIST;
				foreach (string specialtycode in spCodes)
				{
					List<TemplateInfo> templatelist = new List<TemplateInfo>();
					foreach (TemplateInfo item in tempdatalist)
					{
						if (item.specialtyCode.Equals(specialtycode))
						{
							templatelist.Add(item);
						}
					}
					temptable.Add(specialtycode, templatelist);
				}
			}
			else
			{
				throw new Exception(requestdata.data.MSG);
			}
			return temptable;
		}

		public void DownloadTemplate(string serverfile, string localfile)
		{
			string nasAuth = NasFileUtil.GetNasAuth();
			NasFileUtil.DownloadFile(serverfile, localfile, nasAuth);
		}

		/// <summary>
		/// newDwgPath must end with a directory separator, because it is joined to the file name by
		/// plain concatenation.
		/// </summary>
		public bool CreateDwgFile(string templatefile, string newDwgPath, string newDwgFileName)
		{
			if (FileUtil.CreateFolder(newDwgPath))
			{
				// An existing file is kept as a copy with the current date in brackets before the
				// extension. A second backup on the same day overwrites the first, because the
				// copy is made with overwrite set.
				if (FileUtil.IsFileExist(newDwgPath + newDwgFileName))
				{
					string filenamenoex = FileUtil.GetFileNameWithoutExtension(newDwgPath + newDwgFileName);
					string extension = FileUtil.GetExtension(newDwgFileName);
					string time = DateTime.Now.ToString("yyyy-MM-dd");
					File.Copy(newDwgPath + newDwgFileName, newDwgPath + filenamenoex + "(" + time + ")" + extension, true);
				}
				FileUtil.DeleteFile(newDwgPath + newDwgFileName);
				if (FileUtil.CopyFile(templatefile, newDwgPath + newDwgFileName))
				{
					// One DateTime value is used for both stamps, so creation and last-write times
					// match exactly.
					DateTime now = DateTime.Now;
					File.SetCreationTime(newDwgPath + newDwgFileName, now);
					File.SetLastWriteTime(newDwgPath + newDwgFileName, now);
					return true;
				}
				return false;
			}
			return false;
		}

		public void CreateDwgFileToDB(Hashtable createDwgParamData, string token, ref string dwgFileIDout, ref string dwgFileDetailIdout)
		{
			// A non-OK code throws before the ref outputs are assigned, so the caller's strings
			// change only on success.
			string resultdata = ProjectAPI.createDwgFile(createDwgParamData, token);
			CreateDwgRequestData requestdata = JsonConvert.DeserializeObject<CreateDwgRequestData>(resultdata);
			long dwgFileID = 0L;
			long dwgFileDetailId = 0L;
			if (requestdata.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
			{
				CreateDwgData data = requestdata.data;
				dwgFileID = data.OBJ;
				dwgFileDetailId = data.dwgFileDetailId;
			}
			else
			{
				throw new Exception(requestdata.data.MSG);
			}
			dwgFileIDout = CommonUtil.objToStr(dwgFileID);
			dwgFileDetailIdout = CommonUtil.objToStr(dwgFileDetailId);
		}

		public void DeleteDwgFileInfoByDwgFileID(string dwgfileid)
		{
		}
	}
}
