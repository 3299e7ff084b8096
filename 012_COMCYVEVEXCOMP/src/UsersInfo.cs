using System.Web;

namespace COM.CYVEVEX.COMP
{
    /// <summary>
    /// 当前用户的 Cookie
    /// </summary>
    public class UsersInfo
    {
        /// <summary>
        /// 没有登录的访客的用户代码
        /// </summary>
        private const string GuestCode = "000000000000";

        private static string Get(string name)
        {
            HttpCookie cookie = HttpContext.Current.Request.Cookies[name];
            return cookie == null ? null : cookie.Value;
        }

        public static string GetUserCode { get { return Get("usercode") ?? GuestCode; } }

        public static string GetUserName { get { return Get("username"); } }

        public static string GetmemhashKey { get { return Get("memhashKey"); } }
    }
}
