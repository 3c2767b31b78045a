/*
 * Lists the current drawing's external references and attaches a batch of design-area drawings as
 * xrefs. referDwgFiles resolves each file's path from the subitem, specialty code and file name,
 * attaches every file with the same insertion point, scale, rotation and attach type, and returns
 * false if any attachment fails, while still attempting the rest.
 */
using Acdb = Autodesk.AutoCAD.DatabaseServices;
using AcGe = Autodesk.AutoCAD.Geometry;
using CDCD_JasonSerielData;
using CDCS_API;
using CDCS_Static;
using CDCS_Util;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections;

namespace EvbeLia
{
    public class ReferDWGModel
    {
        public List<XrefData> getXrefFileList()
        {
            return CADUtil.getXrefList();
        }

        public bool referDwgFiles(string subitemId, string mainFileSpcode, IList referFileList, 
            bool attachedType, double angle, AcGe.Point3d insPt, AcGe.Scale3d scale3D)
        {
            bool result = true;
            foreach (DesignAreaFile referFile in referFileList)
            {
                string filePath = CommonUtil.GetRelativeFile(subitemId, referFile.specialtyCode, referFile.dwgFileName);
                bool add_flag = CADUtil.externalReference(filePath, referFile.dwgFileName, attachedType, insPt, scale3D, angle);
                if (!add_flag)
                {
                    result = false;
                }
            }

            return result;
        }
    }
}
