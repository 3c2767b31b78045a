/*
 * Runs a standard check on a set of drawing files. Server models supply the allowed frames, file
 * records, check rules and per-specialty project attributes. Local files are compared by MD5 with
 * their history to decide which ones to download, and the downloads are fetched with their
 * reference records. Title-block attributes are then read from each local DWG, and the rule-driven
 * checks add warnings or errors to the drawings and frames. All state lives on the CheckData and
 * DrawFrameAttributeInfo objects passed between calls. Flags set by early calls (bDownloadSuceess,
 * localFileIsLast, partsFlag, drawFrameAttributeInfoList, fileName) decide what later calls do, so
 * GetNeedDownList, DownLoadDrawFiles, ReadDwgAttrList and ChechDwgList depend on each other's
 * results.
 */
using System.Collections.Generic;
using CDCD_JasonSerielData;
using CDCS_Util;
using System;
using System.Windows.Forms;
using System.Linq;
using System.Text.RegularExpressions;
using CDCS_Static;

namespace EvbeLia
{
    public class StandardCheckModel
    {
        /// <summary>
        /// Separator that CreateCheckAssistInfo puts in front of each helper segment, so the frame
        /// value and the project value each start on a new line after a comma.
        /// </summary>
        private const string lineBreak = ",\r\n";

