/*
 * Tests DrawFrameModel's frame list, frame edits, primary keys and reading of attribute
 * definitions from a DWG file. The first two tests use the shared in-memory server with
 * service.Token, so a frame added there stays until removeDrawFrame deletes it. The third test
 * builds its own drawing in the temp folder and uses no server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using CDCD_JasonSerielData;
using EvbeLia;
using Xunit;

namespace EvbeLia.Tests
{
    public class DrawFrameModelTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture service;
        private readonly DrawFrameModel model = new DrawFrameModel();

        public DrawFrameModelTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void FramesAreFilteredByTypeFlagUnlessDirectoriesAreAsked()
        {
            // The default call gives three seeded frames; passing true must also return one whose
            // typeFlag is 1.
            Assert.Equal(3, model.getDrawFrameAndAttributeList(service.Token).Count);
            Assert.Contains(model.getDrawFrameAndAttributeList(service.Token, true), f => f.typeFlag == 1);
        }

        [Fact]
        public void FrameIsUpdatedRemovedAndGetsNewPrimaryKeys()
        {
            // An empty id adds a new frame, whose drawSize A0 matches the suffix of the name
            // 正式图-A0.
            DrawFrame added = model.updateDrawFrameAndAttribute("", "正式图-A0", "/frames/", "abc", new List<DrawframeAttribute>(), service.Token);
            Assert.Equal("A0", added.drawSize);
            // Passing the new id back updates that same frame instead of adding another.
            DrawFrame renamed = model.updateDrawFrameAndAttribute(added.drawframeFileId, "正式图-A2", "/frames/", "abd", new List<DrawframeAttribute>(), service.Token);
            Assert.Equal(added.drawframeFileId, renamed.drawframeFileId);
            // An empty name with null attributes still returns a frame object, but its
            // drawframeFileId is null.
            Assert.Null(model.updateDrawFrameAndAttribute("", "", "/frames/", "abe", null, service.Token).drawframeFileId);

            // Removal is by name. The first call finds 正式图-A2; the second finds nothing left and
            // returns false.
            Assert.True(model.removeDrawFrame("正式图-A2", service.Token));
            Assert.False(model.removeDrawFrame("正式图-A2", service.Token));
            Assert.DoesNotContain(model.getDrawFrameAndAttributeList(service.Token), f => f.drawframeFileId == added.drawframeFileId);

            // Each call must yield a fresh, non-empty key.
            string key = model.getPrimaryKeyId();
            Assert.NotEqual("", key);
            Assert.NotEqual(key, model.getPrimaryKeyId());
        }

        [Fact]
        public void FrameFileAttributesAreRead()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dwg");
            Database db = new Database(true, true);
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                BlockTableRecord frame = new BlockTableRecord { Name = "正式图-A1" };
                bt.Add(frame);
                frame.AppendEntity(new AttributeDefinition { Tag = "图号", Prompt = "请输入图号" });
                frame.AppendEntity(new AttributeDefinition { Tag = "设计", Prompt = "设计人" });
            }
            db.SaveAs(file, DwgVersion.Current);

            // Attributes must come back in definition order as tag and prompt. A block name absent
            // from the file gives an empty list, not null.
            List<DrawframeAttribute> attributes = model.getDrawFrameAttributes(file, "正式图-A1");
            Assert.Equal(new[] { "图号:请输入图号", "设计:设计人" }, attributes.Select(a => a.attributeKey + ":" + a.attributeName).ToArray());
            Assert.Empty(model.getDrawFrameAttributes(file, "C-A3"));
            File.Delete(file);
        }
    }
}
