/*
 * Fetches a remote page over HTTP and cleans fetched text. The public fetch encodes the posted
 * form body and decodes the response with the named encoding. It turns a WebException, such as a
 * connection failure or an error status, into an empty string. An unknown encoding name still
 * throws, since GetEncoding runs inside the try but its exception is not caught.
 */
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace COM.CYVEVEX.COMP
{
    /// <summary>
    /// 读取远程页面及处理页面文本
    /// </summary>
    public class GetRemoteObj
    {
        /// <summary>
        /// 取远程页面的内容，method 为 post 时提交 data；取不到时返回空串
        /// </summary>
        public string GetRemoteHtmlCode_WebRequest(string url, string method, string data, string encoding)
        {
            try
            {
                return GetRemoteHtml(url, method, data, Encoding.GetEncoding(encoding));
            }
            catch (WebException)
            {
                return "";
            }
        }

        private static string GetRemoteHtml(string url, string method, string data, Encoding enc)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            // Upper-casing lets "post" also send the body; any other value, such as "get", sends
            // none.
            request.Method = method.ToUpper();
            if (request.Method == "POST")
            {
                byte[] body = enc.GetBytes(data);
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = body.Length;
                using (Stream s = request.GetRequestStream())
                {
                    s.Write(body, 0, body.Length);
                }
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), enc))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// 去掉回车换行和空格，制表符保留
        /// </summary>
        public string ReplaceEnterSpace(string text)
        {
            // Only the plain space is removed, so "a b\tc\r\n" gives "ab\tc".
            return ReplaceEnter(text).Replace(" ", "");
        }

        /// <summary>
        /// 去掉回车换行
        /// </summary>
        public string ReplaceEnter(string text)
        {
            return text.Replace("\r", "").Replace("\n", "");
        }

        public string RemoveHTML(string text)
        {
            // Removes every <...> run, but text between tags, including script bodies, stays.
            return Regex.Replace(text, "<[^>]*>", "");
        }

        /// <summary>
        /// 取出连续的汉字，用 separator 分隔
        /// </summary>
        public string GetUnicode(string text, string separator)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Match m in Regex.Matches(text, @"[\u4e00-\u9fa5]+"))
            {
                // The separator follows every run, the last included, so "北京abc上海" with "," gives
                // "北京,上海,".
                sb.Append(m.Value).Append(separator);
            }
            return sb.ToString();
        }
    }
}