        /// <summary>
        /// 从服务器上获取本专业所属阶段被允许的图框类型
        /// </summary>
        /// <returns></returns>
        public List<DrawFrame> GetDrawFrameList()
        {
            try
            {
                DrawFrameModel model = new DrawFrameModel();
                // Uses the session access token from ApplicationVariable. Any exception shows one
                // fixed message and returns an empty list instead of null, so callers can loop
                // over the result without a null check.
                List<DrawFrame> dataList = model.getDrawFrameAndAttributeList(ApplicationVariable.tokenInfo.access_token,true);
                return dataList;
            }
            catch
            {
                MessageBox.Show(MessageConstant.MESSAGE_E_251);
                return new List<DrawFrame>();
            }

        }
        /// <summary>
        /// 从服务器上读取新数据
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="dwgFileIds"></param>
        /// <returns></returns>
        public List<DesignFileListResultData> GetLatestDwgFileInfoByFileId(string projectId, string dwgFileIds)
        {
            try
            {
                ProjectModel model = new ProjectModel();
                // On failure this overload shows the exception text and returns null, unlike
                // GetDrawFrameList. A caller passing the result to InitDataList is covered,
                // because that method returns early on null.
                List<DesignFileListResultData> dataList = model.GetLatestDwgFileInfoByFileId(projectId, dwgFileIds, ApplicationVariable.tokenInfo.access_token);
                return dataList;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 从服务器上读取新数据
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="dwgFileIds"></param>
        /// <param name="dataList"></param>
        /// <param name="bError"></param>
        public void GetLatestDwgFileInfoByFileIdWithoutMsg(string projectId, string dwgFileIds, List<DesignFileListResultData> dataList, ref bool bError)
        {
            // Fills the caller's list in place. The list is cleared before the server call, so
            // stale entries are gone even when the call throws. A null server result leaves the
            // list empty with bError still false, so an empty list alone does not tell the caller
            // whether the call failed.
            bError = false;
            dataList.Clear();
            try
            {
                ProjectModel model = new ProjectModel();
                List<DesignFileListResultData> newdataList = model.GetLatestDwgFileInfoByFileId(projectId, dwgFileIds, ApplicationVariable.tokenInfo.access_token);
                if (newdataList != null)
                {
                    dataList.AddRange(newdataList);
                }
            }
            catch (Exception)
            {
                bError = true;
            }
        }

        /// <summary>
        /// Copies each server record into a new CheckData for the check pass. currentVersion and
        /// temVersion become dwgFileVer and dwgFileTmpVer, which DownLoadDrawFiles uses to build
        /// the server file name. md5History drives GetNeedDownList, and partsFlag decides which
        /// pieces the later checks skip.
        /// </summary>
        public void InitDataList(List<CheckData> CheckList, List<DesignFileListResultData> sourcedataList)
        {
            // The target list is cleared before the null check, so a null source leaves the caller
            // with an empty list rather than the old contents.
            CheckList.Clear();
            if (sourcedataList == null) return;
            foreach (DesignFileListResultData item in sourcedataList)
            {
                CheckData data = new CheckData();
                data.dwgFileName = item.dwgFileName;
                data.drawCode = item.drawCode;
                data.drawName = item.drawName;
                data.dwgFileDetailId = item.dwgFileDetailId;
                data.dwgFileId = item.dwgFileId;
                data.dwgFileVer = item.currentVersion;
                data.dwgFileTmpVer = item.temVersion;
                data.projectSubitemId = item.projectSubitemId;
                data.specialtyCode = item.specialtyCode;
                data.projectId = item.projectId;
                data.projectPacketId = item.projectPacketId;
                data.md5History = item.md5History;
                data.standardCheck = item.standardCheck;
                data.dwgFileUpdateTime = item.dwgFileUpdateTime;
                data.partsFlag = item.partsFlag;
                CheckList.Add(data);
            }
        }


        /// <summary>
        /// 从服务器上下载全部的配置数据
        /// </summary>
        /// <returns></returns>
        public List<StandardCheckConfigsData> DownLoadStandardCheckConfigs()
        {
            // Flattens the grouped dictionary from the server into one list and drops the group
            // keys. Rules are later found only by checkDetailCode in GetCheckValueByCode, where
            // the first match wins. If the loop throws partway, the catch returns the partly
            // filled list after showing the error.
            List<StandardCheckConfigsData> dataList = new List<StandardCheckConfigsData>();
            SystemModel model = new SystemModel();
            try
            {
                Dictionary<string, List<StandardCheckConfigsData>> standardCheckConfigs = model.getStandardCheckConfigs(ApplicationVariable.tokenInfo.access_token);
                foreach (KeyValuePair<string, List<StandardCheckConfigsData>> item in standardCheckConfigs)
                {
                    List<StandardCheckConfigsData> ruleList = item.Value;
                    foreach (StandardCheckConfigsData ruleItem in ruleList)
                    {
                        dataList.Add(ruleItem);
                    }
                }
                return dataList;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return dataList;
            }
        }
        /// <summary>
        /// 设置幅面大小
        /// </summary>
        /// <param name="drawFrameList"></param>
        /// <param name="resultInfoList"></param>
        public void SetDrawSize(List<DrawFrame> drawFrameList, List<DrawFrameCheckResultInfo> resultInfoList)
        {
            // Only rows with NodeFlag 1 get a size. Each starts as the unknown-size key, so a
            // blank block name or one matching no frame keeps that key. The match against
            // drawframeFileName is exact and case-sensitive, and the first matching frame wins.
            foreach (DrawFrameCheckResultInfo resultInfoItem in resultInfoList)
            {
                if (resultInfoItem.NodeFlag == 1)//幅面
                {
                    string blockName = CommonUtil.objToStr(resultInfoItem.blockName);
                    resultInfoItem.drawingFrame = CommonConstant.UNKNOWN_DRAW_SIZE_KEY;
                    if (blockName == "" || blockName.Length == 0) continue;
                    foreach (DrawFrame frameItem in drawFrameList)
                    {
                        if (blockName.Equals(frameItem.drawframeFileName))
                        {
                            resultInfoItem.drawingFrame = frameItem.drawSize;
                            break;
                        }
                    }
                }

            }
        }


        /// <summary>
        /// 主要是为了将图纸的状态和与图纸校审信息合成一个表，提供给前台界面使用
        /// </summary>
        /// <param name="dwgFileList"></param>
        /// <param name="resultInfoList"></param>
        public void MarkDrawsFlagandSetMessage(List<CheckData> dwgFileList, List<DrawFrameCheckResultInfo> resultInfoList)
        {
            // Numbers the drawings from 1 in list order. With three drawings they get 1, 2 and 3,
            // and each CreateDrawFrameCheckResultInfoList call receives the same number. The
            // result list is cleared first, so it holds only rows from this call; each row then
            // gets an icon path from its ImageType.
            int index = 0;
            resultInfoList.Clear();
            foreach (CheckData item in dwgFileList)
            {
                index++;
                item.index = index;
                item.CreateDrawFrameCheckResultInfoList(resultInfoList, index);
            }
            foreach (DrawFrameCheckResultInfo item in resultInfoList)
            {
                item.imageIndex = GetImageIndex(item.ImageType);
            }

        }

        /// <summary>
        /// Builds the helper text appended after a mismatch message. With DrawValue "A" and
        /// projectValue "B" the result is lineBreak, "  图框读取数据：A", lineBreak, "  项目内数据：B", so it
        /// starts with a comma and a new line.
        /// </summary>
        private string CreateCheckAssistInfo(string DrawValue, string projectValue)
        {
            string checkInfo = "";
            checkInfo += lineBreak + "  图框读取数据：" + DrawValue;
            checkInfo += lineBreak + "  项目内数据：" + projectValue;

            return checkInfo;
        }
        /// <summary>
        /// 获取校审结果前的图图标
        /// </summary>
        /// <param name="imageType"></param>
        /// <returns></returns>
        private string GetImageIndex(int imageType)
        {
            // Maps ImageType to an icon path: 0 gives the correct icon, 1 the warning icon, 2 the
            // error icon. Any other value, such as -1 or 3, also gives the correct icon.
            if (imageType == 0)
            {
                return CommonUtil.GetImagePath(CommonConstant.IMAGE_NAME_REF_CORRECT);
            }
            else if (imageType == 2)
            {
                return CommonUtil.GetImagePath(CommonConstant.IMAGE_NAME_REF_ERROR);
            }
            else if (imageType == 1)
            {
                return CommonUtil.GetImagePath(CommonConstant.IMAGE_NAME_REF_WARNING);

            }
            else
            {
                return CommonUtil.GetImagePath(CommonConstant.IMAGE_NAME_REF_CORRECT);

            }
        }

        /// <summary>
        /// Marks frames whose draw code is null, empty or whitespace only. The flag is only ever
        /// set to true here, never reset to false. drawFrameType becomes 0 when the block name
        /// starts with the formal-view prefix and 1 otherwise.
        /// </summary>
        private void MakeDrawCodeEmptyFlag(List<DrawFrameAttributeInfo> attributeLis)
        {
            if (attributeLis == null) return;
            foreach (DrawFrameAttributeInfo item in attributeLis)
            {
                string drawCode = item.drawCode;
                if (string.IsNullOrEmpty(drawCode))
                {
                    item.drawCodeIsEmpty = true;
                }
                else
                {
                    // The trimmed copy is used only for the emptiness test. item.drawCode keeps
                    // its original spacing for the later duplicate and character checks.
                    drawCode = drawCode.Trim();
                    if (drawCode.Length == 0)
                    {
                        item.drawCodeIsEmpty = true;
                    }
                }
                if (item.blockName.StartsWith(CommonConstant.DRAW_FORMALVIEW_KEY))
                {
                    item.drawFrameType = 0;
                }
                else
                {
                    item.drawFrameType = 1;
                }

            }

        }

        private List<DrawFrameAttributeInfo> GetDrawAttributeInfo(string dwgFile)
        {
            try
            {
                // Any read failure shows the message and yields an empty list. CheckDrawFrame
                // later reports that drawing with a "no frame" warning instead of stopping the
                // whole pass.
                return CADUtil.GetDrawFrameAttributeInfoFromDwgFile_New(dwgFile);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return new List<DrawFrameAttributeInfo>();
            }
        }

        /// <summary>
        /// Reads title-block attributes only for downloaded main drawings. Failed downloads and
        /// non-main pieces (partsFlag 1) keep whatever attribute list they already had. The
        /// computed full path is stored in item.fileName, which TestDrawListWithCheckValue later
        /// uses for its MD5 check.
        /// </summary>
        public void ReadDwgAttrList(List<CheckData> drawList)
        {
            string filePath = "";
            string fileName = "";
            foreach (CheckData item in drawList)
            {
                if (!item.bDownloadSuceess) continue;
                if (item.partsFlag == 1) continue;

                // filePath and fileName are overwritten on every pass through GetFilePath, so
                // sharing them across iterations carries no value from one drawing to the next.
                GetFilePath(item, ref filePath, ref fileName);
                item.fileName = fileName;
                StandardVerifyModel dataModel = new StandardVerifyModel();
                List<DrawFrameAttributeInfo> attributeInfoList = GetDrawAttributeInfo(item.fileName);

                item.drawFrameAttributeInfoList = attributeInfoList;
                MakeDrawCodeEmptyFlag(attributeInfoList);

            }

        }


        /// <summary>
        /// Collects distinct specialty codes of downloaded drawings in first-seen order, so codes
        /// A, B, A give [A, B]. Non-main pieces are counted too, because only the download flag is
        /// tested. LoadDrawFileBaseInfo makes one server call per entry.
        /// </summary>
        private List<string> GetSpecialtyCodeList(List<CheckData> drawList)
        {
            List<string> specialtyCodeList = new List<string>();
            foreach (CheckData item in drawList)
            {
                if (!item.bDownloadSuceess) continue;
                if (!specialtyCodeList.Contains(item.specialtyCode))
                {
                    specialtyCodeList.Add(item.specialtyCode);
                }
            }
            return specialtyCodeList;
        }

        /// <summary>
        /// Builds the local path with the same GetLocalDwgFilePath arguments as GetNeedDownList and
        /// DownLoadDrawFiles, so the file read here is the one those methods check or download. The
        /// file name is appended directly, so any separator must come from the returned folder
        /// path.
        /// </summary>
        private void GetFilePath(CheckData checkData, ref string filePath, ref string fileName)
        {
            string specialtyCode = CommonUtil.objToStr(checkData.specialtyCode);
            string dwgFileId = CommonUtil.objToStr(checkData.dwgFileId);
            string dwgFileName = CommonUtil.objToStr(checkData.dwgFileName);
            filePath = CommonUtil.GetLocalDwgFilePath(checkData.projectId, checkData.projectPacketId, checkData.projectSubitemId, specialtyCode);
            fileName = filePath + dwgFileName;

        }
        /// <summary>
        /// 核对图纸数据
        /// </summary>
        /// <param name="drawList"></param>
        /// <param name="checkValueList"></param>
        public void ChechDwgList(List<CheckData> drawList, List<StandardCheckConfigsData> checkValueList, string ProjectId, string projectPacketId, string projectSubitemId)
        {
            // Project attributes are fetched once per specialty, not once per drawing. If that
            // load fails, the map is null and the project and role checks skip quietly.
            List<string> specialtyCodeList = GetSpecialtyCodeList(drawList);
            Dictionary<string, List<DrawFrameAttrDataForDwgFile>> drawFileBaseInfoList = LoadDrawFileBaseInfo(projectPacketId, projectSubitemId, specialtyCodeList);

            List<TempDrawCode> TempDrawCodeList = new List<TempDrawCode>();
            Dictionary<string, List<DrawCodeInfoReuse>> drawCodeList = new Dictionary<string, List<DrawCodeInfoReuse>>();

            // Only main pieces (partsFlag 2) go into the duplicate-code table. Drawings with any
            // other flag get no TempDrawCode link from this pass, so DrawCodeisResused returns
            // early for their frames.
            foreach (CheckData dwgItem in drawList)//如果下载失败不检查
            {
                if (!dwgItem.bDownloadSuceess) continue;
                if (dwgItem.partsFlag == 1) continue;//检查分片过程，是否为非主片，如果是则跳过首步的系统检查
                if (dwgItem.partsFlag == 2)
                {
                    PushDrawCodeToTempList(TempDrawCodeList, dwgItem);
                }
            }

            // Reference records come from the shared store that DownLoadDrawFiles fills.
            // TestDrawListWithCheckValue needs them to check the MD5 of files that were not
            // downloaded.
            List<RefMainDrawData> refInfoList = GetRefInfoList(drawList, ProjectId, projectPacketId);

            TestDrawListWithCheckValue(drawList, checkValueList, drawFileBaseInfoList, refInfoList);
        }

        /// <summary>
        /// Groups frames by the exact pair of draw code and specialty code. Each group keeps
        /// parallel lists in which index i pairs a drawing with one of its frames, and every frame
        /// points back to its group through DrawFrameCheckInfo. For example, drawing X with two
        /// frames coded "01" plus drawing Y with one frame "01", same specialty, give one group
        /// with count 3, dwgInfoList [X, X, Y].
        /// </summary>
        private void PushDrawCodeToTempList(List<TempDrawCode> TempDrawCodeList, CheckData dwgItem)
        {
            List<DrawFrameAttributeInfo> attributeInfoList = dwgItem.drawFrameAttributeInfoList;
            foreach (DrawFrameAttributeInfo attributeInfo in attributeInfoList)
            {
                // Frames with empty codes are left out, so they can never be reported as
                // duplicates of each other.
                if (attributeInfo.drawCodeIsEmpty) continue;
                bool bContainFlag = false;
                foreach (TempDrawCode item in TempDrawCodeList)
                {
                    if (item.drawCode.Equals(attributeInfo.drawCode) && dwgItem.specialtyCode.Equals(item.specialtyCode))
                    {
                        bContainFlag = true;
                        item.count = item.count + 1;
                        item.dwgInfoList.Add(dwgItem);
                        item.drawFrameList.Add(attributeInfo);
                        attributeInfo.DrawFrameCheckInfo = item;
                        break;
                    }
                }
                if (!bContainFlag)
                {
                    TempDrawCode tempDrawCode = new TempDrawCode();
                    tempDrawCode.count = 1;
                    tempDrawCode.drawCode = attributeInfo.drawCode;
                    tempDrawCode.specialtyCode = dwgItem.specialtyCode;
                    tempDrawCode.dwgInfoList.Add(dwgItem);
                    tempDrawCode.drawFrameList.Add(attributeInfo);
                    attributeInfo.DrawFrameCheckInfo = tempDrawCode;
                    TempDrawCodeList.Add(tempDrawCode);
                }

            }
        }

        private void CheckDrawFrame(CheckData dwgInfo, List<StandardCheckConfigsData> checkValueList, Dictionary<string, List<DrawFrameAttrDataForDwgFile>> drawFileBaseInfoList)
        {
            List<DrawFrameAttributeInfo> attributeInfoList = dwgInfo.drawFrameAttributeInfoList;
            // A drawing with no readable frames gets one warning and none of the per-frame checks,
            // including the file-name character check below.
            if (attributeInfoList.Count == 0)
            {
                dwgInfo.PutMsg(MessageConstant.MESSAGE_E_221, MsgType.warn);
                return;
            }

            // The file-name character check depends only on the drawing, so it runs once here
            // rather than once per frame.
            StandardCheckConfigsData fileNameSpecialCharCheck = GetCheckValueByCode(checkValueList, CommonConstant.DWG_FILE_NAME_SPECIAL_CHAR_CHECK);

            FileNameSpecialCharCheck(fileNameSpecialCharCheck, dwgInfo);

            foreach (DrawFrameAttributeInfo item in attributeInfoList)
            {

                string blockName = CommonUtil.objToStr(item.blockName);

                if (item.drawCodeIsEmpty)
                {
                    // An empty code is always an error, whatever the rule settings, because no
                    // config rule is consulted here.
                    item.PutMsg(MessageConstant.MESSAGE_E_219, MsgType.error);
                }


                // Duplicate and character checks run on every frame, including type 1 frames,
                // before the frame type decides whether the project and person checks follow.
                DrawCodeisResused(dwgInfo, item);
                StandardCheckConfigsData DrawCodeSpecialCharCheckRule = GetCheckValueByCode(checkValueList, CommonConstant.DRAWCODE_SPECIAL_CHAR_CHECK);
                DrawCodeSpecialCharCheck(DrawCodeSpecialCharCheckRule, item, item);

                // GetDrawType returns 1 for names in the draw-code-only list, and those frames
                // stop here. Types 0 and 2 go on to the project consistency, required field and
                // role checks.
                int drawType = GetDrawType(blockName);
                if (drawType == 1)
                {
                    continue;
                }
                StandardCheckConfigsData projecInfoCheckRule = GetCheckValueByCode(checkValueList, CommonConstant.PROJEC_INFO_CHECK);


                // Each check below looks up its own rule by detail code and reads checkFlag and
                // checkProcessing from it, so turning a rule off or changing its severity in the
                // server config changes only that check.
                ProjecInfoCheck(projecInfoCheckRule, item, drawFileBaseInfoList, drawType, dwgInfo.specialtyCode);


                StandardCheckConfigsData requiredFieldsCheckRule = GetCheckValueByCode(checkValueList, CommonConstant.REQUIRED_FIELDS_CHECK);


                RequiredFieldsCheck(requiredFieldsCheckRule, item, drawType);


                StandardCheckConfigsData userAccordwithRoleCheckRule = GetCheckValueByCode(checkValueList, CommonConstant.USER_ACCORDWITH_ROLE_CHECK);

                UserAccordwithRoleCheck(userAccordwithRoleCheckRule, item, drawFileBaseInfoList, drawType, dwgInfo.specialtyCode);

            }


        }
        /// <summary>
        /// 查看自己是否重复使用
        /// </summary>
        /// <param name="dwgInfo"></param>
        /// <param name="drawFrame"></param>
        private void DrawCodeisResused(CheckData dwgInfo, DrawFrameAttributeInfo drawFrame)
        {
            //从自己的属性中获取本文件的重复图号的列表
            TempDrawCode item = (TempDrawCode)drawFrame.DrawFrameCheckInfo;
            // No group link means the code was empty or the drawing was not a main piece. A count
            // of 1 means this frame is the only user of its code in its specialty.
            if (item == null || item.count == 1)
            {
                //没找到说明不重复，或找到了但数量是1，也不重复
                return;
            }

            List<CheckData> dwgInfoList = item.dwgInfoList;
            List<DrawFrameAttributeInfo> drawFrameList = item.drawFrameList;
            string Message = "";
            string oneMessage = "图号重复:";
            List<string> DrawFrameNameList = new List<string>();
            List<CheckData> selfDwgInfoList = new List<CheckData>();
            List<CheckData> otherDwgInfoList = new List<CheckData>();
            List<DrawFrameAttributeInfo> selfDrawFrameList = new List<DrawFrameAttributeInfo>();
            List<DrawFrameAttributeInfo> otherDrawFrameList = new List<DrawFrameAttributeInfo>();
            // Splits the group into entries from this drawing (same dwgFileId) and from other
            // drawings. Index pairing is kept so each drawing stays matched with its own frame.
            for (int index = 0; index < dwgInfoList.Count; index++)
            {
                CheckData tempDwgInfo = dwgInfoList[index];
                if (tempDwgInfo.dwgFileId.Equals(dwgInfo.dwgFileId))
                {
                    selfDwgInfoList.Add(tempDwgInfo);
                    selfDrawFrameList.Add(drawFrameList[index]);
                }
                else
                {
                    otherDwgInfoList.Add(tempDwgInfo);
                    otherDrawFrameList.Add(drawFrameList[index]);
                }
            }

            // The name list dedupes model-space entries. Several model-space frames in one drawing
            // add a single "模型空间图号," piece, while each layout frame adds its own piece with its
            // layout name. The current frame is in the self list, so it is described in its own
            // message.
            DrawFrameNameList.Clear();
            if(selfDwgInfoList.Count>0)
            {
                for (int intdex = 0; intdex < selfDwgInfoList.Count;intdex++ )
                {
                    CheckData tempDwgInfo = selfDwgInfoList[intdex];
                    DrawFrameAttributeInfo tempDrawFrame=selfDrawFrameList[intdex];
                    Message = "";
                    if(tempDrawFrame.SourceFlag==0)
                    {
                        if (DrawFrameNameList.IndexOf(tempDwgInfo.dwgFileId.ToString() + ":模型空间") < 0)

                        {
                            DrawFrameNameList.Add(tempDwgInfo.dwgFileId.ToString() + ":模型空间");
                            Message = "模型空间图号,";

                        }

                    }
                    else
                    {
                        Message = "布局空间(" + tempDrawFrame.LayoutName + ")图号,";
                    }
                    if (Message.Length == 0) continue;
                    oneMessage += Message;
                   }

            }
            // Cleared so the other-drawing loop dedupes on its own. Entries here are prefixed with
            // the file name. With one self model-space frame and drawing Y having layouts L1 and
            // L2, the message is "图号重复:模型空间图号," then "Y布局空间(L1)图号," then "Y布局空间(L2)图号,", including
            // the trailing comma.
            DrawFrameNameList.Clear();
            if (otherDwgInfoList.Count>0)
            {
                for (int intdex = 0; intdex < otherDwgInfoList.Count; intdex++)
                {
                    CheckData tempDwgInfo = otherDwgInfoList[intdex];
                    DrawFrameAttributeInfo tempDrawFrame = otherDrawFrameList[intdex];
                    Message = "";
                    if (tempDrawFrame.SourceFlag == 0)
                    {
                        if (DrawFrameNameList.IndexOf(tempDwgInfo.dwgFileId.ToString() + ":模型空间") < 0)
                        {
                            DrawFrameNameList.Add(tempDwgInfo.dwgFileId.ToString() + ":模型空间");
                            Message = tempDwgInfo.dwgFileName+"模型空间图号,";

                        }

                    }
                    else
                    { 
                        Message = tempDwgInfo.dwgFileName+"布局空间(" + tempDrawFrame.LayoutName + ")图号,";
                    }
                    if (Message.Length == 0) continue;
                    oneMessage += Message;
                }
            }
            // Duplicates are always posted as errors, independent of any config rule. Every frame
            // in a group gets its own message when its drawing is checked.
            drawFrame.PutMsg(oneMessage, MsgType.error);

        }

        /// <summary>
        /// 检查图框是否存在
        /// </summary>
        /// <param name="drawList"></param>
        /// <param name="checkValueList"></param>
        /// <param name="drawFileBaseInfoList"></param>
        /// <param name="refInfoList"></param>
        private void TestDrawListWithCheckValue(List<CheckData> drawList, List<StandardCheckConfigsData> checkValueList, Dictionary<string, List<DrawFrameAttrDataForDwgFile>> drawFileBaseInfoList, List<RefMainDrawData> refInfoList)
        {
            // Run order per drawing: failed download gives an error; non-main pieces are skipped;
            // an unknown local edit whose MD5 does not match the reference record gives an error
            // and is skipped; everything else goes through the full title-block checks.
            foreach (CheckData dwgInfo in drawList)
            {
                if (dwgInfo.bDownloadSuceess == false)
                {
                    dwgInfo.PutMsg(MessageConstant.MESSAGE_E_218, MsgType.error);

                    continue;
                }
                if (dwgInfo.partsFlag == 1) continue;//检查分片过程，是否为非主片，如果是则跳过
                // localFileIsLast is set by GetNeedDownList when the local MD5 is not in the
                // file's history. Such a file was not downloaded, so it is checked only if its MD5
                // matches the stored reference record.
                if (dwgInfo.localFileIsLast)
                {
                    // dwgInfo.fileName was set by ReadDwgAttrList. The MD5 is computed from that
                    // local path.
                    if (!DwgFileIsLecal(dwgInfo.fileName, dwgInfo.dwgFileId, refInfoList))
                    {
                        dwgInfo.PutMsg(MessageConstant.MESSAGE_I_235, MsgType.error);

                        continue;
                    }
                }


                CheckDrawFrame(dwgInfo, checkValueList, drawFileBaseInfoList);
            }

        }
        /// <summary>
        /// 从图纸名字获取图框类型
        /// </summary>
        /// <param name="frameName"></param>
        /// <returns></returns>
        private int GetDrawType(string frameName)
        {
            // Lookup order decides type: a name in the draw-code-only list gives 1 even if it is
            // also in the full frame list, a name only in the full frame list gives 0, and any
            // other name gives 2. Comparisons are exact and case-sensitive.
            int drawtype = -1;

            foreach (string item in CommonConstant.DRAW_ALLCHECK_DRAWCODE_NAME)
            {
                if (frameName.Equals(item))
                {
                    drawtype = 1;
                    break;
                }
            }

            if (drawtype != -1)
            {
                return drawtype;
            }
            foreach (string item in CommonConstant.DRAW_ALLCHECK_FRAMENAME)
            {
                if (frameName.Equals(item))
                {
                    drawtype = 0;
                    break;
                }
            }
            if (drawtype != -1)
            {
                return drawtype;
            }

            return 2;
        }

        private void UserAccordwithRoleCheck(StandardCheckConfigsData checkRule, DrawFrameAttributeInfo drawFrame, Dictionary<string, List<DrawFrameAttrDataForDwgFile>> drawFileBaseInfoList, int drawType, string specialtyCode)
        {
            // A disabled rule exits at once. A missing project attribute list for the specialty
            // also exits without a message, so a failed attribute load produces no role findings.
            if (checkRule.checkFlag == 0) return;
            List<DrawFrameAttrDataForDwgFile> projectAttrData = GetProjectAttrDataBySpecialtyCode(drawFileBaseInfoList, specialtyCode);
            if (projectAttrData == null)
            {
                return;
            }
            MsgType msgType = GetMsgType(checkRule);

            string value = "";
            string projectValue = "";
            string blockName = drawFrame.blockName;
            bool needCheck = false;
            DrawFrameAttrDataForDwgFile attributeItem = null;
            // Each role is checked only when its isNeedCheck method allows it for this block name.
            // A mismatch posts that role's message followed by the frame name and the project list
            // of allowed display names.
            needCheck = isNeedCheck_ExamineApproveUserName(blockName);
            if (needCheck)
            {

                value = drawFrame.examineApproveUserName;
                attributeItem = GetAttrItemByKey(projectAttrData, CommonConstant.ATTR_EXAMINE_APPROVE_USER_KEY);
                // A blank frame name counts as a pass here, because empty fields are reported by
                // RequiredFieldsCheck instead. A null role value for the attribute counts as a
                // fail with an empty project list in the helper text.
                if (!CheckUserInRole(value, attributeItem.attributeValue, ref projectValue))
                {
                    string checkInfo = CreateCheckAssistInfo(value, projectValue);
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_223 + checkInfo, msgType);
                }
            }
            needCheck = isNeedCheck_ProjectLeaderUserName(blockName);
            if (needCheck)
            {
                value = drawFrame.projectLeaderUserName;
                attributeItem = GetAttrItemByKey(projectAttrData, CommonConstant.ATTR_REGISTERED_ARCHITECT_KEY);

                if (!CheckUserInRole(value, attributeItem.attributeValue, ref projectValue))
                {
                    string checkInfo = CreateCheckAssistInfo(value, projectValue);
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_224 + checkInfo, msgType);
                }
            }
            needCheck = isNeedCheck_ProfessionalLeaderUserName(blockName);
            if (needCheck)
            {
                value = drawFrame.professionalLeaderUserName;
                attributeItem = GetAttrItemByKey(projectAttrData, CommonConstant.ATTR_ATTR_SPECIALTY_REGISTERED_KEY);
                if (!CheckUserInRole(value, attributeItem.attributeValue, ref projectValue))
                {
                    string checkInfo = CreateCheckAssistInfo(value, projectValue);
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_225 + checkInfo, msgType);
                }
            }
            needCheck = isNeedCheck_ExamineUserName(blockName);
            if (needCheck)
            {
                value = drawFrame.examineUserName;
                attributeItem = GetAttrItemByKey(projectAttrData, CommonConstant.ATTR_EXAMINE_USER_KEY);
                if (!CheckUserInRole(value, attributeItem.attributeValue, ref projectValue))
                {
                    string checkInfo = CreateCheckAssistInfo(value, projectValue);
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_226 + checkInfo, msgType);
                }
            }
            needCheck = isNeedCheck_ProofreadUserName(blockName);
            if (needCheck)
            {
                value = drawFrame.proofreadUserName;
                attributeItem = GetAttrItemByKey(projectAttrData, CommonConstant.ATTR_PROOFREAD_USER_KEY);
                if (!CheckUserInRole(value, attributeItem.attributeValue, ref projectValue))
                {
                    string checkInfo = CreateCheckAssistInfo(value, projectValue);
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_227 + checkInfo, msgType);
                }
            }
            needCheck = isNeedCheck_DesignerUserName(blockName);
            if (needCheck)
            {
                value = drawFrame.designerUserName;
                attributeItem = GetAttrItemByKey(projectAttrData, CommonConstant.ATTR_DESIGNER_USER_KEY);
                if (!CheckUserInRole(value, attributeItem.attributeValue, ref projectValue))
                {
                    string checkInfo = CreateCheckAssistInfo(value, projectValue);
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_228 + checkInfo, msgType);
                }
            }
            needCheck = isNeedCheck_DrawingUserName(blockName);
            if (needCheck)
            {
                value = drawFrame.drawingUserName;
                attributeItem = GetAttrItemByKey(projectAttrData, CommonConstant.ATTR_DRAWING_USER_KEY);
                if (!CheckUserInRole(value, attributeItem.attributeValue, ref projectValue))
                {
                    string checkInfo = CreateCheckAssistInfo(value, projectValue);
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_229 + checkInfo, msgType);
                }
            }

        }

        private bool DwgFileIsLecal(string localDwgFile, string dwgFileId, List<RefMainDrawData> refInfoList)
        {
            bool bTure = true;
            // The local file is hashed again here rather than reusing any earlier hash.
            string md5 = FileUtil.GetFileMD5(localDwgFile);
            RefMainDrawData item = GetRefInfoFromList(refInfoList, dwgFileId);
            // Returns false when no reference record exists for the id, when the record has no
            // MD5, or when the MD5 strings differ. The comparison is an exact, case-sensitive
            // string match.
            if (item == null || item.md5 == null || !item.md5.Equals(md5))
            {
                bTure = false;
            }
            return bTure;
        }

        /// <summary>
        /// 检查用户是否具有指定的角色
        /// </summary>
        /// <param name="name"></param>
        /// <param name="roleObject"></param>
        /// <returns></returns>
        private bool CheckUserInRole(string name, object roleObject, ref string projectValue)
        {
            // projectValue is reset on entry, so values from an earlier call never leak into the
            // helper text. A null role object fails before the name is looked at, and a blank name
            // then passes without parsing.
            bool bFinded = false;
            projectValue = "";
            if (roleObject == null)
            {
                return bFinded;
            }
            if (TextIsEmpty(name))
            {
                bFinded = true;
                return bFinded;
            }
            try
            {
                // The role value is turned into a string and parsed as a JSON array of
                // SignatureUser. projectValue collects display names up to and including the first
                // match. With users [A, B], name "B" returns true with "A,B"; name "C" returns
                // false with "A,B".
                List<SignatureUser> userList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SignatureUser>>(CommonUtil.objToStr(roleObject));
                foreach (SignatureUser item in userList)
                {
                    if (projectValue.Length == 0)
                    {
                        projectValue = item.userDisplayName;
                    }
                    else
                    {
                        projectValue += "," + item.userDisplayName;
                    }

                    if (name.Equals(item.userDisplayName))
                    {
                        bFinded = true;
                        break;
                    }
                }
            }
            catch
            {
                // A parse failure counts as "not in role". projectValue keeps whatever names were
                // collected before the exception, which may be none.
                bFinded = false;
            }
            return bFinded;
        }

        /// <summary>
        /// 校对必要字段检查
        /// </summary>
        /// <param name="checkRule"></param>
        /// <param name="drawFrame"></param>
        /// <param name="drawType"></param>
        private void RequiredFieldsCheck(StandardCheckConfigsData checkRule, DrawFrameAttributeInfo drawFrame, int drawType)
        {
            // Each field allowed by its isNeedCheck method for this block name is tested with
            // TextIsEmpty. A blank field posts that field's message at the rule's severity, and
            // one frame can receive several such messages in a single pass.
            if (checkRule.checkFlag == 0) return;
            bool needCheck = false;
            string blockName = drawFrame.blockName;
            MsgType type = GetMsgType(checkRule);

            string value = "";

            needCheck = isNeedCheck_ExamineApproveUserName(blockName);
            if (needCheck)
            {
                value = drawFrame.examineApproveUserName;
                if (TextIsEmpty(value))
                {
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_230, type);
                }
            }


            needCheck = isNeedCheck_ProjectLeaderUserName(blockName);
            if (needCheck)
            {
                value = drawFrame.projectLeaderUserName;
                if (TextIsEmpty(value))
                {
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_231, type);
                }
            }


            needCheck = isNeedCheck_ProfessionalLeaderUserName(blockName);
            if (needCheck)
            {
                value = drawFrame.professionalLeaderUserName;
                if (TextIsEmpty(value))
                {
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_232, type);
                }
            }


            needCheck = isNeedCheck_ExamineUserName(blockName);
            if (needCheck)
            {
                value = drawFrame.examineUserName;
                if (TextIsEmpty(value))
                {
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_233, type);
                }
            }


            needCheck = isNeedCheck_ProofreadUserName(blockName);
            if (needCheck)
            {
                value = drawFrame.proofreadUserName;
                if (TextIsEmpty(value))
                {
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_234, type);
                }
            }


            needCheck = isNeedCheck_DesignerUserName(blockName);
            if (needCheck)
            {
                value = drawFrame.designerUserName;
                if (TextIsEmpty(value))
                {
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_235, type);
                }
            }


            needCheck = isNeedCheck_DrawingUserName(blockName);
            if (needCheck)
            {
                value = drawFrame.drawingUserName;
                if (TextIsEmpty(value))
                {
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_236, type);
                }
            }


            needCheck = isNeedCheck_ConstructionUnit(blockName);
            if (needCheck)
            {
                value = drawFrame.buildUnit;
                if (TextIsEmpty(value))
                {
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_237, type);
                }
            }


            needCheck = isNeedCheck_ProjectName(blockName);
            if (needCheck)
            {
                value = drawFrame.projectName;
                if (TextIsEmpty(value))
                {
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_238, type);
                }
            }


            needCheck = isNeedCheck_SubitemName(blockName);
            if (needCheck)
            {
                value = drawFrame.subitemName;
                if (TextIsEmpty(value))
                {
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_239, type);
                }
            }

            needCheck = isNeedCheck_DesignCode(blockName);
            if (needCheck)
            {
                value = drawFrame.designCode;
                if (TextIsEmpty(value))
                {
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_240, type);
                }
            }

            needCheck = isNeedCheck_SpecialtyName(blockName);
            if (needCheck)
            {
                value = drawFrame.specialtyName;
                if (TextIsEmpty(value))
                {
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_241, type);
                }
            }

            needCheck = isNeedCheck_PhaseName(blockName);
            if (needCheck)
            {
                value = drawFrame.phaseName;
                if (TextIsEmpty(value))
                {
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_242, type);
                }
            }

        }

        /// <summary>
        /// Treats null, "" and whitespace-only strings as empty. For example "  " is empty, while "
        /// x " is not.
        /// </summary>
        private bool TextIsEmpty(string value)
        {
            if (value == null)
            {
                return true;
            }
            value = value.Trim();
            return value.Length == 0;
        }
        /// <summary>
        /// Returns the first record whose dwgFileId matches exactly, or null if none does. objToStr
        /// normalises the id before comparing.
        /// </summary>
        private RefMainDrawData GetRefInfoFromList(List<RefMainDrawData> refInfoList, string dwgFileId)
        {
            dwgFileId = CommonUtil.objToStr(dwgFileId);
            RefMainDrawData data = null;
            foreach (RefMainDrawData item in refInfoList)
            {
                if (dwgFileId.Equals(item.dwgFileId))
                {
                    data = item;
                    break;
                }
            }
            return data;
        }

        /// <summary>
        /// 检查图框信息和项目一致性
        /// </summary>
        /// <param name="checkRule"></param>
        /// <param name="drawFrame"></param>
        /// <param name="drawFileBaseInfoList"></param>
        /// <param name="drawType"></param>
        private void ProjecInfoCheck(StandardCheckConfigsData checkRule, DrawFrameAttributeInfo drawFrame, Dictionary<string, List<DrawFrameAttrDataForDwgFile>> drawFileBaseInfoList, int drawType, string specialtyCode)
        {
            // Compares four frame fields with the project's attribute values for the drawing's
            // specialty. Both sides go through objToStr and are compared with TextEquals, so
            // differences in case or spacing count as mismatches. Each mismatch posts its own
            // message with both values appended.
            if (checkRule.checkFlag == 0) return;
            List<DrawFrameAttrDataForDwgFile> projectAttrData = GetProjectAttrDataBySpecialtyCode(drawFileBaseInfoList, specialtyCode);
            if (projectAttrData == null)
            {
                return;
            }

            string value = "";
            string attributeValue = "";
            string blockName = drawFrame.blockName;
            bool needCheck = false;
            bool sameFlag = false;
            needCheck = isNeedCheck_ProjectName(blockName);
            if (needCheck)
            {
                // GetAttrItemByKey returns the first attribute with this key. The project value
                // shown in the message is its attributeValue turned into a string.
                DrawFrameAttrDataForDwgFile attributeItem = GetAttrItemByKey(projectAttrData, CommonConstant.ATTR_PROJECT_NAME_KEY);
                value = CommonUtil.objToStr(drawFrame.projectName);
                attributeValue = CommonUtil.objToStr(attributeItem.attributeValue);
                sameFlag = TextEquals(value, attributeValue);
                if (sameFlag == false)
                {
                    MsgType type = GetMsgType(checkRule);
                    string checkInfo = CreateCheckAssistInfo(value, attributeValue);
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_243 + checkInfo, type);
                }
            }

            needCheck = isNeedCheck_ConstructionUnit(blockName);
            if (needCheck)
            {
                DrawFrameAttrDataForDwgFile attributeItem = GetAttrItemByKey(projectAttrData, CommonConstant.ATTR_CONSTRUCTION_UNIT_KEY);
                value = CommonUtil.objToStr(drawFrame.buildUnit);
                attributeValue = CommonUtil.objToStr(attributeItem.attributeValue);
                sameFlag = TextEquals(value, attributeValue);
                if (sameFlag == false)
                {
                    string checkInfo = CreateCheckAssistInfo(value, attributeValue);
                    MsgType type = GetMsgType(checkRule);
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_244 + checkInfo, type);
                }
            }

            needCheck = isNeedCheck_SubitemName(blockName);
            if (needCheck)
            {
                DrawFrameAttrDataForDwgFile attributeItem = GetAttrItemByKey(projectAttrData, CommonConstant.ATTR_SUBITEM_NAME_KEY);
                value = CommonUtil.objToStr(drawFrame.subitemName);
                attributeValue = CommonUtil.objToStr(attributeItem.attributeValue);
                sameFlag = TextEquals(value, attributeValue);
                if (sameFlag == false)
                {
                    string checkInfo = CreateCheckAssistInfo(value, attributeValue);
                    MsgType type = GetMsgType(checkRule);
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_245 + checkInfo, type);
                }
            }

            needCheck = isNeedCheck_DesignCode(blockName);
            if (needCheck)
            {
                DrawFrameAttrDataForDwgFile attributeItem = GetAttrItemByKey(projectAttrData, CommonConstant.ATTR_DESIGN_CODE_KEY);
                value = CommonUtil.objToStr(drawFrame.designCode);
                attributeValue = CommonUtil.objToStr(attributeItem.attributeValue);
                sameFlag = TextEquals(value, attributeValue);
                if (sameFlag == false)
                {
                    string checkInfo = CreateCheckAssistInfo(value, attributeValue);
                    MsgType type = GetMsgType(checkRule);
                    drawFrame.PutMsg(MessageConstant.MESSAGE_E_246 + checkInfo, type);
                }
            }
        }

        /// <summary>
        /// Design code is checked for every frame except the two named A4 forms listed here.
        /// </summary>
        private bool isNeedCheck_DesignCode(string drawFrameName)
        {
            bool bTure = true;
            if ("VELMENIX-A4-施工图审查意见回执单(赤峰专用)".Equals(drawFrameName)
                || "VELMENIX-A4-意见反馈单".Equals(drawFrameName))
            {
                bTure = false;
            }
            return bTure;
        }

        /// <summary>
        /// Project name is checked for every frame except the two contract-attachment frames,
        /// horizontal and vertical A4.
        /// </summary>
        private bool isNeedCheck_ProjectName(string drawFrameName)
        {
            bool bTure = false;
            if ("C-HA4-合同附图".Equals(drawFrameName)
                || "C-VA4-合同附图".Equals(drawFrameName))
            {
                return bTure;
            }
            bTure = true;
            return bTure;
        }
        /// <summary>
        /// Construction unit is skipped for attachment frames under either the formal or the
        /// informal prefix, for two named A4 forms and for the two catalog frames. Every other
        /// frame name is checked.
        /// </summary>
        private bool isNeedCheck_ConstructionUnit(string drawFrameName)
        {
            bool bTure = true;
            if (drawFrameName.StartsWith(CommonConstant.DRAW_FORMALVIEW_KEY) && drawFrameName.Contains("-附图"))
            {
                bTure = false;
            }
            else if (drawFrameName.StartsWith(CommonConstant.DRAW_INFORMAL_LIST_KEY) && drawFrameName.Contains("-附图"))
            {
                bTure = false;
            }
            else if ("C-A4-设计更改通知单".Equals(drawFrameName)
                || "C-A4-技术问题处理意见单".Equals(drawFrameName))
            {
                bTure = false;
            }
            else if ("ML-A4".Equals(drawFrameName)
                || "ML-A1".Equals(drawFrameName))
            {
                bTure = false;
            }
            return bTure;
        }
        /// <summary>
        /// Subitem name is skipped only for the three named A4 forms listed here.
        /// </summary>
        private bool isNeedCheck_SubitemName(string drawFrameName)
        {
            bool bTure = true;
            if ("VELMENIX-A4-施工图审查意见回执单(赤峰专用)".Equals(drawFrameName)
                || "VELMENIX-A4-人防地下室施工图设计文件审查意见回复单".Equals(drawFrameName)
                || "VELMENIX-A4-意见反馈单".Equals(drawFrameName))
            {
                bTure = false;
            }
            return bTure;
        }
        /// <summary>
        /// Phase name is skipped for every name with the informal-list prefix, for formal
        /// attachment frames, and for the listed A4 forms and catalog frames.
        /// </summary>
        private bool isNeedCheck_PhaseName(string drawFrameName)
        {
            bool bTure = true;

            if (drawFrameName.StartsWith(CommonConstant.DRAW_INFORMAL_LIST_KEY))
            {
                bTure = false;


            }
            else if (drawFrameName.StartsWith(CommonConstant.DRAW_FORMALVIEW_KEY) && drawFrameName.Contains("-附图"))
            {
                bTure = false;

            }
            else if ("VELMENIX-A4-施工图审查意见回执单(赤峰专用)".Equals(drawFrameName)
                || "VELMENIX-A4-技术问题处理意见单".Equals(drawFrameName)
                || "VELMENIX-A4-人防地下室施工图设计文件审查意见回复单".Equals(drawFrameName)
                || "VELMENIX-A4-意见反馈单".Equals(drawFrameName)
                || "VELMENIX-A4-设计更改通知单".Equals(drawFrameName)
                || "ML-A1".Equals(drawFrameName)
                || "ML-A4".Equals(drawFrameName))
            {
                bTure = false;

            }

            return bTure;
        }

        /// <summary>
        /// Under the informal-list prefix only attachment frames and the two named forms are
        /// checked. Any name without that prefix, catalog frames included, is checked.
        /// </summary>
        private bool isNeedCheck_SpecialtyName(string drawFrameName)
        {
            bool bTure = true;

            if (drawFrameName.StartsWith(CommonConstant.DRAW_INFORMAL_LIST_KEY))
            {
                if (drawFrameName.Contains("-附图") ||
                "C-A4-设计更改通知单".Equals(drawFrameName)
                || "C-A4-技术问题处理意见单".Equals(drawFrameName))
                {
                    bTure = true;
                }
                else
                {
                    bTure = false;
                }

            }
            else
            {
                if ("ML-A4".Equals(drawFrameName))
                {
                    bTure = true;//目录没有说法
                }
            }

            return bTure;
        }

        /// <summary>
        /// Drawing-person field is skipped under the informal prefix, for formal attachment frames,
        /// and for the listed forms and catalog frames.
        /// </summary>
        private bool isNeedCheck_DrawingUserName(string drawFrameName)
        {
            bool bTure = true;
            if (drawFrameName.StartsWith(CommonConstant.DRAW_INFORMAL_LIST_KEY))
            {
                bTure = false;
            }
            else if (drawFrameName.StartsWith(CommonConstant.DRAW_FORMALVIEW_KEY) && drawFrameName.Contains("-附图"))
            {
                bTure = false;
            }
            else if ("VELMENIX-A4-施工图审查意见回执单(赤峰专用)".Equals(drawFrameName)
                || "VELMENIX-A4-人防地下室施工图设计文件审查意见回复单".Equals(drawFrameName)
                || "VELMENIX-A4-意见反馈单".Equals(drawFrameName)
                || "VELMENIX-A4-设计更改通知单".Equals(drawFrameName)
                || "VELMENIX-A4-技术问题处理意见单".Equals(drawFrameName)
                || "ML-A1".Equals(drawFrameName)
                || "ML-A4".Equals(drawFrameName))
            {
                bTure = false;
            }

            return bTure;
        }
        /// <summary>
        /// Designer has a shorter exclusion list than the other person fields. Formal attachment
        /// frames and the review receipt, design change and technical forms are still checked for a
        /// designer.
        /// </summary>
        private bool isNeedCheck_DesignerUserName(string drawFrameName)
        {
            bool bTure = true;
            if (drawFrameName.StartsWith(CommonConstant.DRAW_INFORMAL_LIST_KEY))
            {
                bTure = false;
            }
            else if ("VELMENIX-A4-人防地下室施工图设计文件审查意见回复单".Equals(drawFrameName)
                || "VELMENIX-A4-意见反馈单".Equals(drawFrameName)
                || "ML-A1".Equals(drawFrameName)
                || "ML-A4".Equals(drawFrameName))
            {
                bTure = false;
            }
            return bTure;
        }
        /// <summary>
        /// Proofreader uses the same exclusion set as the drawing-person field.
        /// </summary>
        private bool isNeedCheck_ProofreadUserName(string drawFrameName)
        {
            bool bTure = true;
            if (drawFrameName.StartsWith(CommonConstant.DRAW_INFORMAL_LIST_KEY))
            {
                bTure = false;
            }
            else if (drawFrameName.StartsWith(CommonConstant.DRAW_FORMALVIEW_KEY) && drawFrameName.Contains("-附图"))
            {
                bTure = false;
            }
            else if ("VELMENIX-A4-施工图审查意见回执单(赤峰专用)".Equals(drawFrameName)
                || "VELMENIX-A4-人防地下室施工图设计文件审查意见回复单".Equals(drawFrameName)
                || "VELMENIX-A4-意见反馈单".Equals(drawFrameName)
                || "VELMENIX-A4-设计更改通知单".Equals(drawFrameName)
                || "VELMENIX-A4-技术问题处理意见单".Equals(drawFrameName)
                || "ML-A1".Equals(drawFrameName)
                || "ML-A4".Equals(drawFrameName))
            {
                bTure = false;
            }

            return bTure;
        }
        /// <summary>
        /// Examiner, professional leader, project leader and approver share this exclusion set: the
        /// informal prefix, three named forms and both catalog frames.
        /// </summary>
        private bool isNeedCheck_ExamineUserName(string drawFrameName)
        {
            bool bTure = true;
            if (drawFrameName.StartsWith(CommonConstant.DRAW_INFORMAL_LIST_KEY))
            {
                bTure = false;
            }
            else if ("VELMENIX-A4-施工图审查意见回执单(赤峰专用)".Equals(drawFrameName)
                || "VELMENIX-A4-人防地下室施工图设计文件审查意见回复单".Equals(drawFrameName)
                || "VELMENIX-A4-意见反馈单".Equals(drawFrameName)
                || "ML-A1".Equals(drawFrameName)
                || "ML-A4".Equals(drawFrameName))
            {
                bTure = false;
            }
            return bTure;
        }

        /// <summary>
        /// Same exclusion set as the examiner field.
        /// </summary>
        private bool isNeedCheck_ProfessionalLeaderUserName(string drawFrameName)
        {
            bool bTure = true;
            if (drawFrameName.StartsWith(CommonConstant.DRAW_INFORMAL_LIST_KEY))
            {
                bTure = false;
            }
            else if ("VELMENIX-A4-施工图审查意见回执单(赤峰专用)".Equals(drawFrameName)
                || "VELMENIX-A4-人防地下室施工图设计文件审查意见回复单".Equals(drawFrameName)
                || "VELMENIX-A4-意见反馈单".Equals(drawFrameName)
                || "ML-A1".Equals(drawFrameName)
                || "ML-A4".Equals(drawFrameName))
            {
                bTure = false;
            }
            return bTure;
        }

        /// <summary>
        /// Same exclusion set as the examiner field.
        /// </summary>
        private bool isNeedCheck_ProjectLeaderUserName(string drawFrameName)
        {
            bool bTure = true;

            if (drawFrameName.StartsWith(CommonConstant.DRAW_INFORMAL_LIST_KEY))
            {
                bTure = false;
            }
            else if ("VELMENIX-A4-施工图审查意见回执单(赤峰专用)".Equals(drawFrameName)
                || "VELMENIX-A4-人防地下室施工图设计文件审查意见回复单".Equals(drawFrameName)
                || "VELMENIX-A4-意见反馈单".Equals(drawFrameName)
                || "ML-A1".Equals(drawFrameName)
                || "ML-A4".Equals(drawFrameName))
            {
                bTure = false;
            }

            return bTure;
        }

        /// <summary>
        /// Same exclusion set as the examiner field.
        /// </summary>
        private bool isNeedCheck_ExamineApproveUserName(string drawFrameName)
        {
            bool bTure = true;

            if (drawFrameName.StartsWith(CommonConstant.DRAW_INFORMAL_LIST_KEY))
            {
                bTure = false;
            }
            else if ("VELMENIX-A4-施工图审查意见回执单(赤峰专用)".Equals(drawFrameName)
                || "VELMENIX-A4-人防地下室施工图设计文件审查意见回复单".Equals(drawFrameName)
                || "VELMENIX-A4-意见反馈单".Equals(drawFrameName)
                || "ML-A1".Equals(drawFrameName)
                || "ML-A4".Equals(drawFrameName))
            {
                bTure = false;
            }

            return bTure;
        }

        private List<DrawFrameAttrDataForDwgFile> GetProjectAttrDataBySpecialtyCode(Dictionary<string, List<DrawFrameAttrDataForDwgFile>> drawFileBaseInfoList, string specialtyCode)
        {
            // Returns null when LoadDrawFileBaseInfo failed (null map) or when no key equals the
            // specialty code. Callers treat null as "skip the check".
            List<DrawFrameAttrDataForDwgFile> projectAttrData = null;
            if (drawFileBaseInfoList == null) return projectAttrData;
            foreach (KeyValuePair<string, List<DrawFrameAttrDataForDwgFile>> item in drawFileBaseInfoList)
            {
                if (item.Key.Equals(specialtyCode))
                {
                    projectAttrData = item.Value;
                    break;
                }
            }
            return projectAttrData;
        }
        private bool TextEquals(string strA, string strB)
        {
            // String.Compare with no options is culture-sensitive and case-sensitive. Two nulls
            // compare equal, and a null never equals a non-null string.
            int idex = String.Compare(strA, strB);
            return idex == 0;
        }

        /// <summary>
        /// Returns the first attribute whose key matches exactly, or null when the key is absent.
        /// </summary>
        private DrawFrameAttrDataForDwgFile GetAttrItemByKey(List<DrawFrameAttrDataForDwgFile> projectAttrData, string key)
        {
            DrawFrameAttrDataForDwgFile item = null;
            foreach (DrawFrameAttrDataForDwgFile item2 in projectAttrData)
            {
                if (item2.attributeKey.Equals(key))
                {
                    item = item2;
                    break;
                }
            }
            return item;
        }

        /// <summary>
        /// 图号重用，只标红
        /// </summary>
        private void DrawCodeReuseCheck(StandardCheckConfigsData checkRule, CheckData checKItem, DrawFrameAttributeInfo attributeInfo)
        {
            // Reports only frames that TestServerDrawCodeisReuse marked as reused. The message is
            // attached to the drawing, not the frame, and names the reused code.
            if (checkRule.checkFlag == 0) return;
            if (!attributeInfo.drawCodeResuse)
            {
                return;
            }

            MsgType type = GetMsgType(checkRule);
            checKItem.PutMsg(MessageConstant.MESSAGE_I_253 + "：" + attributeInfo.drawCode + ":重复使用", type);

        }
        /// <summary>
        /// 检查图纸名字特殊字符
        /// </summary>
        private void FileNameSpecialCharCheck(StandardCheckConfigsData checkRule, CheckData checKItem)
        {
            // Reports only when the rule is configured as an error. With warning severity a bad
            // file name gives no message. The string returned by FileNameHaveIllegalChar is itself
            // posted as the message.
            if (checkRule.checkFlag == 0) return;
            string badChar = FileUtil.FileNameHaveIllegalChar(checKItem.dwgFileName);
            if (badChar.Length > 0)
            {
                MsgType type = GetMsgType(checkRule);

                if (type.Equals(MsgType.error))
                {
                    checKItem.PutMsg(badChar, type);
                }
            }

        }

        /// <summary>
        /// 检查图框块参考和文字图框编号中特殊字符
        /// </summary>
        /// <param name="checkRule"></param>
        /// <param name="drawFrame"></param>
        /// <param name="attributeInfo"></param>
        private void DrawCodeSpecialCharCheck(StandardCheckConfigsData checkRule, DrawFrameAttributeInfo drawFrame, DrawFrameAttributeInfo attributeInfo)
        {
            if (checkRule.checkFlag == 0) return;

            string drawCode = CommonUtil.objToStr(attributeInfo.drawCode);
            // The configured illegal characters are placed inside a regex character class, so a
            // single matching character anywhere in the code or name triggers the message.
            Regex regex = new Regex("[" + CommonConstant.FILE_NAME_ILLEGAL_CHA + "]");
            if (regex.IsMatch(drawCode))
            {
                MsgType type = GetMsgType(checkRule);
                drawFrame.PutMsg(MessageConstant.MESSAGE_I_253 + MessageConstant.MESSAGE_I_233, type);
            }

            string drawName = CommonUtil.objToStr(attributeInfo.drawName);
            // An empty draw name skips only the name test. The code test above has already run.
            if (drawName == null || drawName.Length == 0) return;

            if (regex.IsMatch(drawName))
            {
                MsgType type = GetMsgType(checkRule);
                drawFrame.PutMsg(MessageConstant.MESSAGE_I_252 + MessageConstant.MESSAGE_I_233, type);
            }


        }


        /// <summary>
        /// 根据规则的设置，获得消息类型
        /// </summary>
        /// <param name="fileNameSpecialCharCheck"></param>
        /// <returns></returns>
        private MsgType GetMsgType(StandardCheckConfigsData fileNameSpecialCharCheck)
        {
            // checkProcessing 2 means error, and any other value, including 0 or 1, means warning.
            if (fileNameSpecialCharCheck.checkProcessing == 2)
            {
                return MsgType.error;
            }
            else
            {
                return MsgType.warn;
            }

        }

        private StandardCheckConfigsData GetCheckValueByCode(List<StandardCheckConfigsData> checkValueList, string checkDetailCode)
        {
            // Returns the first rule with this detail code, or null when the config list has none.
            StandardCheckConfigsData item = null;
            foreach (StandardCheckConfigsData item2 in checkValueList)
            {
                if (item2.checkDetailCode.Equals(checkDetailCode))
                {
                    item = item2;
                    break;
                }
            }
            return item;
        }


        /// <summary>
        /// Uses server reuse data only for main drawings that hold exactly one frame. It skips
        /// empty codes and frames already flagged, and sets drawCodeResuse when the server lists
        /// the same file id and code.
        /// </summary>
        private void TestServerDrawCodeisReuse(List<CheckData> drawList, List<DrawCodeInfoReuse> reuseDataList)
        {
            // A null list, such as the one GetChechDrawCodeReuseData returns after a server error,
            // marks nothing.
            if (reuseDataList == null) return;
            foreach (CheckData dwgItem in drawList)
            {
                if (!dwgItem.bDownloadSuceess) continue;
                if (dwgItem.partsFlag == 1) continue;//检查分片过程，是否为非主片，如果是则跳过
                List<DrawFrameAttributeInfo> attributeInfoList = dwgItem.drawFrameAttributeInfoList;
                if (attributeInfoList.Count == 1)//只有进一张图框的情况下才去交验重用性
                {
                    DrawFrameAttributeInfo attributeInfo = attributeInfoList[0];
                    if (attributeInfo.drawCodeIsEmpty) continue;
                    if (attributeInfo.drawCodeResuse) continue;//如果本地缓存的信息已经检查过就不需要在获取服务器的数据了

                    foreach (DrawCodeInfoReuse item in reuseDataList)
                    {
                        if (dwgItem.dwgFileId.Equals(item.dwgFileId) && attributeInfo.drawCode.Equals(item.drawCode))
                        {
                            attributeInfo.drawCodeResuse = true;
                            break;
                        }

                    }

                }
            }
        }

        /// <summary>
        /// Sends the per-specialty code map to the server and returns its reuse entries. A failure
        /// shows the message and returns null.
        /// </summary>
        private List<DrawCodeInfoReuse> GetChechDrawCodeReuseData(string ProjectId, string projectPacketId, string projectSubitemId, Dictionary<string, List<DrawCodeInfoReuse>> drawCodeList)
        {
            try
            {
                ProjectModel model = new ProjectModel();
                List<DrawCodeInfoReuse> dataList = model.ChechDrawCodeReuse(ProjectId, projectPacketId, projectSubitemId, drawCodeList, ApplicationVariable.tokenInfo.access_token);
                return dataList;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Counting-only version of PushDrawCodeToTempList. It keys by the same code and specialty
        /// pair but records no drawings or frames and sets no DrawFrameCheckInfo link.
        /// </summary>
        private void pushDrawCodeToTempList(List<TempDrawCode> TempDrawCodeList, CheckData dwgItem, DrawFrameAttributeInfo attributeInfo)
        {
            if (attributeInfo.drawCodeIsEmpty) return;
            bool bContainFlag = false;
            foreach (TempDrawCode item in TempDrawCodeList)
            {
                if (item.drawCode.Equals(attributeInfo.drawCode) && dwgItem.specialtyCode.Equals(item.specialtyCode))
                {
                    item.count = item.count + 1;
                    bContainFlag = true;
                    break;
                }
            }
            if (bContainFlag == false)
            {
                TempDrawCode tempDrawCode = new TempDrawCode();
                tempDrawCode.count = 1;
                tempDrawCode.drawCode = attributeInfo.drawCode;
                tempDrawCode.specialtyCode = dwgItem.specialtyCode;
                TempDrawCodeList.Add(tempDrawCode);
            }


        }

        /// <summary>
        /// Appends one entry per call under the drawing's specialty and creates the list on first
        /// use. Repeated calls with the same code and file add duplicate entries.
        /// </summary>
        private void PushDrawCode(Dictionary<string, List<DrawCodeInfoReuse>> drawCodeList, CheckData dwgItem, DrawFrameAttributeInfo attributeInfo)
        {
            bool bContainFlag = false;
            foreach (KeyValuePair<string, List<DrawCodeInfoReuse>> keyItem in drawCodeList)
            {
                if (keyItem.Key.Equals(dwgItem.specialtyCode))
                {
                    bContainFlag = true;
                    List<DrawCodeInfoReuse> drawCodeReuseList = keyItem.Value;
                    DrawCodeInfoReuse drawCodeInfo = new DrawCodeInfoReuse();
                    drawCodeInfo.drawCode = attributeInfo.drawCode;
                    drawCodeInfo.dwgFileId = dwgItem.dwgFileId;
                    drawCodeReuseList.Add(drawCodeInfo);
                }
            }
            if (bContainFlag == false)
            {
                List<DrawCodeInfoReuse> drawCodeReuseList = new List<DrawCodeInfoReuse>();
                DrawCodeInfoReuse drawCodeInfo = new DrawCodeInfoReuse();
                drawCodeInfo.drawCode = attributeInfo.drawCode;
                drawCodeInfo.dwgFileId = dwgItem.dwgFileId;
                drawCodeReuseList.Add(drawCodeInfo);
                drawCodeList.Add(dwgItem.specialtyCode, drawCodeReuseList);
            }
        }

        /// <summary>
        /// Returns the count of the group matching the frame's code and specialty, or 1 when no
        /// group exists, so "no group" reads the same as "used once".
        /// </summary>
        private int LocalDrawCodeisReuse(List<TempDrawCode> TempDrawCodeList, CheckData dwgItem, DrawFrameAttributeInfo attributeInfo)
        {
            int count = 1;
            foreach (TempDrawCode item in TempDrawCodeList)
            {
                if (item.drawCode.Equals(attributeInfo.drawCode) && dwgItem.specialtyCode.Equals(item.specialtyCode))
                {
                    count = item.count;
                    break;
                }
            }

            return count;
        }

        /// <summary>
        /// Makes one server call per specialty and keys the result by specialty code. If any call
        /// throws, the whole map is null, and project and role checks then skip for every
        /// specialty, not only the failing one.
        /// </summary>
        private Dictionary<string, List<DrawFrameAttrDataForDwgFile>> LoadDrawFileBaseInfo(string projectPacketId, string projectSubitemId, List<string> specialtyCodeList)
        {
            Dictionary<string, List<DrawFrameAttrDataForDwgFile>> allAttrDataList = new Dictionary<string, List<DrawFrameAttrDataForDwgFile>>();
            DrawFrameModel model = new DrawFrameModel();
            try
            {
                foreach (string item in specialtyCodeList)
                {
                    List<DrawFrameAttrDataForDwgFile> dataList = model.getDrawFrameAttrData(projectPacketId, projectSubitemId, item, ApplicationVariable.tokenInfo.access_token);
                    // Dictionary.Add throws on a repeated key. The input comes from
                    // GetSpecialtyCodeList, which already removes duplicates.
                    allAttrDataList.Add(item, dataList);
                }
                return allAttrDataList;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        public void DownLoadDrawFiles(List<CheckData> needdownList)
        {
            UtilModel model = new UtilModel();
            StandardCheckCommonValue commValue = ApplicationVariable.standardCheckCommonValue;
            int index = 0;
            // The local path uses the same arguments as GetFilePath, so ReadDwgAttrList later
            // opens exactly the file saved here.
            int Max = needdownList.Count;
            foreach (CheckData item in needdownList)
            {
                string specialtyCode = CommonUtil.objToStr(item.specialtyCode);
                string dwgFileId = CommonUtil.objToStr(item.dwgFileId);
                string dwgFileDetailId = CommonUtil.objToStr(item.dwgFileDetailId);
                string dwgFileName = CommonUtil.objToStr(item.dwgFileName);
                string path = CommonUtil.GetLocalDwgFilePath(item.projectId, item.projectPacketId, item.projectSubitemId, specialtyCode);
                string file = path + dwgFileName;
                string url = "";
                index++;
                // If the folder cannot be created, the drawing is marked as a failed download and
                // nothing is fetched.
                if (FileUtil.CreateFolder(path))
                {
                    // The server URL is the specialty folder URL plus a file name built from the
                    // file id and both version numbers copied in InitDataList.
                    url = CommonUtil.GetServerDwgFileUrl(item.projectId, item.projectPacketId, item.projectSubitemId, specialtyCode) + CommonUtil.GetServerDwgFileName(dwgFileId, item.dwgFileVer, item.dwgFileTmpVer);
                    string[] _url = new string[1];
                    string[] _file = new string[1];
                    string[] _time = new string[1];
                    _url[0] = url;
                    _file[0] = file;
                    // The update time is sent with the download, formatted as four-digit year,
                    // month, day and 24-hour time.
                    _time[0] = item.dwgFileUpdateTime.ToString("yyyy-MM-dd HH:mm:ss");
                    try
                    {
                        model.DownloadDwgFile(_url, _file, _time);
                        List<string> dataList = new List<string>();
                        dataList.Add(dwgFileDetailId);
                        ProjectModel projectModel = new ProjectModel();
                        // After a download the reference record for this detail id is fetched and
                        // the matching entry stored in the shared store. GetRefInfoList reads that
                        // store later for the MD5 comparison.
                        List<RefMainDrawData> ret = projectModel.GetRefRelationList(item.projectId, dataList, ApplicationVariable.tokenInfo.access_token);
                        if (ret != null && ret.Count > 0)
                        {
                            foreach (RefMainDrawData itemTT in ret)
                            {
                                if (dwgFileDetailId.Equals(itemTT.dwgFileDetailId))
                                {
                                    List<RefMainDrawData> drawList = new List<RefMainDrawData>();
                                    drawList.Add(itemTT);
                                    commValue.InsertOrUpdateRefRelation(itemTT, item.projectId, item.projectPacketId, drawList);
                                    break;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // The same catch covers the reference lookup, so a failed lookup marks the
                        // drawing as a failed download even when the file itself arrived.
                        item.bDownloadSuceess = false;

                    }

                }
                else
                {
                    item.bDownloadSuceess = false;
                }

            }
        }


        /// <summary>
        /// Decides per drawing whether to download. An existing file whose MD5 matches an older
        /// history entry, or a missing file, is queued. A file matching the newest hash stays, and
        /// a file matching no history hash stays but is flagged localFileIsLast. An existing
        /// standardCheck result turns off bNeedStandardCheck for the file.
        /// </summary>
        public void GetNeedDownList(List<CheckData> sourceList, List<CheckData> dataList)
        {
            foreach (CheckData item in sourceList)
            {
                string specialtyCode = CommonUtil.objToStr(item.specialtyCode);
                string dwgFileId = CommonUtil.objToStr(item.dwgFileId);
                string dwgFileName = CommonUtil.objToStr(item.dwgFileName);
                string path = CommonUtil.GetLocalDwgFilePath(item.projectId, item.projectPacketId, item.projectSubitemId, specialtyCode);
                string file = path + dwgFileName;
                if (FileUtil.IsFileExist(file))
                {
                    // Status above 0 means the local copy is an older known version, below 0 means
                    // it is unknown to the history, and 0 means it is the newest.
                    int fileStatus = CheckLocalFileStatusByMd5(item.md5History, file);
                    if (fileStatus > 0)
                    {
                        //待校审，需要校审              
                        if (!item.standardCheck)
                        {
                            dataList.Add(item);
                        }
                        else //待校审，不需要校审
                        {
                            dataList.Add(item);
                            item.bNeedStandardCheck = false;
                        }
                    }
                    else if (fileStatus < 0)
                    {
                        item.localFileIsLast = true;
                    }
                    else//本地最新，需要校审
                    {

                        // For an up-to-date file bNeedStandardCheck is set both ways, which is the
                        // only branch that sets it to true.
                        if (item.standardCheck)
                        {
                            item.bNeedStandardCheck = false;
                        }
                        else
                        {
                            item.bNeedStandardCheck = true;
                        }
                    }

                }
                else//本地不存在文件
                {
                    if (!item.standardCheck)
                    {
                        dataList.Add(item);
                    }
                    else //待校审，不需要校审
                    {
                        dataList.Add(item);
                        item.bNeedStandardCheck = false;

                    }
                }
            }

        }

        /// <summary>
        /// The first history entry is treated as current. With history [h3, h2, h1], local h3 gives
        /// 0, local h1 gives 1, and local h9 or an empty history gives -1.
        /// </summary>
        public int CheckLocalFileStatusByMd5(List<string> md5History, string localDwgFile)
        {
            string localMd5 = FileUtil.GetFileMD5(localDwgFile);

            if (md5History.Count > 0)
            {
                string hisMD5 = md5History.First();
                if (localMd5.Equals(hisMD5))
                {
                    return 0;//是最新的
                }
                else if (md5History.Exists(t => t.Equals(localMd5)))
                {
                    return 1;//没重检验，需要检验，在已有列表中
                }
                else
                {
                    return -1;//没重检验，不需要检验，不在已有列表中
                }
            }
            else
            {
                return -1;
            }
        }

        private List<RefMainDrawData> GetRefInfoList(List<CheckData> needUploadList, string projectid, string packageid)
        {
            List<string> refidlist = GetIDList(needUploadList);
            StandardCheckCommonValue com = ApplicationVariable.standardCheckCommonValue;

            // Looks up reference records for every drawing id passed in, including drawings whose
            // download failed.
            return com.GetRefRelation(projectid, packageid, refidlist);

        }

        /// <summary>
        /// Keeps list order and keeps repeated ids, one entry per drawing.
        /// </summary>
        private List<string> GetIDList(List<CheckData> needUploadList)
        {
            List<string> dataList = new List<string>();
            foreach (CheckData item in needUploadList)
            {
                dataList.Add(item.dwgFileId);
            }
            return dataList;
        }
    }
}
