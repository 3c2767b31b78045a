/*
 * Process-wide mutable state held in static properties: the login token, the workspace path, the
 * batch-PDF request, and two helper objects created when the type is first used.
 */
using CDCD_JasonSerielData;

namespace CDCS_Static
{
    /// <summary>
    /// 程序运行中共用的变量
    /// </summary>
    public static class ApplicationVariable
    {
        public static TokenInfo tokenInfo { get; set; }
        public static string workSpace { get; set; }   //本地工作空间
        public static StandardCheckCommonValue standardCheckCommonValue { get; set; } = new StandardCheckCommonValue();
        public static CreatePDFInfo createPDFInfo { get; set; }   //批量生成PDF的图纸，null时不生成
        public static OpenFileManage openFileManage { get; set; } = new OpenFileManage();
    }
}
