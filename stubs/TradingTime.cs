// 替身：终端 SDK 的交易时间类型（plc.TIMETYPE、TimeInfo、TradingPhase、TradingTime），只含插件调用的成员。
using System.Collections.Generic;

namespace plc
{
    /// <summary>
    /// 时间点的类型
    /// </summary>
    public enum TIMETYPE
    {
        TRADE,      //交易开始
        TRADE_END,  //交易结束
    }

    /// <summary>
    /// 交易阶段的一个时间点
    /// </summary>
    public class TimeInfo
    {
        /// <summary>
        /// 时分，如 930 表示 09:30
        /// </summary>
        private int time;
        /// <summary>
        /// 时间点的类型
        /// </summary>
        private TIMETYPE timeType;

        public TimeInfo(int aTime, TIMETYPE aTimeType)
        {
            time = aTime;
            timeType = aTimeType;
        }

        /// <summary>
        /// 时分，如 930 表示 09:30
        /// </summary>
        public int Time
        {
            get { return time; }
            set { time = value; }
        }

        /// <summary>
        /// 小时
        /// </summary>
        public int Hour
        {
            get { return time / 100; }
        }

        /// <summary>
        /// 分钟
        /// </summary>
        public int minute
        {
            get { return time % 100; }
        }

        /// <summary>
        /// 时间点的类型
        /// </summary>
        public TIMETYPE TimeType
        {
            get { return timeType; }
            set { timeType = value; }
        }
    }

    /// <summary>
    /// 一个交易阶段，如上午第一节
    /// </summary>
    public class TradingPhase
    {
        /// <summary>
        /// 是否为盘前（集合竞价）阶段
        /// </summary>
        private bool preMarket;
        /// <summary>
        /// 开始时间
        /// </summary>
        private TimeInfo start;
        /// <summary>
        /// 结束时间
        /// </summary>
        private TimeInfo end;

        /// <summary>
        /// 是否为盘前（集合竞价）阶段
        /// </summary>
        public bool isPreMarket
        {
            get { return preMarket; }
            set { preMarket = value; }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        public TimeInfo startTime
        {
            get { return start; }
            set { start = value; }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        public TimeInfo endTime
        {
            get { return end; }
            set { end = value; }
        }

        /// <summary>
        /// 阶段的分钟数，开始和结束两端都算
        /// </summary>
        public int GetTotalMinute()
        {
            return MinutesFromStart(end.Time) + 1;
        }

        /// <summary>
        /// 某时分在阶段中的序号
        /// </summary>
        /// <param name="minute">时分，如 1005</param>
        /// <returns>距开始的分钟数，不在阶段中返回 -1</returns>
        public int GetIndexByMinute(int minute)
        {
            int index = MinutesFromStart(minute);
            if (index > MinutesFromStart(end.Time))
            {
                return -1;
            }
            return index;
        }

        /// <summary>
        /// 距开始的分钟数，过了午夜的阶段延续到第二天
        /// </summary>
        private int MinutesFromStart(int hhmm)
        {
            int minutes = (hhmm / 100 * 60 + hhmm % 100) - (start.Hour * 60 + start.minute);
            if (minutes < 0)
            {
                minutes += 24 * 60;
            }
            return minutes;
        }
    }

    /// <summary>
    /// 合约的交易时间
    /// </summary>
    public class TradingTime
    {
        /// <summary>
        /// 按时间顺序的交易阶段
        /// </summary>
        private List<TradingPhase> phaseList = new List<TradingPhase>();

        /// <summary>
        /// 按时间顺序的交易阶段
        /// </summary>
        public List<TradingPhase> tradingPhaseList
        {
            get { return phaseList; }
            set { phaseList = value; }
        }
    }
}
