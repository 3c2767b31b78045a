/*
 * Fetches specialties and layer-translation standards from remote services, turns them into
 * lookups, switches drawing layers, and imports a standard from an Excel sheet back to the server.
 * The import path runs updateLaytransStandard, then ExcelToDS, then getLaytransStandradByDateSet,
 * which uses getSPCodeBySPName, and ends with CooperationSystemAPI.updateLaytransStandard. The
 * specialtyList field is shared state. getSpecialtyList fills it and the Excel parser reads
 * specialty codes from it, so getSpecialtyList must run first or every imported record gets an
 * empty referSpecialtyCode. The switch path runs getLaytransStandard, then
 * calculateLaytransByLayerSwitchType to build a keyed table, and then a switch method hands that
 * table to CADUtil.changeLayer.
 */
using Acdb = Autodesk.AutoCAD.DatabaseServices;
using CDCD_JasonSerielData;
using CDCS_API;
using CDCS_Static;
using CDCS_Util;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace EvbeLia
{
    public class LaytransStandardModel
    {
        /// <summary>
        /// Cache of specialties from the last successful getSpecialtyList call; it starts empty and
        /// is read by getLaytransStandradByDateSet to map specialty names to codes.
        /// </summary>
        private List<Specialty> specialtyList = new List<Specialty>();

        public List<Specialty> getSpecialtyList(string token)
        {
            string resultStr = CommonAPI.getSpecialtyList(token);

            if (resultStr != null && !resultStr.Equals(""))
            {
                SpecialtyRequestData result = JsonConvert.DeserializeObject<SpecialtyRequestData>(resultStr);

                // On a non-OK code the field is left as it was, so callers get the previously
                // cached list, which is empty before any success.
                if (result.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                {
                    specialtyList = result.data.LIST;
                }
            }
            return specialtyList;
        }

        public List<LayTransStandrad> getLaytransStandard(string token)
        {
            List<LayTransStandrad> laytransStandardList = new List<LayTransStandrad>();
            string resultStr = CooperationSystemAPI.getLaytransStandard(token);

            // A null or empty response yields an empty list; otherwise the LIST of the
            // deserialized payload is returned as it arrived.
            if (resultStr != null && !resultStr.Equals(""))
            {
                LayTransStandradRequestData result = JsonConvert.DeserializeObject<LayTransStandradRequestData>(resultStr);
                laytransStandardList = result.data.LIST;
            }

            return laytransStandardList;
        }

        /// <summary>
        /// Builds a lookup of standards for one switch type (the Excel import assigns 0 for
        /// temporary and 1 for formal), keyed by the trimmed referSpecialtyCode followed by the
        /// trimmed layerName; entries missing either part are skipped.
        /// </summary>
        public Hashtable calculateLaytransByLayerSwitchType(List<LayTransStandrad> laytransStandardList, int layerSwitchType)
        {
            Hashtable standardHash = new Hashtable();

            foreach(LayTransStandrad laytransStandard in laytransStandardList)
            {
                if (laytransStandard != null && laytransStandard.layerSwitchType == layerSwitchType)
                {
                    if (laytransStandard.referSpecialtyCode != null && laytransStandard.layerName != null)
                    {
                        // Example: code " SP01 " and layer "WALL " give the key "SP01WALL".
                        string key = laytransStandard.referSpecialtyCode.Trim() + laytransStandard.layerName.Trim();

                        // When several entries produce the same key, the first one in list order
                        // is kept.
                        if (!standardHash.ContainsKey(key))
                        {
                            standardHash.Add(key, laytransStandard);
                        }
                    }
                }
            }
            return standardHash;
        }

        /// <summary>
        /// Derives the specialty code from the folder that directly holds the current drawing,
        /// relative to the workspace. It returns an empty string when the path or workspace is
        /// unset, when the path is too shallow, or when that folder name does not start with "SP".
        /// </summary>
        public string getCurrentDwgFileSpCodeByPath()
        {
            string currentDwgFileSpCode = "";
            string currentDwgFilePath = CADUtil.getCurrentFileLocalPath();

            if (currentDwgFilePath != null && !currentDwgFilePath.Equals(""))
            {
                if (ApplicationVariable.workSpace != null && !ApplicationVariable.workSpace.Equals(""))
                {
                    currentDwgFilePath = currentDwgFilePath.Replace(ApplicationVariable.workSpace, "");
                    // Example: workspace D:\ws and path D:\ws\P1\SP02\a.dwg leave \P1\SP02\a.dwg,
                    // which splits into "", "P1", "SP02", "a.dwg", so the second-to-last segment
                    // "SP02" is returned.
                    string[] dirList = currentDwgFilePath.Split('\\');

                    // At least three segments are required so the second-to-last one is a real
                    // folder; a file directly under the workspace splits into only an empty
                    // segment and the file name.
                    if (dirList.Length > 2)
                    {
                        if (dirList[dirList.Length - 2] != null && dirList[dirList.Length - 2].IndexOf("SP") == 0)
                        {
                            currentDwgFileSpCode = dirList[dirList.Length - 2];
                        }
                    }
                }
            }
            return currentDwgFileSpCode;
        }

        /// <summary>
        /// Returns false without touching the drawing when the table is null or empty; otherwise it
        /// returns whatever CADUtil.changeLayer reports for the given specialty code.
        /// </summary>
        public bool tempSwitchStandrad(string spCode, Hashtable ht)
        {
            bool changeStatus = false;
            if(ht != null && ht.Count > 0)
            {
                changeStatus = CADUtil.changeLayer(spCode, ht);
            }
            else
            {
                changeStatus = false;
            }

            return changeStatus;
        }

        /// <summary>
        /// Uses the same guard and the same CADUtil.changeLayer call as tempSwitchStandrad; which
        /// switch takes place depends on the table the caller passes, for example one built with
        /// layerSwitchType 1.
        /// </summary>
        public bool formalSwitchStandrad(string spCode, Hashtable ht)
        {
            bool changeStatus = false;
            if (ht != null && ht.Count > 0)
            {
                changeStatus = CADUtil.changeLayer(spCode, ht);
            }
            else
            {
                changeStatus = false;
            }

            return changeStatus;
        }

        /// <summary>
        /// Reads the named sheet, converts it into per-specialty records, flattens them into one
        /// list and uploads it. It returns true only when the service answers with the OK code, and
        /// nothing is sent when the sheet yields no specialties.
        /// </summary>
        public bool updateLaytransStandard(string laytransStandardFile,string sheetName, 
            string layerSpecialtyCode, string layerSpecialtyName, string token)
        {
            bool status = false;
            DataSet ds = ExcelToDS(laytransStandardFile, sheetName);

            Hashtable standardHash = getLaytransStandradByDateSet(ds, layerSpecialtyCode, layerSpecialtyName);

            if (standardHash.Count > 0)
            {
                List<LayTransStandrad> updateList = new List<LayTransStandrad>();
                // Hashtable enumeration order is unspecified, so the order of specialties within
                // the uploaded list is not fixed. The first list is taken by reference, and each
                // later one is appended through Concat into a new list.
                foreach (List<LayTransStandrad> stadardList in standardHash.Values)
                {
                    if (updateList.Count == 0)
                    {
                        updateList = stadardList;
                    }
                    else
                    {
                        updateList = updateList.Concat(stadardList).ToList();
                    }
                }

                string resultStr = CooperationSystemAPI.updateLaytransStandard(updateList, token);

                if (resultStr != null && !resultStr.Equals(""))
                {
                    UpdateLayTransRequestData result = JsonConvert.DeserializeObject<UpdateLayTransRequestData>(resultStr);
                    if (result.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                    {
                        status = true;
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Returns an empty DataSet when the file is missing or the sheet is not listed, so callers
        /// see zero tables rather than an error. The sheet name must exactly match the table name
        /// that the OLE DB provider reports.
        /// </summary>
        public DataSet ExcelToDS(string excelFile, string sheetName)
        {
            DataSet dsResult = new DataSet();
            if (FileUtil.IsFileExist(excelFile))
            {
                string fileExtend = Path.GetExtension(excelFile);
                string strCon = CommonConstant.EXCEL_CONNECT_PROVIDER
                    + "Data Source=" + excelFile + ";"
                    + CommonConstant.EXCEL_CONNECT_PROPERTIES;

                using OleDbConnection myConn = new OleDbConnection(strCon);
                myConn.Open();
                // The restriction array filters the schema to entries of type "Table"; column 2 of
                // each schema row is TABLE_NAME.
                DataTable schemaTable = myConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "Table" });
                bool isExistSheet = false;

                foreach (DataRow schemaRow in schemaTable.Rows)
                {
                    if (CommonUtil.objToStr(schemaRow[2]).Equals(sheetName))
                    {
                        isExistSheet = true;
                    }
                }

                if (isExistSheet)
                {
                    // The adapter builds its own connection from strCon, and Fill stores the rows
                    // in a table named "table", which getLaytransStandradByDateSet reads as
                    // Tables[0].
                    string strCom = string.Format("SELECT * FROM [{0}]", sheetName);
                    OleDbDataAdapter myCommand = new OleDbDataAdapter(strCom, strCon);
                    myCommand.Fill(dsResult, "table");
                }
                myConn.Close();
            }
            return dsResult;
        }

        /// <summary>
        /// Parses a sheet laid out as a layer-name column plus three header groups (color,
        /// temporary switch, formal switch), each with one sub-column per reference specialty whose
        /// name sits in the first data row. It returns a Hashtable from specialty name to a
        /// List&lt;LayTransStandrad&gt; holding two records per layer row: layerSwitchType 0 for
        /// the temporary switch and 1 for the formal one. Input without tables, without columns,
        /// without the layer column, or without three distinct non-zero group positions yields an
        /// empty table.
        /// </summary>
        public Hashtable getLaytransStandradByDateSet(DataSet ds, string layerSpecialtyCode, string layerSpecialtyName)
        {
            Hashtable standardHash = new Hashtable();

            if (ds.Tables.Count > 0)
            {
                DataTable dtable = ds.Tables[0];
                if (dtable.Columns.Count > 0)
                {
                    // Zero doubles as "not found", so a group header in column 0 is treated as
                    // missing; when a header repeats, the last matching column wins.
                    int colorIndex = 0;
                    int tempSwitchIndex = 0;
                    int formalSwitchIndex = 0;
                    bool isHaveLayerColumn = false;
                    int i = 0;

                    //获取“颜色”、“临时切换”、“正式切换”列号
                    foreach (object colNameObj in dtable.Columns)
                    {
                        if (CommonUtil.objToStr(colNameObj).Equals(CommonConstant.EXCEL_COLNAME_COLOR))
                        {
                            colorIndex = i;
                        }

                        if (CommonUtil.objToStr(colNameObj).Equals(CommonConstant.EXCEL_COLNAME_TEMP_SWITCH))
                        {
                            tempSwitchIndex = i;
                        }

                        if (CommonUtil.objToStr(colNameObj).Equals(CommonConstant.EXCEL_COLNAME_FORMAL_SWITCH))
                        {
                            formalSwitchIndex = i;
                        }
                        
                        if (CommonUtil.objToStr(colNameObj).Equals(CommonConstant.EXCEL_COLNAME_LAYER))
                        {
                            isHaveLayerColumn = true;
                        }

                        i++;
                    }

                    // The color group must lie left of the temporary-switch group, because
                    // specialty names are read from columns colorIndex up to tempSwitchIndex - 1.
                    if (isHaveLayerColumn && colorIndex != tempSwitchIndex && colorIndex != formalSwitchIndex && tempSwitchIndex != formalSwitchIndex
                       && colorIndex > 0 && tempSwitchIndex > 0 && formalSwitchIndex > 0)
                    {
                        //获取“图层”列的各行值
                        List<string> layNameList = dtable.AsEnumerable().Select(d => d.Field<string>(CommonConstant.EXCEL_COLNAME_LAYER)).ToList();
                        //获取“颜色”、“临时切换”、“正式切换”列的首行名称
                        object[] firstRow = dtable.Rows[0].ItemArray;

                        List<string> specialtyNameList = new List<string>();
                        // Example: colorIndex 2 and tempSwitchIndex 5 read the first-row cells in
                        // columns 2, 3 and 4, skipping blank ones.
                        for (int s = colorIndex; s < tempSwitchIndex; s++)
                        {
                            if (!CommonUtil.objToStr(firstRow[s]).Equals(""))
                            {
                                specialtyNameList.Add(CommonUtil.objToStr(firstRow[s]));
                            }
                        }



                        foreach (string specialtyName in specialtyNameList)
                        {
                            int layerSwitchIndex = 0;
                            int layerTypeIndex = 0;
                            int layerSpecialtyIndex = 0;

                            // Finds the specialty's sub-column in each group by scanning the first
                            // row. The first match is its color column and the second its
                            // temporary-switch column, while every later match overwrites the
                            // formal-switch column, so the last one wins. If the name occurs only
                            // once, both switch indices stay 0 and column 0 is read for them.
                            for (int v = 0; v < firstRow.Length; v++)
                            {
                                if (firstRow[v].Equals(specialtyName))
                                {
                                    if (layerSpecialtyIndex == 0)
                                    {
                                        layerSpecialtyIndex = v;
                                        continue;
                                    }

                                    if (layerSwitchIndex == 0)
                                    {
                                        layerSwitchIndex = v;
                                    }
                                    else
                                    {
                                        layerTypeIndex = v;
                                    }
                                }
                            }

                            List<LayTransStandrad> addList = new List<LayTransStandrad>();
                            int j = 0;

                            // j runs in step with layNameList, which has one entry per data row,
                            // so it is the current row index used by the else branch.
                            foreach (string layName in layNameList)
                            {
                                string pattern = "^[0-9]*$";
                                if (!CommonUtil.objToStr(layName).Equals("") && !CommonUtil.objToStr(layName).Equals(CommonConstant.EXCEL_COLNAME_LAYER))
                                {
                                    // IndexOf returns the first row with this layer name, so a
                                    // repeated layer name reuses the values of its first row for
                                    // every occurrence.
                                    int layerIndex = layNameList.IndexOf(CommonUtil.objToStr(layName));
                                    object layerSpecilatySwitch = dtable.Rows[layerIndex][layerSwitchIndex];
                                    object layerTypeSwitch = dtable.Rows[layerIndex][layerTypeIndex];
                                    object layerColor = dtable.Rows[layerIndex][layerSpecialtyIndex];

                                    LayTransStandrad tempSwitchLineObj = new LayTransStandrad();
                                    LayTransStandrad formalSwitchLineObj = new LayTransStandrad();

                                    //临时切换的图层状态
                                    int tempSwitchType = 0;
                                    // Any non-empty cell counts as switched on (1), and only a
                                    // blank cell gives 0. Color stays 0 when its cell is blank;
                                    // otherwise the cell must convert to a 16-bit integer or
                                    // Convert.ToInt16 throws.
                                    if (!CommonUtil.objToStr(layerSpecilatySwitch).Equals(""))
                                    {
                                        tempSwitchType = 1;
                                    }

                                    //正式切换的图层状态
                                    int formalSwitchType = 0;
                                    if (!CommonUtil.objToStr(layerTypeSwitch).Equals(""))
                                    {
                                        formalSwitchType = 1;
                                    }

                                    //图层颜色
                                    short color = 0;
                                    if (!CommonUtil.objToStr(layerColor).Equals(""))
                                    {
                                        color = Convert.ToInt16(layerColor);
                                    }


                                    tempSwitchLineObj.layerName = layName;
                                    // Resolves the code from the cached specialtyList; an unknown
                                    // name or an unfilled cache gives an empty code.
                                    tempSwitchLineObj.referSpecialtyCode = getSPCodeBySPName(specialtyName, specialtyList);
                                    tempSwitchLineObj.referSpecialtyName = specialtyName;
                                    tempSwitchLineObj.layerSwitch = tempSwitchType;
                                    tempSwitchLineObj.layerSwitchType = 0;
                                    tempSwitchLineObj.layerSpecialtyCode = layerSpecialtyCode;
                                    tempSwitchLineObj.layerSpecialtyName = layerSpecialtyName;
                                    tempSwitchLineObj.layerColor = color;

                                    formalSwitchLineObj.layerName = layName;
                                    formalSwitchLineObj.referSpecialtyCode = getSPCodeBySPName(specialtyName, specialtyList);
                                    formalSwitchLineObj.referSpecialtyName = specialtyName;
                                    formalSwitchLineObj.layerSwitch = formalSwitchType;
                                    formalSwitchLineObj.layerSwitchType = 1;
                                    formalSwitchLineObj.layerSpecialtyCode = layerSpecialtyCode;
                                    formalSwitchLineObj.layerSpecialtyName = layerSpecialtyName;
                                    formalSwitchLineObj.layerColor = color;

                                    addList.Add(tempSwitchLineObj);
                                    addList.Add(formalSwitchLineObj);
                                }
                                else
                                {
                                    // Rows with a blank or header-text layer name are checked as
                                    // possible ends of the data block.
                                    string mergeEndColumnVal = CommonUtil.objToStr(dtable.Rows[j][layerSpecialtyIndex]);
                                    string layerSwitchVal = CommonUtil.objToStr(dtable.Rows[j][layerSwitchIndex]);
                                    string layerTypeVal = CommonUtil.objToStr(dtable.Rows[j][layerTypeIndex]);

                                    // Stops reading this specialty once a row after the first has
                                    // non-empty, non-numeric text in all three sub-columns, such
                                    // as a repeated header block below the data; the pattern
                                    // matches only empty or all-digit strings.
                                    if (j != 0 && !Regex.IsMatch(mergeEndColumnVal, pattern) && !Regex.IsMatch(layerSwitchVal, pattern)
                                        && !Regex.IsMatch(layerTypeVal, pattern)
                                        && !mergeEndColumnVal.Equals("") && !layerSwitchVal.Equals("") && !layerTypeVal.Equals(""))
                                    {
                                        break;
                                    }
                                }

                                j++;
                            }

                            // Hashtable.Add throws if the same specialty name appears twice among
                            // the color group's first-row cells.
                            standardHash.Add(specialtyName, addList);
                        }

                    }
                }
            }

            return standardHash;
        }

        /// <summary>
        /// Linear search that returns the code of the last specialty with exactly this name, or an
        /// empty string if none matches.
        /// </summary>
        public string getSPCodeBySPName(string spName, List<Specialty> allSpecialtyList)
        {
            string spCode = "";

            foreach (Specialty specialty in allSpecialtyList)
            {
                if (specialty.specialtyName.Equals(spName))
                {
                    spCode = specialty.specialtyCode;
                }
            }

            return spCode;
        }
    }
}
