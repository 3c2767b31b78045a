// Stand-in for System.Data.OleDb (Mono's throws NotImplementedException): reads .xls/.xlsx
// workbooks through ExcelDataReader and answers as the ACE provider does with HDR=YES.
using ExcelDataReader;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    internal class OleDbConnection : IDisposable
    {
        private readonly string connectionString;
        private DataSet workbook;

        public OleDbConnection(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public void Open()
        {
            workbook = ReadWorkbook(connectionString);
        }

        public void Close()
        {
            workbook = null;
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Only the Tables schema: one row per sheet, TABLE_NAME (column 2) "Name$", TABLE_TYPE "TABLE".
        /// </summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            DataTable schemaTable = new DataTable("Tables");
            foreach (string colName in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE" })
            {
                schemaTable.Columns.Add(colName);
            }
            foreach (DataTable sheet in workbook.Tables)
            {
                schemaTable.Rows.Add(null, null, sheet.TableName, "TABLE");
            }
            return schemaTable;
        }

        /// <summary>
        /// Every sheet of the "Data Source=..." workbook as a table "Name$": the first row gives the
        /// column names, untitled columns are F1, F2, ...; a column whose values are of more than one
        /// type holds them as text.
        /// </summary>
        internal static DataSet ReadWorkbook(string connectionString)
        {
            string file = Regex.Match(connectionString, "Data Source=([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value.Trim();
            DataSet ds = new DataSet();
            using (FileStream stream = File.OpenRead(file))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    List<object[]> rows = new List<object[]>();
                    while (reader.Read())
                    {
                        rows.Add(Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue).ToArray());
                    }

                    DataTable table = ds.Tables.Add(reader.Name + "$");
                    int colCount = rows.Count > 0 ? rows[0].Length : 0;
                    for (int c = 0; c < colCount; c++)
                    {
                        string colName = rows[0][c] == null ? "" : rows[0][c].ToString();
                        List<Type> types = rows.Skip(1).Where(r => r[c] != null).Select(r => r[c].GetType()).Distinct().ToList();
                        Type type = types.Count == 1 ? types[0] : typeof(string);
                        table.Columns.Add(colName == "" ? "F" + (c + 1) : colName, type);
                    }
                    foreach (object[] row in rows.Skip(1))
                    {
                        table.Rows.Add(row.Select((v, c) => v == null ? DBNull.Value
                            : table.Columns[c].DataType == typeof(string) ? v.ToString() : v).ToArray());
                    }
                } while (reader.NextResult());
            }
            return ds;
        }
    }
}
