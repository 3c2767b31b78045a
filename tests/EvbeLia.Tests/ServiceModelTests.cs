/*
 * Signs in, then drives each service-backed model against the shared fixture, using the fixture's
 * token for every call after sign-in. Each test checks a good result and, where there is one, a
 * failing case: a wrong password, a mismatched checksum, a bad token or an unknown file id. Some
 * results are read back from the fixture server's stored records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CDCD_JasonSerielData;
using CDCS_Util;
using EvbeLia;
using Xunit;

namespace EvbeLia.Tests
{
    public class ServiceModelTests : IClassFixture<ServiceFixture>
    {
        /// <summary>
        /// One fixture instance is shared by every test in the class, so records that one test
        /// changes stay changed for the tests that run after it.
        /// </summary>
        private readonly ServiceFixture service;

        public ServiceModelTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void SignInGivesTokenRolesAndUserOrTheReason()
        {
            LoginModel model = new LoginModel();
            // The Hashtable result carries verifyflag "0" on success along with a token, a role
            // list and user details. On failure verifyflag is "1" and the reason is under
            // ErrorInfo.
            Hashtable ok = model.loginVertify("zhangsan", "123456");
            Assert.Equal("0", ok["verifyflag"]);
            Assert.False(string.IsNullOrEmpty(((TokenInfo)ok["tokeninfo"]).access_token));
            Assert.Equal("designer", ((List<StaticRole>)ok["staticrole"])[0].roleCode);
            Assert.Equal("张三", ((UserInfo)ok["userinfo"]).userDisplayName);

            Hashtable wrong = model.loginVertify("zhangsan", "000000");
            Assert.Equal("1", wrong["verifyflag"]);
            Assert.Equal("密码错误", wrong["ErrorInfo"]);
            // An unknown user gets its own message, different from the wrong-password one.
            Assert.Equal("用户不存在", model.loginVertify("nobody", "123456")["ErrorInfo"]);
        }

        [Fact]
        public void ConfigFileIsListedDownloadedAndChecked()
        {
            ConfigInfoModel model = new ConfigInfoModel();
            List<ConfigFileInfo> files = model.GetConfigFileList(service.Token);
            // The list order is asserted, so files[0] is acad.pgp below.
            Assert.Equal(new[] { "acad.pgp", "cdc.ctb" }, files.Select(f => f.fileName).ToArray());

            // A fresh GUID folder keeps downloads from colliding with other runs.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            ConfigFileInfo pgp = files[0];
            string error = null;
            Assert.True(model.DownLoadConfig(folder, pgp.fileName, pgp.configInfoId, pgp.md5, service.Token, ref error));
            Assert.Equal("L, *LINE\nC, *CIRCLE\n", File.ReadAllText(Path.Combine(folder, "acad.pgp")));

            File.WriteAllText(Path.Combine(folder, "acad.pgp"), "old");
            // Passing the second file's MD5 for the first file's content makes the checksum
            // comparison fail, so the call returns false and fills error through the ref
            // parameter.
            Assert.False(model.DownLoadConfig(folder, pgp.fileName, pgp.configInfoId, files[1].md5, service.Token, ref error));
            Assert.Equal("网络传输过程丢失数据", error);
            // A failed check must leave the existing local file untouched.
            Assert.Equal("old", File.ReadAllText(Path.Combine(folder, "acad.pgp")));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void FileHistoryTemporaryVersionsAndBaselines()
        {
            FileHistoryModel model = new FileHistoryModel();
            // Versions of f1 are split into formal (d1, d3) and temporary (d2) lists, and only d1
            // belongs to baseline pk1.
            Assert.Equal(new[] { "d1", "d3" }, model.getFileHistoryVerList("p1", "f1", service.Token).Select(v => v.dwgFileDetailId).ToArray());
            Assert.Equal(new[] { "d2" }, model.getFileTempHistoryVerList("p1", "f1", service.Token).Select(v => v.dwgFileDetailId).ToArray());
            Assert.Equal(new[] { "d1" }, model.getBaseLineFileListByDwgFileId("p1", "pk1", "f1", service.Token).Select(v => v.dwgFileDetailId).ToArray());
            // A token the service does not accept gives null rather than an exception.
            Assert.Null(model.getFileHistoryVerList("p1", "f1", "not-a-token"));
        }

        [Fact]
        public void UpdateProvideInfoThrowsOnARefusedUpdate()
        {
            ProvideModel model = new ProvideModel();
            model.UpdateProvideInfo(new Hashtable { { "dwgFileId", "f1" }, { "provideFlag", 1 } }, service.Token);
            // The update is checked in the fixture server's first dwgFiles record.
            Assert.Equal(1, (int)service.Server.Records("dwgFiles")[0]["provideFlag"]);
            // Assert.Throws matches the exact type, so the refusal must raise System.Exception
            // itself and not a subclass.
            Assert.Throws<Exception>(() => model.UpdateProvideInfo(new Hashtable { { "dwgFileId", "nope" }, { "provideFlag", 1 } }, service.Token));
        }

        [Fact]
        public void NewestProgramVersion()
        {
            // Single also asserts that exactly one version record comes back. The call takes no
            // token.
            Assert.Equal("2.1.0", new SetupModel().getNewestProgramVersionInfo().Single().versionName);
        }

        [Fact]
        public void StandardCheckConfigsAreGrouped()
        {
            Dictionary<string, List<StandardCheckConfigsData>> configs = new SystemModel().getStandardCheckConfigs(service.Token);
            // The configs are keyed by check group, and the key order is part of the assertion.
            Assert.Equal(new[] { "FILE_CHECK", "FRAME_CHECK" }, configs.Keys.ToArray());
            Assert.Equal(2, configs["FILE_CHECK"][0].checkProcessing);
            Assert.Equal(3, configs["FRAME_CHECK"].Count);
        }
    }
}
