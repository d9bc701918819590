// 替身：终端 SDK 的合约信息 plc.CodeInfo，只含插件调用的成员。
namespace plc
{
    /// <summary>
    /// 合约信息
    /// </summary>
    public class CodeInfo
    {
        /// <summary>
        /// 代码
        /// </summary>
        private string code;
        /// <summary>
        /// 名称
        /// </summary>
        private string name;
        /// <summary>
        /// 最小变动价位
        /// </summary>
        private double fluct;
        /// <summary>
        /// 交易时间
        /// </summary>
        private TradingTime tradingTime = new TradingTime();

        /// <summary>
        /// 代码
        /// </summary>
        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// 最小变动价位
        /// </summary>
        public double Fluct
        {
            get { return fluct; }
            set { fluct = value; }
        }

        /// <summary>
        /// 交易时间
        /// </summary>
        public TradingTime TradingTime
        {
            get { return tradingTime; }
            set { tradingTime = value; }
        }

        /// <summary>
        /// 一天的总分钟数
        /// </summary>
        /// <param name="showAuction">是否计入盘前阶段</param>
        public int GetTotalMinute(bool showAuction)
        {
            int total = 0;
            foreach (TradingPhase phase in tradingTime.tradingPhaseList)
            {
                if (!phase.isPreMarket || showAuction)
                {
                    total += phase.GetTotalMinute();
                }
            }
            return total;
        }

        /// <summary>
        /// 分钟点之间的间隔数
        /// </summary>
        /// <param name="showAuction">是否计入盘前阶段</param>
        public int GetGapCount(bool showAuction)
        {
            return GetTotalMinute(showAuction) - 1;
        }

        public override string ToString()
        {
            return code;
        }
    }
}
