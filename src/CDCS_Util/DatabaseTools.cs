using Autodesk.AutoCAD.DatabaseServices;

namespace CDCS_Util
{
    /// <summary>
    /// 数据库操作
    /// </summary>
    public static class DatabaseTools
    {
        /// <summary>
        /// 在调用方已开启的事务中，把实体加入布局的块表记录
        /// </summary>
        public static void AddToLayout(Database db, Layout ly, Entity entity)
        {
            Transaction tr = db.TransactionManager.TopTransaction;
            BlockTableRecord btr = (BlockTableRecord)tr.GetObject(ly.BlockTableRecordId, OpenMode.ForWrite);
            btr.AppendEntity(entity);
            tr.AddNewlyCreatedDBObject(entity, true);
        }
    }
}
