// Stand-in for System.Data.OleDb (Mono's throws NotImplementedException): reads .xls/.xlsx
// workbooks through ExcelDataReader; see OleDbConnection.
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    internal class OleDbDataAdapter
    {
        private readonly string selectCommandText;
        private readonly string selectConnectionString;

        public OleDbDataAdapter(string selectCommandText, string selectConnectionString)
        {
            this.selectCommandText = selectCommandText;
            this.selectConnectionString = selectConnectionString;
        }

        /// <summary>
        /// Only "select * from [Name$]": the sheet's rows go into the table srcTable.
        /// </summary>
        public int Fill(DataSet dataSet, string srcTable)
        {
            string sheetName = Regex.Match(selectCommandText, @"\[(.+)\]").Groups[1].Value;
            DataTable sheet = OleDbConnection.ReadWorkbook(selectConnectionString).Tables[sheetName]
                ?? throw new ArgumentException("could not find the object '" + sheetName + "'");
            sheet.TableName = srcTable;
            dataSet.Merge(sheet);
            return sheet.Rows.Count;
        }
    }
}
