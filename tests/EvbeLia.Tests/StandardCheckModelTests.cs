/*
 * Prepares drawings for the standard check in the local project folders and on the NAS, and
 * registers their versions with their MD5 sums in the fixture server's records. It then runs
 * StandardCheckModel step by step over one shared CheckData list. First it finds which files need
 * downloading and downloads them. Next it reads frame attributes, checks them against the
 * downloaded configs, builds result rows and sets frame sizes. Each step fills in or reads what
 * the previous one left on the shared list and row list, so the calls must run in this order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CDCD_JasonSerielData;
using CDCS_Static;
using CDCS_Util;
using EvbeLia;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EvbeLia.Tests
{
    public class StandardCheckModelTests : IClassFixture<ServiceFixture>
    {
        /// <summary>
        /// Records added through the fixture's server stay in place for other tests that share it.
        /// </summary>
        private readonly ServiceFixture service;

        public StandardCheckModelTests(ServiceFixture service)
        {
            this.service = service;
        }

        // a title block that agrees with the project and its roles
        private static Dictionary<string, string> TitleBlock(string drawCode)
        {
            return new Dictionary<string, string> { { "建设单位", "滨江置业有限公司" }, { "项目名称", "滨江花园" }, { "图号", drawCode }, { "图名", "平面图" },
                { "设计编号", "BJ-2026-01" }, { "设计阶段", "施工图" }, { "专业", "建筑" }, { "子项名称", "1#楼" }, { "审定", "李四" }, { "注册建筑师", "李四" },
                { "专业注册师", "李四" }, { "审核", "李四" }, { "校对", "李四" }, { "设计", "张三" }, { "制图", "张三" } };
        }

        private string SaveDrawing(string file, Dictionary<string, string> titleBlock)
        {
            // The backslashes are swapped so nested local folders are created wherever the path
            // separator is a forward slash.
            Directory.CreateDirectory(Path.GetDirectoryName(file.Replace('\\', '/')));
            Drawings.Save(file, new Drawings.Frame { Name = "正式图-A1", Attributes = titleBlock });
            // The returned MD5 is what AddVersion registers, so a local copy counts as a given
            // version only if its bytes hash to that sum.
            return FileUtil.GetFileMD5(file);
        }

        private void AddVersion(string dwgFileId, int currentVersion, int temVersion, string md5)
        {
            // Each call appends one version record for project p1. A file with several records,
            // like f2, has both an older and a newer version.
            service.Server.Records("dwgFileVersions").Add(JObject.FromObject(new { projectId = "p1", dwgFileId, currentVersion, temVersion, md5 }));
        }

        [Fact]
        public void CheckRunsAsItsScreenRunsIt()
        {
            string jz = CommonUtil.GetLocalDwgFilePath("p1", "pk1", "s1", "JZ");
            // f1 is only on the NAS: another project name, no examiner, a proofreader out of the role
            Dictionary<string, string> f1Block = TitleBlock("JS-01");
            f1Block["项目名称"] = "滨江花园二期";
            f1Block["审核"] = "";
            f1Block["校对"] = "王五";
            string upload = Path.Combine(service.Folder, "f1.dwg");
            AddVersion("f1", 2, 0, SaveDrawing(upload, f1Block));
            // The upload must succeed, so f1's version 2.0 exists only on the NAS and never in the
            // local folder.
            Assert.True(new UtilModel().UploadDwgFile(CommonUtil.GetServerDwgFileUrl("p1", "pk1", "s1", "JZ"), CommonUtil.GetServerDwgFileName("f1", 2, 0), upload));
            // f2's local copy is an older version, and its latest is not on the NAS
            AddVersion("f2", 0, 1, SaveDrawing(jz + "二层平面.dwg", TitleBlock("JS-02")));
            // The MD5 "latest" matches no file, so the local copy of f2 can only be the older
            // version.
            AddVersion("f2", 1, 0, "latest");
            // f4's local copy is unknown to the service; f5's is the latest and reuses f1's code
            SaveDrawing(CommonUtil.GetLocalDwgFilePath("p1", "pk1", "s1", "JG") + "基础平面.dwg", TitleBlock("GS-01"));
            AddVersion("f4", 1, 0, "other");
            AddVersion("f5", 1, 0, SaveDrawing(jz + "作废平面.dwg", TitleBlock("JS-01")));
            // f3 is a part drawing, skipped by the check though its local copy is unknown
            SaveDrawing(jz + "墙身大样.dwg", TitleBlock("JS-03"));

            StandardCheckModel model = new StandardCheckModel();
            List<CheckData> checkList = new List<CheckData>();
            // The file ids are passed as a single comma-separated string.
            model.InitDataList(checkList, model.GetLatestDwgFileInfoByFileId("p1", "f1,f2,f3,f4,f5"));
            List<CheckData> needDown = new List<CheckData>();
            model.GetNeedDownList(checkList, needDown);
            // Only f1 and f2 need downloading, and both are also flagged for the standard check.
            Assert.Equal(new[] { "f1", "f2" }, needDown.Select(d => d.dwgFileId).ToArray());
            Assert.All(needDown, d => Assert.True(d.bNeedStandardCheck));
            // f3 and f4 are marked as having the latest local file, so they are not downloaded.
            Assert.Equal(new[] { "f3", "f4" }, checkList.Where(d => d.localFileIsLast).Select(d => d.dwgFileId).ToArray());
            model.DownLoadDrawFiles(needDown);
            // f1 downloads successfully. f2 fails because its latest version was never uploaded.
            Assert.Equal(new[] { true, false }, needDown.Select(d => d.bDownloadSuceess).ToArray());
            model.ReadDwgAttrList(checkList);
            model.ChechDwgList(checkList, model.DownLoadStandardCheckConfigs(), "p1", "pk1", "s1");
            List<DrawFrameCheckResultInfo> rows = new List<DrawFrameCheckResultInfo>();
            model.MarkDrawsFlagandSetMessage(checkList, rows);
            // SetDrawSize fills in the frame size taken from the frame block, which gives A1 for
            // the formal A1 frame.
            model.SetDrawSize(model.GetDrawFrameList(), rows);

            // f1 to f5: a drawing row each, then one row for each frame read; f3 and f4's frames are not checked
            Assert.Equal(new[] { 0, 1, 0, 0, 0, 1, 0, 1 }, rows.Select(r => r.NodeFlag).ToArray());
            Assert.Equal(new[] { 2, 2, 2, 0, 2, 0, 2, 2 }, rows.Select(r => r.ImageType).ToArray());
            // The first row shows the reference-error image, and that image must exist on disk.
            Assert.Equal(CommonUtil.GetImagePath(CommonConstant.IMAGE_NAME_REF_ERROR), rows[0].imageIndex);
            Assert.True(File.Exists(rows[0].imageIndex));
            DrawFrameCheckResultInfo f1Frame = rows[1];
            Assert.Equal("A1", f1Frame.drawingFrame);
            // f1's frame reports the other project name, the empty examiner and the proofreader
            // outside the role. It also reports the duplicate drawing number it shares with f5's
            // model space.
            foreach (string msg in new[] { MessageConstant.MESSAGE_E_243, MessageConstant.MESSAGE_E_233, MessageConstant.MESSAGE_E_227, "作废平面.dwg模型空间图号" })
            {
                Assert.Contains(msg, f1Frame.checkInfo);
            }
            // E_244 must not appear among f1's frame messages.
            Assert.DoesNotContain(MessageConstant.MESSAGE_E_244, f1Frame.checkInfo);
            Assert.Equal(MessageConstant.MESSAGE_E_218, rows[2].checkInfo);
            Assert.Equal("", rows[3].checkInfo);
            Assert.Equal(MessageConstant.MESSAGE_I_235, rows[4].checkInfo);
            // The duplicate is reported from the other side as well: the last row names the other
            // drawing's model-space number.
            Assert.StartsWith("图号重复:", rows[7].checkInfo);
            Assert.Contains("一层平面.dwg模型空间图号", rows[7].checkInfo);
        }
    }
}
