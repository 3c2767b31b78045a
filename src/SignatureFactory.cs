/*
 * Signs a batch of drawings with signature images. The constructor checks that the download folder
 * exists and derives a sigs image folder three directory levels above it. DoSign creates that
 * folder, then for each listed drawing validates it, opens it, and walks every layout inside one
 * transaction, handing each qualifying frame block reference to SignatureManager. It then commits,
 * logs, adjusts IMAGEFRAME and saves the drawing. Failures are logged per file, and the shared
 * progress counter advances once per file whatever the outcome.
 */
using System;
using System.Collections.Generic;
using CDCD_JasonSerielData;
using System.IO;
using CDCS_Util;
using Autodesk.AutoCAD.Runtime;
using CDCS_Static;

namespace EvbeLia
{
    public class SignatureFactory
    {
        /// <summary>
        /// Folder holding signature images, handed to SignatureManager with a trailing backslash
        /// appended.
        /// </summary>
        private string ImgFolder;
        /// <summary>
        /// Joined to dwgFileName by plain concatenation with no separator inserted, so either this
        /// path or the file name must supply the backslash.
        /// </summary>
        private string BindDownloadedPath;

        public List<CommonFileNodeForBathOperateNode> dwgFiles { get; set; }

        public SignatureFactory(string JsDestPath, List<CommonFileNodeForBathOperateNode> dwgFiles)
        {
            if (dwgFiles == null) throw new ArgumentNullException("dwgFileNames");
            if (!Directory.Exists(JsDestPath)) throw new ArgumentException("BindDownLoadedPath");

            BindDownloadedPath = JsDestPath;
            // Example: "C:\a\b\c\d" is trimmed to "C:\a", giving "C:\a\sigs".
            ImgFolder = GenerateImgPath(JsDestPath) + "\\sigs";
            this.dwgFiles = dwgFiles;
        }

        private string GenerateImgPath(string JsDestinationPath)
        {
            // Runs three times, each cutting the string at its last backslash: "C:\a\b\c\d"
            // becomes "C:\a\b\c", then "C:\a\b", then "C:\a". With a trailing backslash the first
            // pass only removes that empty segment. With fewer than three backslashes, LastIndexOf
            // returns -1 and Substring throws.
            for (int i = 0; i <= 2; i++)
            {
                JsDestinationPath = JsDestinationPath.Substring(0, JsDestinationPath.LastIndexOf("\\"));
            }
            return JsDestinationPath;
        }

