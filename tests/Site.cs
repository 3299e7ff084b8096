using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using CN.RALLANIX.DB;

/// <summary>
/// Test helpers: the started site on 127.0.0.1:8080 (../start.sh), and timetable data put in
/// through the program's own TrainInfo.
/// </summary>
static class Site
{
    public const string Root = "http://127.0.0.1:8080";
    static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false }) { Timeout = TimeSpan.FromMinutes(5) };
    static readonly Random random = new Random();
    static readonly Encoding gb2312 = Encoding.GetEncoding("gb2312");

    public static HttpResponseMessage Get(string path, string cookies = null) => Send(new HttpRequestMessage(HttpMethod.Get, Root + path), cookies);

    public static HttpResponseMessage Post(string path, IDictionary<string, string> form, string cookies = null) =>
        Send(new HttpRequestMessage(HttpMethod.Post, Root + path) { Content = new FormUrlEncodedContent(form) }, cookies);

    static HttpResponseMessage Send(HttpRequestMessage request, string cookies)
    {
        if (cookies != null) request.Headers.Add("Cookie", cookies);
        return client.SendAsync(request).Result;
    }

    public static string Text(this HttpResponseMessage response) => response.Content.ReadAsStringAsync().Result;

    public static string Cookie(this HttpResponseMessage response, string name)
    {
        IEnumerable<string> values;
        if (!response.Headers.TryGetValues("Set-Cookie", out values)) return null;
        var c = values.FirstOrDefault(v => v.StartsWith(name + "="));
        return c == null ? null : WebUtility.UrlDecode(c.Substring(name.Length + 1).Split(';')[0]);
    }

    /// <summary>The cookies that an answer set, as the Cookie header of a later request.</summary>
    public static string Cookies(this HttpResponseMessage response) =>
        string.Join("; ", response.Headers.GetValues("Set-Cookie").Select(c => c.Split(';')[0]));

    /// <summary>
    /// Posts a Web Forms page back: its hidden fields, plus the given fields. The page is fetched
    /// unless its text is given (the answer to an earlier post-back).
    /// </summary>
    public static HttpResponseMessage PostBack(string path, IDictionary<string, string> fields, string cookies = null, string page = null)
    {
        page = page ?? Get(path, cookies).Text();
        var form = Regex.Matches(page, "<input type=\"hidden\" name=\"(__[A-Z]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
            .Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
        foreach (var f in fields) form[f.Key] = f.Value;
        return Post(path, form, cookies);
    }

    public static readonly string Repository = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));

    static readonly string jobsPage = Path.Combine(Repository, "web/admin/jobs.aspx");
    static bool jobsCopied;

    /// <summary>
    /// Runs a library call that needs a request through data/jobs.aspx, hosted in the site's admin
    /// folder from the first call on (test.sh removes it at the end); job=whoami answers whom the
    /// given cookies are read as: "user name,user code,admin key,". Copying it for each call
    /// would make ASP.NET recompile it each time, and after 15 recompiles it restarts the site.
    /// </summary>
    public static HttpResponseMessage Job(string query, string cookies = null)
    {
        if (!jobsCopied)
        {
            jobsCopied = true;
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "jobs.aspx"), jobsPage, true);
        }
        return Get("/admin/jobs.aspx?" + query, cookies);
    }

    public static string Q(string s) => Uri.EscapeDataString(s);

    /// <summary>A new station name of GB2312 level-1 characters (they have pinyin).</summary>
    public static string Name()
    {
        var b = new byte[6];
        for (int i = 0; i < 6; i += 2) { b[i] = (byte)random.Next(0xB0, 0xD7); b[i + 1] = (byte)random.Next(0xA1, 0xFF); }
        return gb2312.GetString(b);
    }

    /// <summary>A shown train (flag 2) from a via b to c, arriving at c the next day.</summary>
    public static string Line(string a, string b, string c)
    {
        string line = "T" + random.Next(100000, 999999);
        var ti = new TrainInfo(0, 0, 0, 0, 1463, line, "特快", "18:00", "08:30", "14小时30分", a, c, 2);
        ti.TrainInfo_Insert();
        ti.LineInfo_Insert(line, a, 1, "18:00", "18:00", "0", 0, "", 0, 0, 0, 0);
        ti.LineInfo_Insert(line, b, 2, "02:00", "02:10", "8小时", 1000, "次日", 0, 0, 0, 0);
        ti.LineInfo_Insert(line, c, 3, "08:30", "08:30", "14小时30分", 1463, "次日", 0, 0, 0, 0);
        return line;
    }

    /// <summary>
    /// Today's text log, in the folder that WriterTextLog writes to: the application base with
    /// "1log" appended (the test host's base has no trailing slash).
    /// </summary>
    public static string LogFile
    {
        get
        {
            string folder = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "1log";
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "EventLog" + DateTime.Today.ToString("yyyyMMdd") + ".txt");
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }
    }
}
