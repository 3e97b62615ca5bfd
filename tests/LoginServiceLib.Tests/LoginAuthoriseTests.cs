/*
 * xUnit tests of LoginAuthorise and LibTeskUtil, run against the in-memory login stub that
 * LoginServiceFixture starts for the "LoginService" collection. Expected names, stores, groups,
 * menu flags and messages are the stub's fixed data. Logins go through the Login helper, which
 * first installs a request context. Stub sessions and per-person settings outlive each test, so
 * the assertions tolerate leftovers from other tests.
 */
using System.Configuration;
using System.Linq;
using LoginServiceLib.Example;
using Xunit;

namespace LoginServiceLib.Tests
{
    /// <summary>
    /// Shares one stub process across this collection; xUnit runs tests of one collection one at a
    /// time, which matters for the test that changes appSettings.
    /// </summary>
    [Collection("LoginService")]
    public class LoginAuthoriseTests
    {
        private static Result Login(string uid, string pwd)
        {
            WebHost.BeginRequest();
            return LoginAuthorise.Login(uid, pwd, "8888");
        }

        [Fact]
        public void LoginMapsPersonStoresAndGroupsAndRefusesWrongPassword()
        {
            Result result = Login("admin", "123456");
            Assert.True(result.IsLogin, result.Msg);
            // Stub tokens are a Guid in "N" format, upper-cased: 32 hex digits.
            Assert.Equal(32, result.Token.Length);
            Assert.Equal("管理员", result.Person_name);
            Assert.Equal(new[] { "西安店", "咸阳店" }, result.storeInfoList.Select(s => s.storeName));
            Assert.Equal(new[] { "1", "2" }, result.grpIdList);
            // The person's first store becomes current at login; for admin that is 01.
            Assert.Equal("01", result.CurrentStoreNo);

            Result wrong = Login("admin", "000000");
            Assert.False(wrong.IsLogin);
            Assert.Equal("账户或密码错误", wrong.Msg);
        }

        [Fact]
        public void LoginOutEndsTheLogin()
        {
            string token = Login("admin", "123456").Token;
            Assert.Equal("已登出", LoginAuthorise.LoginOut(token).Msg);
            Assert.False(LoginAuthorise.CheckLogin(token).IsLogin);
            // A second logout finds no session and is answered with a message, not an exception.
            Assert.Equal("未登录", LoginAuthorise.LoginOut(token).Msg);
        }

        [Fact]
        public void CheckLoginAnswersThePersonOrNotLoggedIn()
        {
            string token = Login("clerk", "654321").Token;
            Result result = LoginAuthorise.CheckLogin(token);
            Assert.True(result.IsLogin);
            Assert.Equal("1002", result.Person_ID);
            Assert.Equal("02", result.storeInfoList.Single().storeNo);
            Assert.Equal(new[] { "3" }, result.grpIdList);
            Assert.Equal("02", result.CurrentStoreNo);

            // An unknown token is not an error; the reply just has IsLogin false.
            Assert.False(LoginAuthorise.CheckLogin("UNKNOWN").IsLogin);
        }

        [Fact]
        public void CheckMenuAuthoriseRefusesAMenuThePersonLacks()
        {
            string token = Login("admin", "123456").Token;
            Assert.True(LoginAuthorise.CheckMenuAuthorise(token, "M001").IsAuthorise);
            Result refused = LoginAuthorise.CheckMenuAuthorise(token, "M999");
            // A missing menu keeps IsLogin true and clears only IsAuthorise, so callers must check
            // both flags.
            Assert.True(refused.IsLogin);
            Assert.False(refused.IsAuthorise);
            Assert.False(LoginAuthorise.CheckMenuAuthorise("UNKNOWN", "M001").IsLogin);
        }

        [Fact]
        public void CheckMenuAuthoriseByPersonIdAnswersTheRightAndItsFlags()
        {
            // Checked by person id without any login: clerk (1002) has M002 but not M001.
            Assert.True(LoginAuthorise.CheckMenuAuthoriseByPersonId("1002", "M002"));
            Assert.False(LoginAuthorise.CheckMenuAuthoriseByPersonId("1002", "M001"));

            string fjqx = "";
            // The ref overload also returns the menu's four-flag string; admin's M002 is 0101.
            Assert.True(LoginAuthorise.CheckMenuAuthoriseByPersonId("1001", "M002", ref fjqx));
            Assert.Equal("0101", fjqx);
        }

