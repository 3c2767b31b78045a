/*
 * Checks how ImportDwgModel splits a path into file name and folder, in which order it raises
 * PropertyChanged, and that an empty file name throws. The handler logs each property name
 * together with IsOK and ErrInfo as read at that moment. So the expected strings show that
 * SetErrInfo raises IsOK, already False, before ErrInfo is filled in.
 */
using System;
using System.Collections.Generic;
using EvbeLia;
using Xunit;

namespace EvbeLia.Tests
{
    public class ImportDwgModelTests
    {
        [Fact]
        public void NewNameAndPathNameComeFromThePath()
        {
            ImportDwgModel model = new ImportDwgModel("/data/in/一层平面.dwg", ImportDrawType.Part);
            Assert.Equal("一层平面.dwg", model.NewName);
            Assert.Equal("/data/in/", model.PathName);
            Assert.Equal(ImportDrawType.Part, model.ImportDrawType);
        }

        [Fact]
        public void ChangesAreNotifiedAndSetErrInfoFailsFirst()
        {
            ImportDwgModel model = new ImportDwgModel("/a/b.dwg", ImportDrawType.General);
            List<string> changed = new List<string>();
            model.PropertyChanged += (s, e) => changed.Add(e.PropertyName + ":" + model.IsOK + ":" + model.ErrInfo);
            model.ImportDrawType = ImportDrawType.Part;
            model.SetErrInfo("重名");
            Assert.Equal(new[] { "ImportDrawType::", "IsOK:False:", "ErrInfo:False:重名" }, changed.ToArray());
        }

        [Fact]
        public void EmptyFileNameThrows()
        {
            Assert.Throws<ArgumentNullException>(() => new ImportDwgModel("", ImportDrawType.General));
        }
    }
}
