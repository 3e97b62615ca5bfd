// 替身：远程登录授权 SOAP 服务 Authorise 的简易实现（仅内存，供测试与示例在本机运行），
// 以 SoapCore 在 --urls 指定的地址上提供 /Authorise.asmx，操作名与 LoginServiceLib.Login.Authorise 相同。
// 其中 GetSystemLicense 代表授权服务器，总是拒绝。
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Text.Json;
using LoginServiceLib.Login;
using SoapCore;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSoapCore();
builder.Services.AddSingleton<AuthoriseService>();
var app = builder.Build();
((IApplicationBuilder)app).UseSoapEndpoint<AuthoriseService>("/Authorise.asmx", new SoapEncoderOptions(), SoapSerializer.XmlSerializer);
app.Run();

/// <summary>人员：菜单权限为 菜单ID → 放弃/添加/修改/导出 四位标志</summary>
record Person(string Person_ID, string RYDM, string Name, string Pwd, string[] Groups, StoreInfo[] Stores, Dictionary<string, string> Menus);

class Session
{
    public Person Person;
    public string CurrentStoreNo, Ip;
    public DateTime LoginTime = DateTime.Now;
}

[ServiceContract(Namespace = "http://tempuri.org/")]
public class AuthoriseService
{
    // 与 src/Security.cs 的默认密钥相同
    const string Key = "<DEFAULT_SECRET_KEY>";

    static StoreInfo Store(string no, string name) => new StoreInfo { storeNo = no, storeName = name, fdlxdm = "1", srvid_hs = "1", wlzxbh = "1" };

    static readonly Person[] People =
    {
        new("1001", "admin", "管理员", "123456", new[] { "1", "2" }, new[] { Store("01", "西安店"), Store("02", "咸阳店") },
            new() { ["M001"] = "1111", ["M002"] = "0101" }),
        new("1002", "clerk", "营业员", "654321", new[] { "3" }, new[] { Store("02", "咸阳店") },
            new() { ["M002"] = "1000" }),
    };

    readonly ConcurrentDictionary<string, Session> sessions = new();
    readonly ConcurrentDictionary<string, UserSettingInfo> settings = new();
    readonly ConcurrentDictionary<(string, string), string> marks = new();

