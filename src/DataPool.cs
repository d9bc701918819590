/*
 * Keeps intraday minute bars for one code, split by day and by trading phase, and feeds them to
 * the chart. DataPool holds a list of OneDayFenshiData sorted by date; requests go out through
 * FenshiWnd, and the window's callbacks route minute packets and ticks back to the entry for their
 * date. OneDayFenshiData turns each incoming bar or tick into bars through AddLastData.
 * AddLastData finds the trading phase that holds the bar's minute and pads skipped minutes with
 * copies of the last bar, or with the previous close when there is none. Readers call GetData to
 * get the phase collections, and pre-market phases are left out unless auction display is asked
 * for; readers and writers of a day share its lockObject. In test mode the minute data is read
 * from a .ftk file on a background thread instead of from the server.
 */
using System;
using System.Collections.Generic;
using KiiikCommon;
using System.Windows;
using plc;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Threading;
using System.Collections.ObjectModel;
using System.IO;

namespace FenshiLine
{
    /// <summary>
    /// Groups the bars that fall in one TradingPhase; OneDayFenshiData keeps a list of these in
    /// phase order, and GetData hands them out to the graphs.
    /// </summary>
    public class TradingPhaseFenshiDataCollection
    {
        /// <summary>
        /// Set only by the constructor; AddLastData compares it by reference with a found phase to
        /// tell whether a bar starts a new phase.
        /// </summary>
        TradingPhase tradingPhase;
        /// <summary>
        /// Bars are appended in time order by AddLastData and FillMissingMinutes, so the last
        /// element is the newest bar, the one OnGotTick updates in place.
        /// </summary>
        ObservableCollection<FenshiData> fenshiDataCollection = new ObservableCollection<FenshiData>();
        public ObservableCollection<FenshiData> FenshiDataCollection
        {
            get { return fenshiDataCollection; }
            set { fenshiDataCollection = value; }
        }
		
		public TradingPhase TradingPhase 
		{
			get { return tradingPhase; }
		} 
		
        public TradingPhaseFenshiDataCollection(TradingPhase aTradingPhase)
        {
            tradingPhase = aTradingPhase;
        }
        public void Add(FenshiData fenshiData)
        {
            fenshiDataCollection.Add(fenshiData);
        }
    }

    /// <summary>
    /// 某一天的分时数据
    /// </summary>
    public class OneDayFenshiData
    {
        /// <summary>
        /// 挂载的指针
        /// </summary>
        private FenshiWnd reqFenShiWnd = null;

        /// <summary>
        /// 代表的日期
        /// </summary>
        private int date;
        /// <summary>
        /// 当前的代码
        /// </summary>
        private CodeInfo codeInfo;
        /// <summary>
        /// 所有曾经请求过的分时
        /// </summary>
        List<TradingPhaseFenshiDataCollection> tradingPhaseDataCollection;
        /// <summary>
        /// 同步锁
        /// </summary>
        private object lockObject;

        /// <summary>
        /// 最后一个有价值的数据交易阶段的数据
        /// </summary>
        TradingPhaseFenshiDataCollection lastTradingPhaseData;
        /// <summary>
        /// 是否请求过分时
        /// </summary>
        bool minuteRequested = false;

        /// <summary>
        /// Runs SenderThreadProc in test mode; it is started by RequestDataFromServerTest.
        /// </summary>
        Thread dataThread;

        Thread tickThread;
        /// <summary>
        /// 保存的行情数据
        /// </summary>
        List<RealData> reservedRealData = new List<RealData>();


        /// <summary>
        /// 代表的日期
        /// </summary>
        public int Date
        {
            get { return date; }
            set { date = value; }
        }

        /// <summary>
        /// Filled from the packet's prevSettlement in OnGotMinuteData; FillMissingMinutes prices
        /// padding bars with it when a phase has no earlier bar, and DataPool.GetData returns it to
        /// the caller.
        /// </summary>
        double prevPrice;
        /// <summary>
        /// 昨收
        /// </summary>
        public double PrevPrice
        {
            get { return prevPrice; }
            set { prevPrice = value; }
        }

        /// <summary>
        /// 当前的代码
        /// </summary>
        public CodeInfo CodeInfo
        {
            get { return codeInfo; }
            set { codeInfo = value; }
        }	

        /// <summary>
        /// 挂载的指针
        /// </summary>
        public FenshiWnd ReqFenShiWnd
        {
            get { return reqFenShiWnd; }
            set { reqFenShiWnd = value; }
        }
		
        /// <summary>
        /// Only the date is set here; codeInfo and reqFenShiWnd stay null until
        /// RequestDataFromServer or the DataPool callback sets them, and AddLastData needs codeInfo
        /// for the trading phases.
        /// </summary>
        public OneDayFenshiData(int aDate)
        {
            codeInfo = null;

            date = aDate;
            lockObject = new object();
            lastTradingPhaseData = null;
        }

