using CDCD_JasonSerielData;
using CDCS_API;
using CDCS_Util;
using Newtonsoft.Json;
using System.ComponentModel;

namespace EvbeLia
{
    /// <summary>
    /// Values run 0 to 7 in declaration order, so the explicit 7 on kUnknownError matches its
    /// position. Inserting a member before it would give two members the same value.
    /// </summary>
    public enum ELoginFlag
    {
        [Description("用户参数正确")]
        kRight = 0,                //正确
        [Description("用户不存在")]
        kUeserNotExist,           //不存在
        [Description("用户已停用")]
        kUserExpired,             //过期
        [Description("密码错误")]
        kWrongPass,               //密码错误
        [Description("调用OAuth异常")]
        kOAuthException,          //调用OAuth异常
        [Description("获取Token失败")]
        kTokenFailed,             //获取Token失败
        [Description("获取用户详细信息失败")]
        kUserDetailFailed,        //获取用户详细信息
        [Description("其他未知错误")]
        kUnknownError = 7,        //其他未知错误
    }
}
