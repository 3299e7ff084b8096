/*
 * Writes inline script elements straight into the current response, so every call needs a live
 * HttpContext. The script runs wherever it lands in the page output.
 */
using System.Web;

namespace COM.CYVEVEX.COMP
{
    /// <summary>
    /// 向页面输出脚本
    /// </summary>
    public class Jscript
    {
        private static void Write(string script)
        {
            HttpContext.Current.Response.Write("<script type=\"text/javascript\">" + script + "</script>");
        }

        private static string Quote(string text)
        {
            // JavaScriptStringEncode escapes quotes, backslashes and angle brackets, so the text
            // stays one string literal inside the script element.
            return "'" + HttpUtility.JavaScriptStringEncode(text) + "'";
        }

        public static void Alert(string message)
        {
            Write("alert(" + Quote(message) + ");");
        }

        public static void GoHistory(int value)
        {
            // Negative values go back, so -1 is the previous page.
            Write("history.go(" + value + ");");
        }

        public static void AlertAndRedirect(string message, string url)
        {
            Write("alert(" + Quote(message) + ");window.location.href=" + Quote(url) + ";");
        }

        public static void JavaScriptLocationHref(string url)
        {
            Write("window.location.href=" + Quote(url) + ";");
        }

        /// <summary>
        /// 提示后返回上一页，并结束输出
        /// </summary>
        public static void throwMessage(string message)
        {
            Write("alert(" + Quote(message) + ");history.go(-1);");
            // Response.End ends the request by throwing ThreadAbortException, so no code after
            // this call runs.
            HttpContext.Current.Response.End();
        }
    }
}