        [Fact]
        public void SaveCurentStoreNoTakesOnlyAStoreOfThePerson()
        {
            string token = Login("admin", "123456").Token;
            Assert.True(LoginAuthorise.SaveCurentStoreNo(token, "02"));
            Assert.Equal("02", LoginAuthorise.CheckLogin(token).CurrentStoreNo);
            Assert.False(LoginAuthorise.SaveCurentStoreNo(token, "99"));
            Assert.False(LoginAuthorise.SaveCurentStoreNo("UNKNOWN", "01"));
        }

        [Fact]
        public void UserSettingsAreSavedAndReadBack()
        {
            string token = Login("clerk", "654321").Token;
            // Settings are kept per person, not per token, so a rerun replaces the M002 entry and
            // Single still holds.
            Assert.True(LoginAuthorise.SaveUserSetting(token, "M002", "{\"pageSize\":20}"));
            Assert.True(LoginAuthorise.SaveUserNoticeInterval(token, 10));
            Assert.True(LoginAuthorise.SaveUserModulePopType(token, 2));
            Assert.True(LoginAuthorise.SaveUserInfoTipType(token, 1));

            UserSettingInfo setting = LoginAuthorise.GetUserSetting(token);
            Assert.Equal(10, setting.NoticeInterval);
            Assert.Equal(2, setting.modulePopType);
            Assert.Equal(1, setting.infoTipType);
            UserMenuSettingInfo menu = setting.userMenuSettingInfoList.Single();
            Assert.Equal("M002", menu.MSG_ID);
            Assert.Equal("{\"pageSize\":20}", menu.SettingObj);

            Assert.False(LoginAuthorise.SaveUserNoticeInterval("UNKNOWN", 5));
            // The stub answers null for an unknown token, yet this test expects an object with an
            // empty list from LoginAuthorise.GetUserSetting.
            Assert.Empty(LoginAuthorise.GetUserSetting("UNKNOWN").userMenuSettingInfoList);
        }

        [Fact]
        public void GetServerLoginInfoReadsTheOpenLogins()
        {
            Login("admin", "123456");
            System.Data.DataTable table = LoginAuthorise.GetServerLoginInfo();
            // Rows come from the stub's open sessions; logins from other tests may be there too,
            // hence Contains.
            Assert.Contains(table.Rows.Cast<System.Data.DataRow>(), r => (string)r["RYDM"] == "admin" && (string)r["IP"] == "127.0.0.1");
        }

        [Fact]
        public void GetSystemLicenseIsRefused()
        {
            string rMsg = null;
            // The stub never issues a license, so only a null result with a non-empty message is
            // checked.
            Assert.Null(LoginAuthorise.GetSystemLicense("SYS1", ref rMsg));
            Assert.False(string.IsNullOrEmpty(rMsg));
        }

        [Fact]
        public void SetStimulsoftLicenseHandsOnThePlaceholderKey()
        {
            LoginAuthorise.SetStimulsoftLicense();
            // StiLicense.Key is static, so the value set here stays for the rest of the run.
            Assert.Equal("<STIMULSOFT_LICENSE_KEY>", Stimulsoft.Base.StiLicense.Key);
        }

        [Fact]
        public void DocumentMarkIsSetAndClearedOnce()
        {
            string token = Login("admin", "123456").Token;
            // Marks are keyed by MSGID and JLBH and removed only for the person who set them, so
            // the second delete finds nothing.
            Assert.True(LibTeskUtil.IncDJZT(token, new DJZTInfo() { MSGID = "M001", JLBH = "42", DEPTID = "1" }));
            Assert.True(LibTeskUtil.DelDJZT(token, "M001", "42"));
            Assert.False(LibTeskUtil.DelDJZT(token, "M001", "42"));
        }

        [Fact]
        public void TestModelAnswersWithoutTheService()
        {
            // Changes the process-wide appSettings; the finally block turns test mode off so later
            // tests talk to the stub again.
            ConfigurationManager.AppSettings["testmodel"] = "true";
            try
            {
                // In test mode, answers come without the service: a fixed person name, any token
                // logged in, any menu allowed, and flags 1111.
                Assert.Equal("测试不连库", LoginAuthorise.Login("nobody", "", "").Person_name);
                Assert.True(LoginAuthorise.CheckLogin("UNKNOWN").IsLogin);
                Assert.True(LoginAuthorise.CheckMenuAuthorise("UNKNOWN", "M999").IsAuthorise);
                string fjqx = "";
                Assert.True(LoginAuthorise.CheckMenuAuthoriseByPersonId("0", "M999", ref fjqx));
                Assert.Equal("1111", fjqx);
            }
            finally
            {
                ConfigurationManager.AppSettings["testmodel"] = "FALSE";
            }
        }
    }
}
