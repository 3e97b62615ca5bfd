/*
 * Connects the web application to a remote authorisation service through the Authorise client.
 * Each method opens a client in a using block, signs the call with a constant digest and its
 * HMAC-SHA1 signature, and calls the matching remote operation. It then copies the proxy's types
 * into this library's Result, StoreInfo, UserSettingInfo and SystemLicense. When the testmodel app
 * setting reads TRUE, Login, CheckLogin, CheckMenuAuthorise and both CheckMenuAuthoriseByPersonId
 * overloads return canned values and never contact the service. The class holds no state, and most
 * methods catch exceptions and return a failure value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using LoginServiceLib.Login;
using System.Configuration;

namespace LoginServiceLib
{
    public class LoginAuthorise
    {
        /// <summary>
        /// 用户登陆验证
        /// </summary>
        /// <param name="uid">账户</param>
        /// <param name="pwd">密码</param>
        /// <param name="securityCode">验证码</param>
        /// <returns></returns>
        public static Result Login(string uid,string pwd,string securityCode)
        {
            // A missing setting counts as FALSE and the value is upper-cased, so "true" or "True"
            // also switch test mode on; any other text, such as "1", leaves it off.
            string testmodel = ConfigurationManager.AppSettings["testmodel"] == null ? "FALSE" : ConfigurationManager.AppSettings["testmodel"].ToUpper();
            if (testmodel == "TRUE")
            {
                // Test mode ignores uid, pwd and securityCode entirely and returns a fixed
                // logged-in user with three group ids and two stores, so any credentials succeed.
                return new Result() { IsAuthorise = true, IsLogin = true, Msg = "", Token = "BAF5AC6AEF550A1CC2E28E39A5DE396B", Person_ID = "1", RYDM = "1", Person_name = "测试不连库", LogOutUrl = "", securityCode = "", CurrentStoreNo = "1", grpIdList = new List<string>() { "1", "2", "3" }, storeInfoList = new List<StoreInfo>() { new StoreInfo() { storeName = "西安店",storeNo="1",fdlxdm="1",srvid_hs="1",wlzxbh="1"},new StoreInfo() { storeName = "咸阳店", storeNo = "2", fdlxdm = "1", srvid_hs = "1", wlzxbh = "1" } } };
            }
            // Reading the request, the remote call and the mapping all sit inside this try, so a
            // null HttpContext.Current, a transport error or a null reply each end in the failure
            // Result below.
            try
            {
                // The client address comes from X-Forwarded-For first, then REMOTE_ADDR, then
                // UserHostAddress, each used only when the one before is null or empty; the header
                // text is used verbatim.
                string ip = HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];        //前端代理IP
                if (string.IsNullOrEmpty(ip))
                {
                    ip = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                }
                if (string.IsNullOrEmpty(ip))
                {
                    ip = HttpContext.Current.Request.UserHostAddress;											    //根据request获取客户端ip
                }
                string strUid = uid + "/" + pwd + "/" + ip + "/" + securityCode;
                // The joined text is DES-encrypted with Security's default key and sent as an
                // uppercase hex string, so the credentials never leave in plain form.
                string authKey = Security.DESEncrypt(strUid);
                string digest = "tzl";
                // The digest is a constant and Security's default key field is never reassigned,
                // so this signature is the same on every call; the pair goes with every remote
                // operation in this class except GetSystemLicense.
                string signature = Security.HmacSha1EnCryp(digest);
                using (LoginServiceLib.Login.Authorise serviceClient = new LoginServiceLib.Login.Authorise())
                {
                    // The proxy returns its own Result type, a different class from
                    // LoginServiceLib.Result, so the reply has to be copied field by field.
                    LoginServiceLib.Login.Result loginResult = serviceClient.Login(authKey, digest, signature);

                    // A null grpIdList from the service stays null, but storeInfoList is always a
                    // new list, which is left empty when no stores come back.
                    Result result = new Result() 
                    { 
                        IsAuthorise = loginResult.IsAuthorise, 
                        IsLogin = loginResult.IsLogin, 
                        Msg = loginResult.Msg, 
                        Token = loginResult.Token, 
                        Person_ID = loginResult.Person_ID, 
                        RYDM = loginResult.RYDM, 
                        Person_name = loginResult.Person_name, 
                        LogOutUrl = loginResult.LogOutUrl,
                        securityCode = loginResult.securityCode,
                        grpIdList = loginResult.grpIdList == null ? null : loginResult.grpIdList.ToList(),
                        CurrentStoreNo = loginResult.CurrentStoreNo,
                        storeInfoList = new List<StoreInfo>(),
                    };
                    if (loginResult.storeInfoList != null && loginResult.storeInfoList.Count() > 0)
                    {
                        foreach (LoginServiceLib.Login.StoreInfo storeInfo in loginResult.storeInfoList)
                        { 
                            // Each proxy store is copied into a new local StoreInfo with the same
                            // five fields, in the order the service sent them.
                            result.storeInfoList.Add(new StoreInfo() { storeName = storeInfo.storeName ,storeNo=storeInfo.storeNo,fdlxdm=storeInfo.fdlxdm,srvid_hs=storeInfo.srvid_hs,wlzxbh=storeInfo.wlzxbh});                            
                        }
                    }
                    return result;
                }
            }
            catch (Exception e)
            {
                // On failure, Msg carries the exception message, while storeInfoList, grpIdList,
                // LogOutUrl, securityCode and CurrentStoreNo stay null, so callers should check
                // IsLogin before reading the lists.
                return new Result() { IsAuthorise = false, IsLogin = false, Msg = e.Message, Token = "", Person_ID = "", RYDM = "", Person_name = "" };
            }
        }

        /// <summary>
        /// 用户登出验证
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static Result LoginOut(string token)
        {
            // LoginOut has no test-mode branch, so it contacts the service even when testmodel is
            // TRUE.
            try
            {
                using (Authorise serviceClient = new Authorise())
                {
                    string digest = "tzl";
                    string signature = Security.HmacSha1EnCryp(digest);

                    LoginServiceLib.Login.Result logoutResult = serviceClient.LogOut(token, digest, signature);

                    // Only the scalar fields are copied back, so CurrentStoreNo, grpIdList and
                    // storeInfoList are null in every LoginOut result.
                    Result result = new Result()
                    {
                        IsAuthorise = logoutResult.IsAuthorise,
                        IsLogin = logoutResult.IsLogin,
                        Msg = logoutResult.Msg,
                        Token = logoutResult.Token,
                        Person_ID = logoutResult.Person_ID,
                        RYDM = logoutResult.RYDM,
                        Person_name = logoutResult.Person_name,
                        securityCode = logoutResult.securityCode,
                        LogOutUrl = logoutResult.LogOutUrl
                    };
                    return result;
                }
            }
            catch (Exception e)
            {
                return new Result() { IsAuthorise = false, IsLogin = false, Msg = e.Message, Token = "", Person_ID = "", RYDM = "", Person_name = "" };
            }
        }

        /// <summary>
        /// 登陆Token检查 
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static Result CheckLogin(string token)
        {
            string testmodel = ConfigurationManager.AppSettings["testmodel"] == null ? "FALSE" : ConfigurationManager.AppSettings["testmodel"].ToUpper();
            if (testmodel == "TRUE")
            {
                // In test mode any token, including null, is accepted and the same canned user as
                // in Login is returned.
                return new Result() { IsAuthorise = true, IsLogin = true, Msg = "", Token = "BAF5AC6AEF550A1CC2E28E39A5DE396B", Person_ID = "1", RYDM = "1", Person_name = "测试不连库", LogOutUrl = "", securityCode = "", CurrentStoreNo="1",grpIdList = new List<string>() { "1", "2", "3" }, storeInfoList = new List<StoreInfo>() { new StoreInfo() { storeName = "西安店", storeNo = "1", fdlxdm = "1", srvid_hs = "1", wlzxbh = "1" }, new StoreInfo() { storeName = "咸阳店", storeNo = "2", fdlxdm = "1", srvid_hs = "1", wlzxbh = "1" } } };
            }
            try
            {
                using (Authorise serviceClient = new Authorise())
                {
                    string digest = "tzl";
                    string signature = Security.HmacSha1EnCryp(digest);
                    // The token is passed through unchanged; whether it is still valid is decided
                    // remotely, and this method only relays the answer.
                    LoginServiceLib.Login.Result loginResult = serviceClient.CheckLogin(token, digest, signature);

                    // This is mapped exactly as in Login, including CurrentStoreNo and keeping a
                    // null grpIdList null.
                    Result result = new Result()
                    {
                        IsAuthorise = loginResult.IsAuthorise,
                        IsLogin = loginResult.IsLogin,
                        Msg = loginResult.Msg,
                        Token = loginResult.Token,
                        Person_ID = loginResult.Person_ID,
                        RYDM = loginResult.RYDM,
                        Person_name = loginResult.Person_name,
                        LogOutUrl = loginResult.LogOutUrl,
                        securityCode = loginResult.securityCode,
                        CurrentStoreNo = loginResult.CurrentStoreNo,
                        grpIdList = loginResult.grpIdList == null ? null : loginResult.grpIdList.ToList(),
                        storeInfoList = new List<StoreInfo>(),
                    };
                    if (loginResult.storeInfoList != null && loginResult.storeInfoList.Count() > 0)
                    {
                        foreach (LoginServiceLib.Login.StoreInfo storeInfo in loginResult.storeInfoList)
                        {
                            result.storeInfoList.Add(new StoreInfo() { storeName = storeInfo.storeName,storeNo=storeInfo.storeNo,fdlxdm=storeInfo.fdlxdm,srvid_hs=storeInfo.srvid_hs,wlzxbh=storeInfo.wlzxbh });
                        }
                    }
                    return result;
                }
            }
            catch (Exception e)
            {
                return new Result() { IsAuthorise = false, IsLogin = false, Msg = e.Message, Token = "", Person_ID = "", RYDM = "", Person_name = "" };
            }
        }

        /// <summary>
        /// 用户权限检查
        /// </summary>
        /// <param name="token"></param>
        /// <param name="menuId"></param>
        /// <returns></returns>
        public static Result CheckMenuAuthorise(string token, string menuId)
        {
            string testmodel = ConfigurationManager.AppSettings["testmodel"] == null ? "FALSE" : ConfigurationManager.AppSettings["testmodel"].ToUpper();
            if (testmodel == "TRUE")
            {
                // Test mode grants every menuId for any token.
                return new Result() { IsAuthorise = true, IsLogin = true, Msg = "", Token = "BAF5AC6AEF550A1CC2E28E39A5DE396B", Person_ID = "1", RYDM = "1", Person_name = "测试不连库", LogOutUrl = "", securityCode = "", CurrentStoreNo = "1", grpIdList = new List<string>() { "1", "2", "3" }, storeInfoList = new List<StoreInfo>() { new StoreInfo() { storeName = "西安店", storeNo = "1", fdlxdm = "1", srvid_hs = "1", wlzxbh = "1" },new StoreInfo() { storeName = "咸阳店", storeNo = "2", fdlxdm = "1", srvid_hs = "1", wlzxbh = "1" } } };
            }

            try
            {
                using (Authorise serviceClient = new Authorise())
                {
                    string digest = "tzl";
                    string signature = Security.HmacSha1EnCryp(digest);
                    // menuId travels with the token in one remote call, and the reply is mapped
                    // the same way as in CheckLogin.
                    LoginServiceLib.Login.Result loginResult = serviceClient.CheckMenuAuthorise(token, menuId, digest, signature);

                    Result result = new Result()
                    {
                        IsAuthorise = loginResult.IsAuthorise,
                        IsLogin = loginResult.IsLogin,
                        Msg = loginResult.Msg,
                        Token = loginResult.Token,
                        Person_ID = loginResult.Person_ID,
                        RYDM = loginResult.RYDM,
                        Person_name = loginResult.Person_name,
                        LogOutUrl = loginResult.LogOutUrl,
                        securityCode = loginResult.securityCode,
                        CurrentStoreNo = loginResult.CurrentStoreNo,
                        grpIdList = loginResult.grpIdList == null ? null : loginResult.grpIdList.ToList(),
                        storeInfoList = new List<StoreInfo>(),
                    };
                    if (loginResult.storeInfoList != null && loginResult.storeInfoList.Count() > 0)
                    {
                        foreach (LoginServiceLib.Login.StoreInfo storeInfo in loginResult.storeInfoList)
                        {
                            result.storeInfoList.Add(new StoreInfo() { storeName = storeInfo.storeName ,storeNo=storeInfo.storeNo,fdlxdm=storeInfo.fdlxdm,srvid_hs=storeInfo.srvid_hs,wlzxbh=storeInfo.wlzxbh});
                        }
                    }
                    return result;
                }
            }
            catch (Exception e)
            {
                return new Result() { IsAuthorise = false, IsLogin = false, Msg = e.Message, Token = "", Person_ID = "", RYDM = "", Person_name = "" };
            }
        }

        /// <summary>
        /// 判断指定人是否有特定菜单的权限
        /// </summary>
        /// <param name="personId"></param>
        /// <param name="menuId"></param>
        /// <returns></returns>
        public static bool CheckMenuAuthoriseByPersonId(string personId, string menuId)
        {
            string testmodel = ConfigurationManager.AppSettings["testmodel"] == null ? "FALSE" : ConfigurationManager.AppSettings["testmodel"].ToUpper();
            if (testmodel == "TRUE")
            {
                // Test mode answers true for any person and menu.
                return true;
            }

            // Unlike the Result-returning checks, there is no try here, so configuration,
            // connection or service exceptions reach the caller.
            using (Authorise serviceClient = new Authorise())
            {
                string digest = "tzl";
                string signature = Security.HmacSha1EnCryp(digest);

                // The lookup uses only personId and menuId, with no login token involved.
                return serviceClient.CheckMenuAuthoriseByPersonId(personId, menuId, digest, signature);
            }
        }

        /// <summary>
        /// 判断 指定人是否有特定菜单的权限【方法重载】
        /// </summary>
        /// <param name="personId"></param>
        /// <param name="menuId"></param>
        /// <param name="FJQX">放弃“0”/添加“1”/修改“2”/导出“3”</param>
        /// <returns></returns>
        public static bool CheckMenuAuthoriseByPersonId(string personId, string menuId,ref string FJQX)
        {
            string testmodel = ConfigurationManager.AppSettings["testmodel"] == null ? "FALSE" : ConfigurationManager.AppSettings["testmodel"].ToUpper();
            if (testmodel == "TRUE")
            {
                // In test mode FJQX is overwritten with a fixed value, so whatever the caller
                // passed in is lost.
                FJQX = "1111";
                return true;
            }

            using (Authorise serviceClient = new Authorise())
            {
                string digest = "tzl";
                string signature = Security.HmacSha1EnCryp(digest);

                // This overload calls the remote CheckMenuAuthoriseByPersonId2 and passes FJQX by
                // ref, so the caller's variable receives whatever the proxy writes back; as in the
                // other overload, exceptions are not caught.
                return serviceClient.CheckMenuAuthoriseByPersonId2(personId, menuId, digest, signature, ref FJQX);
            }
        }
       
        /// <summary>
        /// 保存当前员工所属门店
        /// </summary>
        /// <param name="token"></param>
        /// <param name="storeNo"></param>
        /// <returns></returns>
        public static bool SaveCurentStoreNo(string token, string storeNo)
        {
            // There is no test-mode branch and no try here, so with testmodel TRUE it still calls
            // the service, and failures throw instead of returning false.
            using (Authorise serviceClient = new Authorise())
            {
                string digest = "tzl";
                string signature = Security.HmacSha1EnCryp(digest);

                return serviceClient.SaveCurentStoreNo(token, storeNo, digest, signature);
            }
        }

        /// <summary>
        /// 获取用户当前设置信息
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static UserSettingInfo GetUserSetting(string token)
        {
            // The result is created before the try with defaults (pop type 0, tip type 0, interval
            // 3, empty menu list), so the caller gets these if the service returns null or throws.
            UserSettingInfo result = new UserSettingInfo();
            try
            {
                using (Authorise serviceClient = new Authorise())
                {
                    string digest = "tzl";
                    string signature = Security.HmacSha1EnCryp(digest);
                    LoginServiceLib.Login.UserSettingInfo settingInfo = serviceClient.GetUserSetting(token, digest, signature);
                    if (settingInfo != null)
                    {
                        result.modulePopType = settingInfo.modulePopType;
                        result.infoTipType = settingInfo.infoTipType;
                        result.NoticeInterval = settingInfo.NoticeInterval;
                        // A null or empty menu list from the service leaves the default empty
                        // list, and entries are appended to it rather than replacing it.
                        if (settingInfo.userMenuSettingInfoList != null && settingInfo.userMenuSettingInfoList.Length > 0)
                        {
                            foreach (LoginServiceLib.Login.UserMenuSettingInfo info in settingInfo.userMenuSettingInfoList)
                            {
                                // SettingObj is passed along as a plain object, with no conversion
                                // here.
                                result.userMenuSettingInfoList.Add(new UserMenuSettingInfo() { MSG_ID = info.MSG_ID, SettingObj = info.SettingObj });
                            }
                        }
                    }
                    return result;
                }
            }
            catch (Exception)
            {
                // The catch returns the same object, so fields copied before the exception stay
                // set and the rest keep their defaults.
                return result;
            }
        }

        /// <summary>
        /// 保存用户或菜单或菜单权限组设置信息
        /// </summary>
        /// <param name="token"></param>
        /// <param name="menuId"></param>
        /// <param name="userSetting"></param>
        /// <returns></returns>
        public static bool SaveUserSetting(string token, string menuId, string userSetting)
        {
            // The result starts as false, so a thrown exception reports the save as failed;
            // otherwise the service's own answer is returned.
            bool result = false;
            try
            {
                using (Authorise serviceClient = new Authorise())
                {
                    string digest = "tzl";
                    string signature = Security.HmacSha1EnCryp(digest);
                    // The argument order differs from the public signature: digest and signature
                    // come before menuId and userSetting in the remote call.
                    result = serviceClient.SaveUserSetting(token, digest, signature, menuId, userSetting);
                    return result;
                }
            }
            catch (Exception)
            {
                return result;
            }
        }

        /// <summary>
        /// 保存用户客户通知时间间隔设置
        /// </summary>
        /// <param name="token"></param>
        /// <param name="minutes"></param>
        /// <returns></returns>
        public static bool SaveUserNoticeInterval(string token, int minutes)
        {
            bool result = false;
            try
            {
                using (Authorise serviceClient = new Authorise())
                {
                    string digest = "tzl";
                    string signature = Security.HmacSha1EnCryp(digest);
                    // minutes is forwarded as given, with no range check, so zero or negative
                    // values reach the service.
                    result = serviceClient.SaveUserNoticeInterval(token, digest, signature, minutes);
                    return result;
                }
            }
            catch (Exception)
            {
                return result;
            }
        }

        /// <summary>
        /// 保存用户模块弹出设置
        /// </summary>
        /// <param name="token"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool SaveUserModulePopType(string token, int type)
        {
            bool result = false;
            try
            {
                using (Authorise serviceClient = new Authorise())
                {
                    string digest = "tzl";
                    string signature = Security.HmacSha1EnCryp(digest);
                    // type is forwarded unchecked, although UserSettingInfo documents only 0, 1
                    // and 2 for the pop type.
                    result = serviceClient.SaveUserModulePopType(token, digest, signature, type);
                    return result;
                }
            }
            catch (Exception)
            {
                return result;
            }
        }

        /// <summary>
        /// 保存用户信息点提示设置
        /// </summary>
        /// <param name="token"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool SaveUserInfoTipType(string token, int type)
        {
            bool result = false;
            try
            {
                using (Authorise serviceClient = new Authorise())
                {
                    string digest = "tzl";
                    string signature = Security.HmacSha1EnCryp(digest);
                    // This follows the same pattern as the other setters: type is not validated,
                    // and any exception becomes false.
                    result = serviceClient.SaveUserInfoTipType(token, digest, signature, type);
                    return result;
                }
            }
            catch (Exception)
            {
                return result;
            }
        }

        /// <summary>
        /// Fetches the service's current login sessions as JSON and turns them into a DataTable,
        /// returning null on any failure.
        /// </summary>
        public static System.Data.DataTable GetServerLoginInfo()
        {
            try
            {

                Newtonsoft.Json.Converters.IsoDateTimeConverter timeFormat = new Newtonsoft.Json.Converters.IsoDateTimeConverter();//初始化时间格式转换器   
                // Dates in the JSON are read in this pattern: four-digit year, two-digit month and
                // day, then 24-hour time to the second.
                timeFormat.DateTimeFormat = "yyyy-MM-dd HH:mm:ss";//时间格式转换 

                using (Authorise serviceClient = new Authorise())
                {
                    string digest = "tzl";
                    string signature = Security.HmacSha1EnCryp(digest);
                    // This call takes only the digest pair, with no token, so listing sessions
                    // needs no user login.
                    string strClientsJson = serviceClient.GetLoginSession(digest, signature);
                    // The as cast yields null instead of throwing if the deserialised value is not
                    // a DataTable.
                    return Newtonsoft.Json.JsonConvert.DeserializeObject(strClientsJson, typeof(System.Data.DataTable), timeFormat) as System.Data.DataTable;
                }
            }
            catch (Exception)
            {
                // Transport, signing and JSON errors all end here as null, so the caller gets no
                // reason for the failure.
                return null;
            }

        }


        /// <summary>
        /// 获取系统授权信息
        /// </summary>
        /// <param name="sysid"></param>
        /// <param name="rMsg"></param>
        /// <returns></returns>
        public static SystemLicense GetSystemLicense(string sysid, ref string rMsg)
        {
            try
            {
                // This stays null unless the service returns a license, so both a missing license
                // and an exception give null.
                SystemLicense systemLicense = null;
                using (Authorise serviceClient = new Authorise())
                {
                    // This is the only remote call without the digest pair; rMsg is passed by ref,
                    // so a message the service writes back reaches the caller even when the
                    // license is null.
                    LoginServiceLib.Login.SystemLicense license = serviceClient.GetSystemLicense(sysid, ref rMsg);
                    if (license != null)
                    {
                        systemLicense = new SystemLicense();
                        systemLicense.Id = license.Id;
                        systemLicense.Name = license.Name;
                        systemLicense.Expires = license.Expires;
                        systemLicense.Version = license.Version;

                        // Stores are appended to the list that SystemLicense creates itself,
                        // keeping the service's order.
                        foreach (LoginServiceLib.Login.StoreInfo storeInfo in license.StoreInfoList)
                        {
                            StoreInfo info = new StoreInfo();
                            info.storeNo = storeInfo.storeNo;
                            info.storeName = storeInfo.storeName;
                            info.fdlxdm = storeInfo.fdlxdm;
                            info.srvid_hs = storeInfo.srvid_hs;
                            info.wlzxbh = storeInfo.wlzxbh;
                            systemLicense.StoreInfoList.Add(info);
                        }
                    }
                    return systemLicense;
                }
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// 设置Stimulsoft报表LICENSE
        /// </summary>
        public static void SetStimulsoftLicense()
        {
            // StiLicense.Key is a static setting of the Stimulsoft library, so one call sets it
            // for the whole application domain.
            Stimulsoft.Base.StiLicense.Key = "<STIMULSOFT_LICENSE_KEY>";
        }

    }
}
