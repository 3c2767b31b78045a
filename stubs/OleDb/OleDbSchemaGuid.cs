// Stand-in for System.Data.OleDb (Mono's throws NotImplementedException): reads .xls/.xlsx
// workbooks through ExcelDataReader; see OleDbConnection.
namespace System.Data.OleDb
{
    internal static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
    }
}
