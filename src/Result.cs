using System.Collections.Generic;

namespace LoginServiceLib
{
    /// <summary>
    /// Data carrier returned by the LoginAuthorise methods. On failure paths only the flags, the
    /// message and the identity strings are set. The two lists and CurrentStoreNo stay null.
    /// </summary>
    public class Result
    {
        /// <summary>
        /// 消息
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// 验证成功返回的Toke
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// 是否登陆成功
        /// </summary>
        public bool IsLogin { get; set; }

        /// <summary>
        /// 是否访问授权
        /// </summary>
        public bool IsAuthorise { get; set; }

        /// <summary>
        /// 人员代码（编号）
        /// </summary>
        public string RYDM { get; set; }

        /// <summary>
        /// 人员ID
        /// </summary>
        public string Person_ID { get; set; }

        /// <summary>
        /// 人员名称
        /// </summary>
        public string Person_name { get; set; }

        /// <summary>
        /// 登出跳转URL
        /// </summary>
        public string LogOutUrl { get; set; }

        /// <summary>
        /// 当前所在门店编号
        /// </summary>
        public string CurrentStoreNo { get; set; }

        /// <summary>
        /// 门店信息集合
        /// </summary>
        public List<StoreInfo> storeInfoList { get; set; }

        /// <summary>
        /// 群组ID集合
        /// </summary>
        public List<string> grpIdList { get; set; }

        /// <summary>
        /// 随机验证码
        /// </summary>
        public string securityCode { get; set; }

    }
}
