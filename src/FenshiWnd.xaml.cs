using System.Windows;
using System.Windows.Controls;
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
}
