/*
 * XmlSerializer maps each public field to an element of the same name. Renaming or retyping a
 * field therefore changes what is sent and stops the matching reply element from being read.
 * Classes are used both as replies (Result, UserSettingInfo, SystemLicense) and as arguments
 * (DJZTInfo).
 */
using System.Xml.Serialization;

namespace LoginServiceLib.Login
{
    // Authorise 服务的数据类型（XML 命名空间 http://tempuri.org/），登录服务的替身 stubs/LoginService 也引用本文件

    [XmlType(Namespace = "http://tempuri.org/")]
    public class Result
    {
        /// <summary>
        /// One shape answers Login, LogOut, CheckLogin and CheckMenuAuthorise; which fields are
        /// filled depends on the operation.
        /// </summary>
        public string Msg;
        public string Token;
        /// <summary>
        /// A bool absent from a reply deserializes as false.
        /// </summary>
        public bool IsLogin;
        public bool IsAuthorise;
        public string RYDM;
        public string Person_ID;
        public string Person_name;
        public string LogOutUrl;
        public string CurrentStoreNo;
        /// <summary>
        /// An absent array element leaves the field null, not empty.
        /// </summary>
        public StoreInfo[] storeInfoList;
        public string[] grpIdList;
        public string securityCode;
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class StoreInfo
    {
        public string storeNo;
        public string storeName;
        public string fdlxdm;
        public string srvid_hs;
        public string wlzxbh;
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class DJZTInfo
    {
        public string MSGID;
        public string JLBH;
        public string DEPTID;
        public string DISPLAY_JLBH;
        public string CZYGRPID;
        public string FDBH;
        public string JYFLID;
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class UserSettingInfo
    {
        public int modulePopType;
        public int infoTipType;
        public int NoticeInterval;
        public UserMenuSettingInfo[] userMenuSettingInfoList;
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class UserMenuSettingInfo
    {
        public string MSG_ID;
        /// <summary>
        /// Declared as object, so its XML carries an xsi:type naming what it holds.
        /// </summary>
        public object SettingObj;
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class SystemLicense
    {
        public string Id;
        public string Name;
        public string Version;
        public string Expires;
        public StoreInfo[] StoreInfoList;
    }
}
