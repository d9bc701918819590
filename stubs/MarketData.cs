// 替身：终端 SDK 的行情数据类型（plc.FenshiData、FenShiDataPacket、RealData），只含插件调用的成员。
using System;
using System.Collections.Generic;

namespace plc
{
    /// <summary>
    /// 一分钟的分时数据
    /// </summary>
    public class FenshiData
    {
        private DateTime time;
        private double open;
        private double max;
        private double min;
        private double close;
        private double avg;
        private double totalMoney;
        private double thisMinuteTotal;
        private long total;
        private long postionCnt;

        /// <summary>
        /// 这一分钟最后一笔的时间
        /// </summary>
        public DateTime Time
        {
            get { return time; }
            set { time = value; }
        }

        /// <summary>
        /// 开盘价
        /// </summary>
        public double Open
        {
            get { return open; }
            set { open = value; }
        }

        /// <summary>
        /// 最高价
        /// </summary>
        public double Max
        {
            get { return max; }
            set { max = value; }
        }

        /// <summary>
        /// 最低价
        /// </summary>
        public double Min
        {
            get { return min; }
            set { min = value; }
        }

        /// <summary>
        /// 收盘价（最新价）
        /// </summary>
        public double Close
        {
            get { return close; }
            set { close = value; }
        }

        /// <summary>
        /// 当天均价
        /// </summary>
        public double Avg
        {
            get { return avg; }
            set { avg = value; }
        }

        /// <summary>
        /// 当天累计成交金额（价格乘手数之和）
        /// </summary>
        public double TotalMoney
        {
            get { return totalMoney; }
            set { totalMoney = value; }
        }

        /// <summary>
        /// 这一分钟的成交手数
        /// </summary>
        public double ThisMinuteTotal
        {
            get { return thisMinuteTotal; }
            set { thisMinuteTotal = value; }
        }

        /// <summary>
        /// 当天累计成交量
        /// </summary>
        public long Total
        {
            get { return total; }
            set { total = value; }
        }

        /// <summary>
        /// 持仓量
        /// </summary>
        public long PostionCnt
        {
            get { return postionCnt; }
            set { postionCnt = value; }
        }

        /// <summary>
        /// 按收盘价升序
        /// </summary>
        public static int CompareByPrice(FenshiData t1, FenshiData t2)
        {
            return t1.close.CompareTo(t2.close);
        }

        /// <summary>
        /// 按这一分钟的成交手数升序
        /// </summary>
        public static int CompareByThisMinuteTotal(FenshiData t1, FenshiData t2)
        {
            return t1.thisMinuteTotal.CompareTo(t2.thisMinuteTotal);
        }

        /// <summary>
        /// 按持仓量升序
        /// </summary>
        public static int CompareByPosition(FenshiData t1, FenshiData t2)
        {
            return t1.postionCnt.CompareTo(t2.postionCnt);
        }
    }

    /// <summary>
    /// 一天的分时数据包
    /// </summary>
    public class FenShiDataPacket
    {
        private double settlement;
        private List<FenshiData> dataList = new List<FenshiData>();

        /// <summary>
        /// 昨结算价
        /// </summary>
        public double prevSettlement
        {
            get { return settlement; }
            set { settlement = value; }
        }

        /// <summary>
        /// 按时间顺序的分钟数据
        /// </summary>
        public List<FenshiData> fenshiDataList
        {
            get { return dataList; }
            set { dataList = value; }
        }
    }

    /// <summary>
    /// 一笔实时行情
    /// </summary>
    public class RealData
    {
        private string tickTime;
        private double price;
        private int tickHand;
        private ulong volume;
        private ulong openInterest;

        /// <summary>
        /// 时间 "HH:mm:ss"
        /// </summary>
        public string time
        {
            get { return tickTime; }
            set { tickTime = value; }
        }

        /// <summary>
        /// 最新价
        /// </summary>
        public double newprice
        {
            get { return price; }
            set { price = value; }
        }

        /// <summary>
        /// 现手
        /// </summary>
        public int hand
        {
            get { return tickHand; }
            set { tickHand = value; }
        }

        /// <summary>
        /// 当天累计成交量
        /// </summary>
        public ulong volumn
        {
            get { return volume; }
            set { volume = value; }
        }

        /// <summary>
        /// 持仓量
        /// </summary>
        public ulong position
        {
            get { return openInterest; }
            set { openInterest = value; }
        }
    }
}
