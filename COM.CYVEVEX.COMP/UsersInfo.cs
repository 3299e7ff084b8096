/*
 * Keeps per-user values in cookies. Each cookie holds an encrypted FormsAuthentication ticket
 * whose user data is the value and whose ticket name is the cookie name. NewCookie builds a cookie
 * for the caller to add to a response; the properties read the current request's cookies.
 */
using System;
using System.Web;
using System.Web.Security;

namespace COM.CYVEVEX.COMP
{
    /// <summary>
    /// 当前用户的 Cookie。值放在加密并签名的票据里（FormsAuthentication），
    /// 客户端改过或自己写的值一律读作没有。
    /// </summary>
    public class UsersInfo
    {
        /// <summary>
        /// 没有登录的访客的用户代码
        /// </summary>
        private const string GuestCode = "000000000000";

        /// <summary>
        /// 新建 Cookie，值写进以 Cookie 名为名的票据
        /// </summary>
        public static HttpCookie NewCookie(string name, string value)
        {
            // The ticket carries a one-year expiry, but the cookie gets no Expires, so browsers
            // drop it when the session ends unless the caller sets one.
            return new HttpCookie(name, FormsAuthentication.Encrypt(new FormsAuthenticationTicket(1, name, DateTime.Now, DateTime.Now.AddYears(1), false, value)));
        }

        private static string Get(string name)
        {
            HttpCookie cookie = HttpContext.Current.Request.Cookies[name];
            if (cookie == null)
            {
                return null;
            }
            try
            {
                FormsAuthenticationTicket ticket = FormsAuthentication.Decrypt(cookie.Value);
                // Matching the ticket name to the cookie name means a ticket copied from the
                // username cookie into usercode reads as absent; a value that fails to decrypt
                // throws and also gives null.
                return ticket != null && ticket.Name == name ? ticket.UserData : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string GetUserCode { get { return Get("usercode") ?? GuestCode; } }

        public static string GetUserName { get { return Get("username"); } }

        public static string GetmemhashKey { get { return Get("memhashKey"); } }
    }
}
