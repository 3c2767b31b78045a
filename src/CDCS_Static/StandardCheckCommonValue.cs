/*
 * Caches reference records per project and package under the key projectId/projectPacketId. The
 * first insert for a key seeds the cache from a copy of the caller's list. Later inserts replace
 * every record with the same dwgFileId, and lookups filter by a list of file ids.
 */
using CDCD_JasonSerielData;
using System.Collections.Generic;

namespace CDCS_Static
{
    /// <summary>
    /// 标准检查中缓存的图纸参照记录，按项目和工程包保存
    /// </summary>
    public class StandardCheckCommonValue
    {
        private readonly Dictionary<string, List<RefMainDrawData>> refRelations = new Dictionary<string, List<RefMainDrawData>>();

        /// <summary>
        /// 同一图纸的记录被替换，否则追加
        /// </summary>
        public void InsertOrUpdateRefRelation(RefMainDrawData item, string projectId, string projectPacketId, List<RefMainDrawData> list)
        {
            List<RefMainDrawData> cached;
            if (!refRelations.TryGetValue(projectId + "/" + projectPacketId, out cached))
            {
                // Copying keeps later cache edits out of the caller's list. Once the key exists,
                // the list argument is ignored.
                cached = new List<RefMainDrawData>(list);
                refRelations.Add(projectId + "/" + projectPacketId, cached);
            }
            cached.RemoveAll(r => r.dwgFileId == item.dwgFileId);
            cached.Add(item);
        }

        /// <summary>
        /// 给定图纸的记录，没有时返回空列表
        /// </summary>
        public List<RefMainDrawData> GetRefRelation(string projectId, string projectPacketId, List<string> dwgFileIds)
        {
            List<RefMainDrawData> cached;
            if (!refRelations.TryGetValue(projectId + "/" + projectPacketId, out cached)) return new List<RefMainDrawData>();
            // An unknown key returns an empty list, never null. Duplicates from the seed list are
            // returned until an insert with that dwgFileId removes them all.
            return cached.FindAll(r => dwgFileIds.Contains(r.dwgFileId));
        }
    }
}
