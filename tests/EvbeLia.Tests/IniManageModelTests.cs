/*
 * Tests IniManageModel against the shared config file from CommonUtil.GetConfigFile, and against a
 * separate temp INI for passwords. Several test classes write to that config file and to static
 * ApplicationVariable fields, so the assembly attribute turns off parallel test runs. Some tests
 * first write raw values with IniUtil and then read them back through the model, to see how it
 * handles entries it did not write itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CDCD_JasonSerielData;
using CDCS_Static;
using CDCS_Util;
using EvbeLia;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvbeLia.Tests
{
    public class IniManageModelTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each fact, so every test gets a fresh model and a
        /// fresh user key.
        /// </summary>
        private readonly IniManageModel model = new IniManageModel();
        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes. Per-user values are stored under this
        /// random key, so values left in the persistent config by earlier runs cannot make an
        /// assertion pass.
        /// </summary>
        private readonly string user = Guid.NewGuid().ToString("N");

        [Fact]
        public void WorkSpaceAndLoginNameAreKept()
        {
            model.SetWorkSpace("/tmp/ws-" + user);
            model.SetLoginName("li" + user);
            Assert.Equal("/tmp/ws-" + user, model.GetWorkSpace());
            Assert.Equal("li" + user, model.GetLoginName());
        }

        [Fact]
        public void ProjectSettingsAreKeptPerUser()
        {
            // A second user key is written as well, so a model that kept only one project slot
            // would read P2 back for the first user.
            string other = Guid.NewGuid().ToString("N");
            model.SetProjectID(user, "P1");
            model.SetProjectName(user, "一号楼");
            model.SetProjectPhaseName(user, "施工图");
            model.SetProjectID(other, "P2");
            Assert.Equal("P1", model.GetProjectID(user));
            Assert.Equal("一号楼", model.GetProjectName(user));
            Assert.Equal("施工图", model.GetProjectPhaseName(user));
            Assert.Equal("P2", model.GetProjectID(other));
        }

        [Fact]
        public void EmptyPacketOrSubitemNamesAreNotWritten()
        {
            model.WritePacketNameOfDesignArea(user, "包A");
            model.WriteSubitemNameOfFinishArea(user, "子项B");
            // An empty string and a null are written after the real names. The assertions below
            // need both writes to leave the earlier names in place.
            model.WritePacketNameOfDesignArea(user, "");
            model.WriteSubitemNameOfFinishArea(user, null);
            Assert.Equal("包A", model.GetPacketNameOfDesignArea(user));
            Assert.Equal("子项B", model.GetSubitemNameOfFinishArea(user));
            // Nothing was ever written to the PDF area for this user, so it reads back as null or
            // empty.
            Assert.True(string.IsNullOrEmpty(model.GetPacketNameOfPdfArea(user)));
        }

        [Fact]
        public void PasswordInSecretIniIsSavedReadAndDeleted()
        {
            // The secret file is named after the random user in the temp folder. It is deleted
            // only if every assertion before the delete passes.
            string secret = Path.Combine(Path.GetTempPath(), user + ".ini");
            UserInfoObj info = new UserInfoObj { userLoginName = "wang", userLoginPassword = "pw1" };
            model.SaveLoginUserInfoToSecretINI(info, secret);
            Assert.Equal("pw1", model.GetLoginUserPassFromSecretINI("wang", secret));
            model.DelLoginUserInfoFromSecretINI(info, secret);
            Assert.True(string.IsNullOrEmpty(model.GetLoginUserPassFromSecretINI("wang", secret)));
            File.Delete(secret);
        }

        [Fact]
        public void ReadSectionCountGivesZeroForMissingOrBadCounts()
        {
            model.RecordFileCount(CommonConstant.SUCCESS_FONT_FILE_COUNT, 7);
            IniUtil.WriteValue(CommonConstant.SECTION_FILE_COUNT, CommonConstant.ERR_FONT_FILE_COUNT, "x7", CommonUtil.GetConfigFile());
            IniUtil.WriteValue(CommonConstant.SECTION_FILE_COUNT, CommonConstant.ERR_PC3_FILE_COUNT, null, CommonUtil.GetConfigFile());
            // ReadSectionCount is expected to append six entries in a fixed order, starting with
            // the success font count. The stored text "x7" does not parse, and the PC3 value was
            // written as null; both give count 0 and still keep their keys.
            List<InikeyValue> counts = new List<InikeyValue>();
            model.ReadSectionCount(counts);
            Assert.Equal(6, counts.Count);
            Assert.Equal(7, counts[0].count);
            Assert.Equal(0, counts[1].count);
            Assert.Equal(CommonConstant.ERR_PC3_FILE_COUNT, counts[2].key);
            Assert.Equal(0, counts[2].count);
        }

        [Fact]
        public void ReadFileListNumbersFromOneAndSkipsBlankKeys()
        {
            string section = "FONT_" + user;
            // Keys take the form file_<index>. Index 2 is never written and index 4 is deleted, so
            // reading up to 4 yields only file_1 and file_3.
            model.RecordFileInfo(section, 1, "a.shx");
            model.RecordFileInfo(section, 3, "c.shx");
            model.RecordFileInfo(section, 4, "d.shx");
            model.DeleteKey(section, 4);
            // The list starts with one extra entry. The key assertion below expects it gone, so
            // ReadFileList must not keep earlier contents, and a count of 0 leaves the list empty.
            List<InikeyValue> files = new List<InikeyValue> { new InikeyValue() };
            model.ReadFileList(4, section, files);
            Assert.Equal(new[] { "file_1", "file_3" }, files.ConvertAll(f => f.key).ToArray());
            Assert.Equal("c.shx", files[1].value);
            model.ReadFileList(0, section, files);
            Assert.Empty(files);
        }
    }
}
