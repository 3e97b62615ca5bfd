/*
 * User preferences with defaults (modes 0, notice interval 3 minutes, empty menu list).
 * GetUserSetting returns these defaults when the service returns nothing or fails, and otherwise
 * overwrites them from the reply.
 */
using System;
using System.Collections.Generic;

namespace LoginServiceLib
{
    [Serializable]
    public class UserSettingInfo
    {
        /// <summary>
        /// 模块弹出方式(0,系统默认。1最新一个窗体。2每一个窗体一个窗口。)
        /// </summary>
        public int modulePopType = 0;

        /// <summary>
        /// 信息提示方式(0,系统默认。1消息提示框。2框架自带的消息提示)
        /// </summary>
        public int infoTipType = 0;

        /// <summary>
        /// 通知间隔时间（单位：分钟）
        /// </summary>
        public int NoticeInterval = 3;

        /// <summary>
        /// 菜单设置信息
        /// </summary>
        public List<UserMenuSettingInfo> userMenuSettingInfoList = new List<UserMenuSettingInfo>();
    }

    [Serializable]
    public class UserMenuSettingInfo
    {
        public string MSG_ID;
        /// <summary>
        /// Because SettingObj is typed object, whatever the proxy returns is stored unconverted.
        /// </summary>
        public Object SettingObj;
    }
}
