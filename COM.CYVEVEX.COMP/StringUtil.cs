/*
 * Static text and time helpers with no shared state; the pinyin initials come from Hz2Py.Syllable.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Security;

namespace COM.CYVEVEX.COMP
{
    /// <summary>
    /// 字符串处理
    /// </summary>
    public class StringUtil
    {
        /// <summary>
        /// 取两个标记之间的内容，不含标记；任一标记找不到时返回空串
        /// </summary>
        public static string GetContent(string text, string start, string end, int type)
        {
            int i = text == null ? -1 : text.IndexOf(start);
            if (i < 0)
            {
                return "";
            }
            i += start.Length;
            // The end is searched only after the start, so "a]b[c]" with "[" and "]" gives "c".
            int j = text.IndexOf(end, i);
            return j < 0 ? "" : text.Substring(i, j - i);
        }

        /// <summary>
        /// 去掉首尾空白并截到最大长度
        /// </summary>
        public static string InputText(string text, int maxLength)
        {
            text = (text ?? "").Trim();
            // A maxLength of 0 gives an empty string; a negative one makes Substring throw.
            return text.Length > maxLength ? text.Substring(0, maxLength) : text;
        }

        /// <summary>
        /// 密码加密（MD5、SHA1）
        /// </summary>
        public static string EncryptPassword(string password, string format)
        {
            // Returns the digest as uppercase hexadecimal.
            return FormsAuthentication.HashPasswordForStoringInConfigFile(password, format);
        }

        /// <summary>
        /// 去掉 HTML 标记
        /// </summary>
        public static string NoHTML(string text)
        {
            // Scripts go first, with their bodies, because the tag pass alone would leave script
            // code as text. Singleline lets .*? cross lines, and the lazy match stops at the first
            // closing tag.
            text = Regex.Replace(text, @"<script[^>]*?>.*?</script>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, @"<[^>]*>", "");
            return text.Replace("&nbsp;", " ");
        }

        /// <summary>
        /// 是否含有汉字
        /// </summary>
        public static bool IsChina(string text)
        {
            return Regex.IsMatch(text, @"[\u4e00-\u9fa5]");
        }

        /// <summary>
        /// 拼音首字母，例如 北京 得 bj
        /// </summary>
        public static string UtilIndexCode(string name)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in name)
            {
                string py = Hz2Py.Syllable(c);
                // Keeps only the first letter of each syllable, with other characters unchanged,
                // so "北京T1" gives "bjT1".
                sb.Append(py == null ? c : py[0]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 两个时间之间的用时，例如 5小时30分
        /// </summary>
        public static string DateDiff(DateTime from, DateTime to)
        {
            TimeSpan ts = to - from;
            // The cast truncates toward zero. 5 h 30 min gives "5小时30分", exactly 2 h gives "2小时",
            // 45 min gives "45分", and minus 1 h 30 min gives "-1小时30分" because the minutes are
            // made positive.
            int hours = (int)ts.TotalHours;
            string text = hours != 0 ? hours + "小时" : "";
            if (ts.Minutes != 0 || hours == 0)
            {
                text += Math.Abs(ts.Minutes) + "分";
            }
            return text;
        }

        /// <summary>
        /// 相差的天数：to 比 from 晚几天
        /// </summary>
        public static int DateDiffDay(DateTime to, DateTime from)
        {
            // Only calendar dates count, so 23:50 to 00:10 the next day gives 1.
            return (to.Date - from.Date).Days;
        }

        /// <summary>
        /// 两个时间相加，返回小时数
        /// </summary>
        public static double ReturnTimeAdd(TimeSpan t1, TimeSpan t2)
        {
            // For example, 1:30 plus 2:45 gives 4.25.
            return (t1 + t2).TotalHours;
        }
    }
}
