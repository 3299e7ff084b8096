namespace COM.CYVEVEX.GeneralEventLog {
    /// <summary>
    /// Numbers rise as severity falls; EventLogFactory compares them against the configured level.
    /// </summary>
    public enum EventLogType {
        /// <summary>
        /// 错误
        /// </summary>
        Error = 1,
        /// <summary>
        /// 警告
        /// </summary>
        Warning = 2,
        /// <summary>
        /// 信息
        /// </summary>
        Information = 3,
        /// <summary>
        /// 失败审核
        /// </summary>
        FailureAudit = 4,
        /// <summary>
        /// 成功审核
        /// </summary>
        SuccessAudit = 5
    }
}
