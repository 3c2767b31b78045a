/*
 * Saves sample drawings with title-block frames and runs SignatureFactory over them. The drawings
 * are then reopened without a document so the raster images placed on each layout can be
 * inspected, along with the formal frame's attributes afterwards. The constructor adds a second
 * seal record for an existing registrar and creates the download folder under a per-instance temp
 * root. Dispose closes every open document and deletes that root. Pictures are expected in a sigs
 * folder two levels above the drawings, and they are referenced by relative paths.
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
using EvbeLia;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EvbeLia.Tests
{
    public class SignatureFactoryTests : IClassFixture<ServiceFixture>, IDisposable
    {
        /// <summary>
        /// Each test-class instance gets its own GUID root, so parallel or repeated runs never
        /// share files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        // the download folder; the pictures go to root\p1\sigs
        private readonly string download;

        public SignatureFactoryTests(ServiceFixture service)
        {
            // 赵六 is also an architect, so one drawing can hold two registrars' seals
            JObject seal = (JObject)service.Server.Records("seals")[1].DeepClone();
            seal["specialtyCode"] = "JZ";
            service.Server.Records("seals").Add(seal);
            download = root + "\\p1\\s1\\JG\\";
            // The path is built with backslashes. Swapping them for forward slashes makes
            // CreateDirectory make the nested folders even on platforms where a backslash is not a
            // separator.
            Directory.CreateDirectory(download.Replace('\\', '/'));
        }

        public void Dispose()
        {
            // Documents left open by the factory are discarded unsaved before the folder is
            // deleted.
            foreach (Document doc in Application.DocumentManager) doc.CloseAndDiscard();
            Directory.Delete(root, true);
        }

        private static CommonFileNodeForBathOperateNode Node(string name, string specialtyCode, bool isSuccess = true)
        {
            // Every node carries the same errorInfo, so a failed node's log message can be matched
            // as a fixed prefix followed by that text.
            return new CommonFileNodeForBathOperateNode { dwgFileName = name, specialtyCode = specialtyCode, isSuccess = isSuccess, errorInfo = "超时" };
        }

        /// <summary>
        /// tagsAndNames alternates attribute tag and value, so its length must be even. Every frame
        /// built here is the formal A1 block.
        /// </summary>
        private static Drawings.Frame Frame(string specialty, string layout, params string[] tagsAndNames)
        {
            Drawings.Frame frame = new Drawings.Frame { Name = "正式图-A1", Layout = layout };
            frame.Attributes["专业"] = specialty;
            for (int i = 0; i < tagsAndNames.Length; i += 2) frame.Attributes[tagsAndNames[i]] = tagsAndNames[i + 1];
            return frame;
        }

        // images of the saved drawing by layout, and the attributes of its formal frame
        private Dictionary<string, List<RasterImage>> Images(string name, out Dictionary<string, string> frameAttributes)
        {
            // A side database built without a document (noDocument true) reads the saved file
            // without opening it in the editor.
            Database db = new Database(false, true);
            db.ReadDwgFile(download + name, FileShare.Read, false, "");
            Dictionary<string, List<RasterImage>> result = new Dictionary<string, List<RasterImage>>();
            frameAttributes = null;
            // A key is added for every layout, so a layout with no pictures still shows up as an
            // empty list.
            foreach (DBDictionaryEntry entry in (DBDictionary)db.LayoutDictionaryId.GetObject(OpenMode.ForRead))
            {
                result[entry.Key] = new List<RasterImage>();
                foreach (ObjectId id in (BlockTableRecord)((Layout)entry.Value.GetObject(OpenMode.ForRead)).BlockTableRecordId.GetObject(OpenMode.ForRead))
                {
                    DBObject obj = id.GetObject(OpenMode.ForRead);
                    if (obj is RasterImage) result[entry.Key].Add((RasterImage)obj);
                    // If several formal frames exist, the attributes of the last one visited are
                    // kept. If there are none, frameAttributes stays null.
                    if (obj is BlockReference && ((BlockReference)obj).Name == "正式图-A1") frameAttributes = CDCS_Util.BlockTools.GetAttributesInBlockReference(id);
                }
            }
            return result;
        }

        // the picture's name; its file is kept relative to the drawing
        private static string Picture(RasterImage image)
        {
            // Every placed picture must be shown and drawn transparent.
            Assert.True(image.ShowImage && image.ImageTransparency);
            string source = ((RasterImageDef)image.ImageDefId.GetObject(OpenMode.ForRead)).SourceFileName;
            Assert.StartsWith("..\\..\\sigs\\", source);
            // The 11-character relative prefix and the 4-character extension are cut off, so a
            // source such as ..\..\sigs\plotSeal.png yields plotSeal.
            return source.Substring(11, source.Length - 15);
        }

        [Fact]
        public void SignersAndSealsArePlacedAtTheFramesAndCounterSignsCleared()
        {
            // The arguments after the layout are tag and value pairs. The two trailing pairs fill
            // the counter-sign attributes that signing must clear.
            Drawings.Frame structure = Frame("结构", "Model", "制图", "张三", "设计", "李四", "校对", "王五", "专业注册师", "赵六", "建筑", "钱七", "结构", "张三");
            structure.Position = new Point3d(1000, 2000, 0);
            structure.Scale = new Scale3d(2, 2, 1);
            // The second frame is a text frame rather than the formal A1 block, so Images does not
            // read its attributes.
            Drawings.Save(download + "结构.dwg", structure, new Drawings.Frame { Name = "正式图文本", Attributes = { { "结构", "张三" } } });
            Drawings.Save(download + "建筑.dwg", Frame("建筑", "布局1", "设计", "张三", "注册建筑师", "钱七"), Frame("建筑", "Model", "注册建筑师", "赵六"));
            Drawings.Save(download + "给排水.dwg", Frame("给排水", "Model", "设计", "李四", "注册建筑师", "钱七"));

            List<DwgFileLog> logs = new SignatureFactory(download, new List<CommonFileNodeForBathOperateNode> { Node("结构.dwg", "JG"), Node("建筑.dwg", "JZ"), Node("给排水.dwg", "JPS") }).DoSign();
            // Every drawing must be logged as successful.
            Assert.All(logs, l => Assert.True(l.success));
            // After signing, the IMAGEFRAME system variable must be 0.
            Assert.Equal((short)0, Application.TryGetSystemVariable("IMAGEFRAME"));
            // No drawing may be left open once signing ends.
            Assert.Empty(Application.DocumentManager);

            Dictionary<string, string> attributes;
            Dictionary<string, List<RasterImage>> images = Images("结构.dwg", out attributes);
            // The order is asserted: signer pictures, then the registrar seal, then the plot seal.
            // One role in this frame gets no picture.
            Assert.Equal(new[] { "张三", "李四", "赵六", "Registrar赵六", "plotSeal" }, images["Model"].Select(Picture).ToArray());
            // The layout exists in the drawing but must receive no images, because its formal
            // frame is in model space.
            Assert.Empty(images["布局1"]);
            Func<int, CoordinateSystem3d> at = i => images["Model"][i].Orientation;
            // 第三个签名在图框内(700, 10 + 6 * 2)，按插入点(1000, 2000)和比例2换算
            Assert.Equal(new[] { 2400.0, 2044, 36, 12 }, new[] { at(2).Origin.X, at(2).Origin.Y, at(2).Xaxis.X, at(2).Yaxis.Y });
            // A registrar seal is 48 units tall, which is 24 frame units at scale 2.
            Assert.Equal(48, at(3).Yaxis.Y);
            // The plot seal sits at frame point (605, 60): 1000 + 605 × 2 = 2210 and 2000 + 60 × 2
            // = 2120.
            Assert.Equal(new[] { 2210.0, 2120 }, new[] { at(4).Origin.X, at(4).Origin.Y });
            // The two counter-sign attributes are emptied, while the designer attribute keeps its
            // value.
            Assert.Equal(new[] { "", "", "李四" }, new[] { attributes["建筑"], attributes["结构"], attributes["设计"] });

            images = Images("建筑.dwg", out attributes);
            Assert.Equal(new[] { "赵六", "Registrar赵六", "plotSeal" }, images["Model"].Select(Picture).ToArray());
            // Two formal frames on different layouts are signed separately, and each layout
            // receives its own set of pictures.
            Assert.Equal(new[] { "张三", "钱七", "Registrar钱七", "plotSeal" }, images["布局1"].Select(Picture).ToArray());
            Assert.Equal(new[] { "李四", "钱七", "plotSeal" }, Images("给排水.dwg", out attributes)["Model"].Select(Picture).ToArray());
            // The drawing folder is root\p1\s1\JG, so ..\..\sigs resolves to root\p1\sigs, where
            // the seal picture is written.
            Assert.True(File.Exists(root + "\\p1\\sigs\\Registrar钱七.png"));
        }

        [Fact]
        public void EachDrawingIsLoggedAndAdvancesTheProgress()
        {
            Drawings.Save(download + "a.dwg", Frame("结构", "Model", "设计", "李四"));
            // The progress counter is a static shared value, so the test compares it with the
            // value read before the run.
            int progress = CommonConstant.processBarCurrentValue;
            // b.dwg is marked as already failed and c.dwg was never saved. Only a.dwg is on disk.
            List<DwgFileLog> logs = new SignatureFactory(download, new List<CommonFileNodeForBathOperateNode> { Node("a.dwg", "JG"), Node("b.dwg", "JG", false), Node("c.dwg", "JG") }).DoSign();

            // The counter advances once for each node, failed ones included.
            Assert.Equal(progress + 3, CommonConstant.processBarCurrentValue);
            // A pre-failed node is logged with E_015 followed by its own errorInfo. A missing file
            // gets E_280 and nothing more.
            Assert.Equal(new[] { "a.dwg:True:", "b.dwg:False:" + MessageConstant.MESSAGE_E_015 + "超时", "c.dwg:False:" + MessageConstant.MESSAGE_E_280 },
                logs.Select(l => l.dwgFileName + ":" + l.success + ":" + l.message).ToArray());
        }
    }
}
