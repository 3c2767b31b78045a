/*
 * Writes DWG files whose frames are block references, for tests that need drawings on disk. For
 * each distinct frame name, Save creates an empty block definition. It places a reference to that
 * block at the frame's position and scale, in the space of the named layout, and attaches the
 * frame's attributes to the reference. It commits, and only then saves the database to the given
 * path.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EvbeLia.Tests
{
    /// <summary>
    /// Makes drawing files through the AutoCAD stand-in.
    /// </summary>
    public static class Drawings
    {
        /// <summary>
        /// Describes one placement of a frame block. With the defaults, it lands in model space at
        /// unit scale, at the default Position, with no attributes.
        /// </summary>
        public class Frame
        {
            public string Name;
            public string Layout = "Model";
            public Point3d Position;
            public Scale3d Scale = new Scale3d(1, 1, 1);
            /// <summary>
            /// Maps attribute tag to text. No attribute definitions are made; only the references
            /// carry the attributes.
            /// </summary>
            public Dictionary<string, string> Attributes = new Dictionary<string, string>();
        }

        public static void Save(string file, params Frame[] frames)
        {
            Database db = new Database(true, true);
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                DBDictionary layouts = (DBDictionary)tr.GetObject(db.LayoutDictionaryId, OpenMode.ForRead);
                foreach (Frame frame in frames)
                {
                    // A name already in the block table reuses its definition, so repeated frame
                    // names do not add a duplicate.
                    if (!bt.Has(frame.Name)) bt.Add(new BlockTableRecord { Name = frame.Name });
                    // The layout is only looked up, never created, so Layout must name one that
                    // the new database already has.
                    Layout ly = (Layout)tr.GetObject(layouts.GetAt(frame.Layout), OpenMode.ForRead);
                    BlockTableRecord space = (BlockTableRecord)tr.GetObject(ly.BlockTableRecordId, OpenMode.ForWrite);
                    BlockReference br = new BlockReference(frame.Position, bt[frame.Name]) { ScaleFactors = frame.Scale };
                    space.AppendEntity(br);
                    foreach (KeyValuePair<string, string> att in frame.Attributes)
                    {
                        br.AttributeCollection.AppendAttribute(new AttributeReference { Tag = att.Key, TextString = att.Value });
                    }
                }
                // Commits before SaveAs so that the added blocks and references are part of the
                // saved file.
                tr.Commit();
            }
            db.SaveAs(file, DwgVersion.Current);
        }
    }
}
