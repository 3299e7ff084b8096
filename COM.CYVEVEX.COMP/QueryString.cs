/*
 * Every property reads the current request afresh on each access and gives null when neither the
 * form nor the query string carries the name.
 */
using System.Web;

namespace COM.CYVEVEX.COMP
{
    /// <summary>
    /// 请求参数，地址栏和表单提交的都算；车站确认表单提交回同一地址，所以表单的值优先
    /// </summary>
    public class QueryString
    {
        private static string Get(string name)
        {
            HttpRequest request = HttpContext.Current.Request;
            return request.Form[name] ?? request.QueryString[name];
        }

        public static string GetErrMsg { get { return Get("errmsg"); } }

        public static string GetQyeryType { get { return Get("qyerytype"); } }

        public static string GetChufa { get { return Get("chufa"); } }

        public static string GetZhongdian { get { return Get("zhongdian"); } }

        public static string GetCheci { get { return Get("checi"); } }

        public static string GetCheZhan { get { return Get("chezhan"); } }
    }
}
