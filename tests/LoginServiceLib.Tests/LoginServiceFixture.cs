/*
 * Starts the login stub once for the test collection, on the host and port of the configured
 * service URL. The constructor then waits until a TCP connection succeeds, and Dispose kills the
 * process.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace LoginServiceLib.Tests
{
    /// <summary>
    /// 启动登录服务替身 stubs/LoginService（地址取自 App.config 的 LoginServiceLib_Login_Authorise），测试结束后停止
    /// </summary>
    public class LoginServiceFixture : IDisposable
    {
        private readonly Process process;

        public LoginServiceFixture()
        {
            Uri url = new Uri(ConfigurationManager.AppSettings["LoginServiceLib_Login_Authorise"]);
            // 本程序集位于 tests/LoginServiceLib.Tests/bin/<配置>/net48/，替身以同一配置构建
            DirectoryInfo bin = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up five directories from bin/<config>/net48 to the repository root and reuses
            // the configuration folder name; for example, bin/Debug/net48 leads to
            // stubs/LoginService/bin/Debug/net10.0.
            string dll = Path.Combine(bin.FullName, "../../../../../stubs/LoginService/bin", bin.Parent.Name, "net10.0/LoginService.dll");
            process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" --urls http://" + url.Authority) { UseShellExecute = false });
            // Tries up to 101 times, 200 ms apart (about 20 s). After the last failure the when
            // filter is false, and the SocketException escapes the constructor.
            for (int i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient(url.Host, url.Port))
                        return;
                }
                catch (SocketException) when (i < 100)
                {
                    Thread.Sleep(200);
                }
            }
        }

        public void Dispose()
        {
            process.Kill();
        }
    }

    [CollectionDefinition("LoginService")]
    public class LoginServiceCollection : ICollectionFixture<LoginServiceFixture>
    {
    }
}
