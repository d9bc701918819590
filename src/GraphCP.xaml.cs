/*
 * Draws one of two intraday charts into a WriteableBitmap. The price chart plots a line against
 * the previous close, and the volume chart draws per-minute bars with a position line; the graph
 * type given to the constructor picks which one. RefreshGraph reloads the colors and calls the
 * matching routine. That routine fetches the data list, maps each sample's hour and minute to a
 * column through GetIndexByMinute, and draws on the UI dispatcher. The routines store their axis
 * bounds in fields, which RefreshLeftInfoArea and the crosshair code (MyMouseMove,
 * RefreshCurrentIndex, RefleshUpGrid) then read for labels and readouts. gapWidth is static, so
 * every instance shares the column width computed last.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using KiiikCommon;
using plc;

namespace FenshiLine
{
    /// <summary>
    /// GraphCP.xaml 的交互逻辑
    /// </summary>
    public partial class GraphCP : Component
    {
        /// <summary>
        /// Chooses which routine RefreshGraph runs, and which labels RefreshLeftInfoArea and
        /// MyMouseMove fill in.
        /// </summary>
        public enum GRAPH_TYPE
        {
            FENSHI = 0, //分时
            VOLUMN = 1, //成交量
        }

        /// <summary>
        /// Set only by the two-argument constructor. The parameterless constructor leaves it at its
        /// default, FENSHI (0).
        /// </summary>
        protected GRAPH_TYPE graphType;
        /// <summary>
        /// Created lazily by the Loaded handler, by the SizeChanged handler or by the first draw,
        /// sized to realCandleGrid. The SizeChanged handler replaces it with a new bitmap whenever
        /// both dimensions are positive.
        /// </summary>
        WriteableBitmap writeableBitmap;
        /// <summary>
        /// one to four start at 0, not NaN, so until the first price draw their labels show 0 in
        /// the fluct format. After a draw they sit at two thirds and one third of the gap below the
        /// previous close (one, two) and one third and two thirds above it (three, four).
        /// </summary>
        double one;      //价格图上的价格刻度
        double two;
        double three;
        double four;
        /// <summary>
        /// NaN until RefreshFenShiLine finds data. While NaN, RefreshLeftInfoArea writes the format
        /// pattern itself as the label text, and MyMouseMove shows "0".
        /// </summary>
        double max = double.NaN;
        double min = double.NaN;
        /// <summary>
        /// Set by RefreshVolumnLine. minV is always 0 and maxV is the largest per-minute volume,
        /// rounded up.
        /// </summary>
        double maxV = double.NaN;     //成交量图上的成交量刻度
        double minV = double.NaN;
        double middleV = double.NaN;
        /// <summary>
        /// Smallest and largest PostionCnt in the data, each rounded up. middleP is their integer
        /// midpoint.
        /// </summary>
        double maxP = double.NaN;     //成交量图上的持仓量升降刻度
        double minP = double.NaN;
        double middleP = double.NaN;

        /// <summary>
        /// Percent offsets from the previous close that match max, min and one to four. They start
        /// at 0, so the labels show "0.00%" until the first price draw.
        /// </summary>
        double oneY;//Y轴刻度
        double twoY;
        double threeY;
        double fourY;
        double maxY;
        double minY;

        /// <summary>
        /// Copied from prevPrice at the end of each price redraw. RefleshUpGrid compares the
        /// readout values against it to pick green. In a VOLUMN instance it is never assigned and
        /// stays 0.
        /// </summary>
        double prevTotalPrice;   //昨收价
        /// <summary>
        /// Set to the previous close once price data exists. It is the value shown on the centre
        /// line.
        /// </summary>
        double middle = double.NaN;

        /// <summary>
        /// Used for the labels below the centre line and for readouts below the previous close.
        /// </summary>
        Color green = Color.FromRgb(0, 206, 0);   //跌 绿
        /// <summary>
        /// These colors are read from application resources on every RefreshGraph call.
        /// </summary>
        Color borderColor;        // 水平轴
        Color priceColor;      // 价格线
        Color avgColor;      // 均价线
        Color riseVolumeColor; // 上涨成交量
        Color fallVolumeColor;   // 下跌成交量
        Color positionColor;  // 持仓量线

        /// <summary>
        /// The last price half-range used for scaling. RefreshFenShiLine never lets the range
        /// shrink below it, so the scale stays put once a large move has been seen. NaN until the
        /// first draw with data.
        /// </summary>
        public double lastPriceGap = double.NaN;
        /// <summary>
        /// Pixel width of one minute column, computed as (grid width - 1) / gap count. For example,
        /// a width of 541 with 270 gaps gives 2.0. It is static, so the price and volume instances
        /// overwrite each other's value.
        /// </summary>
        public static double gapWidth;

        /// <summary>
        /// Passes a null holder. Members that dereference holder (the price branch of
        /// RefreshLeftInfoArea, MyMouseMove, the size handlers) need the other constructor.
        /// </summary>
        public GraphCP()
            : base(null)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Nearest-neighbour scaling and aliased edges keep the one-pixel lines in the bitmap crisp
        /// instead of smoothed when the Image stretches it.
        /// </summary>
        public GraphCP(FenshiWnd holder, GRAPH_TYPE aGraphType)
            : base(holder)
        {
            InitializeComponent();
            this.graphType = aGraphType;
            RenderOptions.SetBitmapScalingMode(realCandleImage, BitmapScalingMode.NearestNeighbor);
            RenderOptions.SetEdgeMode(realCandleImage, EdgeMode.Aliased);
        }

        /// <summary>
        /// Wipes the bitmap inside a Lock/Unlock pair and logs any exception with its stack trace.
        /// It then resets the four readouts to dashes and refreshes the name and code from the
        /// holder's current instrument.
        /// </summary>
        public void Clear()
        {
            if (writeableBitmap != null)
            {
                try
                {
                    writeableBitmap.Lock();
                    writeableBitmap.Clear();
                    writeableBitmap.Unlock();
                }
                catch (Exception ex)
                {
                    Util.Log("exception:" + ex.Message);
                    Util.Log(ex.StackTrace);
                }
            }
            // holder itself must be non-null here; only its CurrentCodeInfo is checked.
            if (holder.CurrentCodeInfo != null)
            {
                this.CodeName.Text = holder.CurrentCodeInfo.Name;
                this.Code.Text = holder.CurrentCodeInfo.Code;
                this.Zuixinjia.Text = "——";
                this.Junjia.Text = "——";
                this.DangQianShoushu.Text = "——";
                this.Chicang.Text = "——";
            }
        }

        /// <summary>
        /// Colors are re-read on every call, so a resource change takes effect on the next redraw.
        /// The lookups run in order, so one failing lookup logs and leaves that color and all later
        /// ones at their previous values; on the first call, those are default colors.
        /// </summary>
        public void RefreshGraph()
        {
            try
            {
                priceColor = (Color)ColorConverter.ConvertFromString(Application.Current.FindResource("fenshiPriceColor").ToString());
                avgColor = (Color)ColorConverter.ConvertFromString(Application.Current.FindResource("fenshiAvgColor").ToString());
                borderColor = (Color)ColorConverter.ConvertFromString(Application.Current.FindResource("fenshiGraphBorderBrush").ToString());
                riseVolumeColor = (Color)ColorConverter.ConvertFromString(Application.Current.FindResource("FenshiVolumeBrush").ToString());
                fallVolumeColor = (Color)ColorConverter.ConvertFromString(Application.Current.FindResource("FenshiVolumeBrush1").ToString());
                positionColor = (Color)ColorConverter.ConvertFromString(Application.Current.FindResource("FenshiPositionBrush").ToString());
            }
            catch (Exception ex)
            {
                Util.Log("exception:" + ex.Message);
            }

            // The graph type alone picks the routine; no other value is handled.
            if (graphType == GRAPH_TYPE.FENSHI)
            {
                RefreshFenShiLine();
            }
            else if (graphType == GRAPH_TYPE.VOLUMN)
            {
                RefreshVolumnLine();
            }
        }

        /// <summary>
        /// Draws the volume chart: the frame, the centre line, phase separators, then one bar per
        /// sample plus a position line, before updating the side labels. It returns without
        /// clearing when the parameters, instrument, minute count or gap count are missing or zero.
        /// </summary>
        private void RefreshVolumnLine()
        {
            if (Param == null) return;
            if (CurrentCodeInfo == null) return;
          
            // The data is fetched on the calling thread, before marshalling to the dispatcher;
            // only the drawing runs on the UI thread.
            List<TradingPhaseFenshiDataCollection> dataList = DataPool.GetData(Param.ShowAuction, 1);

            int totalMin = CurrentCodeInfo.GetTotalMinute(Param.ShowAuction);
            if (totalMin == 0)
                return;
            // gapCnt is the divisor for gapWidth, so a zero count must stop the method here.
            int gapCnt = CurrentCodeInfo.GetGapCount(Param.ShowAuction);
            if (gapCnt == 0)
                return;
            gapWidth = (realCandleGrid.ActualWidth - 1) / gapCnt;

            if (Application.Current != null)
            {
                Dispatcher dis = Application.Current.Dispatcher;
                // Invoke is synchronous, so the caller waits until the bitmap and text blocks,
                // which belong to the UI thread, are updated.
                dis.Invoke(new Action(() =>
                    {
                        // If the grid has no size yet, the lambda returns before drawing, and the
                        // labels are not refreshed either.
                        if (writeableBitmap == null)
                        {
                            if (realCandleGrid.ActualWidth > 0 && realCandleGrid.ActualHeight > 0)
                            {
                                writeableBitmap = BitmapFactory.New((int)realCandleGrid.ActualWidth, (int)realCandleGrid.ActualHeight);
                                realCandleImage.Source = writeableBitmap;
                            }
                            else
                                return;
                        }
                        // Lock allows direct pixel writes. Unlock sits after the try/catch, so a
                        // logged drawing exception still leaves the bitmap unlocked and
                        // displayable.
                        writeableBitmap.Lock();
                        try
                        {
                            writeableBitmap.Clear();
                            writeableBitmap.DrawRectangle(0, 0, (int)realCandleGrid.ActualWidth, (int)realCandleGrid.ActualHeight, borderColor);
                            writeableBitmap.DrawLine(0, (int)(realCandleGrid.ActualHeight / 2), (int)realCandleGrid.ActualWidth, (int)(realCandleGrid.ActualHeight / 2), borderColor);
                            // Draws vertical separators at phase boundaries; a rectangle with
                            // equal x edges is a vertical line. Phases 0 and 1 always get both
                            // start and end lines. From phase 2 on, the start line is skipped when
                            // the start column directly follows the previous phase's end column
                            // (for example, an end at 90 and a start at 91), which avoids a
                            // doubled line.
                            for (int i = 0; i < CurrentCodeInfo.TradingTime.tradingPhaseList.Count; i++)
                            {
                                TradingPhase phase = CurrentCodeInfo.TradingTime.tradingPhaseList[i];
                                int index = GetIndexByMinute(phase.startTime.Time, Param.ShowAuction);
                                if (i > 1)
                                {
                                    int lstStopIndex = GetIndexByMinute(CurrentCodeInfo.TradingTime.tradingPhaseList[i - 1].endTime.Time, Param.ShowAuction);
                                    if (index - lstStopIndex != 1)
                                    {
                                        writeableBitmap.DrawRectangle((int)(index * gapWidth), 0, (int)(index * gapWidth), (int)realCandleGrid.ActualHeight, borderColor);
                                    }
                                    index = GetIndexByMinute(phase.endTime.Time, Param.ShowAuction);
                                    writeableBitmap.DrawRectangle((int)(index * gapWidth), 0, (int)(index * gapWidth), (int)realCandleGrid.ActualHeight, borderColor);
                                }
                                else
                                {
                                    writeableBitmap.DrawRectangle((int)(index * gapWidth), 0, (int)(index * gapWidth), (int)realCandleGrid.ActualHeight, borderColor);
                                    index = GetIndexByMinute(phase.endTime.Time, Param.ShowAuction);
                                    writeableBitmap.DrawRectangle((int)(index * gapWidth), 0, (int)(index * gapWidth), (int)realCandleGrid.ActualHeight, borderColor);
                                }
                            }
                            // Three copies of the same samples: two are sorted to find extremes,
                            // and showVolumeData keeps the original order for drawing left to
                            // right.
                            List<FenshiData> fenshidata = new List<FenshiData>();        //成交量
                            List<FenshiData> sortByPosition = new List<FenshiData>();    //持仓量
                            List<FenshiData> showVolumeData = new List<FenshiData>();    //显示
                            if (dataList.Count != 0)
                            {
                                foreach (TradingPhaseFenshiDataCollection data in dataList)
                                {
                                    fenshidata.AddRange(data.FenshiDataCollection);
                                    sortByPosition.AddRange(data.FenshiDataCollection);
                                    showVolumeData.AddRange(data.FenshiDataCollection);
                                }
                                // After sorting, the last element holds the largest
                                // ThisMinuteTotal and the ends of sortByPosition hold the smallest
                                // and largest positions. Both lists are non-empty here because
                                // dataList.Count is non-zero only if collections were added,
                                // though an empty inner collection would make the indexing throw
                                // and be logged.
                                fenshidata.Sort(FenshiData.CompareByThisMinuteTotal);
                                sortByPosition.Sort(FenshiData.CompareByPosition);

                                minP = (int)Math.Ceiling((double)sortByPosition[0].PostionCnt);
                                maxP = (int)Math.Ceiling((double)sortByPosition[sortByPosition.Count - 1].PostionCnt);
                                minV = 0;
                                maxV = (int)Math.Ceiling(fenshidata[fenshidata.Count - 1].ThisMinuteTotal);

                                // Pixels per volume unit. For example, a height of 200 and a maxV
                                // of 400 give 0.5, so a minute volume of 100 becomes a 50-pixel
                                // bar. When maxV is 0, the rate is 0 and every bar has zero
                                // height.
                                double rate1;
                                if (maxV == 0)
                                    rate1 = 0;
                                else
                                    rate1 = realCandleGrid.ActualHeight / (maxV - minV);

                                // The cast applies to the sum, so this is integer division. For
                                // example, maxV = 401 gives 200, not 200.5.
                                middleV = (int)(maxV + minV) / 2;

                                // Uses height - 1 so the largest position lands on row 0 and the
                                // smallest on the last row. When all positions are equal the rate
                                // is 0 and the line lies flat on the bottom row.
                                double rate2;
                                if (maxP == minP)
                                    rate2 = 0;
                                else
                                    rate2 = (realCandleGrid.ActualHeight - 1) / (maxP - minP);

                                middleP = (int)(maxP + minP) / 2;

                                Point lastPoint = new Point();
                                for (int i = 0; i < showVolumeData.Count; i++)
                                {
                                    // Encodes the sample time as hour * 100 + minute (14:05
                                    // becomes 1405) before mapping it to a column.
                                    int time = showVolumeData[i].Time.Hour * 100 + showVolumeData[i].Time.Minute;
                                    int index = GetIndexByMinute(time, Param.ShowAuction);
                                    Point currPoint = new Point();
                                    currPoint.X = index * gapWidth;
                                    // Inverted so larger positions sit higher. For example, with a
                                    // height of 200, minP 1000, maxP 1199 and rate2 = 1, a
                                    // position of 1100 gives y = 200 - 100 - 1 = 99.
                                    currPoint.Y = realCandleGrid.ActualHeight - (showVolumeData[i].PostionCnt - minP) * rate2 - 1;
                                    // Bar height comes from the grid-based rate, but the top and
                                    // bottom edges use realCandleImage's height.
                                    double y = rate1 * (showVolumeData[i].ThisMinuteTotal - minV);
                                    double topHeight = realCandleImage.ActualHeight - y;
                                    double bottomHeight = realCandleImage.ActualHeight;

                                    // The left and right edges get the same x, so each bar is
                                    // filled at its column's x rather than spread across gapWidth.
                                    double X = gapWidth * index;
                                    double right = X;

                                    // A bar uses the rise color when this Close is above the
                                    // previous sample's Close, and the fall color when it is equal
                                    // or lower. The first sample always uses the rise color and
                                    // starts the position line with a dot, because it has nothing
                                    // to connect to.
                                    if (i != 0)
                                    {
                                        if (showVolumeData[i].Close > showVolumeData[i - 1].Close)
                                        {
                                            writeableBitmap.FillRectangle((int)X, (int)topHeight, (int)right, (int)bottomHeight, riseVolumeColor);
                                        }
                                        else
                                        {
                                            writeableBitmap.FillRectangle((int)X, (int)topHeight, (int)right, (int)bottomHeight, fallVolumeColor);
                                        }
                                        writeableBitmap.DrawLineDDA((int)lastPoint.X, (int)lastPoint.Y, (int)currPoint.X, (int)currPoint.Y, positionColor);
                                    }
                                    else
                                    {
                                        writeableBitmap.FillRectangle((int)X, (int)topHeight, (int)right, (int)bottomHeight, riseVolumeColor);
                                        writeableBitmap.DrawEllipseCentered((int)currPoint.X, (int)currPoint.Y, 1, 1, positionColor);
                                    }

                                    // The remembered point is the start of the next position
                                    // segment.
                                    lastPoint = currPoint;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Util.Log("exception:" + ex.Message);
                            Util.Log(ex.StackTrace);
                        }
                        writeableBitmap.Unlock();
                        // Runs after Unlock so the labels reflect the bounds just computed. If
                        // nothing was drawn, it still runs with the previous bounds.
                        RefreshLeftInfoArea();
                    }));
            }
        }

        //价格
        private void RefreshFenShiLine()
        {
            // Draws the price chart centred on the previous close, with a symmetric range, four
            // optional grid lines, phase separators and a connected close-price line. It then
            // stores the bounds and percentages for the labels.
            if (Param == null) return;
            if (CurrentCodeInfo == null) return;

            //需要刷新的时候，才调用dataPool 之返回TradingPhaseFenshiDataCollection包含数据的对象
            double prevPrice;
            // The previous close comes back through the out parameter. NaN means it is unknown, so
            // the method logs and draws nothing.
            List<TradingPhaseFenshiDataCollection> dataList = DataPool.GetData(Param.ShowAuction, out prevPrice, 1);

            if (double.IsNaN(prevPrice))
            {
                Util.Log("未知的昨收价格:" + CurrentCodeInfo);
                return;
            }
            int totalMin = CurrentCodeInfo.GetTotalMinute(Param.ShowAuction);
            if (totalMin == 0)
                return;
            int gapCnt = CurrentCodeInfo.GetGapCount(Param.ShowAuction);
            if (gapCnt == 0)
                return;
            // Same column width rule as the volume chart; it overwrites the shared static value.
            gapWidth = (realCandleGrid.ActualWidth - 1) / gapCnt;
            if (Application.Current != null)
            {
                Dispatcher dis = Application.Current.Dispatcher;
                dis.Invoke(new Action(() =>
                    {
                        if (writeableBitmap == null)
                        {
                            if (realCandleGrid.ActualWidth > 0 && realCandleGrid.ActualHeight > 0)
                            {
                                writeableBitmap = BitmapFactory.New((int)realCandleGrid.ActualWidth, (int)realCandleGrid.ActualHeight);
                                realCandleImage.Source = writeableBitmap;
                            }
                            else
                            {
                                return;
                            }
                        }
                        writeableBitmap.Lock();
                        try
                        {
                            writeableBitmap.Clear();
                            // The y position of the previous close. For example, a height of 301
                            // gives 150. It is half of height - 1, so equal distances above and
                            // below fit inside rows 0 to height - 1.
                            double centerY = (realCandleGrid.ActualHeight - 1) / 2;
                            //画出中间线
                            writeableBitmap.FillRectangle(0, (int)(centerY - 1.5), (int)realCandleGrid.ActualWidth, (int)(centerY + 1.5), borderColor);
                            // Lines at 1/6, 2/6, 4/6 and 5/6 of the height, together with the
                            // centre at 3/6, give evenly spaced levels. Each label sits 10 pixels
                            // below its line, and txtOneAxis goes to the lowest line because one
                            // is the lowest of the four values.
                            double oneLine = realCandleGrid.ActualHeight / 6;
                            double twoLine = realCandleGrid.ActualHeight / 6 * 2;
                            double threeLine = realCandleGrid.ActualHeight / 6 * 4;
                            double fourLine = realCandleGrid.ActualHeight / 6 * 5;

                            txtOneAxis.Margin = new Thickness(0, (int)fourLine + 10, 0, 0);
                            txtTwoAxis.Margin = new Thickness(0, (int)threeLine + 10, 0, 0);
                            txtThreeAxis.Margin = new Thickness(0, (int)twoLine + 10, 0, 0);
                            txtFourAxis.Margin = new Thickness(0, (int)oneLine + 10, 0, 0);

                            txtOneYAxis.Margin = new Thickness(8, (int)fourLine + 10, 0, 0);
                            txtTwoYAxis.Margin = new Thickness(8, (int)threeLine + 10, 0, 0);
                            txtThreeYAxis.Margin = new Thickness(8, (int)twoLine + 10, 0, 0);
                            txtFourYAxis.Margin = new Thickness(8, (int)oneLine + 10, 0, 0);

                            // The extra grid lines appear only above 280 pixels;
                            // RefreshLeftInfoArea hides the matching labels at the same threshold.
                            if (realCandleGrid.ActualHeight > 280)
                            {
                                writeableBitmap.DrawLine(0, (int)oneLine, (int)realCandleGrid.ActualWidth, (int)oneLine, borderColor);
                                writeableBitmap.DrawLine(0, (int)twoLine, (int)realCandleGrid.ActualWidth, (int)twoLine, borderColor);
                                writeableBitmap.DrawLine(0, (int)threeLine, (int)realCandleGrid.ActualWidth, (int)threeLine, borderColor);
                                writeableBitmap.DrawLine(0, (int)fourLine, (int)realCandleGrid.ActualWidth, (int)fourLine, borderColor);
                            }
                            // Same separator rule as the volume chart, with the line ending at
                            // height - 1.
                            for (int i = 0; i < CurrentCodeInfo.TradingTime.tradingPhaseList.Count; i++)
                            {
                                TradingPhase phase = CurrentCodeInfo.TradingTime.tradingPhaseList[i];
                                int index = GetIndexByMinute(phase.startTime.Time, Param.ShowAuction);
                                if (i > 1)
                                {
                                    int lstStopIndex = GetIndexByMinute(CurrentCodeInfo.TradingTime.tradingPhaseList[i - 1].endTime.Time, Param.ShowAuction);
                                    if (index - lstStopIndex != 1)
                                    {
                                        writeableBitmap.DrawRectangle((int)(index * gapWidth), 0, (int)(index * gapWidth), (int)(realCandleGrid.ActualHeight - 1), borderColor);
                                    }
                                    index = GetIndexByMinute(phase.endTime.Time, Param.ShowAuction);
                                    writeableBitmap.DrawRectangle((int)(index * gapWidth), 0, (int)(index * gapWidth), (int)(realCandleGrid.ActualHeight - 1), borderColor);
                                }
                                else
                                {
                                    writeableBitmap.DrawRectangle((int)(index * gapWidth), 0, (int)(index * gapWidth), (int)(realCandleGrid.ActualHeight - 1), borderColor);
                                    index = GetIndexByMinute(phase.endTime.Time, Param.ShowAuction);
                                    writeableBitmap.DrawRectangle((int)(index * gapWidth), 0, (int)(index * gapWidth), (int)(realCandleGrid.ActualHeight - 1), borderColor);
                                }
                            }
                            List<FenshiData> fenshidata = new List<FenshiData>();
                            List<FenshiData> showprice = new List<FenshiData>();
                            if (dataList.Count != 0)
                            {
                                foreach (TradingPhaseFenshiDataCollection data in dataList)
                                {
                                    fenshidata.AddRange(data.FenshiDataCollection);
                                    showprice.AddRange(data.FenshiDataCollection);
                                }
                                // After sorting with CompareByPrice, the first and last Close are
                                // read as the day's extremes. max and min are overwritten a few
                                // lines later with the symmetric bounds.
                                fenshidata.Sort(FenshiData.CompareByPrice);
                                min = fenshidata[0].Close;
                                max = fenshidata[fenshidata.Count - 1].Close;
                                // maxvalue is the distance from the previous close down to the
                                // low, and minvalue is the distance up to the high. After the
                                // absolute values are taken, the larger one becomes the
                                // half-range, so the chart stays symmetric around the previous
                                // close.
                                double maxvalue = prevPrice - min;
                                double minvalue = max - prevPrice;
                                if (maxvalue < 0)
                                {
                                    maxvalue = -maxvalue;
                                }
                                if (minvalue < 0)
                                {
                                    minvalue = -minvalue;
                                }
                                double gap = maxvalue > minvalue ? maxvalue : minvalue;
                                // The half-range never shrinks below the last one used. A spike
                                // earlier in the session therefore keeps its scale on later
                                // redraws.
                                if (!double.IsNaN(lastPriceGap) && gap < lastPriceGap)
                                {
                                    gap = lastPriceGap;
                                }
                                // The floor is 0.1% of the previous close. For example, with a
                                // previous close of 5000 and prices between 4998 and 5003, the
                                // distances are 2 and 3, so the gap is raised to 5.
                                if (gap < prevPrice * 0.001)
                                {
                                    gap = prevPrice * 0.001;
                                }
                                // Pixels per price unit. For example, centerY 150 and gap 5 give
                                // 30, so a close of 5003 is drawn at y = 150 - 3 * 30 = 60.
                                double rate = centerY / gap;
                                max = prevPrice + (gap);
                                min = prevPrice - (gap);
                                middle = prevPrice;
                                // For example, a previous close of 5000 and a gap of 6 give one =
                                // 4996, two = 4998, three = 5002 and four = 5004.
                                one = prevPrice - gap / 3 * 2;
                                two = prevPrice - gap / 3;
                                three = prevPrice + gap / 3;
                                four = prevPrice + gap / 3 * 2;

                                // The same levels as percentages of the previous close. For
                                // example, a gap of 6 on 5000 gives maxY 0.12 and fourY 0.08.
                                maxY = gap / prevPrice * 100;
                                minY = -gap / prevPrice * 100;
                                oneY = -(gap / 3 * 2 / prevPrice) * 100;
                                twoY = -(gap / 3 / prevPrice) * 100;
                                threeY = gap / 3 / prevPrice * 100;
                                fourY = gap / 3 * 2 / prevPrice * 100;

                                Point lastPoint = new Point();
                                Point currPoint = new Point();
                                for (int i = 0; i < showprice.Count; i++)
                                {
                                    int time = showprice[i].Time.Hour * 100 + showprice[i].Time.Minute;
                                    int index = GetIndexByMinute(time, Param.ShowAuction);
                                    currPoint.X = index * gapWidth;
                                    currPoint.Y = centerY - (showprice[i].Close - prevPrice) * rate;
                                    // Segments join consecutive samples. A lone sample gets a dot,
                                    // because a first point with no successor would otherwise draw
                                    // nothing.
                                    if (i != 0)
                                    {
                                        writeableBitmap.DrawLineDDA((int)(lastPoint.X), (int)(lastPoint.Y), (int)(currPoint.X), (int)(currPoint.Y), priceColor);
                                    }
                                    else
                                    {
                                        if (showprice.Count == 1)
                                        {
                                            writeableBitmap.DrawEllipseCentered((int)(currPoint.X), (int)(currPoint.Y), 1, 1, priceColor);
                                        }
                                    }
                                    lastPoint = currPoint;
                                }
                                // Saved only when data existed, so an empty refresh does not reset
                                // the no-shrink range.
                                lastPriceGap = gap;
                            }
                        }
                        catch (Exception ex)
                        {
                            Util.Log("exception:" + ex.Message);
                            Util.Log(ex.StackTrace);
                        }
                        writeableBitmap.Unlock();
                        // Assigned even if drawing threw, so RefleshUpGrid always compares against
                        // the latest previous close.
                        prevTotalPrice = prevPrice;
                        RefreshLeftInfoArea();
                    }));
            }
        }

        /// <summary>
        /// Builds a numeric format string with as many decimals as the text of Fluct shows after
        /// '.'. For example, 0.05 gives "0.00" and 0.001 gives "0.000". Text with no '.' gives "0",
        /// and no instrument gives "0.00". The search looks for '.' in the default ToString output
        /// of the current culture.
        /// </summary>
        public string ComputeFluct()
        {
            if (CurrentCodeInfo != null)
            {
                string temp = CurrentCodeInfo.Fluct.ToString();
                int count;
                if (temp.IndexOf('.') < 0)
                {
                    return "0";
                }
                else
                {
                    count = temp.Length - temp.IndexOf('.') - 1;
                }
           
                //8.1011, 0--> 0.0000
                string fluct = "0.";
                for (int i = 0; i < count; i++)
                {
                    fluct += "0";
                }
                return fluct;
            }
            return "0.00";
        }

        /// <summary>
        /// Fills the axis labels from the stored bounds: prices in the fluct format and percentages
        /// with two decimals. For the volume chart it then overwrites the max, middle and min
        /// labels with volume and position figures and hides the price readouts. The label sets
        /// shown depend on the grid height (150 for volume, 280 for price).
        /// </summary>
        public void RefreshLeftInfoArea()
        {
            if (CurrentCodeInfo == null)
                return;
            
            string fluct = ComputeFluct();

            if (!double.IsNaN(max))
            {
                txtMaxAxis.Text = max.ToString(fluct);
            }
            else
            {
                txtMaxAxis.Text = fluct;
            }
            if (!double.IsNaN(min))
            {
                txtMinAxis.Text = min.ToString(fluct);
            }
            else
            {
                txtMinAxis.Text = fluct;
            }
            if (!double.IsNaN(middle))
            {
                txtMiddleAxis.Text = middle.ToString(fluct);
            }
            else
            {
                txtMiddleAxis.Text = fluct;
            }
            if (!double.IsNaN(one))
            {
                txtOneAxis.Text = one.ToString(fluct);
            }
            else
            {
                txtOneAxis.Text = fluct;
            }
            if (!double.IsNaN(two))
            {
                txtTwoAxis.Text = two.ToString(fluct);
            }
            else
            {
                txtTwoAxis.Text = fluct;
            }
            if (!double.IsNaN(three))
            {
                txtThreeAxis.Text = three.ToString(fluct);
            }
            else
            {
                txtThreeAxis.Text = fluct;
            }
            if (!double.IsNaN(four))
            {
                txtFourAxis.Text = four.ToString(fluct);
            }
            else
            {
                txtFourAxis.Text = fluct;
            }

            if (!double.IsNaN(oneY))
            {
                txtOneYAxis.Text = oneY.ToString("0.00") + "%";//百分比
            }
            else
            {
                txtOneYAxis.Text = "0.00%";
            }
            if (!double.IsNaN(twoY))
            {
                txtTwoYAxis.Text = twoY.ToString("0.00") + "%";//百分比
            }
            else
            {
                txtTwoYAxis.Text = "0.00%";
            }
            if (!double.IsNaN(threeY))
            {
                txtThreeYAxis.Text = threeY.ToString("0.00") + "%";//百分比
            }
            else
            {
                txtThreeYAxis.Text = "0.00%";
            }
            if (!double.IsNaN(fourY))
            {
                txtFourYAxis.Text = fourY.ToString("0.00") + "%";//百分比
            }
            else
            {
                txtFourYAxis.Text = "0.00%";
            }
            if (!double.IsNaN(maxY))
            {
                txtMaxYAxis.Text = maxY.ToString("0.00") + "%";//百分比
            }
            else
            {
                txtMaxYAxis.Text = "0.00%";
            }
            if (!double.IsNaN(minY))
            {
                txtMinYAxis.Text = minY.ToString("0.00") + "%";//百分比
            }
            else
            {
                txtMinYAxis.Text = "0.00%";
            }

            // The volume chart reuses the price label controls: the left ones show volume and the
            // Y ones show position. This replaces the text written just above.
            if (graphType == GRAPH_TYPE.VOLUMN)          //当前图谱为成交量图谱，左坐标显示有些不同
            {
                if (double.IsNaN(maxV) || double.IsNaN(minV) || double.IsNaN(middleV))
                {
                    txtMaxAxis.Text = "0";
                    txtMinAxis.Text = "0";
                    txtMiddleAxis.Text = "0";
                }
                else
                {
                    txtMaxAxis.Text = maxV.ToString("0");
                    txtMinAxis.Text = minV.ToString("0");
                    txtMiddleAxis.Text = middleV.ToString("0");
                }
                if (!double.IsNaN(middleP))
                {
                    txtMiddleYAxis.Text = middleP.ToString("0");
                }
                else
                {
                    txtMiddleYAxis.Text = "0";
                }
                if (!double.IsNaN(maxP))
                {
                    txtMaxYAxis.Text = maxP.ToString("0");
                }
                else
                {
                    txtMaxYAxis.Text = "0";
                }
                if (!double.IsNaN(minP))
                {
                    txtMinYAxis.Text = minP.ToString("0");
                }
                else
                {
                    txtMinYAxis.Text = "0";
                }
                CodeName.Visibility = Visibility.Collapsed;
                Code.Visibility = Visibility.Collapsed;
                Tuli1.Visibility = Visibility.Collapsed;
                Tuli2.Visibility = Visibility.Collapsed;
                Zuixinjia1.Visibility = Visibility.Collapsed;
                Zuixinjia.Visibility = Visibility.Collapsed;
                Junjia1.Visibility = Visibility.Collapsed;
                Junjia.Visibility = Visibility.Collapsed;
                DangQianShoushu1.Visibility = Visibility.Collapsed;
                DangQianShoushu.Visibility = Visibility.Collapsed;
                Chicang1.Visibility = Visibility.Collapsed;
                Chicang.Visibility = Visibility.Collapsed;
                // Below 150 pixels only the max labels remain, so the narrow chart is not crowded.
                if (realCandleGrid.ActualHeight > 150)
                {
                    txtMiddleAxis.Visibility = Visibility.Visible;
                    txtMinAxis.Visibility = Visibility.Visible;
                    txtMiddleYAxis.Visibility = Visibility.Visible;
                    txtMinYAxis.Visibility = Visibility.Visible;
                }
                else
                {
                    txtMiddleAxis.Visibility = Visibility.Collapsed;
                    txtMinAxis.Visibility = Visibility.Collapsed;
                    txtMiddleYAxis.Visibility = Visibility.Collapsed;
                    txtMinYAxis.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // The same 280-pixel threshold as the extra grid lines in RefreshFenShiLine.
                if (realCandleGrid.ActualHeight > 280)
                {
                    txtFourAxis.Visibility = Visibility.Visible;
                    txtOneAxis.Visibility = Visibility.Visible;
                    txtTwoAxis.Visibility = Visibility.Visible;
                    txtThreeAxis.Visibility = Visibility.Visible;
                    txtThreeYAxis.Visibility = Visibility.Visible;
                    txtFourYAxis.Visibility = Visibility.Visible;
                    txtOneYAxis.Visibility = Visibility.Visible;
                    txtTwoYAxis.Visibility = Visibility.Visible;
                }
                else
                {
                    txtFourAxis.Visibility = Visibility.Collapsed;
                    txtOneAxis.Visibility = Visibility.Collapsed;
                    txtTwoAxis.Visibility = Visibility.Collapsed;
                    txtThreeAxis.Visibility = Visibility.Collapsed;
                    txtThreeYAxis.Visibility = Visibility.Collapsed;
                    txtFourYAxis.Visibility = Visibility.Collapsed;
                    txtOneYAxis.Visibility = Visibility.Collapsed;
                    txtTwoYAxis.Visibility = Visibility.Collapsed;
                }
                // The name and code are taken from holder.CurrentCodeInfo, and holder is
                // dereferenced without a check.
                this.CodeName.Text = holder.CurrentCodeInfo.Name;
                this.Code.Text = holder.CurrentCodeInfo.Code;
                // The centre line is the previous close, so its percentage is always zero.
                txtMiddleYAxis.Text = "0.00%";
                // Labels above the centre line are red and those below are green, matching their
                // side of the previous close. New brushes are created on every call.
                txtMaxAxis.Foreground = new SolidColorBrush(Colors.Red); 
                txtFourAxis.Foreground = new SolidColorBrush(Colors.Red);  
                txtThreeAxis.Foreground = new SolidColorBrush(Colors.Red);  
                txtMinAxis.Foreground = new SolidColorBrush(green); 
                txtTwoAxis.Foreground = new SolidColorBrush(green); 
                txtOneAxis.Foreground = new SolidColorBrush(green); 
                txtMaxYAxis.Foreground = new SolidColorBrush(Colors.Red);
                txtFourYAxis.Foreground = new SolidColorBrush(Colors.Red);
                txtThreeYAxis.Foreground = new SolidColorBrush(Colors.Red);
                txtMinYAxis.Foreground = new SolidColorBrush(green);
                txtTwoYAxis.Foreground = new SolidColorBrush(green);
                txtOneYAxis.Foreground = new SolidColorBrush(green);

            }
        }

        /// <summary>
        /// Number of whole columns that fit in the width. For example, a width of 481 with a
        /// gapWidth of 2 gives 240. Zero or negative results return 0.
        /// </summary>
        public int GetMaxCount(double width)
        {
            int dataCnt = (int)(width / gapWidth);

            if (dataCnt <= 0)
                return 0;
            return dataCnt;
        }

        /// <summary>
        /// Moves the crosshair to the mouse position, clamped to the plotted area. It then updates
        /// the value label at the horizontal line, the holder's time label, the readouts and the
        /// axis labels.
        /// </summary>
        public void MyMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            Point pt = e.MouseDevice.GetPosition(realCandleImage);

            // Right clamp: half a column in from the right edge, plus 2 pixels. For example, a
            // width of 481 and a gapWidth of 2 give 482.
            double upLeap = realCandleImage.ActualWidth - gapWidth / 2 + 2;
            int dataCnt = GetMaxCount(realCandleImage.ActualWidth);
            // Left clamp: the slack left after placing every whole column, width - dataCnt *
            // gapWidth. For example, 481 - 240 * 2 = 1.
            double downLeap = realCandleImage.ActualWidth - (dataCnt - 1) * gapWidth - gapWidth;

            double upHeight = realCandleImage.ActualHeight;
            double downHeight = 0;

            if (pt.X >= upLeap)
            {
                verAxisLine.X1 = upLeap;
                verAxisLine.X2 = upLeap;
            }
            else if (pt.X <= downLeap)
            {
                verAxisLine.X1 = downLeap;
                verAxisLine.X2 = downLeap;
            }
            else
            {
                verAxisLine.X1 = pt.X;
                verAxisLine.X2 = pt.X;
            }

            if (pt.Y >= upHeight)
            {
                horAxisLine.Y1 = upHeight;
                horAxisLine.Y2 = upHeight;
            }
            else if (pt.Y <= downHeight)
            {
                horAxisLine.Y1 = downHeight;
                horAxisLine.Y2 = downHeight;
            }
            else
            {
                horAxisLine.Y1 = pt.Y;
                horAxisLine.Y2 = pt.Y;
            }

            if (graphType == GRAPH_TYPE.FENSHI)
            {
                string fluct = ComputeFluct();
                // The value label is positioned 10 pixels below the horizontal crosshair line.
                txtLable.Arrange(new Rect(0, horAxisLine.Y1 + 10, 50, 20));
                if (double.IsNaN(max) || double.IsNaN(min))
                {
                    txtLable.Text = "0";
                    txtLable.HorizontalAlignment = HorizontalAlignment.Center;
                }
                else
                {
                    // Maps y linearly, with min at the bottom and max at the top, and a 4-pixel
                    // offset. For example, max 5006, min 4994, height 300 and Y1 146 give 12 / 300
                    // * 150 + 4994 = 5000.
                    txtLable.Text = ((max - min) / realCandleGrid.ActualHeight * (realCandleGrid.ActualHeight - horAxisLine.Y1 - 4) + min).ToString(fluct);
                }
                txtLable.Visibility = Visibility.Visible;
            }
            else if (graphType == GRAPH_TYPE.VOLUMN)//比较当前图为成交量图的情况
            {
                txtLable1.Arrange(new Rect(0, horAxisLine.Y1 + 10, 50, 20));
                if (double.IsNaN(maxV) || double.IsNaN(minV))
                {
                    txtLable1.Text = "0";
                    txtLable1.HorizontalAlignment = HorizontalAlignment.Center;
                }
                else
                {
                    // The same mapping applied to the volume scale; results below zero are clamped
                    // to 0.
                    double value = ((maxV - minV) / realCandleGrid.ActualHeight * (realCandleGrid.ActualHeight - horAxisLine.Y1 - 4) + minV);
                    if (value < 0) value = 0;
                    txtLable1.Text = value.ToString("0");
                }
                txtLable1.Visibility = Visibility.Visible;

                txtLable2.Arrange(new Rect(8, horAxisLine.Y1 + 10, 50, 20));
                if (double.IsNaN(maxP) || double.IsNaN(minP))
                {
                    txtLable2.Text = "0";
                    txtLable2.HorizontalAlignment = HorizontalAlignment.Center;
                }
                else
                {
                    // The same mapping for the position scale, drawn in the second label 8 pixels
                    // to the right.
                    double value = ((maxP - minP) / realCandleGrid.ActualHeight * (realCandleGrid.ActualHeight - horAxisLine.Y1 - 4) + minP);
                    if (value < 0) value = 0;
                    txtLable2.Text = value.ToString("0");
                }
                txtLable2.Visibility = Visibility.Visible;
            }

            // When the crosshair is pinned to the top or bottom edge, every value label is hidden.
            if ((int)horAxisLine.Y1 >= (int)realCandleGrid.ActualHeight || (int)horAxisLine.Y1 <= 0)
            {
                txtLable.Visibility = Visibility.Collapsed;
                txtLable1.Visibility = Visibility.Collapsed;
                txtLable2.Visibility = Visibility.Collapsed;
            }

            // The holder turns the crosshair's x into a time string. RefleshUpGrid splits that
            // string on ':' to find the matching sample.
            string currentTime = holder.RefleshTimeLabel(verAxisLine.X1);

            RefleshUpGrid(verAxisLine.X1, horAxisLine.Y1, currentTime);
            RefreshLeftInfoArea();
        }


        /// <summary>
        /// Moves the vertical crosshair exactly one column and refreshes the readouts. Unlike
        /// MyMouseMove, it applies no clamp and leaves the axis labels alone.
        /// </summary>
        public void RefreshCurrentIndex(bool isleft)//移动左右键橙色线移动
        {          
            if (isleft)
            {
                verAxisLine.X1 -= gapWidth;
                verAxisLine.X2 -= gapWidth;
            }
            else
            {
                verAxisLine.X1 += gapWidth;
                verAxisLine.X2 += gapWidth;
            }
            string currenttime = holder.RefleshTimeLabel(verAxisLine.X1);
            RefleshUpGrid(verAxisLine.X1, horAxisLine.Y1, currenttime);
        }

        /// <summary>
        /// Fills the four readouts for the sample under the crosshair. The first index estimate
        /// comes from x: (X + 1) / gapWidth, so for example X = 99 with a gapWidth of 2 gives 50.
        /// If the instrument has a regular trade phase outside the pre-market, the index is
        /// replaced by the position in the concatenated data of the sample whose hour and minute
        /// match currenttime. If there is no match, the readouts show dashes.
        /// </summary>
        public void RefleshUpGrid(double X, double Y, string currenttime)//currenttime-时分
        {         
            if (Param == null) return;
            if (CurrentCodeInfo == null) return;

            int index = (int)((X + 1) / gapWidth);
            List<TradingPhaseFenshiDataCollection> dataList = DataPool.GetData(Param.ShowAuction, 1);

            List<FenshiData> tempData = new List<FenshiData>();

            if (dataList != null)
            {
                foreach (TradingPhaseFenshiDataCollection data in dataList)
                {
                    tempData.AddRange(data.FenshiDataCollection);
                }

                // The search is repeated for each qualifying phase, and the first failure returns
                // with dashes.
                for (int i = 0; i < CurrentCodeInfo.TradingTime.tradingPhaseList.Count; i++)//橙色线不是当前时间时，时间数据显示
                {
                    TradingPhase phase = CurrentCodeInfo.TradingTime.tradingPhaseList[i];

                    if ((phase.startTime.TimeType == TIMETYPE.TRADE) && (phase.endTime.TimeType == TIMETYPE.TRADE_END))
                    {
                        if (!phase.isPreMarket)
                        {
                            bool timeFound = false;
                            if (currenttime != null)//橙色线不是当前时间点
                            {
                                string[] aTime = currenttime.Split(':');
                                // The time text must have two integer parts separated by ':'. The
                                // fixed date only lets the two times of day be compared.
                                DateTime DT = new DateTime(2000, 1, 1, Convert.ToInt32(aTime[0]), Convert.ToInt32(aTime[1]), 0);
                                // The loop does not stop at a match, so when times repeat the last
                                // matching sample wins.
                                for (int j = 0; j < tempData.Count; j++)
                                {
                                    DateTime myDT = new DateTime(2000, 1, 1, tempData[j].Time.Hour, tempData[j].Time.Minute, 0);
                                    if (myDT.Subtract(DT).TotalMinutes == 0)
                                    {
                                        index = j;
                                        timeFound = true;
                                    }
                                }
                            }
                            if (!timeFound)//时间为空
                            {
                                Zuixinjia.Text = "——";
                                Junjia.Text = "——";
                                DangQianShoushu.Text = "——";
                                Chicang.Text = "——";
                                return;
                            }
                        }
                    }
                }
                {
                        string fluct = ComputeFluct();
                        // Guards both the x-derived index and the matched index against the bounds
                        // of the data list.
                        if (index < tempData.Count && index >= 0)
                        {
                            Zuixinjia.Text = tempData[index].Close.ToString(fluct);
                            Junjia.Text = tempData[index].Avg.ToString("0.00");
                            DangQianShoushu.Text = tempData[index].ThisMinuteTotal.ToString("0");
                            Chicang.Text = tempData[index].PostionCnt.ToString("0");
                            // Values below the previous close are shown in green. Otherwise
                            // ClearValue removes the local brush so the style or inherited
                            // foreground applies again.
                            if (tempData[index].Close < prevTotalPrice)
                            {
                                SolidColorBrush brush = new SolidColorBrush(green);
                                Zuixinjia.Foreground = brush;
                            }
                            else
                            {
                                Zuixinjia.ClearValue(TextBlock.ForegroundProperty);
                            }
                            if (tempData[index].Avg < prevTotalPrice)
                            {
                                SolidColorBrush brush2 = new SolidColorBrush(green);
                                Junjia.Foreground = brush2;
                            }
                            else
                            {
                                Junjia.ClearValue(TextBlock.ForegroundProperty);
                            }
                        }
                        else
                        {
                            Zuixinjia.Text = "——";
                            Junjia.Text = "——";
                            DangQianShoushu.Text = "——";
                            Chicang.Text = "——";
                        }
                    }
                }
            }


        /// <summary>
        /// Converts an encoded minute into a column index across all phases. It adds up the minute
        /// counts of earlier phases and then adds the offset inside the phase that contains the
        /// minute. Pre-market phases count only when isAuction is true. For example, if the first
        /// included phase has 120 minutes and the second phase returns 5, the result is 125. It
        /// returns -1 when no phase contains the minute.
        /// </summary>
        private int GetIndexByMinute(int minute, bool isAuction)
        {
            int index = 0;
            for (int i = 0; i < CurrentCodeInfo.TradingTime.tradingPhaseList.Count; i++)
            {
                TradingPhase phase = CurrentCodeInfo.TradingTime.tradingPhaseList[i];
                if (!phase.isPreMarket || isAuction)
                {
                    int count = phase.GetIndexByMinute(minute);
                    if (count != -1)
                    {
                        return index + count;
                    }
                    index += phase.GetTotalMinute();
                }
            }
            return -1;
        }

       

        /// <summary>
        /// Recreates the bitmap at the new grid size (the old one is kept if either size is zero),
        /// notifies the holder, then redraws. The redraw is needed because the new bitmap starts
        /// empty.
        /// </summary>
        private void Image_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (realCandleGrid.ActualWidth > 0 && realCandleGrid.ActualHeight > 0)
            {
                writeableBitmap = BitmapFactory.New((int)realCandleGrid.ActualWidth, (int)realCandleGrid.ActualHeight);
                realCandleImage.Source = writeableBitmap;
            }
            holder.mainGrid_SizeChanged();
            RefreshGraph();
        }

        /// <summary>
        /// Creates the bitmap only if none exists yet and the grid has a positive size, then draws
        /// the first frame.
        /// </summary>
        private void realCandleImage_Loaded(object sender, RoutedEventArgs e)
        {
            if (writeableBitmap == null)
            {
                if ((int)realCandleGrid.ActualWidth > 0 && (int)realCandleGrid.ActualHeight > 0)
                {
                    writeableBitmap = BitmapFactory.New((int)realCandleGrid.ActualWidth, (int)realCandleGrid.ActualHeight);
                    realCandleImage.Source = writeableBitmap;
                }
            }
            RefreshGraph();
        }

        /// <summary>
        /// Hides the value labels and the holder's time label when the pointer leaves. The
        /// crosshair lines and readouts keep their last positions and values.
        /// </summary>
        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            txtLable.Visibility = Visibility.Collapsed;
            txtLable1.Visibility = Visibility.Collapsed;
            txtLable2.Visibility = Visibility.Collapsed;
            holder.TimeLabel.Visibility = Visibility.Collapsed;
        }
    }
}
