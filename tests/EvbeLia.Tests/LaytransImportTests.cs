/*
 * Tests the import of a layer-standard workbook that is copied beside the test assembly. ExcelToDS
 * reads one sheet into a DataSet, and updateLaytransStandard uploads the rows under the token of
 * the shared ServiceFixture. Standards reads back what the service holds for one layer specialty
 * as sorted strings, so whole sets are compared regardless of order.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using EvbeLia;
using Xunit;

namespace EvbeLia.Tests
{
    public class LaytransImportTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture service;
        private readonly LaytransStandardModel model = new LaytransStandardModel();
        // sheet 图层标准: 图层 | 颜色 (2 columns) | 临时切换 (2) | 正式切换 (2), the row below naming 建筑 and 结构 in each group
        private readonly string workbook = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LayerStandard.xlsx");

        public LaytransImportTests(ServiceFixture service)
        {
            this.service = service;
            // getSpecialtyList is called once per test instance, before any import runs. Its
            // return value is not kept here.
            model.getSpecialtyList(service.Token);
        }

        // the stand-in's standards of a layer specialty as "refer layer switchType switch color"
        private string[] Standards(string layerSpecialtyCode)
        {
            // Fields are joined in this order: referSpecialtyCode, layerName, layerSwitchType,
            // layerSwitch, layerColor. So "JG WALL 0 0 8" reads as refer code JG, layer WALL,
            // switch type 0, switch 0, colour 8.
            return model.getLaytransStandard(service.Token).Where(s => s.layerSpecialtyCode == layerSpecialtyCode)
                .Select(s => string.Join(" ", s.referSpecialtyCode, s.layerName, s.layerSwitchType, s.layerSwitch, s.layerColor))
                .OrderBy(s => s).ToArray();
        }

        [Fact]
        public void SheetReadsAsTheAceProviderAnswersIt()
        {
            DataTable table = model.ExcelToDS(workbook, "图层标准$").Tables["table"];
            // Only the first row becomes column names. The second column of each two-column group
            // has an empty header, so the provider names it F plus its 1-based position: F3, F5
            // and F7.
            Assert.Equal(new[] { "图层", "颜色", "F3", "临时切换", "F5", "正式切换", "F7" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(3, table.Rows.Count);
        }

        [Fact]
        public void ImportUploadsTempAndFormalStandardsOfBothReferredSpecialties()
        {
            // Eight rows are expected: two layers, times the two referred specialties JZ and JG,
            // times switch types 0 and 1.
            Assert.True(model.updateLaytransStandard(workbook, "图层标准$", "SN", "暖通", service.Token));
            Assert.Equal(new[]
            {
                "JG AXIS 0 1 3", "JG AXIS 1 1 3", "JG WALL 0 0 8", "JG WALL 1 1 8",
                "JZ AXIS 0 0 1", "JZ AXIS 1 1 1", "JZ WALL 0 1 7", "JZ WALL 1 0 7",
            }, Standards("SN"));
        }

        [Fact]
        public void SheetMissingFromTheWorkbookUploadsNothing()
        {
            // A sheet name the workbook lacks gives a DataSet with no tables. The import must then
            // return false and leave nothing stored for DQ.
            Assert.Empty(model.ExcelToDS(workbook, "Sheet1$").Tables);
            Assert.False(model.updateLaytransStandard(workbook, "Sheet1$", "DQ", "电气", service.Token));
            Assert.Empty(Standards("DQ"));
        }
    }
}
