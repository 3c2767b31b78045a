using CDCD_JasonSerielData;
using AcGe = Autodesk.AutoCAD.Geometry;
using Acdb = Autodesk.AutoCAD.DatabaseServices;
namespace EvbeLia
{
    public partial class SignatureManager
    {
        /// <summary>
        /// 签名图片宽高比
        /// </summary>
        private const double SIGN_WIDTH_RATIO = 3;

        /// <summary>
        /// 设置图片的位置和大小：ptInsert为图片左下角在图框块内的坐标，按图框插入点和缩放比例换算
        /// </summary>
        private void SetOrientation(ref Acdb.RasterImage image, AcGe.Point3d ptInsert, SignatureInfo signInfo, InsertSignatureType signType)
        {
            double height, width;
            switch (signType)
            {
                case InsertSignatureType.kCounterSign:
                    height = signInfo.countersignBoxHeight;
                    width = height * SIGN_WIDTH_RATIO;
                    break;
                case InsertSignatureType.kRegistrarSeal:
                    //注册师印章为正方形，边长四个签名框高
                    height = width = signInfo.signBoxHeight * 4;
                    break;
                case InsertSignatureType.kPlotSeal:
                    //出图章为正方形，边长六个签名框高
                    height = width = signInfo.signBoxHeight * 6;
                    break;
                default:
                    height = signInfo.signBoxHeight;
                    width = height * SIGN_WIDTH_RATIO;
                    break;
            }

            AcGe.Point3d origin = new AcGe.Point3d(mBasePoint.X + ptInsert.X * mScale.X, mBasePoint.Y + ptInsert.Y * mScale.Y, mBasePoint.Z);
            image.Orientation = new AcGe.CoordinateSystem3d(origin, new AcGe.Vector3d(width * mScale.X, 0, 0), new AcGe.Vector3d(0, height * mScale.Y, 0));
        }
    }
}
