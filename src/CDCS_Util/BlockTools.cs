using Autodesk.AutoCAD.DatabaseServices;
using CDCS_Static;
using System.Collections.Generic;

namespace CDCS_Util
{
    /// <summary>
    /// 块操作
    /// </summary>
    public static class BlockTools
    {
        /// <summary>
        /// 块参照的属性：标记 -> 值
        /// </summary>
        public static Dictionary<string, string> GetAttributesInBlockReference(ObjectId blkRefId)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            BlockReference br = (BlockReference)blkRefId.GetObject(OpenMode.ForRead);
            foreach (ObjectId id in br.AttributeCollection)
            {
                AttributeReference att = (AttributeReference)id.GetObject(OpenMode.ForRead);
                result[att.Tag] = att.TextString;
            }
            return result;
        }

        /// <summary>
        /// 把块参照中给定标记的属性改为给定的值
        /// </summary>
        public static void UpdateAttributesInBlock(ObjectId blkRefId, Dictionary<string, string> attributes)
        {
            BlockReference br = (BlockReference)blkRefId.GetObject(OpenMode.ForRead);
            foreach (ObjectId id in br.AttributeCollection)
            {
                AttributeReference att = (AttributeReference)id.GetObject(OpenMode.ForWrite);
                if (attributes.ContainsKey(att.Tag)) att.TextString = attributes[att.Tag];
            }
        }

        /// <summary>
        /// 正式图框：名称以正式图开头且不是文本
        /// </summary>
        public static bool IsFormalDrawFrame(BlockReference br)
        {
            return br.Name.StartsWith(CommonConstant.DRAW_FORMALVIEW_KEY) && !br.Name.Contains("文本");
        }
    }
}
