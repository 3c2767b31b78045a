/*
 * Checks CreatePDFModel.CreatePdfFile against the in-memory server that xUnit shares across this
 * class's tests. Each test builds local drawings and a CreatePDFInfo, runs the plot, then reads
 * the server's pdfFiles records and the uploaded NAS files to see what was plotted, recorded and
 * reported. The fixture's records outlive each test, so Pdfs filters by drawing id, and the other
 * test compares counts before and after instead of expecting a total. Dispose closes the documents
 * and clears ApplicationVariable.createPDFInfo, so no test inherits either from another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using CDCD_JasonSerielData;
using CDCS_Static;
using CDCS_Util;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EvbeLia.Tests
{
    public class CreatePDFModelTests : IClassFixture<ServiceFixture>, IDisposable
    {
        private readonly ServiceFixture service;

        public CreatePDFModelTests(ServiceFixture service)
        {
            this.service = service;
        }

        /// <summary>
        /// Runs after each test. It closes every document still open, discarding changes, and nulls
        /// createPDFInfo, which the test without CreatePdfInfo relies on.
        /// </summary>
        public void Dispose()
        {
            foreach (Document doc in Application.DocumentManager) doc.CloseAndDiscard();
            ApplicationVariable.createPDFInfo = null;
        }

        /// <summary>
        /// Builds a JZ design-file entry for designer u1; callers change specialtyCode where
        /// another specialty is needed, as f4 becomes JG.
        /// </summary>
        private static DesignFileListResultData Design(string dwgFileId, string dwgFileDetailId, string dwgFileName)
        {
            return new DesignFileListResultData { dwgFileId = dwgFileId, dwgFileDetailId = dwgFileDetailId, dwgFileName = dwgFileName, specialtyCode = "JZ", designerUserId = "u1", partsFlag = 2 };
        }

        /// <summary>
        /// Returns only the base-type PDF records of one drawing, in the order the server holds
        /// them; f1 is expected to have two, one per frame in its drawing.
        /// </summary>
        private List<JObject> Pdfs(string dwgFileId)
        {
            return service.Server.Records("pdfFiles").Cast<JObject>().Where(p => (string)p["dwgFileId"] == dwgFileId && (string)p["pdfType"] == "base").ToList();
        }

        [Fact]
        public void EachFrameIsPlottedUploadedAndRecordedAndAMissingDrawingIsListed()
        {
            // 一层平面.dwg gets two frames, an A1 in model space and an A3 on layout 布局1. 二层平面.dwg
            // gets one A3 scaled by 50. So three PDFs are expected under JZ.
            string folder = CommonUtil.GetLocalDwgFilePath("p1", "pk1", "s1", "JZ");
            Directory.CreateDirectory(folder.Replace('\\', '/'));
            Drawings.Save(folder + "一层平面.dwg", new Drawings.Frame { Name = "正式图-A1", Position = new Point3d(100, 100, 0) }, new Drawings.Frame { Name = "C-A3", Layout = "布局1" });
            Drawings.Save(folder + "二层平面.dwg", new Drawings.Frame { Name = "C-A3", Scale = new Scale3d(50, 50, 1) });
            // 结构专业的PDF目录在NAS上是个文件，上传都失败
            string jgFolder = CommonUtil.GetLocalDwgFilePath("p1", "pk1", "s1", "JG"), nasPdf = service.Server.NasFile("/p1/pk1/s1/JG/PDF");
            Directory.CreateDirectory(jgFolder.Replace('\\', '/'));
            Drawings.Save(jgFolder + "基础平面.dwg", new Drawings.Frame { Name = "C-A3" });
            Directory.CreateDirectory(Path.GetDirectoryName(nasPdf));
            File.WriteAllText(nasPdf, "");
            // f4 is switched to JG so that it points at 基础平面.dwg in the specialty whose NAS PDF
            // path is blocked by a file.
            DesignFileListResultData f4 = Design("f4", "d7", "基础平面.dwg");
            f4.specialtyCode = "JG";
            // f5 names 作废平面.dwg, which was never saved, so it should be reported instead of
            // plotted. The list order is f1, f2, f5, f4.
            ApplicationVariable.createPDFInfo = new CreatePDFInfo
            {
                type = 1, projectId = "p1", projectPacketId = "pk1", projectSubitemId = "s1", ctbFilename = "monochrome.ctb",
                designFileList = new List<DesignFileListResultData> { Design("f1", "d3", "一层平面.dwg"), Design("f2", "d5", "二层平面.dwg"), Design("f5", "d8", "作废平面.dwg"), f4 }
            };
            bool bNeedShowInfo = false;
            List<NameandError> resultInfoList = new List<NameandError>();

            CreatePDFModel.CreatePdfFile(ref bNeedShowInfo, resultInfoList);

            Assert.True(bNeedShowInfo);
            // Assert.Equal compares sequences in order, so the reported names must follow
            // designFileList order, with f5 before f4.
            Assert.Equal(new[] { "作废平面.dwg:" + MessageConstant.MESSAGE_I_243, "基础平面.dwg:" + MessageConstant.MESSAGE_I_005 }, resultInfoList.Select(r => r.fileName + ":" + r.errorInfo));
            Assert.Empty(Pdfs("f4"));
            // CreatePdfFile must leave no drawing open, including the ones it opened itself.
            Assert.Empty(Application.DocumentManager);
            Assert.Equal(new[] { "d3", "d3" }, Pdfs("f1").Select(p => (string)p["dwgFileDetailId"]));
            Assert.Equal(new[] { "d5" }, Pdfs("f2").Select(p => (string)p["dwgFileDetailId"]));
            foreach (JObject pdf in Pdfs("f1").Concat(Pdfs("f2")))
            {
                // Each record's URL must be the JZ PDF folder plus its file name, and drawMd5code
                // must be the MD5 of the NAS copy. The copy must start with a PDF header, and no
                // file of that name may remain in the temp folder.
                Assert.Equal("/p1/pk1/s1/JZ/PDF/" + pdf["fileName"], (string)pdf["pdfFileUrl"]);
                string nasFile = service.Server.NasFile(pdf["pdfFileUrl"]);
                Assert.Equal(FileUtil.GetFileMD5(nasFile), (string)pdf["drawMd5code"]);
                Assert.StartsWith("%PDF-1.4", File.ReadAllText(nasFile));
                Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), (string)pdf["fileName"])));
            }
            // Each title has the form frame, layout, paper. Ordinal sorting puts "C-A3 Model"
            // before "C-A3 布局1", since 'M' is a lower code unit than '布', and the 正式图 title comes
            // last. The 50-times-scaled frame still gives A3 paper.
            Assert.Equal(new[] { "C-A3 Model ISO_full_bleed_A3_(420.00_x_297.00_MM)", "C-A3 布局1 ISO_full_bleed_A3_(420.00_x_297.00_MM)", "正式图-A1 Model ISO_full_bleed_A1_(841.00_x_594.00_MM)" },
                Pdfs("f1").Concat(Pdfs("f2")).Select(p => Title(service.Server.NasFile(p["pdfFileUrl"]))).OrderBy(t => t, StringComparer.Ordinal));
        }

        // PDF的标题：UTF-16BE十六进制串
        private static string Title(string pdfFile)
        {
            // Takes the hex digits that follow the FEFF byte-order mark. When no title matches,
            // Groups[1].Value is empty and the decoded title is empty too.
            string hex = Regex.Match(File.ReadAllText(pdfFile), "/Title <FEFF([0-9A-F]*)>").Groups[1].Value;
            // Each pair of hex digits becomes one byte, and the bytes decode as UTF-16 big-endian;
            // for example "0043" gives bytes 00 43 and the character 'C'.
            return Encoding.BigEndianUnicode.GetString(Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray());
        }

        [Fact]
        public void NothingIsDoneWithoutCreatePdfInfo()
        {
            // Records persist across this class's tests, so the count before the call is compared
            // instead of a fixed number.
            int pdfs = service.Server.Records("pdfFiles").Count;
            // Both outputs start in the opposite of the expected state. The asserts therefore
            // prove that CreatePdfFile resets the flag and empties the list even when it has no
            // CreatePDFInfo.
            bool bNeedShowInfo = true;
            List<NameandError> resultInfoList = new List<NameandError> { new NameandError() };

            CreatePDFModel.CreatePdfFile(ref bNeedShowInfo, resultInfoList);

            Assert.False(bNeedShowInfo);
            Assert.Empty(resultInfoList);
            Assert.Equal(pdfs, service.Server.Records("pdfFiles").Count);
        }
    }
}
