// 替身：终端 SDK 的 KiiikCommon.Util（日志与时间解析），只含插件调用的成员。
using System;
using System.Diagnostics;
using System.Globalization;

namespace KiiikCommon
{
    /// <summary>
    /// 工具类
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// 写一行带时间戳的日志到 Trace
        /// </summary>
        /// <param name="message">日志内容</param>
        public static void Log(string message)
        {
            Trace.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message);
        }

        /// <summary>
        /// 把行情的时间 "HH:mm:ss" 解析为今天的该时刻
        /// </summary>
        /// <param name="time">行情时间</param>
        /// <returns>今天的该时刻</returns>
        public static DateTime ParseDateTime(string time)
        {
            DateTime parsed = DateTime.ParseExact(time, "HH:mm:ss", CultureInfo.InvariantCulture);
            return DateTime.Today.Add(parsed.TimeOfDay);
        }
    }
}
