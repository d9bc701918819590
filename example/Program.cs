// 示例宿主：只做交易终端的那一部分，创建插件、用 Notify(3, …) 发给它一个合约，然后运行。
using System;
using System.Windows;
using FenshiLine;
using plc;

namespace FenshiLineExample
{
    /// <summary>
    /// 示例程序
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// WPF needs the UI thread to be a single-threaded apartment, which the Application and Run
        /// below rely on.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // Created before the plugin so that a WPF Application exists while the plugin is set
            // up. Run at the end then blocks in its message loop until the application shuts down.
            Application application = new Application();

            CodeInfo codeInfo = new CodeInfo();
            codeInfo.Code = "rb2701";
            codeInfo.Name = "螺纹钢2701";
            codeInfo.Fluct = 1;
            // Times are hours and minutes packed as HHMM integers, so 900 to 1015 means 9:00 to
            // 10:15. The three phases leave gaps from 10:15 to 10:30 and from 11:30 to 13:30.
            codeInfo.TradingTime.tradingPhaseList.Add(NewPhase(900, 1015));
            codeInfo.TradingTime.tradingPhaseList.Add(NewPhase(1030, 1130));
            codeInfo.TradingTime.tradingPhaseList.Add(NewPhase(1330, 1500));

            Plugin plugin = new Plugin();
            // The contract is passed as the only element of the argument array, under notification
            // code 3.
            plugin.Notify(3, new object[] { codeInfo });
            application.Run();
        }

        /// <summary>
        /// 一个交易阶段
        /// </summary>
        /// <param name="start">开始时分，如 900</param>
        /// <param name="end">结束时分，如 1015</param>
        private static TradingPhase NewPhase(int start, int end)
        {
            TradingPhase phase = new TradingPhase();
            phase.startTime = new TimeInfo(start, TIMETYPE.TRADE);
            // The end of a phase is tagged TRADE_END, while its start is tagged TRADE.
            phase.endTime = new TimeInfo(end, TIMETYPE.TRADE_END);
            return phase;
        }
    }
}
