/*
 * Tests NAS file handling through UtilModel, NasFileModel and CreateDWGModel, against the server
 * of the shared fixture, which stores NAS files in the nas folder under the fixture's Folder.
 * Local writes a text file to act as a drawing. Nas maps a path relative to the NAS root to where
 * the server keeps it, so tests can check the bytes that arrived. UploadDwgFile takes the root
 * constant plus a folder, while NasFileModel takes paths relative to the root, so the two forms
 * differ below.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CDCD_JasonSerielData;
using CDCS_Static;
using CDCS_Util;
using EvbeLia;
using Xunit;

namespace EvbeLia.Tests
{
    public class NasModelTests : IClassFixture<ServiceFixture>
    {
        private const string Root = CommonConstant.NAS_SERVER_PATH;
        private readonly ServiceFixture service;
        private readonly UtilModel util = new UtilModel();

        public NasModelTests(ServiceFixture service)
        {
            this.service = service;
        }

        private string Local(string name, string text)
        {
            // This writes into the fixture folder that all tests of this class share, so names
            // must differ between tests. A repeated name overwrites the file.
            string file = Path.Combine(service.Folder, name);
            File.WriteAllText(file, text);
            return file;
        }

        private string Nas(string path)
        {
            // The path is appended as text, so it must start with a slash.
            return service.Folder + "/nas" + path;
        }

        [Fact]
        public void UploadIsTrueOnlyWhenTheNasCopyMatchesTheLocalFile()
        {
            string local = Local("up.dwg", "drawing 1");
            // A true result here has to mean the NAS copy matches the local file. A second upload
            // of changed content under the same name must give false and leave the first copy as
            // it was.
            Assert.True(util.UploadDwgFile(Root + "/up", "a.dwg", local));
            Assert.Equal("drawing 1", File.ReadAllText(Nas("/up/a.dwg")));
            File.WriteAllText(local, "drawing 2");
            Assert.False(util.UploadDwgFile(Root + "/up", "a.dwg", local));
            Assert.Equal("drawing 1", File.ReadAllText(Nas("/up/a.dwg")));
            // A local file that does not exist also gives false, not an exception.
            Assert.False(util.UploadDwgFile(Root + "/up", "b.dwg", local + ".missing"));
        }

        [Fact]
        public void DownloadWithAndWithoutTimesAndAMissingFileThrows()
        {
            // The folder ends with a slash here, and the upload is still expected to succeed.
            Assert.True(util.UploadDwgFile(Root + "/down/", "a.dwg", Local("down.dwg", "plan")));
            string[] server = { Root + "/down/a.dwg" };
            string timed = Path.Combine(service.Folder, "timed.dwg"), plain = Path.Combine(service.Folder, "plain.dwg");
            // The third array gives one modification time per file. The downloaded file's last
            // write time must equal it, read as local time.
            util.DownloadDwgFile(server, new[] { timed }, new[] { "2024-05-01 08:30:00" });
            Assert.Equal("plan", File.ReadAllText(timed));
            Assert.Equal(new DateTime(2024, 5, 1, 8, 30, 0), File.GetLastWriteTime(timed));
            util.DownloadDwgFile(server, new[] { plain });
            Assert.Equal("plan", File.ReadAllText(plain));
            // A NAS path with no file behind it must throw.
            Assert.ThrowsAny<Exception>(() => util.DownloadDwgFile(new[] { Root + "/down/none.dwg" }, new[] { plain }));
        }

        [Fact]
        public void RenameAndDeleteGiveOneOrZeroOnARefusal()
        {
            NasFileModel nas = new NasFileModel();
            Assert.True(util.UploadDwgFile(Root + "/rd/sub", "a.dwg", Local("rd.dwg", "x")));
            // RenameFile takes only the new name and keeps the folder. It gives 1 on success and 0
            // once the source is gone.
            Assert.Equal(1, nas.RenameFile("/rd/sub/a.dwg", "b.dwg"));
            Assert.True(File.Exists(Nas("/rd/sub/b.dwg")));
            Assert.Equal(0, nas.RenameFile("/rd/sub/a.dwg", "c.dwg"));
            // With false, a folder path and a missing file both give 0. With true, the whole /rd
            // tree and its files are removed.
            Assert.Equal(0, nas.DeleteFile("/rd/sub", false));
            Assert.Equal(1, nas.DeleteFile("/rd/sub/b.dwg", false));
            Assert.Equal(0, nas.DeleteFile("/rd/sub/b.dwg", false));
            Assert.True(util.UploadDwgFile(Root + "/rd/sub", "a.dwg", Local("rd.dwg", "x")));
            Assert.Equal(1, nas.DeleteFile("/rd", true));
            Assert.False(Directory.Exists(Nas("/rd")));
        }

        [Fact]
        public void TemplatesAreGroupedDownloadedAndCopiedIntoANewDrawing()
        {
            CreateDWGModel model = new CreateDWGModel();
            Hashtable templates = model.getTemplateListBySPCodes(new[] { "JZ", "JG", "GPS" }, service.Token);
            // Templates come back grouped by specialty code as List<TemplateInfo>. GPS has none
            // but must still map to an empty list, because a missing key would cast to null and
            // fail Assert.Empty.
            Assert.Equal(new[] { "tp1", "tp2" }, ((List<TemplateInfo>)templates["JZ"]).Select(t => t.templateId));
            Assert.Equal("tp3", ((List<TemplateInfo>)templates["JG"]).Single().templateId);
            Assert.Empty((List<TemplateInfo>)templates["GPS"]);

            Assert.True(util.UploadDwgFile(Root + "/Template/JZ", "建筑平面模板.dwg", Local("tpl.dwg", "template")));
            string template = Path.Combine(service.Folder, "建筑平面模板.dwg");
            model.DownloadTemplate(Root + "/Template/JZ/建筑平面模板.dwg", template);
            // The returned folder must end with a separator, because file names are appended to it
            // by plain concatenation.
            string dir = CommonUtil.GetLocalDwgFilePath("p1", "pk1", "s1", "JZ");
            Assert.True(model.CreateDwgFile(template, dir, "二层平面.dwg"));
            File.WriteAllText(dir + "二层平面.dwg", "edited");
            // Creating over an existing drawing keeps the old content under the name plus today's
            // date in yyyy-MM-dd in brackets, and writes a fresh copy of the template.
            Assert.True(model.CreateDwgFile(template, dir, "二层平面.dwg"));
            Assert.Equal("template", File.ReadAllText(dir + "二层平面.dwg"));
            Assert.Equal("edited", File.ReadAllText(dir + "二层平面(" + DateTime.Now.ToString("yyyy-MM-dd") + ").dwg"));
        }

        [Fact]
        public void CreateDwgFileToDBGivesBothIdsOrThrowsWithTheServerMessage()
        {
            CreateDWGModel model = new CreateDWGModel();
            Hashtable param = new Hashtable { { "projectId", "p1" }, { "projectPacketId", "pk1" }, { "projectSubitemId", "s1" },
                { "specialtyCode", "JZ" }, { "dwgFileName", "三层平面.dwg" }, { "designerUserId", "u1" }, { "partsFlag", 2 } };
            string id = null, detailId = null;
            // Both ids come back through ref. The new file is then looked up through
            // DesignAreaModel, which ties its detail id to the returned one.
            model.CreateDwgFileToDB(param, service.Token, ref id, ref detailId);
            List<NewestDwgFile> created = new DesignAreaModel().getNewestDWGFile("p1", new[] { id }, service.Token);
            Assert.Equal(detailId, created.Single().dwgFileDetailId);
            Assert.Equal("三层平面.dwg", created.Single().dwgFileName);
            // Repeating the same name must throw a plain Exception that carries the server's
            // message.
            Exception refused = Assert.Throws<Exception>(() => model.CreateDwgFileToDB(param, service.Token, ref id, ref detailId));
            Assert.Equal("图纸名称已存在", refused.Message);
        }
    }
}