        /// <summary>
        /// 发送数据请求
        /// </summary>
        /// <param name="newCodeInfo"></param>
        /// <param name="fenshiWnd"></param>
        public void RequestDataFromServer(CodeInfo newCodeInfo, FenshiWnd fenshiWnd)
        {
            codeInfo = newCodeInfo;
            reqFenShiWnd = fenshiWnd;
            // Reset so OnGotTick only buffers ticks until the minute packet for this request has
            // been applied.
            minuteRequested = false;

            // Dates are packed as year*10000 + month*100 + day; only a request for today's date
            // subscribes to live snapshots and updates.
            if (date == (DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day))
            {
                // Switching from a different code first cancels updates for the old code and
                // clears the member data and the cached price gap, before the new code is
                // subscribed.
                if (fenshiWnd.lastCodeInfo != null
                    && string.Compare(fenshiWnd.lastCodeInfo.Code, newCodeInfo.Code) != 0)//如果前一次代码存在，且这次请求的代码不同，需要先clearupdate
                {
                    reqFenShiWnd.ClearUpdate(new List<CodeInfo>() { fenshiWnd.lastCodeInfo });
                    reqFenShiWnd.memberData.Clear();
                    reqFenShiWnd.fenshiLineGraph.lastPriceGap = Double.NaN;
                }
                reqFenShiWnd.RequestSnapShotPlusUpdate(new List<CodeInfo>() { newCodeInfo });
            }

            // In test mode the minutes come from SenderThreadProc instead of RequestFenshi; either
            // way they reach OnGotMinuteData.
            if (FenshiWnd.TAGFORTEST)
            {
                RequestDataFromServerTest();
            }
            else
            {
                if (fenshiWnd.lastCodeInfo != null
                 && string.Compare(fenshiWnd.lastCodeInfo.Code, newCodeInfo.Code) != 0)//如果前一次代码存在，且这次请求的代码不同，需要先clearupdate
                {
                    reqFenShiWnd.ClearUpdate(new List<CodeInfo>() { fenshiWnd.lastCodeInfo });
                    reqFenShiWnd.memberData.Clear();
                    reqFenShiWnd.fenshiLineGraph.lastPriceGap = Double.NaN;
                }
                Util.Log("请求分时");
                reqFenShiWnd.RequestFenshi(newCodeInfo);
            }
            // Stored last, so both code-change checks above compare against the previous request
            // and not this one.
            fenshiWnd.lastCodeInfo = newCodeInfo;

        }

        /// <summary>
        /// Null entries sort first; otherwise entries sort ascending by packed date, so DataPool's
        /// list runs from the oldest day to the newest.
        /// </summary>
        public static int CompareByDate(OneDayFenshiData t1, OneDayFenshiData t2)
        {
            if (t1 == null && t2 == null)
            {
                return 0;
            }
            if (t1 == null)
            {
                return -1;
            }
            if (t2 == null)
            {
                return 1;
            }

            return t1.date.CompareTo(t2.date);
        }

