/*
 * Logs a user in through OAuthAPI and, when the login is accepted, fetches that user's detail with
 * the returned token; the result is packed into a string-keyed Hashtable for the caller. Key
 * "verifyflag" is "0" only when both the login call and the detail call succeed, and then
 * "tokeninfo", "staticrole" and "userinfo" are present. Any other outcome sets "verifyflag" to "1"
 * and adds an "ErrorInfo" text taken from an ELoginFlag description.
 */
using CDCD_JasonSerielData;
using CDCS_API;
using CDCS_Static;
using CDCS_Util;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace EvbeLia
{
    public class LoginModel
    {
        public Hashtable loginVertify(string username, string userpass)
        {
            string loginResult = OAuthAPI.login(username, userpass);

            LoginVerifyRequestData loginInfo = JsonConvert.DeserializeObject<LoginVerifyRequestData>(loginResult);
            Hashtable loginHashtable = new Hashtable();
            // When the login reply's code is not OK, only "ErrorInfo" and "verifyflag" are added,
            // so no token or roles reach the caller.
            if (loginInfo.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
            {
                // Only loginflag 0 goes on to the detail request; any other value becomes the
                // error reason.
                if (loginInfo.data.loginflag == 0)
                {
                    TokenInfo token = loginInfo.data.tokenInfo;
                    List<StaticRole> staticRoles = loginInfo.data.StaticRole;

                    // The detail request needs both user_id and access_token from the login reply,
                    // so it cannot run before login.
                    String userInfoStr = SystemManageAPI.getUserDetail(token.user_id, token.access_token);
                    UserInfoRequestData userDetailData = JsonConvert.DeserializeObject<UserInfoRequestData>(userInfoStr);

                    if (userDetailData.code.Equals(CommonConstant.REQ_STATUS_CODE_OK))
                    {
                        loginHashtable.Add("verifyflag", "0");
                        loginHashtable.Add("tokeninfo", token);
                        loginHashtable.Add("staticrole", staticRoles);
                        loginHashtable.Add("userinfo", userDetailData.data);
                    }
                    else
                    {
                        // A failed detail request still hands back the token and roles, even
                        // though verifyflag is "1".
                        loginHashtable.Add("verifyflag", "1");
                        loginHashtable.Add("tokeninfo", token);
                        loginHashtable.Add("staticrole", staticRoles);

                        ELoginFlag verifyUserDetail = ELoginFlag.kUserDetailFailed;
                        loginHashtable.Add("ErrorInfo", CommonUtil.GetEnumDescription(verifyUserDetail));
                    }
                }
                else
                {
                    loginHashtable.Add("verifyflag", "1");
                    // Enum.ToObject does no range check, so a loginflag not defined in ELoginFlag
                    // still converts to an ELoginFlag value.
                    ELoginFlag verifyFlag = (ELoginFlag)Enum.ToObject(typeof(ELoginFlag), loginInfo.data.loginflag);
                    loginHashtable.Add("ErrorInfo", CommonUtil.GetEnumDescription(verifyFlag));
                }
            }
            else
            {
                // A failed login call reports the same kUserDetailFailed text as a failed detail
                // request.
                ELoginFlag verifyFlag = ELoginFlag.kUserDetailFailed;
                loginHashtable.Add("ErrorInfo", CommonUtil.GetEnumDescription(verifyFlag));
                loginHashtable.Add("verifyflag", "1");
            }
            // Hashtable.Add throws on a duplicate key; each branch adds each key once.
            return loginHashtable;
        }

        public int saveLoginInfo(DataRow tokenInfo, DataTable staticRoleInfo, string fileName, string filePath)
        {
            return 0;
        }
    }
}