        public List<DwgFileLog> DoSign()
        {
            // Created once before the loop so every SignatureManager can write into it.
            CreateImgFolder();
            List<DwgFileLog> logs = new List<DwgFileLog>();
            
            foreach (CommonFileNodeForBathOperateNode dwg in dwgFiles)
            {
                try
                {
                    // Validation writes its own failure entry, so skipped files still appear in
                    // the returned logs.
                    if (!DwgFileValidate(dwg, logs))
                    {
                        continue;
                    }
                    string fileName = BindDownloadedPath + dwg.dwgFileName;

                    Autodesk.AutoCAD.ApplicationServices.Document doc =
                         Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.Open(fileName, false, "");

                    // A null document is skipped without a log entry, though the finally block
                    // still advances the counter.
                    if (doc == null) continue;

                    // The document lock is held across the transaction and released before the
                    // system variable change and save.
                    using (doc.LockDocument())
                    {
                        using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = doc.Database.TransactionManager.StartTransaction())
                        {
                            Autodesk.AutoCAD.DatabaseServices.DBDictionary acLyDict = acTrans.GetObject(doc.Database.LayoutDictionaryId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.DBDictionary;
                            foreach (Autodesk.AutoCAD.DatabaseServices.DBDictionaryEntry item in acLyDict)
                            {
                                Autodesk.AutoCAD.DatabaseServices.Layout ly = acTrans.GetObject(item.Value, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Layout;
                                // Only the layout named "Model" goes to the model-space routine;
                                // every other layout is treated as paper space.
                                if (ly.LayoutName == "Model")
                                    SignInModelSpace(acTrans, ly, dwg.specialtyCode);
                                else
                                    SignInPaperSpace(acTrans, ly, dwg.specialtyCode);
                            }

                            // Without Commit, disposing the transaction rolls back every signature
                            // added to this drawing.
                            acTrans.Commit();
                        }
                        // Success is logged only after the commit has completed.
                        logs.Add(new DwgFileLog(dwg.dwgFileName, true, null));
                    }
                    //mege file IMAGEFRAME system var issue
                    SetImageFrameSystemVar();

                    doc.CloseAndSave(fileName);
                    doc.Dispose();

                }
                catch (System.Exception e)
                {
                    logs.Add(new DwgFileLog(dwg.dwgFileName, false, e.Message));
                    // A drawing opened above is closed unchanged, so the file is not left locked.
                    CADUtil.CloseFileWithSaveFlag(BindDownloadedPath + dwg.dwgFileName, false);
                }
                finally
                {
                    // Being in finally, this runs once per file whether it was skipped by
                    // continue, failed or signed.
                    CommonConstant.processBarCurrentValue++;
                }
            }
            
            return logs;
        }

        /// <summary>
        /// Checks run in order (upstream failure, missing file, file in use), and the first one
        /// that fails logs its message and returns false.
        /// </summary>
        private bool DwgFileValidate(CommonFileNodeForBathOperateNode dwg, List<DwgFileLog> logs)
        {
            string fileName = BindDownloadedPath + dwg.dwgFileName;

            if (!dwg.isSuccess)
            {
                logs.Add(new DwgFileLog(dwg.dwgFileName, false, MessageConstant.MESSAGE_E_015 + dwg.errorInfo));
                return false;
            }

            if (!File.Exists(fileName))
            {
                logs.Add(new DwgFileLog(dwg.dwgFileName, false, MessageConstant.MESSAGE_E_280));
                return false;
            }

            if (FileUtil.IsFileInUse(fileName))
            {
                logs.Add(new DwgFileLog(dwg.dwgFileName, false, MessageConstant.MESSAGE_I_034));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Entities that are not block references cast to null and are skipped. A matching frame is
        /// upgraded to write so SignatureManager can change it, then downgraded back to read.
        /// </summary>
        private void SignInModelSpace(Autodesk.AutoCAD.DatabaseServices.Transaction acTrran, Autodesk.AutoCAD.DatabaseServices.Layout ly, string specialtyCode)
        {
            Autodesk.AutoCAD.DatabaseServices.BlockTableRecord acBlkTblRec = acTrran.GetObject(ly.BlockTableRecordId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;
            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in acBlkTblRec)
            {
                Autodesk.AutoCAD.DatabaseServices.BlockReference br = acTrran.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.BlockReference;
                if (br != null && BlockTools.IsFormalDrawFrame(br))
                {
                    br.UpgradeOpen();
                    SignatureManager sm = new SignatureManager(br, ImgFolder + "\\");
                    sm.SpecialCode = specialtyCode;
                    sm.DoSign(ly);
                    br.DowngradeOpen();
                }
            }
        }

        /// <summary>
        /// Same walk as the model-space routine, applied to a paper-space layout's block record.
        /// </summary>
        private void SignInPaperSpace(Autodesk.AutoCAD.DatabaseServices.Transaction acTrran, Autodesk.AutoCAD.DatabaseServices.Layout ly, string specialtyCode)
        {
            Autodesk.AutoCAD.DatabaseServices.BlockTableRecord acBlkTblRec = acTrran.GetObject(ly.BlockTableRecordId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;


            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in acBlkTblRec)
            {
                Autodesk.AutoCAD.DatabaseServices.BlockReference br = acTrran.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.BlockReference;
                if (br != null && BlockTools.IsFormalDrawFrame(br))
                {
                    br.UpgradeOpen();
                    SignatureManager sm = new SignatureManager(br, ImgFolder + "\\");
                    sm.SpecialCode = specialtyCode;
                    sm.DoSign(ly);
                    br.DowngradeOpen();
                }
            }
        }

        private void CreateImgFolder()
        {
            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(ImgFolder)) Directory.CreateDirectory(ImgFolder);
        }

        private void SetImageFrameSystemVar()
        {
            // The variable comes back as an object and is unboxed to short; values other than 0, 1
            // or 2 leave it unchanged.
            short val = (short)Autodesk.AutoCAD.ApplicationServices.Application.TryGetSystemVariable("IMAGEFRAME");
            //val equals 1 or 2 means image frame existing
            if (val == 1 || val == 2)
            {
                Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable("IMAGEFRAME", 0);
            }//val equals 0 means frame hiden. 
            else if (val == 0)
            {   //set to 1 then set back to 0 will force frame update.
                Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable("IMAGEFRAME", 1);
                Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable("IMAGEFRAME", 0);
            }
        }
    }
}