        /// <summary>
        /// 获得需要的数据
        /// 按照交易阶段隔开
        /// 比如上午下午的数据各是一个交易阶段
        /// </summary>
        ///  
        /// <returns>每一个元素是个交易阶段的数据</returns>
        public List<TradingPhaseFenshiDataCollection> GetData(bool isShowAuction)
        {
            // Builds a new list that holds the same collection objects, so callers can walk the
            // list outside the lock while the bars inside remain shared with the writers.
            List<TradingPhaseFenshiDataCollection> list = new List<TradingPhaseFenshiDataCollection>();
            try
            {
                lock (lockObject)
                {
                    if (tradingPhaseDataCollection != null)
                    {
                        foreach (TradingPhaseFenshiDataCollection t in tradingPhaseDataCollection)
                        {
                            // Pre-market phases are dropped unless isShowAuction is true; every
                            // other phase is kept.
                            if (!t.TradingPhase.isPreMarket || isShowAuction)
                            {
                                list.Add(t);
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Util.Log("exception:" + ex.Message);
                Util.Log(ex.StackTrace);
            }
            return list;

        }

        /// <summary>
        /// Applies a full minute packet under the lock: it records the previous settlement, then
        /// sends each bar through AddLastData in packet order. Afterwards ticks may update bars,
        /// and the redraw is requested outside the lock.
        /// </summary>
        public void OnGotMinuteData(FenShiDataPacket fenshiDataList)
        {
            if (fenshiDataList == null)
            {
                return;
            }

            lock (lockObject)
            {
                try{
                prevPrice = fenshiDataList.prevSettlement;

                //遍历一遍，找到有特殊意义的数据区段
                foreach (FenshiData f in fenshiDataList.fenshiDataList)
                {
                    AddLastData(f);
                }
                }catch (Exception ex)
                {
                    Util.Log("exception:" + ex.Message);
                    Util.Log(ex.StackTrace);
                }
                
                // Set even when a bar threw, so the buffered ticks start flowing into the bars on
                // the next OnGotTick.
                minuteRequested = true;
            }
            reqFenShiWnd.OnGotData();
        }

        /// <summary>
        /// Each tick is first buffered. Once the minute packet has arrived, the whole buffer is
        /// replayed on every call; ticks not later than the current last bar are skipped, which
        /// keeps ticks that were already applied from being counted again.
        /// </summary>
        public void OnGotTick(RealData realData)
        {
            bool realDataAdded = false;
            lock (lockObject)
            {
                try
                {
                    reservedRealData.Add(realData);

                    FenshiData lastFenShiData = null;
                    if (tradingPhaseDataCollection != null && tradingPhaseDataCollection.Count != 0)
                    {
                        // Starts from the newest bar of the newest phase; the loop below moves
                        // this reference forward whenever it creates a bar.
                        TradingPhaseFenshiDataCollection info = tradingPhaseDataCollection[tradingPhaseDataCollection.Count - 1];
                        if (info != null)
                        {
                            int count = info.FenshiDataCollection.Count;
                            lastFenShiData = info.FenshiDataCollection[count - 1];
                        }
                    }

                    if (minuteRequested)
                    {
                        //更新最后一行的分时
                        foreach (RealData realDataItem in reservedRealData)
                        {
                            bool needaddNewData = false;
                            DateTime dateTime = Util.ParseDateTime(realDataItem.time);
                            double lastPrice = realDataItem.newprice;
                            int lastHand = realDataItem.hand;
                            ulong lastTotal = realDataItem.volumn;
                            ulong lastPosition = realDataItem.position;
                            double totalMoney = 0;

                            if (lastFenShiData != null)
                            {
                                // Turnover so far is rebuilt as average times cumulative volume,
                                // e.g. Avg 10.5 and Total 200 give 2100; each tick then adds price
                                // times hand.
                                totalMoney = lastFenShiData.Avg * lastFenShiData.Total;
                            }
                            if (lastFenShiData != null)
                            {
                                if (dateTime.Subtract(lastFenShiData.Time).TotalMilliseconds <= 0)
                                {
                                    continue;
                                }
                            }

                            // A tick in a different hour or minute opens a new bar; a tick in the
                            // same minute updates the current bar in place.
                            if (lastFenShiData == null || (lastFenShiData.Time.Minute != dateTime.Minute || lastFenShiData.Time.Hour != dateTime.Hour))
                            {
                                //需要加新的一条
                                lastFenShiData = new FenshiData();
                                needaddNewData = true;
                            }



                            lastFenShiData.Time = dateTime;
                            lastFenShiData.Close = lastPrice;
                            // Total and PostionCnt take the tick's cumulative values as they are,
                            // while ThisMinuteTotal adds up hand within the minute.
                            lastFenShiData.Total = (long)lastTotal;
                            lastFenShiData.ThisMinuteTotal += lastHand;
                            lastFenShiData.PostionCnt = (long)lastPosition;
                            totalMoney += lastPrice * lastHand;
                            // Average price is turnover over cumulative volume; e.g. 2100 +
                            // 10.6*10 = 2206 over a volume of 210 gives about 10.50.
                            lastFenShiData.Avg = totalMoney / lastTotal;
                            lastFenShiData.TotalMoney = totalMoney;
                            realDataAdded = true;

                            // Only a new bar goes through AddLastData, which places it in its
                            // phase and pads skipped minutes; an updated bar is already in its
                            // collection.
                            if (needaddNewData)
                            {
                                //加载已有分钟后，再添加的分钟数据只是收盘价
                                AddLastData(lastFenShiData);
                            }


                        }

                    }
                }
                catch (Exception ex)
                {
                    Util.Log("exception:" + ex.Message);
                    Util.Log(ex.StackTrace);
                }
            }
            // The redraw is requested outside the lock, and only if at least one tick changed a
            // bar.
            if (realDataAdded)
            {
                reqFenShiWnd.OnGotData();
            }
        }

        /// <summary>
        /// 这个是数据延长的函数
        /// 用这种方式画出曲线来
        /// </summary>
        /// <param name="lastTradingPhaseData"></param>
        /// <param name="fenshiData"></param>
        /// <param name="count"></param>
        /// <param name="lastTime"></param>
        /// <param name="endTime"></param>
        /// <param name="positioncnt"></param>
        private void FillMissingMinutes(TradingPhaseFenshiDataCollection lastTradingPhaseData, FenshiData fenshiData, int count, DateTime lastTime, DateTime endTime, long positioncnt)
        {
            // Measures the minute gap from lastTime to endTime and appends padding bars to the
            // given collection. With count bars present it copies the bar at count - 1; with none
            // it uses flat bars at PrevPrice.
            int temp = 0;

            // A gap that crosses midnight is measured after moving endTime to the next day, plus
            // one; e.g. 23:58 to 00:02 gives 4 + 1 = 5.
            if (lastTime.Hour == 23 && endTime.Hour == 0)
            {
                endTime = endTime.AddDays(1);
                TimeSpan s = endTime.Subtract(lastTime);
                temp = (int)s.TotalMinutes + 1;
            }
            else
            {
                // Otherwise the gap is the absolute hour and minute difference, e.g. 10:12 to
                // 10:15 gives 3; a gap of 0 or 1 adds nothing.
                temp = Math.Abs(endTime.Subtract(lastTime).Minutes + endTime.Subtract(lastTime).Hours * 60);
            }


            if (temp > 1)
            {
                // Adds temp - 1 copies of the last bar at one-minute steps after it; e.g. a last
                // bar at 10:12 and endTime 10:15 add 10:13 and 10:14, which leaves 10:15 for the
                // caller's own bar.
                if (count >= 1)
                {
                    //从上次的时间开始，加上temp时间

                    for (int i = 0; i < temp - 1; i++)
                    {
                        FenshiData newFenshiData = new FenshiData();
                        newFenshiData.Time = lastTradingPhaseData.FenshiDataCollection[count - 1].Time.AddMinutes(i + 1);
                        newFenshiData.Max = lastTradingPhaseData.FenshiDataCollection[count - 1].Max;
                        newFenshiData.Min = lastTradingPhaseData.FenshiDataCollection[count - 1].Min;
                        newFenshiData.Open = lastTradingPhaseData.FenshiDataCollection[count - 1].Open;
                        newFenshiData.Close = lastTradingPhaseData.FenshiDataCollection[count - 1].Close;
                        newFenshiData.PostionCnt = lastTradingPhaseData.FenshiDataCollection[count - 1].PostionCnt;
                        newFenshiData.Total = lastTradingPhaseData.FenshiDataCollection[count - 1].Total;
                        newFenshiData.Avg = lastTradingPhaseData.FenshiDataCollection[count - 1].Avg;
                        newFenshiData.ThisMinuteTotal = lastTradingPhaseData.FenshiDataCollection[count - 1].ThisMinuteTotal;
                        newFenshiData.TotalMoney = lastTradingPhaseData.FenshiDataCollection[count - 1].TotalMoney;
                        Util.Log("Increase" + newFenshiData + " " + temp);
                        lastTradingPhaseData.Add(newFenshiData);
                    }
                    return;
                }
                else
                {
                    // With no bars, adds temp + 1 flat bars with zero volume from lastTime through
                    // endTime inclusive; e.g. 09:00 to 09:03 adds 09:00, 09:01, 09:02 and 09:03.
                    for (int i = 0; i <= temp; i++)
                    {
                        FenshiData newFenshiData = new FenshiData();
                        newFenshiData.Time = lastTime.AddMinutes(i);
                        newFenshiData.Max = PrevPrice;
                        newFenshiData.Min = PrevPrice;
                        newFenshiData.Open = PrevPrice;
                        newFenshiData.Close = PrevPrice;
                        newFenshiData.PostionCnt = positioncnt;
                        newFenshiData.Total = 0;
                        newFenshiData.Avg = PrevPrice;
                        newFenshiData.ThisMinuteTotal = 0;
                        newFenshiData.TotalMoney = 0;
                        Util.Log("Increase" + newFenshiData + " " + temp);
                        lastTradingPhaseData.Add(newFenshiData);
                    }
                }
            }
        }

        private void AddLastData(FenshiData fenshiData)
        {

            // Places one bar into a trading phase. The fast path appends it to the current phase.
            // Otherwise codeInfo's phases are searched for the one that holds the bar's minute,
            // and the code either builds the first collections of the day or closes the current
            // phase and opens a new one.
            try
            {
                bool isNewData = true;
                // Packed as hour*100 + minute, e.g. 13:05 becomes 1305, the form GetIndexByMinute
                // takes.
                int minute = fenshiData.Time.Hour * 100 + fenshiData.Time.Minute;
                // Fast path: the bar lies inside the current phase, so the gap since that phase's
                // last bar is padded and the bar is appended.
                if (lastTradingPhaseData != null && lastTradingPhaseData.TradingPhase.GetIndexByMinute(minute) != -1)
                {
                    int count = lastTradingPhaseData.FenshiDataCollection.Count;
                    DateTime lastTime = lastTradingPhaseData.FenshiDataCollection[count - 1].Time;
                    FillMissingMinutes(lastTradingPhaseData, fenshiData, count, lastTime, fenshiData.Time, fenshiData.PostionCnt);
                    lastTradingPhaseData.Add(fenshiData);
                    isNewData = false;
                }

                if (isNewData)
                {
                    // Phases are tried in list order, and the first one whose GetIndexByMinute is
                    // not -1 is handled.
                    foreach (TradingPhase t in codeInfo.TradingTime.tradingPhaseList)
                    {
                        int i = t.GetIndexByMinute(minute);
                        if (i != -1)
                        {
                            //第一次加的时候时间段该如何找
                            //第一次需要按照顺序从第一个找到当前的一个
                            if (lastTradingPhaseData == null)
                            {
                                bool findTrading = false;
                                foreach (TradingPhase j in codeInfo.TradingTime.tradingPhaseList)
                                {
                                    i = j.GetIndexByMinute(minute);
                                    TradingPhaseFenshiDataCollection tempinfo = new TradingPhaseFenshiDataCollection(j);

                                    if (i == -1 && !j.isPreMarket)//还没找到，i为0，i为-1的交易阶段需要补数据
                                    {
                                        int count = 0;
                                        // Padding spans the phase from its start to its end time
                                        // and is dated day 1 of the bar's month; the gap
                                        // arithmetic uses only the hour and minute parts of the
                                        // difference. When the start and end time types differ,
                                        // the end hour is shifted by 13.
                                        DateTime dt = new DateTime(fenshiData.Time.Year, fenshiData.Time.Month, 1, j.startTime.Hour, j.startTime.minute, 0);
                                        DateTime et;
                                        if (j.startTime.TimeType != j.endTime.TimeType)
                                        {
                                            et = new DateTime(fenshiData.Time.Year, fenshiData.Time.Month, 1, j.endTime.Hour + 13, j.endTime.minute, 0);
                                        }
                                        else
                                        {
                                            et = new DateTime(fenshiData.Time.Year, fenshiData.Time.Month, 1, j.endTime.Hour, j.endTime.minute, 0);
                                        }

                                        FillMissingMinutes(tempinfo, fenshiData, count, dt, et, fenshiData.PostionCnt);
                                        count = tempinfo.FenshiDataCollection.Count;

                                        // Each padded phase becomes the current one and is
                                        // appended, so the collections stay in phase order.
                                        lastTradingPhaseData = tempinfo;
                                        if (tradingPhaseDataCollection == null)
                                        {
                                            tradingPhaseDataCollection = new List<TradingPhaseFenshiDataCollection>();
                                        }
                                        tradingPhaseDataCollection.Add(lastTradingPhaseData);
                                    }
                                    else if (i != -1 && !j.isPreMarket)
                                    {

                                        // The bar's own phase: if the bar is later than the phase
                                        // start, the minutes up to one minute before it are padded
                                        // at PrevPrice; e.g. start 09:00 and bar 09:03 add 09:00
                                        // to 09:02, and then the bar.
                                        tempinfo = new TradingPhaseFenshiDataCollection(t);

                                        DateTime tempTime = new DateTime(fenshiData.Time.Year, fenshiData.Time.Month, 1, t.startTime.Hour, t.startTime.minute, 0);
                                        if (fenshiData.Time.Subtract(tempTime).Minutes > 0)
                                        {
                                            int count = 0;
                                            DateTime dt = new DateTime(fenshiData.Time.Year, fenshiData.Time.Month, 1, t.startTime.Hour, t.startTime.minute, 0);
                                            FillMissingMinutes(tempinfo, fenshiData, count, dt, fenshiData.Time.AddMinutes(-1), fenshiData.PostionCnt);

                                            lastTradingPhaseData = tempinfo;
                                        }

                                        tempinfo.Add(fenshiData);
                                        lastTradingPhaseData = tempinfo;
                                        if (tradingPhaseDataCollection == null)
                                        {
                                            tradingPhaseDataCollection = new List<TradingPhaseFenshiDataCollection>();
                                        }
                                        tradingPhaseDataCollection.Add(lastTradingPhaseData);

                                        findTrading = true;
                                    }
                                    else if (i != -1 && j.isPreMarket)//存在预交易阶段的数据
                                    {
                                        findTrading = true;
                                    }
                                    if (findTrading == true)
                                    {
                                        break;
                                    }
                                }
                                // Moves the outer search on to the next phase instead of reaching
                                // the break below.
                                continue;
                            }
                            else if (!t.isPreMarket)
                            {

                                // The bar falls outside the current phase, and a collection for
                                // phase t is prepared; pre-market phases skip this branch, so such
                                // a bar is not stored.
                                int count = lastTradingPhaseData.FenshiDataCollection.Count;
                                TradingPhaseFenshiDataCollection info = new TradingPhaseFenshiDataCollection(t);

                                if (count > 0)
                                {
                                    DateTime lastTime = lastTradingPhaseData.FenshiDataCollection[count - 1].Time;

                                    int lastMinute = lastTime.Hour * 100 + lastTime.Minute;
                                    int tempIndex = lastTradingPhaseData.TradingPhase.GetIndexByMinute(lastMinute);

                                    // If t is a different phase and the last stored bar still lies
                                    // inside the current phase, the current phase is first padded
                                    // out to its end time.
                                    if (!ReferenceEquals(t, lastTradingPhaseData.TradingPhase) && tempIndex != -1)
                                    {
                                        DateTime endTime = new DateTime(fenshiData.Time.Year, fenshiData.Time.Month, fenshiData.Time.Day, lastTradingPhaseData.TradingPhase.endTime.Hour, lastTradingPhaseData.TradingPhase.endTime.minute, 0);

                                        // Minutes is only the minute part of the difference, 0 to
                                        // 59; e.g. a last bar at 11:25 and an end at 11:30 give 5.
                                        int temp = endTime.Subtract(lastTime).Minutes;
                                        if (temp > 0)
                                        {
                                            // Copies 11:26 through 11:29 here, then adds one more
                                            // copy stamped exactly at the end time, 11:30.
                                            FillMissingMinutes(lastTradingPhaseData, fenshiData, count, lastTime, endTime, fenshiData.PostionCnt);

                                            FenshiData newFenshiData = new FenshiData();
                                            newFenshiData.Time = endTime;
                                            newFenshiData.Max = lastTradingPhaseData.FenshiDataCollection[count - 1].Max;
                                            newFenshiData.Min = lastTradingPhaseData.FenshiDataCollection[count - 1].Min;
                                            newFenshiData.Open = lastTradingPhaseData.FenshiDataCollection[count - 1].Open;
                                            newFenshiData.Close = lastTradingPhaseData.FenshiDataCollection[count - 1].Close;
                                            newFenshiData.PostionCnt = lastTradingPhaseData.FenshiDataCollection[count - 1].PostionCnt;
                                            newFenshiData.Total = lastTradingPhaseData.FenshiDataCollection[count - 1].Total;
                                            newFenshiData.Avg = lastTradingPhaseData.FenshiDataCollection[count - 1].Avg;
                                            newFenshiData.ThisMinuteTotal = lastTradingPhaseData.FenshiDataCollection[count - 1].ThisMinuteTotal;
                                            newFenshiData.TotalMoney = lastTradingPhaseData.FenshiDataCollection[count - 1].TotalMoney;
                                            Util.Log("Increase" + newFenshiData + " " + i);
                                            lastTradingPhaseData.Add(newFenshiData);
                                        }

                                        DateTime tempTime = new DateTime(fenshiData.Time.Year, fenshiData.Time.Month, 1, t.startTime.Hour, t.startTime.minute, 0);
                                        // A bar exactly at the new phase's start becomes its first
                                        // bar; otherwise the new phase is padded from its start
                                        // with copies of the old phase's last bar.
                                        if (fenshiData.Time.Subtract(tempTime).Minutes == 0)
                                        {
                                            //这个数据已经是交易阶段的开始了，就不需要中间的补数据了
                                            info.Add(fenshiData);
                                        }
                                        else
                                        {
                                            //先补一个开始时间
                                            lastTime = new DateTime(fenshiData.Time.Year, fenshiData.Time.Month, 1, t.startTime.Hour, t.startTime.minute, 0);

                                            // k is the minute gap from the phase start to the bar;
                                            // e.g. start 13:30 and bar 13:33 give copies at 13:30,
                                            // 13:31 and 13:32, and then the bar.
                                            for (int k = Math.Abs(fenshiData.Time.Subtract(lastTime).Minutes + fenshiData.Time.Subtract(lastTime).Hours * 60), index = 0; index < k; ++index)
                                            {
                                                FenshiData newFenshiData = new FenshiData();
                                                count = lastTradingPhaseData.FenshiDataCollection.Count;
                                                newFenshiData.Time = lastTime.AddMinutes(index);

                                                newFenshiData.Max = lastTradingPhaseData.FenshiDataCollection[count - 1].Max;
                                                newFenshiData.Min = lastTradingPhaseData.FenshiDataCollection[count - 1].Min;
                                                newFenshiData.Open = lastTradingPhaseData.FenshiDataCollection[count - 1].Open;
                                                newFenshiData.Close = lastTradingPhaseData.FenshiDataCollection[count - 1].Close;
                                                newFenshiData.PostionCnt = lastTradingPhaseData.FenshiDataCollection[count - 1].PostionCnt;
                                                newFenshiData.Total = lastTradingPhaseData.FenshiDataCollection[count - 1].Total;
                                                newFenshiData.Avg = lastTradingPhaseData.FenshiDataCollection[count - 1].Avg;
                                                newFenshiData.ThisMinuteTotal = lastTradingPhaseData.FenshiDataCollection[count - 1].ThisMinuteTotal;
                                                newFenshiData.TotalMoney = lastTradingPhaseData.FenshiDataCollection[count - 1].TotalMoney;
                                                Util.Log("Increase" + newFenshiData + " " + i);
                                                info.Add(newFenshiData);
                                            }

                                            info.Add(fenshiData);
                                        }
                                    }
                                    else
                                    {
                                        int temp;

                                        // Here the bar joins the current phase, after padding when
                                        // the gap is over one minute; the collection for t is
                                        // still appended below.
                                        temp = fenshiData.Time.Subtract(lastTime).Minutes;
                                        if (temp > 1)
                                        {
                                            //如果相隔时间太久
                                            FillMissingMinutes(lastTradingPhaseData, fenshiData, count, lastTime, fenshiData.Time, fenshiData.PostionCnt);
                                        }

                                        lastTradingPhaseData.Add(fenshiData);
                                    }
                                }

                                // The collection for t becomes the current phase, so the next bar
                                // in t takes the fast path.
                                lastTradingPhaseData = info;
                                if (tradingPhaseDataCollection == null)
                                {
                                    tradingPhaseDataCollection = new List<TradingPhaseFenshiDataCollection>();
                                }
                                tradingPhaseDataCollection.Add(lastTradingPhaseData);

                            }

                            // Ends the search after the first phase that holds the bar.
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Util.Log("exception:" + ex.Message);
                Util.Log(ex.StackTrace);
            }


        }

        /// <summary>
        /// 用于测试的发送线程
        /// </summary>
        private void SenderThreadProc()
        {
            // Test data: the whole file named after the code with a .ftk extension, next to the
            // program, is read and parsed as 32-byte records.
            string fullBasePath = AppDomain.CurrentDomain.BaseDirectory + codeInfo.Code + ".ftk";

            if (File.Exists(fullBasePath))
            {
                FileStream fs = new FileStream(fullBasePath, FileMode.Open, FileAccess.Read);
                byte[] data = new byte[fs.Length];
                fs.Read(data, 0, data.Length);
                fs.Close();

                // count is the number of 32-byte records, and total is a quarter of it; e.g. a
                // 3200-byte file has 100 records, and the loop parses the first 25.
                int count = data.Length / 32;

                FenshiData lastFenshiData = null;
                uint totalSum = 0;
                double totalMoney = 0;
                int total = count / 4;
                List<FenshiData> fenshiDataList = new List<FenshiData>();

                FenShiDataPacket packet = new FenShiDataPacket();

                for (int i = 0; i < total; i++)
                {
                    // Fields are read as int32 at offsets 0, 4, 8, 12, 16 and 24; the price is
                    // divided by 10, so 12345 becomes 1234.5. dt is not used, and bytes 20 to 23
                    // and 28 to 31 are not read.
                    int dt = BitConverter.ToInt32(data, 32 * i);
                    uint time = (uint)BitConverter.ToInt32(data, 32 * i + 4);
                    uint volume = (uint)BitConverter.ToInt32(data, 32 * i + 8);
                    double price = BitConverter.ToInt32(data, 32 * i + 12) / 10.0;
                    uint lastVol = (uint)BitConverter.ToInt32(data, 32 * i + 16);
                    uint positionCnt = (uint)BitConverter.ToInt32(data, 32 * i + 24);

                    // Records whose time decodes to hour 7 or hour 19 only set the packet's
                    // previous settlement and produce no bar.
                    if ((time > 70000000 && time < 80000000) || (time > 190000000 && time < 200000000))//如果时间是7:00-8:00，因为服务器没有考虑跨天的情况，所以需要特殊处理
                    {
                        packet.prevSettlement = price;
                        continue;
                    }


                    // Turnover adds up across the whole file as price times the volume field at
                    // offset 16.
                    totalMoney += price * lastVol;



                    // As in OnGotTick, a change of hour or minute starts a new bar, and totalSum
                    // restarts so ThisMinuteTotal counts only that minute.
                    if (lastFenshiData == null
                        || (lastFenshiData.Time.Minute != ((time / 100000) % 100)
                        || lastFenshiData.Time.Hour != (time / 10000000)))
                    {
                        lastFenshiData = new FenshiData();
                        fenshiDataList.Add(lastFenshiData);

                        totalSum = 0;
                    }


                    // time is packed as HHMMSSmmm; e.g. 93015500 gives hour 9, minute 30, second
                    // 15 and millisecond 500.
                    int hour = (int)(time / 10000000);
                    int minute = (int)(time / 100000) % 100;
                    int second = (int)(time / 1000) % 100;
                    int milisecond = (int)(time) % 1000;


                    // Bars take today's date with the decoded time of day.
                    lastFenshiData.Time = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hour, minute, second, milisecond);
                    lastFenshiData.Close = price;
                    lastFenshiData.Total = volume;
                    totalSum += lastVol;
                    lastFenshiData.ThisMinuteTotal = totalSum;
                    lastFenshiData.PostionCnt = positionCnt;
                    // With zero cumulative volume the average falls back to the close, so there is
                    // no division by zero.
                    if (volume == 0)
                    {
                        lastFenshiData.Avg = lastFenshiData.Close;
                    }
                    else
                    {
                        lastFenshiData.Avg = totalMoney / volume;
                    }
                }
                packet.fenshiDataList = fenshiDataList;
                // Delivered through the same path as server data, but on this background thread;
                // OnGotMinuteData takes the lock itself.
                OnGotMinuteData(packet);
            }
        }

        private void TickSenderThreadProc()
        {

        }
        private void RequestDataFromServerTest()
        {
            dataThread = new Thread(SenderThreadProc);
            // A background thread does not keep the process alive when the application exits.
            dataThread.IsBackground = true;
            dataThread.Start();
        }




        

    }


    /// <summary>
    /// 数据池
    /// </summary>
    public class DataPool
    {
        /// <summary>
        /// 挂载的控件
        /// </summary>
        FenshiWnd fenshiWnd = null;

        /// <summary>
        /// 数据 
        /// </summary>
        List<OneDayFenshiData> dataCollectionList;

        /// <summary>
        /// 同步锁
        /// </summary>
        private object lockObject;

        public DataPool(FenshiWnd aFenshiWnd)
        {
            fenshiWnd = aFenshiWnd;
            lockObject = new object();
            dataCollectionList = new List<OneDayFenshiData>();
        }


        /// <summary>
        /// Drops every stored day; a minute packet that arrives later for a dropped date makes
        /// OnReceiveFenshiDataCallBack create a new entry.
        /// </summary>
        public void ClearData()
        {
            lock (lockObject)
            {
                dataCollectionList.Clear();
            }
        }


        public void RequestDataFromServer(CodeInfo codeInfo, int date = 0)
        {
            lock (lockObject)
            {
                // A date of 0 means today, packed as year*10000 + month*100 + day.
                if (date == 0)
                {
                    DateTime now = DateTime.Now;
                    date = now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;

                }
                OneDayFenshiData findInfo = null;
                for (int i = 0; i < dataCollectionList.Count; ++i)
                {
                    OneDayFenshiData t = dataCollectionList[i];
                    if (t != null && t.Date == date)
                    {
                        findInfo = t;
                        break;
                    }
                }

                // An existing entry for the date is reused; a new one is added, and the list is
                // sorted again from oldest to newest.
                if (findInfo == null)
                {
                    findInfo = new OneDayFenshiData(date);
                    dataCollectionList.Add(findInfo);
                    dataCollectionList.Sort(OneDayFenshiData.CompareByDate);
                }

                if (findInfo != null)
                {
                    findInfo.RequestDataFromServer(codeInfo, fenshiWnd);
                }
            }

        }


        /// <summary>
        /// 获得最近几个交易日的数据数据
        /// </summary>
        /// <param name="dayCount">天数</param>
        /// <returns></returns>
        public List<TradingPhaseFenshiDataCollection> GetData(bool isShowAuction, out double prevPrice, int dayCount = 1)
        {
            // Concatenates the phase collections of the first dayCount entries of the date-sorted
            // list. prevPrice comes from the first entry and stays NaN when the list is empty.
            List<TradingPhaseFenshiDataCollection> tradingPhaseFenshiDataCollectionList = new List<TradingPhaseFenshiDataCollection>();

            prevPrice = Double.NaN;
            lock (lockObject)
            {
                for (int i = 0; i < dayCount && i < dataCollectionList.Count; ++i)
                {
                    tradingPhaseFenshiDataCollectionList.AddRange(dataCollectionList[i].GetData(isShowAuction));
                    if (i == 0)
                    {
                        prevPrice = dataCollectionList[i].PrevPrice;
                    }

                }
            }
            return tradingPhaseFenshiDataCollectionList;
        }


        /// <summary>
        /// 获得最近几个交易日的数据数据
        /// </summary>
        /// <param name="dayCount">天数</param>
        /// <returns></returns>
        public List<TradingPhaseFenshiDataCollection> GetData(bool isShowAuction, int dayCount = 1)
        {
            // Same as the overload above, without returning the previous price.
            List<TradingPhaseFenshiDataCollection> tradingPhaseFenshiDataCollectionList = new List<TradingPhaseFenshiDataCollection>();

            lock (lockObject)
            {
                for (int i = 0; i < dayCount && i < dataCollectionList.Count; ++i)
                {
                    tradingPhaseFenshiDataCollectionList.AddRange(dataCollectionList[i].GetData(isShowAuction));

                }
            }
            return tradingPhaseFenshiDataCollectionList;
        }

        public void OnReceiveSnapShotOrUpdateCallBack(RealData realData)
        {
            // Ticks go to the entry for today's date; if none is stored, the tick goes to a new
            // OneDayFenshiData that is not added to the list.
            OneDayFenshiData findInfo = null;
            DateTime now = DateTime.Now;
            int date = now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;

            foreach (OneDayFenshiData t in dataCollectionList)
            {
                if (t.Date == date)
                {
                    findInfo = t;
                    break;
                }
            }

            if (findInfo == null)
            {
                findInfo = new OneDayFenshiData(date);
            }

            findInfo.OnGotTick(realData);

        }



        public void OnReceiveFenshiDataCallBack(FenShiDataPacket fenshiDataList, int date)
        {
            // Minute packets go to the entry for their date. A missing entry is created with the
            // window's last requested code, which AddLastData needs for the phases, and is
            // inserted in date order.
            OneDayFenshiData findInfo = null;
            foreach (OneDayFenshiData t in dataCollectionList)
            {
                if (t.Date == date)
                {
                    findInfo = t;
                    break;
                }
            }

            if (findInfo == null)
            {
                findInfo = new OneDayFenshiData(date);
                findInfo.CodeInfo = fenshiWnd.lastCodeInfo;
                findInfo.ReqFenShiWnd = fenshiWnd;
                lock (lockObject)
                {
                    dataCollectionList.Add(findInfo);
                    dataCollectionList.Sort(OneDayFenshiData.CompareByDate);
                }
            }

            findInfo.OnGotMinuteData(fenshiDataList);

        }
    }
}
