/*
 * User-facing message strings, named by a letter and a number. E_ constants cover download, frame,
 * signer and project-field checks, and I_ constants cover NAS, upload, open-file and PDF status.
 * The numbers are not contiguous.
 */
namespace CDCS_Static
{
    /// <summary>
    /// 提示信息
    /// </summary>
    public static class MessageConstant
    {
        public const string MESSAGE_E_015 = "下载失败：";
        public const string MESSAGE_E_218 = "图纸下载失败";
        public const string MESSAGE_E_219 = "图号为空";
        public const string MESSAGE_E_221 = "图纸中没有图框";
        /// <summary>
        /// E_223 to E_229 follow the signer order of DRAW_FRAME_ATTRIBUTES, from 审定 to 制图, with one
        /// message per role.
        /// </summary>
        public const string MESSAGE_E_223 = "审定人不在项目角色中";
        public const string MESSAGE_E_224 = "注册建筑师不在项目角色中";
        public const string MESSAGE_E_225 = "专业注册师不在项目角色中";
        public const string MESSAGE_E_226 = "审核人不在项目角色中";
        public const string MESSAGE_E_227 = "校对人不在项目角色中";
        public const string MESSAGE_E_228 = "设计人不在项目角色中";
        public const string MESSAGE_E_229 = "制图人不在项目角色中";
        /// <summary>
        /// E_230 to E_236 repeat that role order for empty signer fields. A role's two messages
        /// therefore differ by seven in number, for example 223 and 230 for 审定.
        /// </summary>
        public const string MESSAGE_E_230 = "审定人为空";
        public const string MESSAGE_E_231 = "注册建筑师为空";
        public const string MESSAGE_E_232 = "专业注册师为空";
        public const string MESSAGE_E_233 = "审核人为空";
        public const string MESSAGE_E_234 = "校对人为空";
        public const string MESSAGE_E_235 = "设计人为空";
        public const string MESSAGE_E_236 = "制图人为空";
        /// <summary>
        /// E_237 to E_242 report empty project fields and E_243 to E_246 report mismatches. Only
        /// project name, construction unit, subitem and design code have mismatch messages, the
        /// same four fields as the ATTR_ project keys.
        /// </summary>
        public const string MESSAGE_E_237 = "建设单位为空";
        public const string MESSAGE_E_238 = "项目名称为空";
        public const string MESSAGE_E_239 = "子项名称为空";
        public const string MESSAGE_E_240 = "设计编号为空";
        public const string MESSAGE_E_241 = "专业名称为空";
        public const string MESSAGE_E_242 = "设计阶段为空";
        public const string MESSAGE_E_243 = "项目名称与项目不一致";
        public const string MESSAGE_E_244 = "建设单位与项目不一致";
        public const string MESSAGE_E_245 = "子项名称与项目不一致";
        public const string MESSAGE_E_246 = "设计编号与项目不一致";
        public const string MESSAGE_E_249 = "PDF记录上传失败";
        public const string MESSAGE_E_251 = "没有图框定义";
        public const string MESSAGE_E_280 = "文件不存在";

        public const string MESSAGE_I_003 = "NAS认证失败";
        public const string MESSAGE_I_005 = "上传失败";
        public const string MESSAGE_I_034 = "文件被占用";
        public const string MESSAGE_I_233 = "含有非法字符";
        public const string MESSAGE_I_235 = "本地文件不合法";
        public const string MESSAGE_I_242 = "打开文件失败";
        public const string MESSAGE_I_243 = "文件没有打开";
        public const string MESSAGE_I_244 = "正在生成PDF";
        public const string MESSAGE_I_245 = "没有生成PDF";
        /// <summary>
        /// These two are bare field labels rather than full messages.
        /// </summary>
        public const string MESSAGE_I_252 = "图名";
        public const string MESSAGE_I_253 = "图号";
    }
}
