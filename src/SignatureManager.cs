/*
 * Places signature, registrar-seal, plot-seal and countersign images on a drawing-frame block's
 * layout as AutoCAD raster images. A SignatureManager is built from one frame block reference and
 * copies its attributes, whose values name the signers. DoSign fetches the frame's SignatureInfo
 * (image coordinates and box heights) from the server by block name, then inserts the regular
 * signatures, the registrar seal and the plot seal, and finally blanks the countersign attributes.
 * PNG files are cached in the image folder and downloaded only when missing. Every insert goes
 * through InsertSigIntoLayout, which shares one image definition per key in the drawing's image
 * dictionary.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using CDCD_JasonSerielData;
using CDCS_Util;
using CDCS_API;
using CDCS_Static;
using Newtonsoft.Json;
using System.Drawing.Imaging;
using AcGe = Autodesk.AutoCAD.Geometry;
using Acdb = Autodesk.AutoCAD.DatabaseServices;
namespace EvbeLia
{
    public partial class SignatureManager
    {

        #region 成员变量

        private Acdb.ObjectId blkRefId;// 当前图框块的objectid
        private Dictionary<string, string> mdrawFrameBlockAttDict; //块内属性值
        /// <summary>
        /// Backing field for SpecialCode; it must be assigned from outside, since the getter throws
        /// while it is null or empty.
        /// </summary>
        private string specailCode;
        #endregion
        #region 公共变量
        /// <summary>
        /// 图章签名信息
        /// </summary>
        public SignatureInfo mSignInfo { get; set; }

        /// <summary>
        /// 图片文件夹路径
        /// </summary>
        private string ImgFolder { get; set; }

        /// <summary>
        /// 块参照插入点位置
        /// </summary>
        private AcGe.Point3d mBasePoint { get; set; }

        /// <summary>
        /// 块参照缩放比例
        /// </summary>
        private AcGe.Scale3d mScale { get; set; }

        /// <summary>
        /// 当前图框块的objectid
        /// </summary>
        public Acdb.ObjectId BlkRefId
        {
            get { return blkRefId; }
            set { blkRefId = value; }
        }
        /// <summary>
        ///图框块属性
        /// </summary>
        public Dictionary<string, string> DrawFrameBlockAttDict
        {
            get { return mdrawFrameBlockAttDict; }
            set
            {
                // Assigning null is ignored and keeps the previous dictionary. Otherwise the
                // entries are copied into a new dictionary, so later changes to the caller's
                // dictionary do not reach this object.
                if (value == null) return;
                mdrawFrameBlockAttDict = new Dictionary<string, string>();
                foreach (KeyValuePair<string, string> kv in value) mdrawFrameBlockAttDict.Add(kv.Key, kv.Value);
            }
        }
        /// <summary>
        /// 图框块名称
        /// </summary>
        public string DrawFrameName { get; set; }
        /// <summary>
        /// 专业名称
        /// </summary>
        public string SpecialName
        {
            get
            {
                string temp = string.Empty;
                // A missing 专业 attribute leaves temp null, so SpecialName returns null.
                mdrawFrameBlockAttDict.TryGetValue("专业", out temp);
                return temp;
            }
        }
        /// <summary>
        /// 专业代码
        /// </summary>
        public string SpecialCode
        {
            get
            {
                // InsertRegistrarSeal reads this when a registrar image has to be downloaded, so
                // it must be set before DoSign for frames whose specialty gets a registrar seal.
                if(string.IsNullOrEmpty(specailCode))
                {
                    throw new ArgumentNullException("SignatureManager: SpecialCode");
                }
                return specailCode;
            }
            set { specailCode = value; }
        }
        /// <summary>
        /// 图框块所在的数据库
        /// </summary>
        public Acdb.Database mDatabase { get; set; }
        /// <summary>
        /// 是否为正式图框
        /// </summary>
        public bool IsFormalDrawFrame
        {
            get
            {
                if (DrawFrameName == null) return false;

                // Example: "正式图A1" is formal, while "正式图文本A1" is not because it contains 文本.
                return DrawFrameName.StartsWith("正式图") && !DrawFrameName.Contains("文本");
            }
        }
        #endregion

        /// <summary>
        /// 构造函数
        ///</summary>
        public SignatureManager(Acdb.BlockReference blkRef, string imgFolder)
        {
            if (blkRef == null || string.IsNullOrEmpty(imgFolder)) throw new ArgumentNullException("SignatureManager构造失败,入参不正确");

            mDatabase = blkRef.Database;
            blkRefId = blkRef.Id;
            DrawFrameName = blkRef.Name;
            DrawFrameBlockAttDict = BlockTools.GetAttributesInBlockReference(blkRef.Id);
            ImgFolder = imgFolder;
            mBasePoint = blkRef.Position;
            mScale = blkRef.ScaleFactors;
        }

        /// <summary>
        /// 排图签
        /// </summary>
        /// <param name="ly">布局</param>
        public void DoSign( Acdb.Layout ly )
        {
            //首先根据数据库中的图名从服务器上获取签名信息
            GetSignatureDataFromServer();
            //然后根据签名图片存放的路径顺序,获取对应的签名图片并进行排图章的操作
            InsertRegularSign(ly);
            // Each insert returns early while mSignInfo is null, so when the server reply was not
            // OK nothing is placed; inserts must therefore follow GetSignatureDataFromServer.
            InsertRegistrarSeal(ly);
            InsertPlotSeal(ly);
            // Blanks the frame block's countersign attributes that currently hold a value; DoSign
            // itself places no countersign images.
            SetCounterSignValueToNull();
        }

        /// <summary>
        /// 设置当前布局
        /// </summary>
        /// <param name="layoutName">布局名称</param>
        /// <returns></returns>
        public bool SetLayout(string layoutName = "布局1")
        {
            //检查命令的布局是否存在
            Acdb.LayoutManager lyMgr = Acdb.LayoutManager.Current;

            // An invalid ObjectId means no layout has that name, so the current layout is left
            // unchanged and false is returned.
            if (!lyMgr.GetLayoutId(layoutName).IsValid)
                return false;

            //设置为当前布局
            lyMgr.CurrentLayout = layoutName;
            return true;
        }

        /// <summary>
        /// 从服务器取得签名信息
        /// </summary>
        /// <returns></returns>
        public bool GetSignatureDataFromServer()
        {
            // Returns false only when the frame has no name. A non-OK reply or missing data still
            // returns true and leaves mSignInfo as it was, which is null on a fresh instance.
            if (DrawFrameName == null || DrawFrameName == string.Empty) return false;
            string resultStr = ProjectAPI.GetSignatureDataFromServer(DrawFrameName, ApplicationVariable.tokenInfo.access_token);
            SignatureInfoRequestData result = JsonConvert.DeserializeObject<SignatureInfoRequestData>(resultStr);
            if (result.code == CommonConstant.REQ_STATUS_CODE_OK && result.data != null) mSignInfo = result.data.OBJ;
            return true;
        }

        /// <summary>
        /// 获取签名图片
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="saveFileName"></param>
        /// <returns></returns>
        private bool GetSignPictureFromServer(string userName, string saveFileName)
        {
            if (CommonUtil.StringsIsNullOrEmpty(new string[] { userName, saveFileName })) return false;

            // An existing file is deleted before the request, so a failed download leaves no image
            // and later File.Exists checks skip it. The method returns true whether or not the
            // server succeeded.
            if (File.Exists(saveFileName)) File.Delete(saveFileName);
            string base64Str = null;
            string resultStr = SystemManageAPI.GetSignPictureFromServerByUserName(userName, ApplicationVariable.tokenInfo.access_token);
            SignaturePictureRequestData result = JsonConvert.DeserializeObject<SignaturePictureRequestData>(resultStr);
            if (result.code == CommonConstant.REQ_STATUS_CODE_OK)
            {
                SignaturePicture picture = result.data;
                base64Str = picture.OBJ;
                CommonUtil.Base64StringToImage(picture.OBJ, saveFileName, ImageFormat.Png);
            }
            return true;
        }

        /// <summary>
        /// 从服务器下载出图章
        /// </summary>
        /// <param name="targetFileName">图片存储位置</param>
        private void GetPlotPngFromSever(string targetFileName)
        {
            // The plot seal is requested under the fixed name "plotSeal" with an empty specialty
            // code, and the file is written only on an OK reply.
            string resultStr = SystemManageAPI.GetSealImageByName("plotSeal", ApplicationVariable.tokenInfo.access_token, "");
            SignaturePictureRequestData result = JsonConvert.DeserializeObject<SignaturePictureRequestData>(resultStr);
            if (result.code == CommonConstant.REQ_STATUS_CODE_OK)
            {
                SignaturePicture picture = result.data;
                CommonUtil.Base64StringToImage(picture.OBJ, targetFileName, ImageFormat.Png);
            }
        }

        /// <summary>
        /// 从服务器下载注册师章图片
        /// </summary>
        /// <param name="userName">注册师姓名</param>
        /// <param name="saveFileName">文件名{注册师姓名+.png}</param>
        /// <param name="specialtyCode">签名人专业</param>
        private void GetRegistrarPng(string userName, string saveFileName,string specialtyCode)
        {
            string[] inParams = { userName, saveFileName, specialtyCode };
            // Any null or empty argument skips the request, leaving no file for the insert step to
            // find.
            if (CommonUtil.StringsIsNullOrEmpty(inParams))
                return;

            string resultStr = SystemManageAPI.GetSealImageByName(userName, ApplicationVariable.tokenInfo.access_token, specialtyCode);
            SignaturePictureRequestData result = JsonConvert.DeserializeObject<SignaturePictureRequestData>(resultStr);
            if (result.code == CommonConstant.REQ_STATUS_CODE_OK)
            {
                SignaturePicture picture = result.data;
                CommonUtil.Base64StringToImage(picture.OBJ, saveFileName, ImageFormat.Png);
            }
        }

        /// <summary>
        /// 在布局中插入常规签名,坐标以AutoCAD为基准
        /// </summary>
        /// <param name="ly">布局</param>
        /// <returns></returns>
        public bool InsertRegularSign(Acdb.Layout ly)
        {
            // Returns false without inserting when the attributes or the server layout data are
            // missing; otherwise it returns true, even if no image was placed.
            if (mdrawFrameBlockAttDict == null || mSignInfo == null) return false;

            #region  获取签名人用户名

            Dictionary<string, string> regularSignDic = new Dictionary<string, string>(); //常规签字字典
            foreach (var att in CommonConstant.ImgSignAreaUserNames)
            {
                // Only attributes listed in ImgSignAreaUserNames whose value is non-empty and
                // usable in a file name are signed, because the value becomes both the PNG file
                // name and the image-dictionary key.
                if (mdrawFrameBlockAttDict.Keys.Contains(att) && mdrawFrameBlockAttDict[att] != null && mdrawFrameBlockAttDict[att] != string.Empty
                    && IsFileNamePart(mdrawFrameBlockAttDict[att]))
                {
                    regularSignDic.Add(att, mdrawFrameBlockAttDict[att]);
                }
            }
            #endregion
            //从服务器下载签名图片
            foreach (var kv in regularSignDic)
            {
                string filePath = ImgFolder + kv.Value + ".png";
                // Cached images are reused across calls, and only missing files are downloaded.
                if (!File.Exists(filePath))
                    GetSignPictureFromServer(kv.Value, filePath);
            }

            #region  插入图片
            int i = 0;
            foreach (var kv in regularSignDic)
            {
                string filePath = ImgFolder + kv.Value + ".png";
                if (!File.Exists(filePath)) continue; //文件不存在，直接跳过

                // i counts only placed images, so signatures stack without gaps. With
                // imgSignStartY 10 and signBoxHeight 5, three signers whose second image is
                // missing land at y 10 and 15.
                AcGe.Point3d ptInsert = new AcGe.Point3d(mSignInfo.imgSignStartX, mSignInfo.imgSignStartY + mSignInfo.signBoxHeight * i, 0);
                InsertSigIntoLayout(ptInsert, filePath, mDatabase, kv.Value, mSignInfo, InsertSignatureType.kImgSign, ly);
                i++;
            }

            #endregion
            return true;
        }

        /// <summary>
        /// 排出图专用章
        /// </summary>
        public void InsertPlotSeal(Acdb.Layout ly)
        {
            if (mSignInfo == null) return;

            //准备图章图片文件
            string filePath = ImgFolder + "plotSeal.png";
            // Downloaded once into the image folder and reused afterwards; if the download fails,
            // InsertSigIntoLayout finds no file and inserts nothing.
            if (!File.Exists(filePath)) GetPlotPngFromSever(filePath);

            //插入图章
            AcGe.Point3d ptInsert = new AcGe.Point3d(mSignInfo.plotSealStartX + 5, mSignInfo.plotSealStartY, 0);

            // The seal is placed 5 units right of plotSealStartX, and the image-dictionary key
            // "plotSeal" makes every plot seal in the drawing share one definition.
            InsertSigIntoLayout(ptInsert, filePath, mDatabase, "plotSeal", mSignInfo, InsertSignatureType.kPlotSeal, ly);
        }

        /// <summary>
        /// 插入注册师印章
        /// </summary>
        public void InsertRegistrarSeal(Acdb.Layout ly)
        {
            if (mSignInfo == null) return;

            //注册师印章:结构专业取专业注册师,建筑、方案、规划专业取注册建筑师
            IList<string> specialtyArray = new List<string>() { "结构", "建筑", "方案", "规划" };
            // SpecialName comes from the frame's 专业 attribute, so a frame whose value is not one
            // of the four names, or that has no such attribute, gets no registrar seal.
            if (!specialtyArray.Contains(this.SpecialName)) return;
                

            string registrarName = string.Empty;
            if (SpecialName.Equals(specialtyArray[0]))
            {
                mdrawFrameBlockAttDict.TryGetValue("专业注册师", out registrarName);
            }
            else
            {
                mdrawFrameBlockAttDict.TryGetValue("注册建筑师", out registrarName);
            }
            // IsFileNamePart also accepts null and empty names. In that case the path becomes
            // ImgFolder + "Registrar.png", GetRegistrarPng skips the request, and a seal is
            // inserted only if that file already exists.
            if (!IsFileNamePart(registrarName)) return;
            //准备图章图片文件
            string filePath = ImgFolder + "Registrar"+ registrarName + ".png";
            // Reading SpecialCode here throws when it was never set, but only when the seal image
            // is not already cached.
            if (!File.Exists(filePath)) GetRegistrarPng(registrarName, filePath, this.SpecialCode);

            //插入注册师印章
            AcGe.Point3d ptInsert = new AcGe.Point3d(mSignInfo.registrarSealStartX + 8, mSignInfo.registrarSealStartY, 0);

            // The "Registrar" prefix keeps the seal's image-dictionary key apart from the same
            // person's regular signature, which is keyed by the bare name.
            InsertSigIntoLayout(ptInsert, filePath, mDatabase, "Registrar" + registrarName, mSignInfo, InsertSignatureType.kRegistrarSeal, ly);
        }

        /// <summary>
        /// 会签
        /// </summary>
        public void InsertCounterSign(Acdb.Layout ly)
        {
            //会签签字名称
            Dictionary<string, string> counterSignDic = new Dictionary<string, string>(); //会签签字字典
            // Unlike regular signatures, countersign names are not checked as file names, and
            // their images are saved in the system temp folder under the attribute name rather
            // than the user name.
            foreach (var att in CommonConstant.CounterSignAreaUserNames)
            {
                if (mdrawFrameBlockAttDict.Keys.Contains(att) && mdrawFrameBlockAttDict[att] != null && mdrawFrameBlockAttDict[att] != string.Empty )
                {
                    counterSignDic.Add(att, mdrawFrameBlockAttDict[att]);
                }
            }
            //从服务器下载签名图片
            foreach (var kv in counterSignDic)
                GetSignPictureFromServer(kv.Value, CommonUtil.GetSystemTempFolder() + kv.Key + ".png");

            //插入图片
            int i = 0;
            // Every countersign image is downloaded again on each call, overwriting the temp file.
            // i advances for every entry, even when its image could not be placed, so a failed
            // download leaves an empty row at countersignAcStartY + countersignBoxHeight * i.
            foreach (var kv in counterSignDic)
            {
                string filePath = CommonUtil.GetSystemTempFolder() + kv.Key + ".png";
                AcGe.Point3d ptInsert = new AcGe.Point3d(mSignInfo.countersignStartX, mSignInfo.countersignAcStartY + mSignInfo.countersignBoxHeight * i, 0);

                // The key is the attribute name, so if the drawing already holds a definition
                // under that key, that definition keeps its earlier source file.
                InsertSigIntoLayout(ptInsert, filePath, mDatabase, kv.Key, mSignInfo, InsertSignatureType.kCounterSign, ly);
                i++;
            }
        }

        /// <summary>
        /// 会签后更新会签块属性
        /// </summary>
        public void SetCounterSignValueToNull()
        {

            // Maps each countersign attribute that currently holds a value to an empty string, so
            // only those attributes are blanked.
            Dictionary<string, string> counterSignDic = new Dictionary<string, string>(); //会签签字字典
            foreach (var att in CommonConstant.CounterSignAreaUserNames)
            {
                if (mdrawFrameBlockAttDict.Keys.Contains(att) && mdrawFrameBlockAttDict[att] != null && mdrawFrameBlockAttDict[att] != string.Empty)
                {
                    counterSignDic.Add(att, string.Empty);
                }
            }
            if (counterSignDic == null || counterSignDic.Count == 0) return;

            // The update is written to the block reference in the database, while the in-memory
            // attribute dictionary keeps the old values.
            foreach (KeyValuePair<string, string> kv in counterSignDic)
                BlockTools.UpdateAttributesInBlock(blkRefId, counterSignDic);
        }

        /// <summary>
        /// 为图框设置图片相关参数
        /// </summary>
        public void SetImageFrameGlobalVariable()
        {
        }


        #region 私有方法
        /// <summary>
        /// Returns true for null or for a name containing no character from
        /// Path.GetInvalidFileNameChars; for example "userA" passes and "a:b" fails.
        /// </summary>
        private static bool IsFileNamePart(string name)
        {
            return name == null || name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        private bool InsertSigIntoLayout(AcGe.Point3d ptInsert, string pngFileName, Acdb.Database db,
            string searchKey, SignatureInfo signInfo, InsertSignatureType signType, Acdb.Layout ly)
        {
            // Returns false without touching the database when the PNG is missing or any input is
            // null; otherwise it commits and returns true.
            if (pngFileName == null || pngFileName == string.Empty ||
                db == null || !File.Exists(pngFileName) || signInfo == null) return false;

            using (Acdb.Transaction tr = db.TransactionManager.StartTransaction())
            {
                Acdb.ObjectId imgDictId = Acdb.RasterImageDef.GetImageDictionary(db);
                // The drawing's named image dictionary is created on first use.
                if (imgDictId.IsNull) imgDictId = Acdb.RasterImageDef.CreateImageDictionary(db);

                Acdb.DBDictionary imgDict = (Acdb.DBDictionary)tr.GetObject(imgDictId, Acdb.OpenMode.ForRead);
                // The dictionary is opened for write up front because a new definition may be
                // added under searchKey.
                imgDict.UpgradeOpen();
                Acdb.RasterImageDef imgDef;
                Acdb.ObjectId imgDefId;
                // A new definition stores the PNG path relative to the drawing's folder and is
                // loaded before being registered under searchKey. An existing key is reused as it
                // is, so a newer file for that key does not change the definition's source.
                if (!imgDict.Contains(searchKey))
                {
                    imgDef = new Acdb.RasterImageDef();
                    string dwgFilePath = FileUtil.GetFilePath(db.Filename);
                    imgDef.SourceFileName = FileUtil.GetRelativePath(dwgFilePath, pngFileName);
                    imgDef.Load();
                    imgDefId = imgDict.SetAt(searchKey, imgDef);
                    tr.AddNewlyCreatedDBObject(imgDef, true);
                }
                else
                {
                    imgDefId = imgDict.GetAt(searchKey);
                    imgDef = tr.GetObject(imgDefId, Acdb.OpenMode.ForRead) as Acdb.RasterImageDef;
                }

                Acdb.RasterImage image = new Acdb.RasterImage();
                image.ImageDefId = imgDefId;
                image.ShowImage = true;
                SetOrientation(ref image, ptInsert, signInfo, signType);

                DatabaseTools.AddToLayout(db, ly, image);

                // Reactors are enabled and AssociateRasterDef is called only after the image has
                // been passed to DatabaseTools.AddToLayout.
                Acdb.RasterImage.EnableReactors(true);
                image.AssociateRasterDef(imgDef);
                image.ImageTransparency = true;

                // Leaving the using block without Commit, for example through an exception, aborts
                // every change made in this transaction.
                tr.Commit();
            }
            return true;
        }
        #endregion
    }
}
