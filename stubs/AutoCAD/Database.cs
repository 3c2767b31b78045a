// Plain stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): only the members
// the project's code calls. A drawing file is this stand-in's own JSON form of a Database: its
// objects by handle. It draws and renders nothing.
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead, ForWrite }

    public enum DwgVersion { Current }

    public struct ObjectId
    {
        internal ObjectId(Database database, long handle)
        {
            Database = database;
            Handle = handle;
        }

        public Database Database { get; }
        public long Handle { get; }
        public bool IsNull => Handle == 0;
        public bool IsValid => !IsNull && Database != null && Database.objects.ContainsKey(Handle);

        /// <summary>
        /// The open mode is ignored and no transaction is needed here, unlike AutoCAD, which opens
        /// the object through the database's top transaction and throws when none is active.
        /// </summary>
        public DBObject GetObject(OpenMode mode)
        {
            return Database.objects[Handle];
        }
    }

    public class Database
    {
        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto, Formatting = Formatting.Indented };
        internal Dictionary<long, DBObject> objects = new Dictionary<long, DBObject>();

        // the file's JSON form
        private class DwgFile
        {
            public long BlockTable, LayerTable, LayoutDictionary, ImageDictionary;
            public List<DBObject> Objects;
        }

        private long blockTable, layerTable, layoutDictionary;
        internal long imageDictionary;
        internal string currentLayout = "Model";

        /// <summary>
        /// buildDefaultDrawing gives the block table with model and paper space, layer "0" and the
        /// layouts "Model" and "布局1"
        /// </summary>
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            // The noDocument argument is ignored, and the default drawing holds only the objects
            // built below, where AutoCAD's default drawing also holds text styles, linetypes and
            // more.
            TransactionManager = new TransactionManager(this);
            if (!buildDefaultDrawing) return;
            BlockTable bt = new BlockTable();
            blockTable = Add(bt).Handle;
            LayerTable lt = new LayerTable();
            layerTable = Add(lt).Handle;
            lt.Add(new LayerTableRecord { Name = "0" });
            DBDictionary layouts = new DBDictionary();
            layoutDictionary = Add(layouts).Handle;
            foreach (string[] names in new[] { new[] { BlockTableRecord.ModelSpace, "Model" }, new[] { BlockTableRecord.PaperSpace, "布局1" } })
            {
                ObjectId btr = bt.Add(new BlockTableRecord { Name = names[0] });
                layouts.SetAt(names[1], new Layout { LayoutName = names[1], BlockTableRecordHandle = btr.Handle });
            }
        }

        public string Filename { get; private set; }
        public TransactionManager TransactionManager { get; }
        public ObjectId BlockTableId => new ObjectId(this, blockTable);
        public ObjectId LayerTableId => new ObjectId(this, layerTable);
        public ObjectId LayoutDictionaryId => new ObjectId(this, layoutDictionary);

        public void ReadDwgFile(string fileName, FileShare fileSharing, bool allowCPConversion, string password)
        {
            if (!File.Exists(fileName)) throw new Runtime.Exception("eFileNotFound");
            DwgFile file = JsonConvert.DeserializeObject<DwgFile>(File.ReadAllText(fileName), jsonSettings);
            objects = new Dictionary<long, DBObject>();
            foreach (DBObject obj in file.Objects)
            {
                obj.Database = this;
                objects[obj.Handle] = obj;
            }
            blockTable = file.BlockTable;
            layerTable = file.LayerTable;
            layoutDictionary = file.LayoutDictionary;
            imageDictionary = file.ImageDictionary;
            Filename = fileName;
        }

        public void SaveAs(string fileName, DwgVersion version)
        {
            // Writes the JSON form and ignores the version argument, where AutoCAD writes a DWG
            // file of that version.
            DwgFile file = new DwgFile { BlockTable = blockTable, LayerTable = layerTable, LayoutDictionary = layoutDictionary, ImageDictionary = imageDictionary, Objects = objects.Values.ToList() };
            File.WriteAllText(fileName, JsonConvert.SerializeObject(file, jsonSettings));
            Filename = fileName;
        }

        public ObjectId AttachXref(string fileName, string blockName)
        {
            return AddXref(fileName, blockName, false);
        }

        public ObjectId OverlayXref(string fileName, string blockName)
        {
            return AddXref(fileName, blockName, true);
        }

        // an external reference is a block table record that names its file, a relative path being
        // taken from the drawing's folder
        private ObjectId AddXref(string fileName, string blockName, bool overlay)
        {
            string path = fileName.Replace('\\', '/');
            if (!Path.IsPathRooted(path)) path = Path.Combine(Path.GetDirectoryName(Filename.Replace('\\', '/')), path);
            if (!File.Exists(path)) throw new Runtime.Exception("eFileNotFound");
            BlockTable bt = (BlockTable)BlockTableId.GetObject(OpenMode.ForWrite);
            return bt.Add(new BlockTableRecord { Name = blockName, PathName = fileName, IsFromExternalReference = true, IsFromOverlayReference = overlay });
        }

        internal ObjectId Add(DBObject obj)
        {
            if (obj.Database != this)
            {
                obj.Database = this;
                obj.Handle = objects.Count == 0 ? 1 : objects.Keys.Max() + 1;
                objects[obj.Handle] = obj;
            }
            return obj.Id;
        }
    }

    public class TransactionManager
    {
        private readonly Database database;
        // started and not yet ended, the last on top
        internal readonly List<Transaction> open = new List<Transaction>();

        internal TransactionManager(Database database)
        {
            this.database = database;
        }

        public Transaction TopTransaction => open.LastOrDefault();

        public Transaction StartTransaction()
        {
            Transaction tr = new Transaction(database);
            open.Add(tr);
            return tr;
        }
    }

    /// <summary>
    /// Objects are changed in place; Commit and Dispose keep them as they are and end the
    /// transaction.
    /// </summary>
    public class Transaction : IDisposable
    {
        private readonly Database database;

        internal Transaction(Database database)
        {
            this.database = database;
        }

        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            return id.GetObject(mode);
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (add) database.Add(obj);
        }

        public void Commit()
        {
            database.TransactionManager.open.Remove(this);
        }

        public void Dispose()
        {
            // Ending without Commit keeps every change here, unlike AutoCAD, where disposing an
            // uncommitted transaction aborts it and undoes its changes.
            database.TransactionManager.open.Remove(this);
        }
    }

    public abstract class DBObject
    {
        [JsonProperty]
        internal long Handle;

        [JsonIgnore]
        public Database Database { get; internal set; }

        [JsonIgnore]
        public ObjectId Id => new ObjectId(Database, Handle);

        /// <summary>
        /// Both bodies are empty, so an object has no open mode here, where AutoCAD switches the
        /// object between read and write.
        /// </summary>
        public void UpgradeOpen() { }

        public void DowngradeOpen() { }
    }

    public class Entity : DBObject
    {
        public string Layer { get; set; } = "0";
    }

    /// <summary>
    /// Named records of a table, each an object of the database.
    /// </summary>
    [JsonObject]
    public abstract class SymbolTable<T> : DBObject, IEnumerable<ObjectId> where T : DBObject
    {
        [JsonProperty]
        internal Dictionary<string, long> Records = new Dictionary<string, long>();

        public bool Has(string name) => Records.ContainsKey(name);

        public ObjectId this[string name] => new ObjectId(Database, Records[name]);

        public ObjectId Add(T record)
        {
            // A record whose name is already taken replaces the old entry in the table here,
            // unlike AutoCAD, which throws for a duplicate record name.
            ObjectId id = Database.Add(record);
            Records[Name(record)] = id.Handle;
            return id;
        }

        protected abstract string Name(T record);

        public IEnumerator<ObjectId> GetEnumerator() => Records.Values.Select(h => new ObjectId(Database, h)).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [JsonObject]
    public class BlockTable : SymbolTable<BlockTableRecord>
    {
        protected override string Name(BlockTableRecord record) => record.Name;
    }

    [JsonObject]
    public class LayerTable : SymbolTable<LayerTableRecord>
    {
        protected override string Name(LayerTableRecord record) => record.Name;
    }

    public class LayerTableRecord : DBObject
    {
        public string Name { get; set; }
        public bool IsOff { get; set; }
        public Colors.Color Color { get; set; } = Colors.Color.FromColorIndex(Colors.ColorMethod.ByAci, 7);
    }

    [JsonObject]
    public class BlockTableRecord : DBObject, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        public const string PaperSpace = "*Paper_Space";

        [JsonProperty]
        internal List<long> Entities = new List<long>();

        public string Name { get; set; }
        public string PathName { get; set; }
        public bool IsFromExternalReference { get; set; }
        public bool IsFromOverlayReference { get; set; }

        public ObjectId AppendEntity(Entity entity)
        {
            ObjectId id = Database.Add(entity);
            Entities.Add(id.Handle);
            return id;
        }

        public IEnumerator<ObjectId> GetEnumerator() => Entities.Select(h => new ObjectId(Database, h)).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BlockReference : Entity
    {
        [JsonProperty]
        internal long BlockTableRecordHandle;

        [JsonProperty]
        internal List<long> Attributes = new List<long>();

        [JsonConstructor]
        private BlockReference() { }

        public BlockReference(Geometry.Point3d position, ObjectId blockTableRecord)
        {
            Position = position;
            BlockTableRecordHandle = blockTableRecord.Handle;
        }

        public Geometry.Point3d Position { get; set; }
        public Geometry.Scale3d ScaleFactors { get; set; } = new Geometry.Scale3d(1, 1, 1);
        public double Rotation { get; set; }
        [JsonIgnore]
        public ObjectId BlockTableRecord => new ObjectId(Database, BlockTableRecordHandle);
        [JsonIgnore]
        public string Name => ((BlockTableRecord)BlockTableRecord.GetObject(OpenMode.ForRead)).Name;
        [JsonIgnore]
        public AttributeCollection AttributeCollection => new AttributeCollection(this);
    }

    public class AttributeCollection : IEnumerable<ObjectId>
    {
        private readonly BlockReference owner;

        internal AttributeCollection(BlockReference owner)
        {
            this.owner = owner;
        }

        public ObjectId AppendAttribute(AttributeReference attribute)
        {
            ObjectId id = owner.Database.Add(attribute);
            owner.Attributes.Add(id.Handle);
            return id;
        }

        public IEnumerator<ObjectId> GetEnumerator() => owner.Attributes.Select(h => new ObjectId(owner.Database, h)).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AttributeReference : Entity
    {
        public string Tag { get; set; }
        public string TextString { get; set; }
    }

    public class AttributeDefinition : Entity
    {
        public string Tag { get; set; }
        public string Prompt { get; set; }
        public string TextString { get; set; }
    }

    public struct DBDictionaryEntry
    {
        internal DBDictionaryEntry(string key, ObjectId value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }
        public ObjectId Value { get; }
    }

    [JsonObject]
    public class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        [JsonProperty]
        internal Dictionary<string, long> Entries = new Dictionary<string, long>();

        public bool Contains(string key) => Entries.ContainsKey(key);

        public ObjectId GetAt(string key) => new ObjectId(Database, Entries[key]);

        public ObjectId SetAt(string key, DBObject value)
        {
            ObjectId id = Database.Add(value);
            Entries[key] = id.Handle;
            return id;
        }

        public IEnumerator<DBDictionaryEntry> GetEnumerator() => Entries.Select(e => new DBDictionaryEntry(e.Key, new ObjectId(Database, e.Value))).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Layout : DBObject
    {
        [JsonProperty]
        internal long BlockTableRecordHandle;

        public string LayoutName { get; set; }
        [JsonIgnore]
        public ObjectId BlockTableRecordId => new ObjectId(Database, BlockTableRecordHandle);
    }

    /// <summary>
    /// The layouts of the active document's database.
    /// </summary>
    public class LayoutManager
    {
        private readonly Database database;

        private LayoutManager(Database database)
        {
            this.database = database;
        }

        public static LayoutManager Current => new LayoutManager(ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database);

        public string CurrentLayout
        {
            get { return database.currentLayout; }
            set
            {
                if (!GetLayoutId(value).IsValid) throw new Runtime.Exception("eKeyNotFound");
                database.currentLayout = value;
            }
        }

        /// <summary>
        /// a null id if there is no such layout
        /// </summary>
        public ObjectId GetLayoutId(string name)
        {
            DBDictionary layouts = (DBDictionary)database.LayoutDictionaryId.GetObject(OpenMode.ForRead);
            return layouts.Contains(name) ? layouts.GetAt(name) : default(ObjectId);
        }
    }
}
