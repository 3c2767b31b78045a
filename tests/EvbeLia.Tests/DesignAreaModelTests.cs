/*
 * Exercises DesignAreaModel's project queries and DWG uploads against the in-memory server and the
 * NAS folder under service.Folder. The getter test walks the seeded chain: project p1, packet pk1,
 * batch bt1, type t1 and subitem s1. It then repeats every call with a token the server never
 * issued, and each call must give null. The upload tests check both the server's version records
 * and which files remain on the NAS. Records written by one test stay visible to the others,
 * because the fixture is shared by the class.
 */
using System;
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
    public class DesignAreaModelTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture service;
        private readonly DesignAreaModel model = new DesignAreaModel();

        public DesignAreaModelTests(ServiceFixture service)
        {
            this.service = service;
        }

        /// <summary>
        /// Keeps drawing ids in the order the model returns them, so the asserts check order as
        /// well as membership.
        /// </summary>
        private static string[] Ids(List<DesignAreaFile> files)
        {
            return files.Select(f => f.dwgFileId).ToArray();
        }

        [Fact]
        public void GettersGiveTheRecordsOrNullOnANonOkCode()
        {
            string tk = service.Token;
            Assert.Equal("pk1", model.getProjectPacketByProjectID("p1", tk).Single().projectPacketId);
            Assert.Equal("bt1", model.getProjectBatchByProjectPacketId("pk1", tk).Single().projectBatchId);
            Assert.Equal("t1", model.GetSubitemType(tk).Single().typeId);
            Assert.Equal("s1", model.getProjectSubitemByProjectBatchId("pk1", "bt1", "t1", tk).Single().projectSubitemId);
            Assert.Equal(new[] { "JZ", "JG" }, model.getProjectSpecialtyByProjectId("p1", tk).Select(s => s.specialtyCode));
            // The same subitem yields different seeded files for different specialty arrays and
            // int arguments. JZ/JG with 0,0 gives f1, f2 and f5. JZ alone with 1,1 gives f3. JG
            // alone with 0,1 gives f4.
            Assert.Equal(new[] { "f1", "f2", "f5" }, Ids(model.getProjectSubitemFileList("s1", new[] { "JZ" }, new[] { "JG" }, 0, 0, tk)));
            Assert.Equal(new[] { "f3" }, Ids(model.getProjectSubitemFileList("s1", new[] { "JZ" }, new string[0], 1, 1, tk)));
            Assert.Equal(new[] { "f4" }, Ids(model.getProjectSubitemFileList("s1", new string[0], new[] { "JG" }, 0, 1, tk)));
            // The New variant with user u2 narrows the JZ and JG files down to f5 alone.
            Assert.Equal(new[] { "f5" }, Ids(model.getProjectSubitemFileListNew("s1", new[] { "JZ", "JG" }, new string[0], 0, 0, "u2", tk)));
            Assert.Equal("d7", model.getNewestDWGFile("p1", new[] { "f4" }, tk).Single().dwgFileDetailId);
            Assert.Equal(new[] { "f1", "f2", "f5" }, Ids(model.getFileListOfDesignArea("p1", "pk1", tk)));

            // Server.Handle answers any unknown token with code 401 before a route runs, so each
            // getter below must give null.
            const string bad = "not-a-token";
            Assert.Null(model.getProjectPacketByProjectID("p1", bad));
            Assert.Null(model.getProjectBatchByProjectPacketId("pk1", bad));
            Assert.Null(model.GetSubitemType(bad));
            Assert.Null(model.getProjectSubitemByProjectBatchId("pk1", "bt1", "t1", bad));
            Assert.Null(model.getProjectSpecialtyByProjectId("p1", bad));
            Assert.Null(model.getProjectSubitemFileList("s1", new[] { "JZ" }, new string[0], 0, 0, bad));
            Assert.Null(model.getProjectSubitemFileListNew("s1", new[] { "JZ" }, new string[0], 0, 0, "u1", bad));
            Assert.Null(model.getNewestDWGFile("p1", new[] { "f1" }, bad));
            Assert.Null(model.getFileListOfDesignArea("p1", "pk1", bad));
        }

        [Fact]
        public void OverwriteUploadRecordsTheVersionAndDeletesTheOldOnesFromTheNas()
        {
            // url is the NAS folder for s1's JZ specialty. Files landing there are checked through
            // service.Folder/nas/p1/pk1/s1/JZ/.
            string tk = service.Token, url = CommonUtil.GetServerDwgFileUrl("p1", "pk1", "s1", "JZ");
            string local = Path.Combine(service.Folder, "一层平面.dwg"), nas = service.Folder + "/nas/p1/pk1/s1/JZ/";
            File.WriteAllText(local, "temporary");
            DesignAreaFile file = new DesignAreaFile { localPath = local, projectId = "p1", projectPacketId = "pk1", dwgFileId = "f1",
                dwgFileDetailId = "d3", dwgFileName = "一层平面.dwg", specialtyCode = "JZ" };
            // The first upload passes false, true and remark 临时, and must leave f1_2_1.dwg on the
            // NAS.
            Assert.Equal(CommonConstant.UPLOAD_SUCCESS_FLAG, model.uploadDesignFile(file, 2, DateTime.Now, url, CommonUtil.GetServerDwgFileName("f1", 2, 1), false, true, "临时", tk, null));
            Assert.True(File.Exists(nas + "f1_2_1.dwg"));

            // The next upload has to build on the detail the server just recorded, so f1's newest
            // detail id is fetched instead of reusing d3.
            file.dwgFileDetailId = model.getNewestDWGFile("p1", new[] { "f1" }, tk).Single().dwgFileDetailId;
            File.WriteAllText(local, "formal");
            // With the flags swapped to true, false, f1_3_0.dwg must hold the new content, and the
            // earlier f1_2_1.dwg must be gone from the NAS.
            Assert.Equal(CommonConstant.UPLOAD_SUCCESS_FLAG, model.uploadDesignFile(file, 2, DateTime.Now, url, CommonUtil.GetServerDwgFileName("f1", 3, 0), true, false, "正式", tk, null));
            Assert.Equal("formal", File.ReadAllText(nas + "f1_3_0.dwg"));
            Assert.False(File.Exists(nas + "f1_2_1.dwg"));
            FileHistoryModel history = new FileHistoryModel();
            // The history must list versions 1, 2 and 3 in that order, with no temporary versions
            // left for f1.
            Assert.Equal(new[] { 1, 2, 3 }, history.getFileHistoryVerList("p1", "f1", tk).Select(v => v.currentVersion));
            Assert.Empty(history.getFileTempHistoryVerList("p1", "f1", tk));
        }

        [Fact]
        public void ARefusedRecordRemovesTheUploadedCopy()
        {
            string local = Path.Combine(service.Folder, "基础平面.dwg");
            File.WriteAllText(local, "plan");
            // nope is not a seeded detail id, so the upload's record is expected to be refused.
            DesignAreaFile file = new DesignAreaFile { localPath = local, projectId = "p1", projectPacketId = "pk1", dwgFileId = "f4",
                dwgFileDetailId = "nope", dwgFileName = "基础平面.dwg", specialtyCode = "JG" };
            string url = CommonUtil.GetServerDwgFileUrl("p1", "pk1", "s1", "JG");
            // The JG folder the upload created stays on the NAS, but the copied f2_1_1.dwg must
            // have been deleted.
            Assert.Equal(MessageConstant.MESSAGE_I_005, model.uploadDesignFile(file, 1, DateTime.Now, url, "f2_1_1.dwg", false, true, "", service.Token, null));
            Assert.True(Directory.Exists(service.Folder + "/nas/p1/pk1/s1/JG"));
            Assert.False(File.Exists(service.Folder + "/nas/p1/pk1/s1/JG/f2_1_1.dwg"));

            // With the valid detail d7 but run inside service.WithoutService, the upload must
            // still return MESSAGE_I_005 and leave no f4_1_1.dwg.
            file.dwgFileDetailId = "d7";
            service.WithoutService(() => Assert.Equal(MessageConstant.MESSAGE_I_005, model.uploadDesignFile(file, 1, DateTime.Now, url, "f4_1_1.dwg", false, true, "", service.Token, null)));
            Assert.False(File.Exists(service.Folder + "/nas/p1/pk1/s1/JG/f4_1_1.dwg"));
        }
    }
}
