/*
 * Plugin entry point that keeps a single FenshiWnd and creates it on first use. Notify codes 3, 4
 * and 5 show a code in that window and bring up the plugin window; code 5 takes the first element
 * of an array and returns early on an empty one. Code 2 clears userData, and code 11 requests the
 * current code again.
 */
using System.Collections.Generic;
using System.Linq;
using KiiikCommon;
using plc;

namespace FenshiLine
{
    /// <summary>
    /// k线图插件
    /// </summary>
    public class Plugin : BasePlugin
    {
        /// <summary>
        /// K线窗口
        /// </summary>
        protected FenshiWnd singleInstance;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Plugin()
        {
            singleInstance = null;
        }

        public override PluginUC GetPluginUserControl()
        {
            // After the first call, the same window is returned every time.
            if (singleInstance == null)
            {
                singleInstance = new FenshiWnd();
                return singleInstance;
            }
            else
            {
                return singleInstance;
            }
        }

        public override void Notify(int typeVal, object[] paramArray)
        {
            if (typeVal == 3)
            {
                CodeInfo codeInfo = paramArray[0] as CodeInfo;
                if (null == singleInstance)
                {
                    singleInstance = new FenshiWnd();
                }
                singleInstance.SetCodeInfo(codeInfo);
                ShowPluginWindow();
            }
            else if (typeVal == 4)
            {
                CodeInfo codeInfo = paramArray[0] as CodeInfo;
                if (null == singleInstance)
                {
                    singleInstance = new FenshiWnd();
                }
                singleInstance.SetCodeInfo(codeInfo);
                ShowPluginWindow();
            }
            else if (typeVal == 5)
            {
                CodeInfo[] codeInfo = paramArray[0] as CodeInfo[];

                if (codeInfo == null || codeInfo.Length == 0)
                {
                    return;
                }
                if (null == singleInstance)
                {
                    singleInstance = new FenshiWnd();
                }
                singleInstance.SetCodeInfo(codeInfo[0]);
                ShowPluginWindow();
            }
            else if (typeVal == 2)
            {
                // Clears and logs only when the list has entries.
                if (singleInstance != null && singleInstance.userData.Count > 0)
                {
                    singleInstance.userData.Clear();
                    Util.Log("清除看涨看跌次数");
                    return;
                }
            }
            else if (typeVal == 11)
            {
                if (null == singleInstance)
                {
                    singleInstance = new FenshiWnd();
                }

                singleInstance.SetCurrentCodeInfo();
                return;
            }
        }


        public override CodeInfo[] GetCurrentCodeInfos()
        {

            if (singleInstance != null)
            {
                // Returns a one-element array even when CurrentCodeInfo is null; null comes back
                // only if no window exists yet.
                return new List<CodeInfo>() { singleInstance.CurrentCodeInfo }.ToArray();
            }


            return null;

        }

    }
}
