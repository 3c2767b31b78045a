/*
 * Tests LaytransStandardModel inside AutoCAD. Standards come from the shared fixture's service,
 * and drawings are built with the Database API, saved under a per-instance temp workspace and
 * opened as documents. Dispose closes every open document without saving before it deletes that
 * folder, so no drawing in it is still open during the delete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using CDCD_JasonSerielData;
using CDCS_Static;
using EvbeLia;
using Xunit;

namespace EvbeLia.Tests
{
    public class LaytransStandardModelTests : IClassFixture<ServiceFixture>, IDisposable
    {
        private readonly ServiceFixture service;
        private readonly LaytransStandardModel model = new LaytransStandardModel();
        private readonly string workSpace = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public LaytransStandardModelTests(ServiceFixture service)
        {
            this.service = service;
            // This overwrites the static workspace the fixture set. Every later reader sees this
            // folder until something sets it again.
            ApplicationVariable.workSpace = workSpace;
        }

        public void Dispose()
        {
            foreach (Document doc in Application.DocumentManager) doc.CloseAndDiscard();
            if (Directory.Exists(workSpace)) Directory.Delete(workSpace, true);
        }

        // opens a drawing with the given layers saved at workSpace + relative
        private Document OpenDrawing(string relative, params string[] layers)
        {
            // The relative path starts with a backslash and is appended as text, not through
            // Path.Combine. Backslashes become forward slashes only for taking the directory, so
            // the split works whatever separator the platform uses.
            string file = workSpace + relative;
            Directory.CreateDirectory(Path.GetDirectoryName(file.Replace('\\', '/')));
            // Database(true, true) builds a default drawing with no document attached. Layers are
            // added and the file is saved before DocumentManager opens it, so the model's
            // current-drawing calls see the latest opened drawing.
            Database db = new Database(true, true);
            LayerTable lt = (LayerTable)db.LayerTableId.GetObject(OpenMode.ForWrite);
            foreach (string layer in layers) lt.Add(new LayerTableRecord { Name = layer });
            db.SaveAs(file, DwgVersion.Current);
            return Application.DocumentManager.Open(file, false, "");
        }

        [Fact]
        public void SpecialtiesAndStandardsComeFromTheService()
        {
            // The seed holds specialties JZ then JG, in that order, and four standard rows.
            Assert.Equal(new[] { "JZ", "JG" }, model.getSpecialtyList(service.Token).Select(s => s.specialtyCode).ToArray());
            Assert.Equal(4, model.getLaytransStandard(service.Token).Count);
        }

        [Fact]
        public void LookupKeysAreCodePlusLayerAndTheFirstEntryWins()
        {
            // For switch type 0, keys are referSpecialtyCode and layerName joined with no
            // separator; for example, JG and WALL give JGWALL. Only the two JG keys result.
            Hashtable temp = model.calculateLaytransByLayerSwitchType(model.getLaytransStandard(service.Token), 0);
            Assert.Equal(new[] { "JGAXIS", "JGWALL" }, temp.Keys.Cast<string>().OrderBy(k => k).ToArray());
            Assert.Equal(8, ((LayTransStandrad)temp["JGWALL"]).layerColor);
        }

        [Fact]
        public void SpecialtyCodeIsTheSpFolderOfTheOpenDrawing()
        {
            OpenDrawing("\\p1\\SP01\\a.dwg");
            // Under folder SP01 the code is SP01. Under a folder named JZ it is the empty string,
            // so an ordinary specialty folder is not taken as the code.
            Assert.Equal("SP01", model.getCurrentDwgFileSpCodeByPath());
            OpenDrawing("\\p1\\JZ\\b.dwg");
            Assert.Equal("", model.getCurrentDwgFileSpCodeByPath());
        }

        [Fact]
        public void TempSwitchChangesTheLayersOfTheOpenDrawing()
        {
            Document doc = OpenDrawing("\\p1\\SP01\\c.dwg", "WALL", "AXIS", "TEXT");
            Hashtable temp = model.calculateLaytransByLayerSwitchType(model.getLaytransStandard(service.Token), 0);
            Assert.True(model.tempSwitchStandrad("JG", temp));
            LayerTable lt = (LayerTable)doc.Database.LayerTableId.GetObject(OpenMode.ForRead);
            Func<string, LayerTableRecord> layer = name => (LayerTableRecord)lt[name].GetObject(OpenMode.ForRead);
            // After the JG switch, WALL is off with colour 8 and AXIS is on with colour 1. TEXT
            // has no entry in the table and is expected to stay at colour 7.
            Assert.True(layer("WALL").IsOff);
            Assert.Equal(8, layer("WALL").Color.ColorIndex);
            Assert.False(layer("AXIS").IsOff);
            Assert.Equal(1, layer("AXIS").Color.ColorIndex);
            Assert.Equal(7, layer("TEXT").Color.ColorIndex);
            // An empty table makes the switch return false.
            Assert.False(model.tempSwitchStandrad("JG", new Hashtable()));
        }
    }
}
