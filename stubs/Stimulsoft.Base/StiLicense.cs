// 替身：Stimulsoft 报表引擎不由 NuGet 提供，本程序集 Stimulsoft.Base 只提供 LoginServiceLib 调用的 StiLicense.Key，不校验许可
namespace Stimulsoft.Base
{
    public static class StiLicense
    {
        public static string Key { get; set; }
    }
}
