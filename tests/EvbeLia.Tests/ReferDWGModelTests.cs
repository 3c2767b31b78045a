/*
 * Checks that ReferDWGModel attaches drawings of another specialty to the open drawing as external
 * references, and lists them. Empty drawings are saved into the local folders given by
 * CommonUtil.GetLocalDwgFilePath under a temp workspace, and the JZ drawing is opened. Dispose
 * closes every document before it deletes the workspace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CDCD_JasonSerielData;
using CDCS_Static;
using CDCS_Util;
using EvbeLia;
using Xunit;

namespace EvbeLia.Tests
{
    public class ReferDWGModelTests : IDisposable
    {
        private readonly string workSpace = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            foreach (Document doc in Application.DocumentManager) doc.CloseAndDiscard();
            Directory.Delete(workSpace, true);
        }

        private static string SaveDrawing(string folder, string name)
        {
            // Backslashes become forward slashes only for creating the folder; the save and the
            // returned path use the folder as given.
            Directory.CreateDirectory(folder.Replace('\\', '/'));
            new Database(true, true).SaveAs(folder + name, DwgVersion.Current);
            return folder + name;
        }

        [Fact]
        public void ReferencedDrawingsAreAttachedAndListed()
        {
            // The local drawing folders are built under this workspace, so it must be set before
            // GetLocalDwgFilePath is called.
            ApplicationVariable.workSpace = workSpace;
            string main = SaveDrawing(CommonUtil.GetLocalDwgFilePath("p1", "pk1", "s1", "JZ"), "一层平面.dwg");
            SaveDrawing(CommonUtil.GetLocalDwgFilePath("p1", "pk1", "s1", "JG"), "基础平面.dwg");
            SaveDrawing(CommonUtil.GetLocalDwgFilePath("p1", "pk1", "s1", "JG"), "柱平面.dwg");
            Application.DocumentManager.Open(main, false, "");

            ReferDWGModel model = new ReferDWGModel();
            List<DesignAreaFile> refs = new List<DesignAreaFile>
            {
                new DesignAreaFile { specialtyCode = "JG", dwgFileName = "基础平面.dwg" },
                new DesignAreaFile { specialtyCode = "JG", dwgFileName = "未下载.dwg" },
                new DesignAreaFile { specialtyCode = "JG", dwgFileName = "柱平面.dwg" },
            };
            // 未下载.dwg was never saved locally, so the call returns false. The two drawings that do
            // exist are still attached, as the list below shows.
            Assert.False(model.referDwgFiles("s1", "JZ", refs, true, 0, new Point3d(10, 20, 0), new Scale3d(1, 1, 1)));

            List<XrefData> xrefs = model.getXrefFileList();
            Assert.Equal(new[] { "基础平面", "柱平面" }, xrefs.Select(x => x.fileName).ToArray());
            // fileName is shown without the .dwg extension. filePath must equal GetRelativeFile of
            // subitem, specialty and name.
            Assert.Equal(CommonUtil.GetRelativeFile("s1", "JG", "柱平面.dwg"), xrefs[1].filePath);
        }
    }
}
