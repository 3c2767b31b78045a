// Plain stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): raster images and
// their definitions, only the members the project's code calls. An image is an entity saved in the
// drawing's JSON form, placed by its orientation; nothing is loaded or rendered.
using Newtonsoft.Json;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class RasterImageDef : DBObject
    {
        public string SourceFileName { get; set; }

        /// <summary>
        /// The stand-in renders nothing, so there is nothing to load.
        /// </summary>
        public void Load() { }

        /// <summary>
        /// a null id if the database has no image dictionary yet
        /// </summary>
        public static ObjectId GetImageDictionary(Database database)
        {
            return new ObjectId(database, database.imageDictionary);
        }

        public static ObjectId CreateImageDictionary(Database database)
        {
            if (database.imageDictionary == 0) database.imageDictionary = database.Add(new DBDictionary()).Handle;
            return GetImageDictionary(database);
        }
    }

    public class RasterImage : Entity
    {
        [JsonProperty]
        internal long ImageDefHandle;

        [JsonIgnore]
        public ObjectId ImageDefId
        {
            get { return new ObjectId(Database, ImageDefHandle); }
            set { ImageDefHandle = value.Handle; }
        }

        public bool ShowImage { get; set; }
        public bool ImageTransparency { get; set; }
        /// <summary>
        /// lower left corner, and the image's width and height as the X and Y axes
        /// </summary>
        public Geometry.CoordinateSystem3d Orientation { get; set; }

        /// <summary>
        /// No reactors here: an image keeps its definition by handle.
        /// </summary>
        public static void EnableReactors(bool enable) { }

        public void AssociateRasterDef(RasterImageDef imageDef)
        {
            if (Database == null || imageDef.Database != Database) throw new Runtime.Exception("eNotInDatabase");
            ImageDefHandle = imageDef.Handle;
        }
    }
}
