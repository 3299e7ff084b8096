/*
 * Filters messages by a configured level and passes the ones that get through to the daily text
 * log. EventLogLevel is read once.
 */
using System;
using System.Configuration;
namespace COM.CYVEVEX.GeneralEventLog {
    /// <summary>
    /// Event作成の日誌clasの工場
    /// </summary>
    public static class EventLogFactory{
        static int eventLevel = 0;
        static EventLogFactory() {
            try {
                // A missing key converts null to 0, which blocks every message because Error is 1;
                // a level of 2 passes Error and Warning.
                eventLevel = Convert.ToInt32(ConfigurationManager.AppSettings["EventLogLevel"]);
            }
            catch {
            }
        }
        /// <summary>
        /// 记录事件日志
        /// </summary>
        /// <param name="FunctionName">错误发生的函数名称</param>
        /// <param name="LogMessage">想要记录的信息内容</param>
        public static void WriteEntry(string FunctionName, string LogMessage,EventLogType eventType) {
            if ((int)eventType <= eventLevel) {
                WriterTextLog.WriteEntry(FunctionName, LogMessage);
            }
        }
    }
}
