namespace FenshiLine
{
    /// <summary>
    /// 分时图的参数数据结构
    /// </summary>
    public class GraphParam
    {
        /// <summary>
        /// 是否显示盘前（集合竞价）阶段
        /// </summary>
        private bool showAuction = false;

        /// <summary>
        /// 是否显示盘前（集合竞价）阶段，false 时隐藏盘前阶段
        /// </summary>
        public bool ShowAuction
        {
            get { return showAuction; }
            set { showAuction = value; }
        }
    }
}
