/*
 * Saves one drawing that holds a formal A1 frame in model space, an A3 frame on a layout and an
 * ordinary block. It then checks that the StandardVerifyModel reads only the two frames, with
 * their frame types and the title-block fields mapped from their attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CDCD_JasonSerielData;
using EvbeLia;
using Xunit;

namespace EvbeLia.Tests
{
    public class StandardVerifyModelTests
    {
        [Fact]
        public void TwoFramesAreReadWithTheirTitleBlockFields()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dwg");
            Drawings.Save(file,
                new Drawings.Frame { Name = "正式图-A1", Attributes = { { "建设单位", "滨江置业有限公司" }, { "图号", "JS-01" }, { "电气", "赵六" } } },
                new Drawings.Frame { Name = "C-A3", Layout = "布局1", Attributes = { { "图号", "JS-02" }, { "图名", "说明" } } },
                new Drawings.Frame { Name = "普通块" });

            // The result is sorted by block name so the checks do not depend on the order the
            // frames are read. The ordinary block is not a frame and must not appear.
            List<DrawFrameAttributeInfo> frames = new StandardVerifyModel().GetDrawFrameAttributeInfoFromDwgFile(file).OrderBy(f => f.blockName).ToList();
            Assert.Equal(new[] { "C-A3", "正式图-A1" }, frames.Select(f => f.blockName).ToArray());
            // The A3 frame on the layout has type 1, and the formal A1 frame has type 0.
            Assert.Equal(1, frames[0].drawFrameType);
            Assert.Equal("说明", frames[0].drawName);
            Assert.Equal(0, frames[1].drawFrameType);
            Assert.Equal("滨江置业有限公司", frames[1].buildUnit);
            Assert.Equal("JS-01", frames[1].drawCode);
            // The electrical attribute maps to the electrical signer field.
            Assert.Equal("赵六", frames[1].signatureElectricalUserName);
            // A frame without a drawing-name attribute leaves drawName null rather than empty.
            Assert.Null(frames[1].drawName);
            File.Delete(file);
        }
    }
}
