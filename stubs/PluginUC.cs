// 替身：终端 SDK 的插件窗口基类 plc.PluginUC，以及插件窗口所见的终端行情服务。
// 行情来自程序目录下的 <Code>.csv：第一行为昨结算价，其后每行一笔 "HH:mm:ss,价格,手数,持仓量"。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Controls;
using KiiikCommon;

namespace plc
{
    /// <summary>
    /// 插件窗口基类，向终端请求行情，应答经两个回调返回
    /// </summary>
    public class PluginUC : UserControl
    {
        /// <summary>
        /// 每个合约一个订阅，键为代码
        /// </summary>
        private Dictionary<string, Subscription> subscriptions = new Dictionary<string, Subscription>();

        /// <summary>
        /// 请求当天的分钟数据，在工作线程上应答
        /// </summary>
        /// <param name="codeInfo">合约</param>
        public void RequestFenshi(CodeInfo codeInfo)
        {
            ThreadPool.QueueUserWorkItem(SendFenshi, codeInfo);
        }

        /// <summary>
        /// 订阅合约：先推最新一笔，之后每秒推送文件中新加的行
        /// </summary>
        /// <param name="codeInfoList">合约列表</param>
        public void RequestSnapShotPlusUpdate(List<CodeInfo> codeInfoList)
        {
            lock (subscriptions)
            {
                foreach (CodeInfo codeInfo in codeInfoList)
                {
                    RemoveSubscription(codeInfo.Code);
                    Subscription subscription = new Subscription(codeInfo);
                    subscriptions.Add(codeInfo.Code, subscription);
                    subscription.Timer = new Timer(SendUpdates, subscription, 0, 1000);
                }
            }
        }

        /// <summary>
        /// 结束合约的订阅
        /// </summary>
        /// <param name="codeInfoList">合约列表</param>
        public void ClearUpdate(List<CodeInfo> codeInfoList)
        {
            lock (subscriptions)
            {
                foreach (CodeInfo codeInfo in codeInfoList)
                {
                    RemoveSubscription(codeInfo.Code);
                }
            }
        }

        /// <summary>
        /// 分钟数据的应答
        /// </summary>
        /// <param name="fenshiDataList">数据包</param>
        /// <param name="date">日期 yyyyMMdd</param>
        public virtual void OnReceiveFenshiDataCallBack(FenShiDataPacket fenshiDataList, int date)
        {
        }

        /// <summary>
        /// 实时行情的推送
        /// </summary>
        /// <param name="realData">一笔行情</param>
        public virtual void OnReceiveSnapShotOrUpdateCallBack(RealData realData)
        {
        }

        private void RemoveSubscription(string code)
        {
            Subscription subscription;
            if (subscriptions.TryGetValue(code, out subscription))
            {
                subscription.Timer.Dispose();
                subscriptions.Remove(code);
            }
        }

        /// <summary>
        /// 把逐笔行情按分钟合并后应答
        /// </summary>
        private void SendFenshi(object state)
        {
            CodeInfo codeInfo = (CodeInfo)state;
            double prevSettlement;
            List<RealData> ticks = ReadTicks(codeInfo, out prevSettlement);
            if (ticks == null)
            {
                Util.Log("没有行情文件:" + TickFilePath(codeInfo));
                return;
            }

            FenShiDataPacket packet = new FenShiDataPacket();
            packet.prevSettlement = prevSettlement;
            FenshiData minuteData = null;
            double totalMoney = 0;
            foreach (RealData tick in ticks)
            {
                DateTime time = Util.ParseDateTime(tick.time);
                totalMoney += tick.newprice * tick.hand;
                if (minuteData == null || minuteData.Time.Hour != time.Hour || minuteData.Time.Minute != time.Minute)
                {
                    minuteData = new FenshiData();
                    minuteData.Open = tick.newprice;
                    minuteData.Max = tick.newprice;
                    minuteData.Min = tick.newprice;
                    packet.fenshiDataList.Add(minuteData);
                }
                minuteData.Time = time;
                minuteData.Max = Math.Max(minuteData.Max, tick.newprice);
                minuteData.Min = Math.Min(minuteData.Min, tick.newprice);
                minuteData.Close = tick.newprice;
                minuteData.ThisMinuteTotal += tick.hand;
                minuteData.Total = (long)tick.volumn;
                minuteData.TotalMoney = totalMoney;
                minuteData.Avg = totalMoney / minuteData.Total;
                minuteData.PostionCnt = (long)tick.position;
            }
            DateTime today = DateTime.Today;
            OnReceiveFenshiDataCallBack(packet, today.Year * 10000 + today.Month * 100 + today.Day);
        }

