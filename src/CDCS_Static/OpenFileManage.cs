/*
 * Tracks drawings the plug-in opened, as CreatePDFTempFileNode records added by addFile.
 * isFileNameInOpenList first drops records whose document CADUtil can no longer find, then matches
 * the path ignoring case.
 */
using CDCD_JasonSerielData;
using CDCS_Util;
using System;
using System.Collections.Generic;

namespace CDCS_Static
{
    /// <summary>
    /// 插件打开的图纸
    /// </summary>
    public class OpenFileManage
    {
        private readonly List<CreatePDFTempFileNode> fileList = new List<CreatePDFTempFileNode>();

        /// <summary>
        /// 图纸由插件打开且仍未关闭
        /// </summary>
        public bool isFileNameInOpenList(string localFile)
        {
            // Records are removed only here, when their document is no longer found, so stale
            // entries stay in the list until the next query.
            fileList.RemoveAll(f => CADUtil.GetDocumentByFileName(f.localfile) == null);
            // The comparison ignores case, so C:\A.dwg and c:\a.dwg count as the same file.
            return fileList.Exists(f => string.Equals(f.localfile, localFile, StringComparison.OrdinalIgnoreCase));
        }

        public void addFile(string projectId, string projectPacketId, string projectSubitemId, string specialtyCode, string dwgFileId, string localFile, string userId, int partsFlag, int type)
        {
            fileList.Add(new CreatePDFTempFileNode { projectId = projectId, projectPacketId = projectPacketId, projectSubitemId = projectSubitemId, specialtyCode = specialtyCode,
                dwgFileId = dwgFileId, localfile = localFile, userId = userId, partsFlag = partsFlag, type = type });
        }
    }
}
