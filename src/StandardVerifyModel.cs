/*
 * Reads the title-frame blocks of a DWG file and turns each one into a DrawFrameAttributeInfo.
 * CADUtil returns a table keyed by block name, whose values are tables of attribute text keyed by
 * attribute name. Each block is classed by its name prefix. Its 21 attribute values are then
 * copied into named fields by position in the attribute-name list.
 */
using CDCD_JasonSerielData;
using CDCS_Static;
using CDCS_Util;
using System;
using System.Collections;
using System.Collections.Generic;

namespace EvbeLia
{
    public class StandardVerifyModel
    {
        /// <summary>
        /// 通过DWG文件获取图框模块信息
        /// </summary>
        /// <param name="dwgFile">DWG文件路径</param>
        public List<DrawFrameAttributeInfo> GetDrawFrameAttributeInfoFromDwgFile(string dwgFile)
        {
            // Keys are cast to string and values to Hashtable below, so any other shape in the
            // table throws InvalidCastException.
            Hashtable blockInfos = CADUtil.GetCurrentBlockAttributes(dwgFile, CommonConstant.DRAW_FRAME_BLOCK_NAMES, CommonConstant.DRAW_FRAME_ATTRIBUTES);
            List<DrawFrameAttributeInfo> result = new List<DrawFrameAttributeInfo>();
            // A null or empty table gives an empty list, never null, so callers can iterate
            // without a check.
            if (blockInfos == null || blockInfos.Count == 0)
            {
                return result;
            }
            // Hashtable enumeration order is unspecified, so the list order need not follow the
            // block order in the drawing.
            foreach (DictionaryEntry entry in blockInfos)
            {
                string BlockName = (string)entry.Key;
                Hashtable AttributeItem = (Hashtable)entry.Value;
                DrawFrameAttributeInfo currentAttributeInfo = new DrawFrameAttributeInfo();
                currentAttributeInfo.blockName = BlockName;
                // A block whose name begins with DRAW_FORMALVIEW_KEY gets type 0 and every other
                // block gets type 1; the test is case-sensitive, so a prefix that differs only in
                // case falls to 1.
                if (BlockName.StartsWith(CommonConstant.DRAW_FORMALVIEW_KEY))
                {
                    currentAttributeInfo.drawFrameType = 0;
                }
                else
                {
                    currentAttributeInfo.drawFrameType = 1;
                }
                // DRAW_FRAME_ATTRIBUTES must hold at least 21 names (indexes 0 to 20) or these
                // lines throw IndexOutOfRangeException. A name absent from the block's table reads
                // as null through the Hashtable indexer, so that field stays null, while a
                // non-string value fails the cast.
                currentAttributeInfo.buildUnit = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[0]];
                currentAttributeInfo.projectName = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[1]];
                currentAttributeInfo.drawCode = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[2]];
                currentAttributeInfo.drawName = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[3]];
                currentAttributeInfo.designCode = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[4]];
                currentAttributeInfo.proportionValue = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[5]];
                currentAttributeInfo.phaseName = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[6]];
                currentAttributeInfo.specialtyName = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[7]];
                currentAttributeInfo.subitemName = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[8]];
                currentAttributeInfo.examineApproveUserName = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[9]];
                currentAttributeInfo.projectLeaderUserName = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[10]];
                currentAttributeInfo.professionalLeaderUserName = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[11]];
                currentAttributeInfo.examineUserName = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[12]];
                currentAttributeInfo.proofreadUserName = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[13]];
                currentAttributeInfo.designerUserName = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[14]];
                currentAttributeInfo.drawingUserName = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[15]];
                currentAttributeInfo.signatureBuildingUserName = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[16]];
                currentAttributeInfo.signatureStructureUserName = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[17]];
                currentAttributeInfo.signatureDrainageUserName = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[18]];
                currentAttributeInfo.signatureHeatingUserName = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[19]];
                currentAttributeInfo.signatureElectricalUserName = (string)AttributeItem[CommonConstant.DRAW_FRAME_ATTRIBUTES[20]];
                // One entry is added per block, so a drawing with two matching frames yields two
                // entries.
                result.Add(currentAttributeInfo);
            }
            return result;
        }
    }
}
