// Plain stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.ApplicationServices): the host's
// open documents and system variables, only the members the project's code calls.
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class Application
    {
        private static readonly Dictionary<string, object> systemVariables = new Dictionary<string, object> { { "IMAGEFRAME", (short)1 } };

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        public static object TryGetSystemVariable(string name)
        {
            object value;
            return systemVariables.TryGetValue(name, out value) ? value : null;
        }

        public static void SetSystemVariable(string name, object value)
        {
            object old = TryGetSystemVariable(name);
            systemVariables[name] = old == null ? value : Convert.ChangeType(value, old.GetType());
        }
    }

    public class DocumentCollection : IEnumerable<Document>
    {
        private readonly List<Document> documents = new List<Document>();

        public Document MdiActiveDocument { get; set; }

        /// <summary>
        /// Opens the drawing file and makes it the active document.
        /// </summary>
        public Document Open(string fileName, bool forReadOnly, string password)
        {
            Database database = new Database(false, true);
            database.ReadDwgFile(fileName, FileShare.ReadWrite, false, password);
            Document doc = new Document(this, database);
            documents.Add(doc);
            MdiActiveDocument = doc;
            return doc;
        }

        internal void Remove(Document doc)
        {
            documents.Remove(doc);
            if (MdiActiveDocument == doc) MdiActiveDocument = documents.Count > 0 ? documents[documents.Count - 1] : null;
        }

        public IEnumerator<Document> GetEnumerator() => documents.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Document : IDisposable
    {
        private readonly DocumentCollection owner;

        internal Document(DocumentCollection owner, Database database)
        {
            this.owner = owner;
            Database = database;
        }

        public Database Database { get; }
        public string Name => Database.Filename;
        public bool IsActive => owner.MdiActiveDocument == this;

        public IDisposable LockDocument()
        {
            return new DocumentLock();
        }

        public void CloseAndSave(string fileName)
        {
            Database.SaveAs(fileName, DwgVersion.Current);
            owner.Remove(this);
        }

        public void CloseAndDiscard()
        {
            owner.Remove(this);
        }

        public void Dispose() { }

        private class DocumentLock : IDisposable
        {
            public void Dispose() { }
        }
    }
}
