/*
 * Command-line sample that logs in with the given account and password, prints the person, token
 * and stores, checks one menu right with the returned token, and then logs out with that same
 * token.
 */
using System;
using System.Linq;

namespace LoginServiceLib.Example
{
    /// <summary>
    /// 示例：登录、检查一个菜单的权限、登出。用法：mono Example.exe 账户 密码 菜单ID
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            // Exit codes are 2 for a wrong argument count, 1 for a refused login, and 0 otherwise,
            // even when the menu is not allowed.
            if (args.Length != 3)
            {
                Console.WriteLine("usage: mono Example.exe <uid> <pwd> <menuId>");
                return 2;
            }
            // Sets HttpContext.Current before any LoginAuthorise call is made.
            WebHost.BeginRequest();
            Result login = LoginAuthorise.Login(args[0], args[1], "");
            if (!login.IsLogin)
            {
                Console.WriteLine("login refused: " + login.Msg);
                return 1;
            }
            Console.WriteLine("logged in: " + login.Person_name + " (" + login.RYDM + "), token " + login.Token);
            Console.WriteLine("stores: " + string.Join(", ", login.storeInfoList.Select(s => s.storeNo + " " + s.storeName)));
            Result menu = LoginAuthorise.CheckMenuAuthorise(login.Token, args[2]);
            Console.WriteLine("menu " + args[2] + ": " + (menu.IsAuthorise ? "allowed" : "not allowed " + menu.Msg));
            Console.WriteLine("logout: " + LoginAuthorise.LoginOut(login.Token).Msg);
            return 0;
        }
    }
}
