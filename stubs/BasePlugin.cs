// 替身：终端 SDK 的插件基类 plc.BasePlugin；ShowPluginWindow 代替终端为插件开的窗口。
using System.Windows;

namespace plc
{
    /// <summary>
    /// 插件基类，终端通过它取得插件窗口并发送通知
    /// </summary>
    public abstract class BasePlugin
    {
        /// <summary>
        /// 终端为插件开的窗口
        /// </summary>
        private Window pluginWindow = null;

        /// <summary>
        /// 插件的窗口内容
        /// </summary>
        public abstract PluginUC GetPluginUserControl();

        /// <summary>
        /// 终端发给插件的通知
        /// </summary>
        /// <param name="typeVal">通知类型</param>
        /// <param name="paramArray">参数</param>
        public virtual void Notify(int typeVal, object[] paramArray)
        {
        }

        /// <summary>
        /// 插件当前显示的合约
        /// </summary>
        public virtual CodeInfo[] GetCurrentCodeInfos()
        {
            return null;
        }

        /// <summary>
        /// 显示并激活插件窗口，第一次调用时创建
        /// </summary>
        public void ShowPluginWindow()
        {
            if (pluginWindow == null)
            {
                pluginWindow = new Window();
                pluginWindow.Width = 900;
                pluginWindow.Height = 600;
                pluginWindow.Content = GetPluginUserControl();
            }
            pluginWindow.Show();
            pluginWindow.Activate();
        }
    }
}
