/*
 * Prepares values for SQL text: Text doubles single quotes, and Number returns a trimmed integer
 * or the literal NULL.
 */
using System;

namespace CN.RALLANIX.DB
{
    /// <summary>
    /// 拼接 SQL 时对传入值做安全处理
    /// </summary>
    internal static class SqlSafe
    {
        /// <summary>
        /// 字符串值：单引号转义
        /// </summary>
        public static string Text(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 数字值：不是整数时返回 NULL
        /// </summary>
        public static string Number(string value)
        {
            long n;
            if (value != null && long.TryParse(value.Trim(), out n))
            {
                // For example, " 42 " becomes 42, while 4.2 or abc becomes NULL.
                return n.ToString();
            }
            return "NULL";
        }
    }
}
