/*
 * Hosts the minute chart as a plugin control: a price graph above a volume/position graph, both
 * fed from one DataPool. SetCodeInfo clears the pool and both graphs and then asks the pool to
 * request data. Server callbacks pass straight to the pool, which calls OnGotData to redraw both
 * graphs on the UI thread. Mouse moves and left/right keys go to both graphs so their crosshairs
 * move together, and RefleshTimeLabel turns a crosshair x position into a clock time.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using KiiikCommon;
using plc;
using System.Xml.Serialization;

namespace FenshiLine
{
    /// <summary>
    /// 绘图组件
    /// 这个类也包含焦点组件，它不是真正展示给用户看的组件
    /// </summary>
    public class Component : UserControl
    {
        /// <summary>
        /// 持有对象
        /// </summary>
        protected FenshiWnd holder = null;

        /// <summary>
        /// Each property reads through holder, so they need a component built with a FenshiWnd; the
        /// parameterless constructor leaves holder null.
        /// </summary>
        public DataPool DataPool
        {
            get { return holder.DataPool; }
        }

        /// <summary>
        /// K线图的参数数据结构
        /// </summary>
        public GraphParam Param
        {
            get { return holder.GraphParam; }
        }


        public CodeInfo CurrentCodeInfo
        {
            get { return holder.CurrentCodeInfo; }
        }

        public Component()
        {
            holder = null;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="aHolder">其持有的组件</param>
        public Component(FenshiWnd aHolder)
        {
            holder = aHolder;
        }



    }

    /// <summary>
    /// 分时图窗口：上方价格图，下方成交量/持仓量图和十字线的时间
    /// </summary>
    public partial class FenshiWnd : PluginUC
    {
        /// <summary>
        /// 测试时从程序目录下的 .ftk 文件读分时
        /// </summary>
        public static bool TAGFORTEST = false;

        /// <summary>
        /// 上一次请求的代码
        /// </summary>
        public CodeInfo lastCodeInfo = null;

        /// <summary>
        /// 价格图
        /// </summary>
        public GraphCP fenshiLineGraph;

        /// <summary>
        /// 看涨看跌次数
        /// </summary>
        public List<object> userData = new List<object>();

        /// <summary>
        /// 会员数据
        /// </summary>
        public List<object> memberData = new List<object>();

        /// <summary>
        /// 成交量/持仓量图
        /// </summary>
        private GraphCP volumnLineGraph;

        private DataPool dataPool;

        private GraphParam graphParam;

        /// <summary>
        /// 当前显示的代码
        /// </summary>
        private CodeInfo currentCodeInfo = null;

        public DataPool DataPool
        {
            get { return dataPool; }
        }

        /// <summary>
        /// 分时图的参数
        /// </summary>
        public GraphParam GraphParam
        {
            get { return graphParam; }
        }

        /// <summary>
        /// 当前显示的代码
        /// </summary>
        public CodeInfo CurrentCodeInfo
        {
            get { return currentCodeInfo; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public FenshiWnd()
        {
            // Color resources are merged only when a current Application exists.
            if (Application.Current != null)
            {
                ResourceDictionary colors = new ResourceDictionary();
                colors.Source = new Uri("pack://application:,,,/FenshiLine;component/FenshiColors.xaml");
                Application.Current.Resources.MergedDictionaries.Add(colors);
            }
            InitializeComponent();
            dataPool = new DataPool(this);
            graphParam = new GraphParam();
            fenshiLineGraph = new GraphCP(this, GraphCP.GRAPH_TYPE.FENSHI);
            volumnLineGraph = new GraphCP(this, GraphCP.GRAPH_TYPE.VOLUMN);
            // The volume graph goes in the grid's second row; both graphs share one MouseMove
            // handler.
            Grid.SetRow(volumnLineGraph, 1);
            mainGrid.Children.Add(fenshiLineGraph);
            mainGrid.Children.Add(volumnLineGraph);
            fenshiLineGraph.MouseMove += Graph_MouseMove;
            volumnLineGraph.MouseMove += Graph_MouseMove;
        }

        /// <summary>
        /// 显示一个代码：清空旧的数据和图，再请求新的数据
        /// </summary>
        /// <param name="codeInfo">代码</param>
        public void SetCodeInfo(CodeInfo codeInfo)
        {
            currentCodeInfo = codeInfo;
            // Old days are dropped and the graphs cleared before the new request, so data for the
            // new code starts from an empty pool.
            dataPool.ClearData();
            fenshiLineGraph.Clear();
            volumnLineGraph.Clear();
            dataPool.RequestDataFromServer(codeInfo);
        }

        /// <summary>
        /// 重新请求当前显示的代码
        /// </summary>
        public void SetCurrentCodeInfo()
        {
            if (currentCodeInfo != null)
            {
                SetCodeInfo(currentCodeInfo);
            }
        }

        public override void OnReceiveFenshiDataCallBack(FenShiDataPacket fenshiDataList, int date)
        {
            dataPool.OnReceiveFenshiDataCallBack(fenshiDataList, date);
        }

        public override void OnReceiveSnapShotOrUpdateCallBack(RealData realData)
        {
            dataPool.OnReceiveSnapShotOrUpdateCallBack(realData);
        }

        /// <summary>
        /// 数据到了，在窗口线程上重画两个图
        /// </summary>
        public void OnGotData()
        {
            // OnGotData is also called from the test background thread, so the redraw is queued on
            // the window's dispatcher.
            Dispatcher.BeginInvoke(new Action(() =>
                {
                    fenshiLineGraph.RefreshGraph();
                    volumnLineGraph.RefreshGraph();
                }));
        }

        /// <summary>
        /// 在十字线下显示它所在分钟的时间
        /// </summary>
        /// <param name="x">十字线在图上的横坐标，两个图相同</param>
        /// <returns>时间 "HH:mm"，不在交易阶段内返回 null</returns>
        public string RefleshTimeLabel(double x)
        {
            TimeLabel.Visibility = Visibility.Collapsed;
            if (currentCodeInfo == null || GraphCP.gapWidth <= 0)
            {
                return null;
            }
            // Each minute is gapWidth wide, e.g. x = 59 with gapWidth 4 gives index 15. The index
            // then walks through the visible phases, minus each phase's minute count, until it
            // falls inside one.
            int index = (int)((x + 1) / GraphCP.gapWidth);
            if (index < 0)
            {
                return null;
            }
            foreach (TradingPhase phase in currentCodeInfo.TradingTime.tradingPhaseList)
            {
                if (!phase.isPreMarket || graphParam.ShowAuction)
                {
                    if (index < phase.GetTotalMinute())
                    {
                        // Time of day is the phase start plus the index, wrapped at 24 hours; e.g.
                        // start 21:00 and index 200 give 1460 % 1440 = 20, shown as 00:20.
                        int minutes = (phase.startTime.Hour * 60 + phase.startTime.minute + index) % (24 * 60);
                        TimeLabel.Text = (minutes / 60).ToString("00") + ":" + (minutes % 60).ToString("00");
                        // x is mapped from the volume graph's image into mainGrid coordinates, so
                        // the label is centered under the crosshair.
                        Point point = volumnLineGraph.realCandleImage.TranslatePoint(new Point(x, 0), mainGrid);
                        TimeLabel.Margin = new Thickness(point.X - TimeLabel.Width / 2, 0, 0, 0);
                        TimeLabel.Visibility = Visibility.Visible;
                        return TimeLabel.Text;
                    }
                    index -= phase.GetTotalMinute();
                }
            }
            return null;
        }

        /// <summary>
        /// 图的大小变了，时间标签的位置不再对应，先隐藏
        /// </summary>
        public void mainGrid_SizeChanged()
        {
            TimeLabel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 鼠标在任一个图上移动，两个图的十字线一起移动
        /// </summary>
        private void Graph_MouseMove(object sender, MouseEventArgs e)
        {
            fenshiLineGraph.MyMouseMove(e);
            volumnLineGraph.MyMouseMove(e);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Taking focus when the mouse enters lets OnKeyDown receive the arrow keys without a
            // click.
            Focus();
        }

        /// <summary>
        /// 左右键把十字线移动一分钟
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                // true steps left and false steps right; both graphs take the same step so their
                // crosshairs stay aligned.
                fenshiLineGraph.RefreshCurrentIndex(e.Key == Key.Left);
                volumnLineGraph.RefreshCurrentIndex(e.Key == Key.Left);
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
    }
}
