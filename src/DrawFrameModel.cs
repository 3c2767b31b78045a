/*
 * Reads and updates drawing-frame data. List queries go through CooperationSystemAPI or ProjectAPI
 * and are deserialized with Newtonsoft.Json, keeping the payload only when the code is
 * REQ_STATUS_CODE_OK. Frame attributes of a local drawing are read through CADUtil instead.
 * Methods differ in what they return on failure: some give an empty list or a new empty object,
 * others null, false or an empty string. GetCatalogDrawFrame returns null for a refused reply but
 * an empty list after an exception.
 */
using CDCD_JasonSerielData;
using CDCS_API;
using CDCS_Static;
using CDCS_Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvbeLia
{
    /// <summary>
    /// 图框模型类
    /// </summary>
    public class DrawFrameModel
    {

        /// <summary>
        /// 获取图框信息
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<DrawFrame> getDrawFrameAndAttributeList(string token, bool bIncludeDirectory = false)
        {
            // Starts as an empty list, so a missing or refused reply yields no frames rather than
            // null.
            List<DrawFrame> drawFrames = new List<DrawFrame>();
            string respone = CooperationSystemAPI.getDrawFrameList(token);
            if (respone != null && !respone.Equals(""))
            {
                DrawFrameRequestData drawFrameRequestData = JsonConvert.DeserializeObject<DrawFrameRequestData>(respone);
                if (drawFrameRequestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    drawFrames = drawFrameRequestData.data.LIST;
                    // 判断是否需要过滤掉目录
                    if(!bIncludeDirectory)
                    {
                        // Unless bIncludeDirectory is set, only entries with typeFlag 0 are kept;
                        // for frames flagged 0, 1 and 0, two remain.
                        drawFrames = drawFrames.Where(a => a.typeFlag == 0).ToList();
                    }
                }
            }
            return drawFrames;
        }


        public List<DrawframeAttribute> getDrawFrameAttributes(string drawFrameLocalfile, string drawFrameName)
        {
            // Read from the local drawing file through CADUtil, not from the server.
            List<DrawframeAttribute> drawframeAttributelist = CADUtil.getDrawFrameAttributes(drawFrameLocalfile, drawFrameName);
            return drawframeAttributelist;
        }

        public CDCD_JasonSerielData.DrawFrame updateDrawFrameAndAttribute(string drawframeFileId, string drawframeFileName, string serverPath, string md5, List<DrawframeAttribute> drawframeAttributes, string token)
        {
            // A new empty DrawFrame is returned when the update fails, so callers cannot detect
            // failure with a null check.
            CDCD_JasonSerielData.DrawFrame drawframe = new CDCD_JasonSerielData.DrawFrame();
            String respone = CooperationSystemAPI.updateDrawFrameAndAttribute(drawframeFileId, drawframeFileName, serverPath, md5, drawframeAttributes, token);
            if (respone != null && !respone.Equals(""))
            {
                UpdateDrawFrameRequestData updateDrawFrameRequestData = JsonConvert.DeserializeObject<UpdateDrawFrameRequestData>(respone);
                if (updateDrawFrameRequestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    drawframe = updateDrawFrameRequestData.data.OBJ;
                }
            }

            return drawframe;
        }


        public bool removeDrawFrame(string drawFrameName, string token)
        {
            // True only when the server answers with the OK code; an empty reply or any other code
            // gives false.
            bool rtnResult = false;
            String respone = CooperationSystemAPI.removeDrawFrame(drawFrameName, token);
            if (respone != null && !respone.Equals(""))
            {
                RemoveDrawFrameRequestData removeDrawFrameRequestData = JsonConvert.DeserializeObject<RemoveDrawFrameRequestData>(respone);
                if (removeDrawFrameRequestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    rtnResult = true;
                }
            }

            return rtnResult;
        }


        public string getPrimaryKeyId()
        {
            // An empty string means no id was obtained; this call needs no token.
            string primaryKeyId = "";
            String respone = CommonAPI.getPrimaryKeyId();
            if (respone != null && !respone.Equals(""))
            {
                PrimaryKeyIdRequestData primaryKeyIdRequestData = JsonConvert.DeserializeObject<PrimaryKeyIdRequestData>(respone);
                if (primaryKeyIdRequestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    primaryKeyId = primaryKeyIdRequestData.data.OBJ;
                }
            }

            return primaryKeyId;
        }

        /// <summary>
        /// 获取图框属性
        /// </summary>
        /// <param name="packetId"></param>
        /// <param name="projectsubitemId"></param>
        /// <param name="specialtyCode"></param>
        /// <returns></returns>
        public List<DrawFrameAttrDataForDwgFile> getDrawFrameAttrData(string packetId, string projectsubitemId, string specialtyCode,string token)
        {
            // Returns an empty list on failure, like getDrawFrameAndAttributeList, but the payload
            // comes from data.OBJ rather than data.LIST.
            List<DrawFrameAttrDataForDwgFile> attrDataForDwgFile = new List<DrawFrameAttrDataForDwgFile>();
            string respone = ProjectAPI.getDrawFrameAttrDataForCurrentDwgFile(packetId, projectsubitemId, specialtyCode,token);
            if (respone != null && !respone.Equals(""))
            {
                DrawFrameAttrDataForDwgFileRequestData drawFrameRequestData = JsonConvert.DeserializeObject<DrawFrameAttrDataForDwgFileRequestData>(respone);
                if (drawFrameRequestData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    attrDataForDwgFile = drawFrameRequestData.data.OBJ;
                }
            }

            return attrDataForDwgFile;
        }

        /// <summary>
        /// 目录设置图框时获取隶属下拉列表
        /// </summary>
        /// <param name="specialtyCode"></param>
        /// <returns></returns>
        public List<CatalogKeySort> GetCatalogKeySortList(string specialtyCode)
        {
            // Returns null on an empty or refused reply, unlike the frame queries above that
            // return an empty list.
            List<CatalogKeySort> list = null;
            string respone = CooperationSystemAPI.GetCatalogKeySortList(specialtyCode);
            if (respone != null && !respone.Equals(""))
            {
                CatalogKeySortRequestData requesObj = JsonConvert.DeserializeObject<CatalogKeySortRequestData>(respone);
                if (requesObj.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    list = requesObj.data.LIST;
                }
            }
            return list;
        }

        /// <summary>
        /// 获取目录
        /// </summary>
        /// <returns></returns>
        public List<DrawFrame> GetCatalogDrawFrame()
        {
            List<DrawFrame> docKeyList = null;
            // Any exception from the request or the parsing becomes an empty list, while an empty
            // or refused reply leaves null, so callers need to handle both.
            try
            {
                string respone = CooperationSystemAPI.GetCatalogDrawFrame();
                if (respone != null && !respone.Equals(""))
                {
                    DrawFrameRequestData requestObj = JsonConvert.DeserializeObject<DrawFrameRequestData>(respone);
                    if (requestObj.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                    {
                        docKeyList = requestObj.data.LIST;
                    }
                }
            }
            catch
            {
                docKeyList = new List<DrawFrame>();
            }
            return docKeyList;

        }
    }
    
}
