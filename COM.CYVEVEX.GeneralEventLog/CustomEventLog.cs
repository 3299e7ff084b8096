/*
 * Sets up a Windows event log once from appSettings and writes tagged messages into it. The static
 * constructor reads the log name, the source name, the retention days, the size limit and the
 * overflow policy. Each setting falls back to a fixed default when its key is missing or
 * unreadable. It then makes sure the source is registered to that log and applies the size and
 * overflow settings. WriteEntry then only needs the source name and the mapped entry type.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Configuration;
namespace COM.CYVEVEX.GeneralEventLog {
    public class CustomEventLog {
        static private string LogName;
        static private string SourceName;
        static private int MinimumRetentionDays;
        static private long MaximumKilobytes;
        /// <summary>
        /// Any exception from the source checks below escapes this constructor, and every later use
        /// of the class then fails with TypeInitializationException.
        /// </summary>
        static CustomEventLog() {
            //////不存在创建LOG，存在的话检查EventSource是否匹配
            try {
                // A missing key makes AppSettings return null, so ToString throws and the catch
                // supplies the default; each setting below follows this pattern.
                LogName = ConfigurationManager.AppSettings["LogName"].ToString();
            }
            catch {
                LogName = "VellaVex";
            }
            try {
                SourceName = ConfigurationManager.AppSettings["SourceName"].ToString();
            }
            catch {
                SourceName = "VellaVex";
            }
            try {
                // A non-numeric value such as "seven" makes Convert throw FormatException, so the
                // value falls back to 7.
                MinimumRetentionDays = Convert.ToInt32(ConfigurationManager.AppSettings["MinimumRetentionDays"].ToString());
            }
            catch {
                MinimumRetentionDays = 7;
            }
            try {
                MaximumKilobytes = Convert.ToInt64(ConfigurationManager.AppSettings["MaximumKilobytes"].ToString());
            }
            catch {
                MaximumKilobytes = 5120;
            }
            // This stays DoNotOverwrite when the key is missing, because the empty catch leaves it
            // untouched; any unrecognized text becomes OverwriteAsNeeded.
            OverflowAction overflowPolicy = OverflowAction.DoNotOverwrite;
            try {
                switch (ConfigurationManager.AppSettings["OverflowAction"].ToString()) {
                    case "DoNotOverwrite":
                        overflowPolicy = OverflowAction.DoNotOverwrite;
                        break;
                    case "OverwriteAsNeeded":
                        overflowPolicy = OverflowAction.OverwriteAsNeeded;
                        break;
                    case "OverwriteOlder":
                        overflowPolicy = OverflowAction.OverwriteOlder;
                        break;
                    default:
                        overflowPolicy = OverflowAction.OverwriteAsNeeded;
                        break;
                }
            }
            catch {
            }
            //////如果日志源存在，但是关联的日志不符，则先删除日志源再创建日志源
            if (!EventLog.SourceExists(SourceName)) {
                EventLog.CreateEventSource(SourceName, LogName);
            }
            else {
                // The source may already belong to another log on the local machine ("."); names
                // are compared case-insensitively, and a mismatch re-registers the source under
                // LogName.
                if (EventLog.LogNameFromSourceName(SourceName, ".").ToLower() != LogName.ToLower()) {
                    EventLog.DeleteEventSource(SourceName);
                    EventLog.CreateEventSource(SourceName, LogName);
                }
            }
            EventLog el = new EventLog(LogName, ".", SourceName);
            el.MaximumKilobytes = MaximumKilobytes;
            el.ModifyOverflowPolicy(overflowPolicy, MinimumRetentionDays);
        }
        /// <summary>
        /// 将消息写入系统日志
        /// </summary>
        /// <param name="message">录入信息</param>
        /// <param name="eventtype">消息类型</param>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public static void WriteEntry(string functionName, string message, EventLogType eventtype) {
            // Synchronized locks on the type, so concurrent calls write one at a time.
            EventLog.WriteEntry(SourceName, "函数：" + functionName + " 内容：" + message, GetEventLogEntryType((int)eventtype));
        }
        private static EventLogEntryType GetEventLogEntryType(int typeNum) {
            // FailureAudit and SuccessAudit match no case, so they are written as Information.
            EventLogEntryType entryType = System.Diagnostics.EventLogEntryType.Information;
            switch (typeNum) {
                case (int)EventLogType.Error:
                    entryType = EventLogEntryType.Error;
                    break;
                case (int)EventLogType.Information:
                    entryType = EventLogEntryType.Information;
                    break;
                case (int)EventLogType.Warning:
                    entryType = EventLogEntryType.Warning;
                    break;
            }
            return entryType;
        }
    }
}