    static void CheckSignature(string digest, string signature)
    {
        using var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(Key));
        if (signature != Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(digest))))
            throw new FaultException("签名无效");
    }

    Session Find(string token) => token != null && sessions.TryGetValue(token, out var s) ? s : null;

    static Result Answer(string token, Session s, string msg) => s == null
        ? new Result { Token = token, Msg = msg }
        : new Result
        {
            Token = token, IsLogin = true, IsAuthorise = true, Msg = "",
            Person_ID = s.Person.Person_ID, RYDM = s.Person.RYDM, Person_name = s.Person.Name,
            grpIdList = s.Person.Groups, storeInfoList = s.Person.Stores, CurrentStoreNo = s.CurrentStoreNo
        };

    [OperationContract]
    public Result Login(string authKey, string digest, string signature)
    {
        CheckSignature(digest, signature);
        // authKey = DES("uid/pwd/ip/securityCode")，密钥与 IV 均为密钥大写 MD5 的前 8 位
        using var des = DES.Create();
        des.Key = Encoding.ASCII.GetBytes(Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Key)))[..8]);
        string[] parts = Encoding.UTF8.GetString(des.DecryptCbc(Convert.FromHexString(authKey), des.Key)).Split('/');
        Person p = People.FirstOrDefault(x => x.RYDM == parts[0] && x.Pwd == parts[1]);
        if (p == null)
            return new Result { Msg = "账户或密码错误" };
        string token = Guid.NewGuid().ToString("N").ToUpper();
        var s = sessions[token] = new Session { Person = p, CurrentStoreNo = p.Stores[0].storeNo, Ip = parts[2] };
        Result r = Answer(token, s, "");
        r.securityCode = parts[3];
        return r;
    }

    [OperationContract]
    public Result LogOut(string token, string digest, string signature)
    {
        CheckSignature(digest, signature);
        return new Result { Token = token, Msg = sessions.TryRemove(token ?? "", out _) ? "已登出" : "未登录" };
    }

    [OperationContract]
    public Result CheckLogin(string token, string digest, string signature)
    {
        CheckSignature(digest, signature);
        return Answer(token, Find(token), "未登录");
    }

    [OperationContract]
    public Result CheckMenuAuthorise(string token, string menuId, string digest, string signature)
    {
        CheckSignature(digest, signature);
        Session s = Find(token);
        Result r = Answer(token, s, "未登录");
        if (s != null && !s.Person.Menus.ContainsKey(menuId))
        {
            r.IsAuthorise = false;
            r.Msg = "无此菜单权限";
        }
        return r;
    }

    [OperationContract]
    public bool CheckMenuAuthoriseByPersonId(string personId, string menuId, string digest, string signature)
    {
        string fjqx = null;
        return CheckMenuAuthoriseByPersonId2(personId, menuId, digest, signature, ref fjqx);
    }

    [OperationContract]
    public bool CheckMenuAuthoriseByPersonId2(string personId, string menuId, string digest, string signature, ref string FJQX)
    {
        CheckSignature(digest, signature);
        Person p = People.FirstOrDefault(x => x.Person_ID == personId);
        if (p != null && p.Menus.TryGetValue(menuId ?? "", out FJQX))
            return true;
        FJQX = "0000";
        return false;
    }

    [OperationContract]
    public bool SaveCurentStoreNo(string token, string storeNo, string digest, string signature)
    {
        CheckSignature(digest, signature);
        Session s = Find(token);
        if (s == null || !s.Person.Stores.Any(x => x.storeNo == storeNo))
            return false;
        s.CurrentStoreNo = storeNo;
        return true;
    }

    UserSettingInfo Setting(string token) => Find(token) is Session s
        ? settings.GetOrAdd(s.Person.Person_ID, _ => new UserSettingInfo { NoticeInterval = 3, userMenuSettingInfoList = new UserMenuSettingInfo[0] })
        : null;

    bool ChangeSetting(string token, string digest, string signature, Action<UserSettingInfo> change)
    {
        CheckSignature(digest, signature);
        UserSettingInfo u = Setting(token);
        if (u == null)
            return false;
        lock (u)
            change(u);
        return true;
    }

    [OperationContract]
    public UserSettingInfo GetUserSetting(string token, string digest, string signature)
    {
        CheckSignature(digest, signature);
        return Setting(token);
    }

    [OperationContract]
    public bool SaveUserSetting(string token, string digest, string signature, string menuId, string userSetting) =>
        ChangeSetting(token, digest, signature, u => u.userMenuSettingInfoList = u.userMenuSettingInfoList.Where(m => m.MSG_ID != menuId)
            .Append(new UserMenuSettingInfo { MSG_ID = menuId, SettingObj = userSetting }).ToArray());

    [OperationContract]
    public bool SaveUserNoticeInterval(string token, string digest, string signature, int minutes) =>
        ChangeSetting(token, digest, signature, u => u.NoticeInterval = minutes);

    [OperationContract]
    public bool SaveUserModulePopType(string token, string digest, string signature, int type) =>
        ChangeSetting(token, digest, signature, u => u.modulePopType = type);

    [OperationContract]
    public bool SaveUserInfoTipType(string token, string digest, string signature, int type) =>
        ChangeSetting(token, digest, signature, u => u.infoTipType = type);

    [OperationContract]
    public string GetLoginSession(string digest, string signature)
    {
        CheckSignature(digest, signature);
        return JsonSerializer.Serialize(sessions.Values.Select(s => new
        {
            s.Person.Person_ID, s.Person.RYDM, Person_name = s.Person.Name, s.CurrentStoreNo,
            IP = s.Ip, LoginTime = s.LoginTime.ToString("yyyy-MM-dd HH:mm:ss")
        }));
    }

    [OperationContract]
    public SystemLicense GetSystemLicense(string sysid, ref string rMsg)
    {
        rMsg = "授权服务器不可用：替身不发放系统授权";
        return null;
    }

    [OperationContract]
    public bool SaveDJZT(string token, DJZTInfo djzt, string digest, string signature)
    {
        CheckSignature(digest, signature);
        Session s = Find(token);
        if (s == null || djzt == null)
            return false;
        marks[(djzt.MSGID, djzt.JLBH)] = s.Person.Person_ID;
        return true;
    }

    [OperationContract]
    public bool DelDJZT(string token, string MSGID, string JLBH, string digest, string signature)
    {
        CheckSignature(digest, signature);
        Session s = Find(token);
        return s != null && marks.TryRemove(KeyValuePair.Create((MSGID, JLBH), s.Person.Person_ID));
    }
}
