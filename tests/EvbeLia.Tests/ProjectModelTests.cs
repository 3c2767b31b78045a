/*
 * Calls ProjectModel, and a few related models, against the StubServer Server of a ServiceFixture
 * that this class owns. The server answers from its seed file, so ids such as p1, f2 or d3 refer
 * to the seed's records. Ids projects a result list to one string per item, keeping the server's
 * order, so whole lists compare with Assert.Equal. Many tests change server data by renaming,
 * deleting, signing or flagging, so the assertions inside each test depend on their order. Offline
 * and WithoutService point the service address at a closed port to show how a method reports a
 * failed call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using CDCD_JasonSerielData;
using CDCS_Static;
using CDCS_Util;
using EvbeLia;
using StubServer;
using Xunit;

namespace EvbeLia.Tests
{
    public class ProjectModelTests : IClassFixture<ServiceFixture>
    {
        private readonly ProjectModel model = new ProjectModel();
        private readonly ServiceFixture service;
        private readonly string token;

        public ProjectModelTests(ServiceFixture service)
        {
            this.service = service;
            // The token is read once, from the static token info the fixture's sign-in stored.
            token = service.Token;
        }

        private static string[] Ids<T>(IEnumerable<T> list, Func<T, string> id)
        {
            return list.Select(id).ToArray();
        }

        [Fact]
        public void PeopleAndRolesOfTheProject()
        {
            // The users listed for p1, pk1 and JZ must be exactly these two display names, in this
            // order.
            Assert.Equal(new[] { "张三", "李四" }, Ids(model.getProjectUserList("p1", "pk1", "JZ", token).data.LIST, u => u.userDisplayName));
            Assert.Equal(new[] { "designer", "professionalLeader", "arch-struc", "drawing" }, Ids(model.GetUserProjectRoleList("p1", "u1", token), r => r.roleCode));
            Assert.Equal(new[] { "JG" }, Ids(model.getSpecialtyListForProfessionalLeaderBySubitemId("s1"), s => s.specialtyCode));
            Assert.Equal(new[] { "s1" }, Ids(model.GetResponsibleSubitemInfo("p1", "pk1").data.LIST, s => s.projectSubitemId));
            var dynamicRole = new SubitemSpecialtyDynamicRoleExistRequestData { projectSubitemId = "s1", userId = "u1" };
            // Of the specialties of subitem s1, only JZ gives u1 a dynamic role.
            Assert.Equal(new[] { "JZ" }, model.GetSubitemSpecialtyDynamicRoleExist(dynamicRole, token));
            // A rejected token makes this method return null, not an empty list.
            Assert.Null(model.GetUserProjectRoleList("p1", "u1", "not-a-token"));
        }

        [Fact]
        public void ProjectListFiltersByYearStatusCollectedAndSearch()
        {
            // Year 0, an empty status and an empty search mean no filter. A year value, the done
            // status with the collected flag, and the search text 滨江 each narrow the list to one
            // project.
            Assert.Equal(new[] { "p1", "p2" }, Ids(model.getProjectList(0, "", false, "", token).data.LIST, p => p.projectId));
            Assert.Equal(new[] { "p2" }, Ids(model.getProjectList(2025, "", false, "", token).data.LIST, p => p.projectId));
            Assert.Equal(new[] { "p2" }, Ids(model.getProjectList(0, "done", true, "", token).data.LIST, p => p.projectId));
            Assert.Equal(new[] { "p1" }, Ids(model.getProjectList(0, "", false, "滨江", token).data.LIST, p => p.projectId));
        }

        [Fact]
        public void RenamedDrawingIsListedUnderItsNewName()
        {
            // A name already used in p1 is refused and a free one is allowed.
            // GetAllowCreateFileNames returns only the proposed names that are still free.
            Assert.False(model.getAllowRenameDWGFile("p1", "d5", "一层平面.dwg").data.OBJ);
            Assert.True(model.getAllowRenameDWGFile("p1", "d5", "二层平面图.dwg").data.OBJ);
            Assert.Equal(new[] { "三层平面.dwg" }, model.GetAllowCreateFileNames("p1", "pk1", new List<string> { "一层平面.dwg", "三层平面.dwg" }).data.LIST);

            // After d5 is renamed, its file f2 is found only under the new name.
            Assert.Equal(Server.OK, model.updateDWGFileName("p1", "d5", "二层平面图.dwg").code);
            Assert.Equal(new[] { "f2" }, Ids(model.GetFileIDByFileName("p1", "pk1", new List<string> { "二层平面图.dwg", "二层平面.dwg" }, token), f => f.dwgFileId));
            // Renaming to a taken name reports 图纸名称已存在 in data.MSG instead of throwing.
            Assert.Equal("图纸名称已存在", model.updateDWGFileName("p1", "d5", "一层平面.dwg").data.MSG);
        }

        [Fact]
        public void LogicalDeleteWithItsPermissionCheck()
        {
            // bError starts true and bAllowDel starts false, so the call must write both. User u2
            // may delete f5, and u1 may not.
            bool bError = true, bAllowDel = false;
            model.GetAllowLogicalDel("p1", "f5", "u2", ref bError, ref bAllowDel);
            Assert.False(bError);
            Assert.True(bAllowDel);
            model.GetAllowLogicalDel("p1", "f5", "u1", ref bError, ref bAllowDel);
            Assert.False(bAllowDel);
            // With the service unreachable, bError becomes true and bAllowDel is left false.
            Offline(() => model.GetAllowLogicalDel("p1", "f5", "u2", ref bError, ref bAllowDel));
            Assert.True(bError);
            Assert.False(bAllowDel);

            // After the logical delete, f5 has no latest detail, and a second delete no longer
            // answers OK.
            Assert.Equal(Server.OK, model.LogicallyDelDWG("p1", "f5").code);
            Assert.Empty(model.GetLatestDwgFileInfoByFileId("p1", "f5", token));
            Assert.NotEqual(Server.OK, model.LogicallyDelDWG("p1", "f5").code);
        }

        [Fact]
        public void DrawingListsAndDesigner()
        {
            // After the designer of f4 is set to u1, f4 shows up in u1's own list after f1 and f2.
            Assert.Equal(Server.OK, model.updDWGDesigner("p1", new[] { "f4" }, "u1", "张三", token).code);
            Assert.Equal(new[] { "f1", "f2", "f4" }, Ids(model.getMyDwgList("p1", "pk1", "s1", token), f => f.dwgFileId));
            Assert.Contains("f3", Ids(model.getSubitemDwgList("p1", "pk1", "s1", token), f => f.dwgFileId));
            // File ids are joined by commas, and one latest detail comes back for each file.
            Assert.Equal(new[] { "d3", "d7" }, Ids(model.GetLatestDwgFileInfoByFileId("p1", "f1,f4", token), f => f.dwgFileDetailId));
            Assert.Equal(new[] { "GS-01" }, Ids(model.GetSubitemFileDrawCodeOfDesignArea("p1", "s1", "JG", token), f => f.drawCode));
            Assert.Equal(new[] { "s1" }, Ids(model.getRelateSubitemList("p1", "pk1", token), s => s.projectSubitemId));
            var codes = new Dictionary<string, List<DrawCodeInfoReuse>> { { "JZ", new List<DrawCodeInfoReuse> {
                new DrawCodeInfoReuse { drawCode = "JS-01", dwgFileId = "f2" }, new DrawCodeInfoReuse { drawCode = "JS-02", dwgFileId = "f2" } } } };
            // Of the two codes offered for JZ, only JS-01 is returned.
            Assert.Equal(new[] { "JS-01" }, Ids(model.ChechDrawCodeReuse("p1", "pk1", "s1", codes, token), c => c.drawCode));
            Assert.Null(model.getMyDwgList("p1", "pk1", "s1", "not-a-token"));
        }

        [Fact]
        public void SignatureFieldsAndFilesToSign()
        {
            // SignatureCheck rejects a list holding an unknown detail id and accepts the pending
            // list. After that, nothing is left to sign for s1 and JG.
            Assert.Contains("校对", model.getSignatureFieldList().data.LIST);
            List<SignatureFileResultData> toSign = model.getProjectSignatureFileList("s1", "JG").data.LIST;
            Assert.Equal(new[] { "d7" }, Ids(toSign, f => f.dwgFileDetailId));
            Assert.False(model.SignatureCheck(new List<SignatureFileResultData> { new SignatureFileResultData { dwgFileDetailId = "nope" } }, token));
            Assert.True(model.SignatureCheck(toSign, token));
            Assert.Empty(model.getProjectSignatureFileList("s1", "JG").data.LIST);
        }

        [Fact]
        public void PdfRecordsAndThePdfArea()
        {
            var pdf = new List<CreateDdfData> { new CreateDdfData { fileName = "一层平面-1.pdf", pdfFileUrl = "/pdf/new.pdf" } };
            // A PDF is recorded for f1 and d3, and an unknown file id gives false.
            Assert.True(model.CreateDwgPDF(new CreatePdfValueVO { projectID = "p1", dwgFileId = "f1", dwgFileDetailId = "d3", pdfs = pdf }, token));
            Assert.False(model.CreateDwgPDF(new CreatePdfValueVO { projectID = "p1", dwgFileId = "nope", pdfs = pdf }, token));
            Assert.Equal(new[] { "一层平面-1.pdf" }, Ids(model.getBasePDFInfo("p1", "f1", "d3", token), p => p.fileName));
            Assert.Equal(new[] { "pdf1" }, Ids(model.getQMPDFInfo("p1", "f1", "d3", token), p => p.pdfFileId));

            var plot = new IsPdfAllowedPlotedInfo { projectId = "p1", dwgFileId = "f2" };
            // These two methods are static. Plotting f2 to the PDF area is allowed until its PDFs
            // are recorded, and then refused. With the service down, the check gives null and the
            // insert gives false.
            Assert.True(ProjectModel.IsAllowedPlotDwgToPdfArea(plot).isAllowed);
            Assert.True(ProjectModel.InsertToDbAfterPlotedToPdfAaea(new DataOfDwgPlotedToPDFArea { projectId = "p1", dwgFileId = "f2", pdfs = pdf }));
            Assert.False(ProjectModel.IsAllowedPlotDwgToPdfArea(plot).isAllowed);
            service.WithoutService(() =>
            {
                Assert.Null(ProjectModel.IsAllowedPlotDwgToPdfArea(plot));
                Assert.False(ProjectModel.InsertToDbAfterPlotedToPdfAaea(new DataOfDwgPlotedToPDFArea { projectId = "p1", dwgFileId = "f1", pdfs = pdf }));
            });

            var area = new List<PDFDrawFileData>();
            bool bError = true;
            string roleCode = null;
            // The area list is filled in place, and roleCode receives the caller's role in s1.
            model.GetFileListForPdfArea(area, "s1", token, ref bError, ref roleCode);
            Assert.False(bError);
            Assert.Equal("designer", roleCode);
            Assert.Equal(new[] { "基础平面.pdf", "一层平面-1.pdf" }, Ids(area, p => p.fileName));

            // BatchRemovePdf takes PDF ids joined by commas. Removing the same ids a second time
            // gives false.
            string ids = string.Join(",", area.Select(p => p.pdfFileId));
            Assert.True(model.BatchRemovePdf("p1", ids));
            Assert.False(model.BatchRemovePdf("p1", ids));
            // The list is cleared before the second read, so the empty result comes from that read
            // alone.
            area.Clear();
            model.GetFileListForPdfArea(area, "s1", token, ref bError, ref roleCode);
            Assert.Empty(area);
        }

        [Fact]
        public void FinishedFlags()
        {
            // Ids are joined by commas, and a single unknown id makes the call give false.
            Assert.True(model.updateDrawsFinishedFlag("p1", "f2", "", token));
            Assert.False(model.updateDrawsFinishedFlag("p1", "f2,nope", "", token));
            Assert.Equal(new[] { "d3" }, Ids(model.updateFinishedFlagByProfessionalLeader("p1", new[] { "d3" }, token), f => f.dwgFileDetailId));
            // The third argument selects which finished files come back: 2 gives f1 and f2, and 1
            // gives f3.
            Assert.Equal(new[] { "f1", "f2" }, Ids(model.GetFinishedFileList("s1", new[] { "JZ" }, 2, token), f => f.dwgFileId));
            Assert.Equal(new[] { "f3" }, Ids(model.GetFinishedFileList("s1", new[] { "JZ" }, 1, token), f => f.dwgFileId));
            Assert.Equal(new[] { "f1", "f2", "f3", "f4" }, Ids(model.GetFileListOfFininshed("p1", "pk1", token), f => f.dwgFileId));
            Assert.Null(model.GetFinishedFileList("s1", new[] { "JZ" }, 2, "not-a-token"));
        }

        [Fact]
        public void ExternalReferences()
        {
            // f4, with md5 m4, is linked to main detail d5, and an unknown file id gives false.
            // The relation list then holds f1 with m1 and f4 with m4.
            Assert.True(model.CreateDwgFileExternalReferenceRelation(new RefMainDrawData { dwgFileId = "f4", md5 = "m4" }, "d5", "p1", token));
            Assert.False(model.CreateDwgFileExternalReferenceRelation(new RefMainDrawData { dwgFileId = "nope" }, "d5", "p1", token));
            Assert.Equal(new[] { "f1:m1", "f4:m4" }, Ids(model.GetRefRelationList("p1", new List<string> { "d5" }, token), r => r.dwgFileId + ":" + r.md5));
            Assert.Equal(new[] { "d3", "d7" }, Ids(model.GetRefDetailInfo("p1", "d5", token), r => r.dwgFileDetailId));

            var refInfo = new List<DwgFileExternalRefInfo>();
            var files = new List<DesignFileListResultData>();
            bool bError = true;
            // Both lists are filled in place.
            model.GetDwgFileExternalRefInfo(new GetDwgRelateFileInfoPara { projectId = "p1", dwgFileDetailId = "d5" }, token, ref bError, refInfo, files);
            Assert.False(bError);
            Assert.Equal(new[] { "f1", "f4" }, Ids(files, f => f.dwgFileId));
            Assert.Equal(new[] { "d6" }, Ids(refInfo, r => r.dwgFileDetailId));
            // For an unknown detail, both lists end up empty and bError stays false, so an empty
            // answer does not count as an error.
            model.GetDwgFileExternalRefInfo(new GetDwgRelateFileInfoPara { projectId = "p1", dwgFileDetailId = "nope" }, token, ref bError, refInfo, files);
            Assert.False(bError);
            Assert.Empty(refInfo);
            Assert.Empty(files);

            Assert.Equal(new[] { "f1", "f3" }, Ids(model.GetDesignXrefInfoList("p1", "u1", new List<string> { "f1", "f3" }), f => f.dwgFileId));
            Assert.Equal(new[] { "f3" }, Ids(model.GetFormalXrefInfoList("p1", "u1", new List<string> { "f3" }), f => f.dwgFileId));
        }

        [Fact]
        public void BaselineIsCreatedFoundAndGivenDrawings()
        {
            string errMsg;
            // On success, CreateBaseLine returns a single entry carrying the new id and sets
            // errMsg to null.
            string id = model.CreateBaseLine("p1", "pk1", "JZ", "送审基准", "u1", "张三", out errMsg).Single().baseLineId;
            Assert.Null(errMsg);
            Assert.Equal(id, model.GetLatestBaseLine("p1", "pk1", "JZ").Single().baseLineId);
            Assert.True(model.SetBaseLineDwgs(id, "p1", "pk1", "u1", new List<string> { "f1", "f4" }));
            // An unknown baseline id gives false.
            Assert.False(model.SetBaseLineDwgs("nope", "p1", "pk1", "u1", new List<string> { "f1" }));
            Assert.Equal(new[] { "d1", "d3" }, Ids(new FileHistoryModel().getBaseLineFileListByDwgFileId("p1", "pk1", "f1", token), v => v.dwgFileDetailId));

            // A second baseline with the same name returns null and puts 基线名称已存在 in errMsg.
            Assert.Null(model.CreateBaseLine("p1", "pk1", "JZ", "送审基准", "u1", "张三", out errMsg));
            Assert.Equal("基线名称已存在", errMsg);
        }

        // runs the call with the service address pointing at a closed port, so its reply is empty
        private static void Offline(Action call)
        {
            // The current address is read first so it can be written back afterwards.
            string config = CommonUtil.GetConfigFile();
            string url = IniUtil.ReadValue(CommonConstant.COMMOM_SECTION, CommonConstant.SERVICE_URL_KEY, config);
            // Binding to port 0 lets the OS pick a free port. The listener stops at once, so
            // nothing listens there while the call runs.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            IniUtil.WriteValue(CommonConstant.COMMOM_SECTION, CommonConstant.SERVICE_URL_KEY, "http://127.0.0.1:" + port + "/", config);
            // The old address goes back in finally, even if the call throws, because every later
            // test reads the same config file.
            try { call(); }
            finally { IniUtil.WriteValue(CommonConstant.COMMOM_SECTION, CommonConstant.SERVICE_URL_KEY, url, config); }
        }
    }
}