        /// <summary>
        /// 订阅的定时推送：第一次推最新一笔，之后推新加的行
        /// </summary>
        private void SendUpdates(object state)
        {
            Subscription subscription = (Subscription)state;
            lock (subscriptions)
            {
                Subscription current;
                double prevSettlement;
                List<RealData> ticks = ReadTicks(subscription.CodeInfo, out prevSettlement);
                if (ticks == null || !subscriptions.TryGetValue(subscription.CodeInfo.Code, out current) || current != subscription)
                {
                    return;
                }
                int first = subscription.SentCount < 0 ? ticks.Count - 1 : subscription.SentCount;
                for (int i = Math.Max(first, 0); i < ticks.Count; i++)
                {
                    OnReceiveSnapShotOrUpdateCallBack(ticks[i]);
                }
                subscription.SentCount = ticks.Count;
            }
        }

        private static string TickFilePath(CodeInfo codeInfo)
        {
            return AppDomain.CurrentDomain.BaseDirectory + codeInfo.Code + ".csv";
        }

        /// <summary>
        /// 读出合约当天的逐笔行情，volumn 为累计成交量
        /// </summary>
        /// <returns>没有文件返回 null</returns>
        private static List<RealData> ReadTicks(CodeInfo codeInfo, out double prevSettlement)
        {
            prevSettlement = double.NaN;
            string path = TickFilePath(codeInfo);
            if (!File.Exists(path))
            {
                return null;
            }
            List<RealData> ticks = new List<RealData>();
            ulong volume = 0;
            int lineNumber = 0;
            try
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    lineNumber++;
                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }
                    if (double.IsNaN(prevSettlement))
                    {
                        prevSettlement = double.Parse(line, CultureInfo.InvariantCulture);
                        continue;
                    }
                    string[] fields = line.Split(',');
                    RealData tick = new RealData();
                    tick.time = fields[0].Trim();
                    Util.ParseDateTime(tick.time);   //时间不合格式时在这里抛出
                    tick.newprice = double.Parse(fields[1], CultureInfo.InvariantCulture);
                    tick.hand = int.Parse(fields[2], CultureInfo.InvariantCulture);
                    tick.position = ulong.Parse(fields[3], CultureInfo.InvariantCulture);
                    volume += (ulong)tick.hand;
                    tick.volumn = volume;
                    ticks.Add(tick);
                }
            }
            catch (Exception ex)
            {
                //写到一半的行等下一次再读
                Util.Log("行情文件第" + lineNumber + "行无法读取:" + ex.Message);
            }
            return ticks;
        }

        /// <summary>
        /// 一个合约的订阅
        /// </summary>
        private class Subscription
        {
            private CodeInfo codeInfo;
            /// <summary>
            /// 已推送的行数，-1 表示最新一笔还没推
            /// </summary>
            private int sentCount = -1;
            private Timer timer;

            public Subscription(CodeInfo aCodeInfo)
            {
                codeInfo = aCodeInfo;
            }

            public CodeInfo CodeInfo
            {
                get { return codeInfo; }
            }

            public int SentCount
            {
                get { return sentCount; }
                set { sentCount = value; }
            }

            public Timer Timer
            {
                get { return timer; }
                set { timer = value; }
            }
        }
    }
}
