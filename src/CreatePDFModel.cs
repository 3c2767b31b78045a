/*
 * Turns the DWG files described in ApplicationVariable.createPDFInfo into PDFs, uploads them to
 * NAS storage and records them through ProjectModel. CreatePFDByFileListInfo needs NAS credentials
 * and at least one draw frame before it does any work. A first pass opens in AutoCAD each file not
 * already in openFileManage and marks it for closing. A second pass activates each document, calls
 * CreatePdfAndUpload and closes the marked files. Per-file errors are collected as NameandError
 * entries in the caller's resultInfoList.
 */
using Autodesk.AutoCAD.ApplicationServices;
using CDCD_JasonSerielData;
using CDCS_NAS;
using CDCS_Static;
using CDCS_Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace EvbeLia
{
	public class CreatePDFModel
	{
		/// <summary>
		/// resultInfoList is cleared and bNeedShowInfo reset on entry, so both reflect only this
		/// run. bNeedShowInfo stays false in three cases: there is no PDF info, both file lists are
		/// null or empty, or the run stops before its second pass.
		/// </summary>
		public static void CreatePdfFile(ref bool bNeedShowInfo, List<NameandError> resultInfoList)
		{
			resultInfoList.Clear();
			bNeedShowInfo = false;
			CreatePDFInfo createPDFInfo = ApplicationVariable.createPDFInfo;
			if (createPDFInfo == null)
			{
				return;
			}
			int type = createPDFInfo.type;
			string projectId = createPDFInfo.projectId;
			string projectPacketId = createPDFInfo.projectPacketId;
			string projectSubitemId = createPDFInfo.projectSubitemId;
			string ctbFilename = createPDFInfo.ctbFilename;
			List<FinishedDwgFileData> finishedFileList = createPDFInfo.finishedFileList;
			List<DesignFileListResultData> designFileList = createPDFInfo.designFileList;
			if ((designFileList == null || designFileList.Count == 0) && (finishedFileList == null || finishedFileList.Count == 0))
			{
				return;
			}
			CreatePFDByFileListInfo(ref bNeedShowInfo, type, projectId, projectPacketId, projectSubitemId, finishedFileList, designFileList, ctbFilename, resultInfoList);
		}

		/// <summary>
		/// Any failure while loading frames gives an empty list, which the caller reports with
		/// MESSAGE_E_251 instead of making PDFs.
		/// </summary>
		private static List<DrawFrame> GetDrawFrameList()
		{
			try
			{
				DrawFrameModel model = new DrawFrameModel();
				return model.getDrawFrameAndAttributeList(ApplicationVariable.tokenInfo.access_token, false);
			}
			catch
			{
				return new List<DrawFrame>();
			}
		}

		private static void CreatePFDByFileListInfo(ref bool bNeedShowInfo, int type, string projectId, string projectPacketId, string projectSubitemId, List<FinishedDwgFileData> finishedFileList, List<DesignFileListResultData> designFileList, string ctbFilename, List<NameandError> resultInfoList)
		{
			string nasAuth = NasFileUtil.GetNasAuth();
			if (nasAuth == null || nasAuth == "")
			{
				MessageBox.Show(MessageConstant.MESSAGE_I_003);
			}
			else
			{
				List<CreatePDFTempFileNode> allFileList = CreateFileList(type, projectId, projectPacketId, projectSubitemId, finishedFileList, designFileList);
				List<DrawFrame> drawFrameList = GetDrawFrameList();
				if (drawFrameList == null || drawFrameList.Count == 0)
				{
					MessageBox.Show(MessageConstant.MESSAGE_E_251);
				}
				else
				{
					bool bLoginOpen = false;
					try
					{
						foreach (CreatePDFTempFileNode item in allFileList)
						{
							string localfile;
							// A node of type 1 resolves its folder with GetLocalDwgFilePath, and
							// any other type uses GetLocalDwgFinishFilePath.
							if (item.type == 1)
							{
								localfile = CommonUtil.GetLocalDwgFilePath(item.projectId, item.projectPacketId, item.projectSubitemId, item.specialtyCode);
							}
							else
							{
								localfile = CommonUtil.GetLocalDwgFinishFilePath(item.projectId, item.projectPacketId, item.projectSubitemId, item.specialtyCode);
							}
							localfile = FileUtil.ToRealDirectory(localfile) + item.dwgFileName;
							item.localfile = localfile;
							bLoginOpen = false;
							// Files that are already open are reused and left open. Only files
							// this loop opens get isNeedClose, so the second pass closes just
							// those.
							if (!ApplicationVariable.openFileManage.isFileNameInOpenList(localfile))
							{
								item.isNeedClose = true;
								bLoginOpen = OpenFile(item, localfile, item.userId, item.type);
							}
							else
							{
								bLoginOpen = true;
							}
							// A failed open only records errorInfo on the node, and the loop goes
							// on to the next file.
							if (!bLoginOpen)
							{
								item.errorInfo = MessageConstant.MESSAGE_I_242;
							}
						}
					}
					catch
					{
						// Any exception while resolving paths or opening files ends the whole run
						// here. The progress bar has not started yet, and bNeedShowInfo is still
						// false.
						MessageBox.Show(MessageConstant.MESSAGE_I_242);
						return;
					}
					int count = 0;
					int totalCount = allFileList.Count;
					string tempFold = Path.GetTempPath();
					// The bar's range is totalCount + 1, and each file advances it by one before
					// it is processed; for example, 3 files give a range of 4 with positions 1, 2
					// and 3.
					CADUtil.StartBarProgress(MessageConstant.MESSAGE_I_244, totalCount + 1, 0);
					try
					{
						bNeedShowInfo = true;
						foreach (CreatePDFTempFileNode item in allFileList)
						{
							CADUtil.SetBarProgressCurPos(++count);
							string errorInfo = "";
							string dwgFileName = item.dwgFileName;
							try
							{
								Document doc = CADUtil.GetDocumentByFileName(item.localfile);
								if (doc != null)
								{
									if (!doc.IsActive)
									{
										Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument = doc;
									}
									errorInfo = CreatePdfAndUpload(item.localfile, tempFold, dwgFileName, type, item, ctbFilename, drawFrameList);
									if (item.isNeedClose)
									{
										// Only files opened by the first pass are closed, with
										// false passed as the save flag.
										CADUtil.CloseFileWithSaveFlag(item.localfile, false);
									}
								}
								else
								{
									errorInfo = MessageConstant.MESSAGE_I_243;
								}
							}
							catch (Exception ex)
							{
								errorInfo = ex.ToString();
							}
							finally
							{
								// An empty errorInfo counts as success. Any text, including a full
								// exception dump from the catch above, adds one NameandError for
								// the file.
								if (errorInfo != null && errorInfo.Length > 0)
								{
									NameandError nameandError = new NameandError();
									nameandError.errorInfo = errorInfo;
									nameandError.fileName = item.dwgFileName;
									resultInfoList.Add(nameandError);
								}
							}
						}
					}
					finally
					{
						// The bar is stopped in finally, so an exception escaping the loop still
						// clears it.
						CADUtil.StopShowBarProgress();
					}
				}
			}
		}

		/// <summary>
		/// bOpen starts true and only an exception makes it false. If CADUtil.OpenFile returns
		/// false, the file is simply not registered with openFileManage.
		/// </summary>
		public static bool OpenFile(CreatePDFTempFileNode fileInfo, string filename, string userId, int type)
		{
			bool bOpen = true;
			try
			{
				if (CADUtil.OpenFile(filename, false))
				{
					ApplicationVariable.openFileManage.addFile(fileInfo.projectId, fileInfo.projectPacketId, fileInfo.projectSubitemId, fileInfo.specialtyCode, fileInfo.dwgFileId, filename, userId, fileInfo.partsFlag, type);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				bOpen = false;
			}
			return bOpen;
		}

		/// <summary>
		/// Type 1 builds nodes from designFileList and type 0 from finishedFileList. Any other
		/// type, or a null source list, gives an empty list, so nothing is processed. Each node
		/// copies the shared project ids and takes userId from designerUserId.
		/// </summary>
		private static List<CreatePDFTempFileNode> CreateFileList(int type, string projectId, string projectPacketId, string projectSubitemId, List<FinishedDwgFileData> finishedFileList, List<DesignFileListResultData> designFileList)
		{
			List<CreatePDFTempFileNode> fileList = new List<CreatePDFTempFileNode>();
			if (type == 1)
			{
				if (designFileList != null)
				{
					foreach (DesignFileListResultData item in designFileList)
					{
						CreatePDFTempFileNode createPDFTempFileNode = new CreatePDFTempFileNode();
						fileList.Add(createPDFTempFileNode);
						createPDFTempFileNode.dwgFileName = item.dwgFileName;
						createPDFTempFileNode.dwgFileDetailId = item.dwgFileDetailId;
						createPDFTempFileNode.dwgFileId = item.dwgFileId;
						createPDFTempFileNode.specialtyCode = item.specialtyCode;
						createPDFTempFileNode.projectId = projectId;
						createPDFTempFileNode.projectPacketId = projectPacketId;
						createPDFTempFileNode.projectSubitemId = projectSubitemId;
						createPDFTempFileNode.partsFlag = item.partsFlag;
						createPDFTempFileNode.type = 1;
						createPDFTempFileNode.userId = item.designerUserId;
					}
				}
			}
			else if (type == 0 && finishedFileList != null)
			{
				foreach (FinishedDwgFileData item in finishedFileList)
				{
					CreatePDFTempFileNode createPDFTempFileNode = new CreatePDFTempFileNode();
					createPDFTempFileNode.dwgFileName = item.dwgFileName;
					createPDFTempFileNode.dwgFileDetailId = item.dwgFileDetailId;
					createPDFTempFileNode.dwgFileId = item.dwgFileId;
					createPDFTempFileNode.specialtyCode = item.specialtyCode;
					createPDFTempFileNode.projectId = projectId;
					createPDFTempFileNode.projectPacketId = projectPacketId;
					createPDFTempFileNode.projectSubitemId = projectSubitemId;
					createPDFTempFileNode.type = 0;
					createPDFTempFileNode.partsFlag = item.partsFlag;
					createPDFTempFileNode.userId = item.designerUserId;
					fileList.Add(createPDFTempFileNode);
				}
			}
			return fileList;
		}

		/// <summary>
		/// Mutates each attribute in place. drawFrameType is 0 for block names starting with
		/// DRAW_FORMALVIEW_KEY and 1 otherwise. drawFrameSize starts as UNKNOWN_DRAW_SIZE_KEY and
		/// is replaced by the drawSize of the first frame whose drawframeFileName equals the block
		/// name exactly.
		/// </summary>
		private static void SetDrawSize(List<DrawFrame> drawFrameList, List<DrawFrameAttributeInfo> attributeList)
		{
			foreach (DrawFrameAttributeInfo item in attributeList)
			{
				string blockname = CommonUtil.objToStr(item.blockName);
				if (item.blockName.StartsWith(CommonConstant.DRAW_FORMALVIEW_KEY))
				{
					item.drawFrameType = 0;
				}
				else
				{
					item.drawFrameType = 1;
				}
				item.drawFrameSize = CommonConstant.UNKNOWN_DRAW_SIZE_KEY;
				if (!(blockname == ""))
				{
					if (blockname.Length != 0)
					{
						foreach (DrawFrame drawFrame in drawFrameList)
						{
							if (blockname.Equals(drawFrame.drawframeFileName))
							{
								item.drawFrameSize = drawFrame.drawSize;
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns an empty string on success, or one message otherwise. The PDF base name comes
		/// from a fresh getPrimaryKeyId value. Each produced PDF's local path and file name come
		/// from the list that CreatePdfUseLayout returns.
		/// </summary>
		private static string CreatePdfAndUpload(string localfile, string tempFold, string dwgFileName, int type, CreatePDFTempFileNode dwgInfo, string ctbFilename, List<DrawFrame> drawFrameList)
		{
			string errorInfo = "";
			DrawFrameModel drameModel = new DrawFrameModel();
			string pdffilename = drameModel.getPrimaryKeyId() + ".pdf";
			List<CreateDdfData> newCreateDdfDataList = null;
			string ctbName = CommonConstant.PC3_FILE_NAME;
			try
			{
				List<DrawFrameAttributeInfo> attributeList = GetDrawAttributeInfo(localfile);
				if (attributeList == null || attributeList.Count == 0)
				{
					// A file with no frame attributes is skipped with MESSAGE_E_221 before any
					// plotting.
					return MessageConstant.MESSAGE_E_221;
				}
				SetDrawSize(drawFrameList, attributeList);
				Document doc = CADUtil.GetDocumentByFileName(localfile);
				LayerCreatePdfResultInfo resultInfo = CADUtil.CreatePdfUseLayout(doc, ctbName, ctbFilename, type, tempFold, pdffilename, attributeList);
				newCreateDdfDataList = resultInfo.pdfList;
				if (resultInfo.errorInfo.Length == 0 && newCreateDdfDataList != null && newCreateDdfDataList.Count > 0)
				{
					foreach (CreateDdfData newDdfInfo in newCreateDdfDataList)
					{
						List<CreateDdfData> okCreateDdfDataList = new List<CreateDdfData>();
						foreach (CreateDdfData item in newCreateDdfDataList)
						{
							// Each PDF that exists locally is uploaded to the NAS folder for its
							// project, packet, subitem and specialty. An upload failure records
							// MESSAGE_I_005, but the remaining PDFs are still tried, and the local
							// copy is deleted either way.
							if (!FileUtil.IsFileExist(item.localFile))
							{
								continue;
							}
							string serverdir = CommonUtil.GetNasPdfFilePath(dwgInfo.projectId, dwgInfo.projectPacketId, dwgInfo.projectSubitemId, dwgInfo.specialtyCode);
							if (UploadPdfToNas(serverdir, item.fileName, item.localFile))
							{
								item.drawMd5code = FileUtil.GetFileMD5(item.localFile);
								string newpdfurl = serverdir + item.fileName;
								// Drops the NAS root folder, so the stored URL is relative to it.
								item.pdfFileUrl = newpdfurl.Substring(CommonConstant.NAS_SERVER_PATH.Length);
								okCreateDdfDataList.Add(item);
							}
							else
							{
								errorInfo = MessageConstant.MESSAGE_I_005;
							}
							FileUtil.DeleteFile(item.localFile);
						}
						if (okCreateDdfDataList.Count <= 0)
						{
							continue;
						}
						CreatePdfValueVO p = new CreatePdfValueVO();
						p.pdfs = okCreateDdfDataList;
						p.projectID = dwgInfo.projectId;
						p.dwgFileDetailId = dwgInfo.dwgFileDetailId;
						p.dwgFileId = dwgInfo.dwgFileId;
						p.specialtyCode = dwgInfo.specialtyCode;
						p.projectSubitemId = dwgInfo.projectSubitemId;
						p.projectPacketId = dwgInfo.projectPacketId;
						p.dwgFileName = dwgInfo.dwgFileName;
						// Only successfully uploaded PDFs are sent to the database. A database
						// failure ends this file at once with MESSAGE_E_249.
						if (!UploadPdfInfoToDB(p))
						{
							return MessageConstant.MESSAGE_E_249;
						}
					}
				}
				else if (resultInfo.errorInfo.Length > 0)
				{
					return resultInfo.errorInfo;
				}
			}
			catch (Exception ex)
			{
				errorInfo = ex.Message;
			}
			// When the plot produced no PDFs, MESSAGE_I_245 replaces any earlier message,
			// including an exception message from the catch above.
			if (newCreateDdfDataList == null || newCreateDdfDataList.Count == 0)
			{
				errorInfo = MessageConstant.MESSAGE_I_245;
			}
			return errorInfo;
		}

		/// <summary>
		/// Returns the text between the first and second hyphen, or everything after the first
		/// hyphen when there is no second. For example, "ab-cd-ef" gives "cd" and "ab-cd" gives
		/// "cd". With no hyphen, IndexOf gives -1, so "abc" comes back whole.
		/// </summary>
		public static string GetDrawFrameSize(string blockName)
		{
			string strResult = "";
			int pos = blockName.IndexOf("-");
			string tempS = blockName.Substring(pos + 1);
			int pos2 = tempS.IndexOf("-");
			if (pos2 == -1)
			{
				strResult = tempS;
			}
			else
			{
				strResult = tempS.Substring(0, pos2);
			}
			return strResult;
		}

		/// <summary>
		/// A read failure is shown to the user and becomes an empty list, which CreatePdfAndUpload
		/// reports as MESSAGE_E_221.
		/// </summary>
		private static List<DrawFrameAttributeInfo> GetDrawAttributeInfo(string dwgFile)
		{
			try
			{
				return CADUtil.GetDrawFrameAttributeInfoFromDwgFile_New(dwgFile);
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
				return new List<DrawFrameAttributeInfo>();
			}
		}

		/// <summary>
		/// Uses the same UtilModel upload as DWG files. An exception is shown in a message box and
		/// reported as false.
		/// </summary>
		public static bool UploadPdfToNas(string serverpath, string serverfilename, string localfile)
		{
			try
			{
				UtilModel utilModel = new UtilModel();
				return utilModel.UploadDwgFile(serverpath, serverfilename, localfile);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// A null parameter or an empty pdfs list is rejected without a server call. Otherwise
		/// ProjectModel.CreateDwgPDF decides the result, using the shared access token.
		/// </summary>
		private static bool UploadPdfInfoToDB(CreatePdfValueVO param)
		{
			if (param == null || param.pdfs.Count == 0)
			{
				return false;
			}
			ProjectModel projectModel = new ProjectModel();
			return projectModel.CreateDwgPDF(param, ApplicationVariable.tokenInfo.access_token);
		}
	}
}
