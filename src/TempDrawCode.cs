/*
 * Holds one drawing code with its specialty, a counter, and the check data and frame attributes
 * gathered for it.
 */
using CDCD_JasonSerielData;
using System.Collections.Generic;

namespace EvbeLia
{
    //这是为了后面方便编写，给临时缓存图纸信息的
    class TempDrawCode
    {
        public string drawCode { get; set; }
        public string specialtyCode { get; set; }
        public int count { get; set; } = 0; //计数
        public List<CheckData> dwgInfoList = new List<CheckData>();//此图框下对应需要确认的图纸信息
        public List<DrawFrameAttributeInfo> drawFrameList = new List<DrawFrameAttributeInfo>();
    }
}
