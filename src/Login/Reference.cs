/*
 * SOAP client proxy for the remote Authorise service. Each method passes its arguments, in
 * parameter order, to SoapHttpClientProtocol.Invoke and casts element 0 of the reply to its return
 * type. The two methods with a ref parameter also send that parameter's current value and copy
 * element 1 of the reply back into it. Every operation except GetSystemLicense carries a digest
 * and signature pair. The endpoint is read once in the constructor, so a changed appSettings value
 * affects only proxies created afterwards.
 */
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace LoginServiceLib.Login
{
    /// <summary>
    /// 远程登录授权 Web 服务 Authorise 的客户端代理（document/literal，命名空间 http://tempuri.org/）
    /// 服务地址取自 appSettings 的 LoginServiceLib_Login_Authorise
    /// </summary>
    [WebServiceBinding(Name = "AuthoriseSoap", Namespace = "http://tempuri.org/")]
    public class Authorise : SoapHttpClientProtocol
    {
        public Authorise()
        {
            // AppSettings gives null when the key is missing.
            this.Url = ConfigurationManager.AppSettings["LoginServiceLib_Login_Authorise"];
        }

        /// <summary>
        /// Invoke finds the operation by this C# method name and maps the object array to message
        /// parts by position. The string and the array order must therefore match the method's own
        /// name and parameters.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/Login")]
        public Result Login(string authKey, string digest, string signature)
        {
            return (Result)this.Invoke("Login", new object[] { authKey, digest, signature })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/LogOut")]
        public Result LogOut(string token, string digest, string signature)
        {
            return (Result)this.Invoke("LogOut", new object[] { token, digest, signature })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/CheckLogin")]
        public Result CheckLogin(string token, string digest, string signature)
        {
            return (Result)this.Invoke("CheckLogin", new object[] { token, digest, signature })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/CheckMenuAuthorise")]
        public Result CheckMenuAuthorise(string token, string menuId, string digest, string signature)
        {
            return (Result)this.Invoke("CheckMenuAuthorise", new object[] { token, menuId, digest, signature })[0];
        }

        /// <summary>
        /// Checks a menu right by person id rather than by login token, and answers only a bool.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/CheckMenuAuthoriseByPersonId")]
        public bool CheckMenuAuthoriseByPersonId(string personId, string menuId, string digest, string signature)
        {
            return (bool)this.Invoke("CheckMenuAuthoriseByPersonId", new object[] { personId, menuId, digest, signature })[0];
        }

        /// <summary>
        /// Same check as CheckMenuAuthoriseByPersonId, but the reply also returns the menu's flag
        /// string in FJQX. For example, the tests expect "0101" for person 1001 and menu M002.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/CheckMenuAuthoriseByPersonId2")]
        public bool CheckMenuAuthoriseByPersonId2(string personId, string menuId, string digest, string signature, ref string FJQX)
        {
            // The value passed in is sent as well; the updated value comes back at index 1, after
            // the return value at index 0.
            object[] results = this.Invoke("CheckMenuAuthoriseByPersonId2", new object[] { personId, menuId, digest, signature, FJQX });
            FJQX = (string)results[1];
            return (bool)results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/SaveCurentStoreNo")]
        public bool SaveCurentStoreNo(string token, string storeNo, string digest, string signature)
        {
            return (bool)this.Invoke("SaveCurentStoreNo", new object[] { token, storeNo, digest, signature })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/GetUserSetting")]
        public UserSettingInfo GetUserSetting(string token, string digest, string signature)
        {
            return (UserSettingInfo)this.Invoke("GetUserSetting", new object[] { token, digest, signature })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/SaveUserSetting")]
        public bool SaveUserSetting(string token, string digest, string signature, string menuId, string userSetting)
        {
            return (bool)this.Invoke("SaveUserSetting", new object[] { token, digest, signature, menuId, userSetting })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/SaveUserNoticeInterval")]
        public bool SaveUserNoticeInterval(string token, string digest, string signature, int minutes)
        {
            return (bool)this.Invoke("SaveUserNoticeInterval", new object[] { token, digest, signature, minutes })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/SaveUserModulePopType")]
        public bool SaveUserModulePopType(string token, string digest, string signature, int type)
        {
            return (bool)this.Invoke("SaveUserModulePopType", new object[] { token, digest, signature, type })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/SaveUserInfoTipType")]
        public bool SaveUserInfoTipType(string token, string digest, string signature, int type)
        {
            return (bool)this.Invoke("SaveUserInfoTipType", new object[] { token, digest, signature, type })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/GetLoginSession")]
        public string GetLoginSession(string digest, string signature)
        {
            return (string)this.Invoke("GetLoginSession", new object[] { digest, signature })[0];
        }

        /// <summary>
        /// Uses the same ref pattern as CheckMenuAuthoriseByPersonId2: the answer at index 0 and
        /// the message rMsg at index 1. This is the only operation without a digest and signature.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/GetSystemLicense")]
        public SystemLicense GetSystemLicense(string sysid, ref string rMsg)
        {
            object[] results = this.Invoke("GetSystemLicense", new object[] { sysid, rMsg });
            rMsg = (string)results[1];
            return (SystemLicense)results[0];
        }

        /// <summary>
        /// The DJZTInfo object is serialized with the field-by-field XML mapping of Types.cs.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/SaveDJZT")]
        public bool SaveDJZT(string token, DJZTInfo djzt, string digest, string signature)
        {
            return (bool)this.Invoke("SaveDJZT", new object[] { token, djzt, digest, signature })[0];
        }

        /// <summary>
        /// Removes a mark identified by MSGID and JLBH for the person behind the token.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/DelDJZT")]
        public bool DelDJZT(string token, string MSGID, string JLBH, string digest, string signature)
        {
            return (bool)this.Invoke("DelDJZT", new object[] { token, MSGID, JLBH, digest, signature })[0];
        }
    }
}
