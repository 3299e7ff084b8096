/*
 * Drives the running site over HTTP through Site's Get, Post, PostBack and Job helpers, and checks
 * the returned markup, redirects and cookies. Fixtures are laid down first, either as a train line
 * from Site.Line or as direct SQL through DataAccess, so each page is checked against rows the
 * test knows. Cookies returned by one request, such as the zz, cc and cz searches or the login
 * pair, are passed into later requests as a header string. That is how the home page and the
 * control page are made to see earlier visits.
 */
using System.Collections.Generic;
using System.Net;
using CN.RALLANIX.DB;
using COM.CYVEVEX.COMP;
using Xunit;

/// <summary>Each page job, as a visitor runs it against the started site.</summary>
public class PageTests
{
    /// <summary>
    /// Every search goes to this one page, and the qyerytype value picks the job: queryzhanzhan,
    /// querycheci or querychezhan.
    /// </summary>
    const string Query = "/liecheshikebiao.aspx?qyerytype=";

    static string ZhanZhan(string from, string to) => Query + "queryzhanzhan&chufa=" + Site.Q(from) + "&zhongdian=" + Site.Q(to);

    [Fact]
    public void StationToStationShowsTheTableAndRemembersTheSearch()
    {
        string a = Site.Name(), b = Site.Name(), c = Site.Name();
        string line = Site.Line(a, b, c);
        var response = Site.Get(ZhanZhan(a, c));
        string page = response.Text();
        // Line endings are brought to \r\n whatever the server sends: "\r\n" first becomes
        // "\r\r\n" and then "\r\n" again, while a bare "\n" becomes "\r\n".
        Assert.Contains("<title>\r\n\t" + a + "到" + c + "列车时刻表", page.Replace("\n", "\r\n").Replace("\r\r", "\r"));
        Assert.Contains("<a href='checi/" + line + ".html' target='_blank'>" + line + "</a>", page);
        Assert.Contains(a + "<strong>(始发车)</strong>", page);
        // Site.Line's train leaves a at 18:00 and reaches c at 08:30 the next day, hence 14 hours
        // 30 minutes over 1463 km.
        Assert.Contains("<td align='center' height='21'>次日08:30</td><td align='center' height='21'>14小时30分</td><td align='center' height='21'>1463</td>", page);
        Assert.Equal(a + "-" + c, response.Cookie("zz"));

        string through = Site.Get(ZhanZhan(b, c)).Text();
        Assert.Contains(b + "(过路车)", through);
        // From b, which it leaves at 02:10, the trip lasts 08:30 minus 02:10, or 6 hours 20
        // minutes, and covers 1463 minus 1000, or 463 km. No next-day mark is shown because both
        // times fall on the same day.
        Assert.Contains("<td align='center' height='21'>08:30</td><td align='center' height='21'>6小时20分</td><td align='center' height='21'>463</td>", through);

        Assert.Contains("没有查询到从<span class='redb'>" + c + "</span>到<span class='redb'>" + a + "</span>直达车", Site.Get(ZhanZhan(c, a)).Text());
    }

    [Fact]
    public void PinyinAsksForTheStationsAndThePostedChoiceIsQueried()
    {
        // c is b's name plus one character, so the typed destination code, b's index code plus
        // "z", is meant to lead to c.
        string a = Site.Name(), b = Site.Name(), c = b + "圳";
        string line = Site.Line(a, Site.Name(), c);
        // Index codes rather than names make the page ask which stations are meant, offering radio
        // buttons with the matches preselected.
        string path = ZhanZhan(StringUtil.UtilIndexCode(a), StringUtil.UtilIndexCode(b) + "z");
        string form = Site.Get(path).Text();
        Assert.Contains("请确认您要查询的车站", form);
        Assert.Contains("<input type='radio' name='chufa' value='" + a + "' checked>", form);
        Assert.Contains("<input type='radio' name='zhongdian' value='" + c + "' checked>", form);

        // Posting the chosen names back runs the ordinary station-to-station query.
        var posted = Site.Post(path, new Dictionary<string, string> { { "chufa", a }, { "zhongdian", c }, { "qyerytype", "queryzhanzhan" } });
        Assert.Contains(">" + line + "</a>", posted.Text());
    }

    [Fact]
    public void TrainAndStationSearchesGoToTheirPagesOrSayNotFound()
    {
        string a = Site.Name(), c = Site.Name();
        string line = Site.Line(a, Site.Name(), c);

        var train = Site.Get(Query + "querycheci&checi=" + line);
        // A known train gives a 302 redirect to its generated page and sets the cc cookie; an
        // unknown one gives a not-found message instead.
        Assert.Equal(HttpStatusCode.Found, train.StatusCode);
        Assert.Equal("/checi/" + line + ".html", train.Headers.Location.OriginalString);
        Assert.Equal(line, train.Cookie("cc"));
        Assert.Contains("没有查询到<span class='redb'>Z0</span>这个车次", Site.Get(Query + "querycheci&checi=Z0").Text());

        var station = Site.Get(Query + "querychezhan&chezhan=" + Site.Q(a));
        string id = new TrainInfo().getZhanID(a);
        Assert.Equal("/chezhan/" + id + ".html", station.Headers.Location.OriginalString);
        // The cz cookie joins the station name and its id with a dash.
        Assert.Equal(a + "-" + id, station.Cookie("cz"));
        string none = Site.Name();
        Assert.Contains("没有查询到<span class='redb'>" + none + "</span>这个车站", Site.Get(Query + "querychezhan&chezhan=" + Site.Q(none)).Text());
    }

    [Fact]
    public void HomeShowsTheRecentSearchesAndTheLiveStatus()
    {
        string a = Site.Name(), c = Site.Name();
        Site.Line(a, Site.Name(), c);
        Site.Get(ZhanZhan(a, c));
        // The search made on the line above is expected to show up in the live status on both the
        // home page and more.aspx.
        string status = "title='" + a + "至" + c + "列车时刻表' >" + a + "到" + c + "</a>";

        // The three cookies become the recent-search links. The pair is rebuilt as lower-case
        // URL-encoded query values, the cz id 7 becomes /chezhan/7.html, and K1 becomes
        // /checi/K1.html.
        string home = Site.Get("/default.aspx", "zz=" + Site.Q(a + "-" + c) + "; cz=" + Site.Q(a + "-7") + "; cc=K1").Text();
        Assert.Contains(status, home);
        Assert.Contains("最近查询过:<a href='/liecheshikebiao.aspx?chufa=" + WebUtility.UrlEncode(a).ToLower() + "&zhongdian=" + WebUtility.UrlEncode(c).ToLower() + "&qyerytype=queryzhanzhan'>" + a + "-" + c + "</a>"
            + "&nbsp;&nbsp;<a href='/chezhan/7.html'>" + a + "站</a>&nbsp;&nbsp;<a href='/checi/K1.html'>K1次</a></p>", home);
        // With no cookies, the recent-search section is left out entirely.
        Assert.DoesNotContain("最近查询过", Site.Get("/default.aspx").Text());
        Assert.Contains(status, Site.Get("/more.aspx").Text());
    }

    [Fact]
    public void InputChecksAnswerWithAnAlertOnly()
    {
        // Each rejected input gets only a script that shows an alert and goes back one page, with
        // no other markup.
        Assert.Equal("<script type=\"text/javascript\">alert('出发站不能为空');history.go(-1);</script>", Site.Get(Query + "queryzhanzhan&zhongdian=x").Text());
        Assert.Equal("<script type=\"text/javascript\">alert('到达站不能为空');history.go(-1);</script>", Site.Get(Query + "queryzhanzhan&chufa=x").Text());
        Assert.Equal("<script type=\"text/javascript\">alert('出发站和到达站不能一样');history.go(-1);</script>", Site.Get(ZhanZhan("北京", "北京")).Text());
        Assert.Equal("<script type=\"text/javascript\">alert('车次编号有误');history.go(-1);</script>", Site.Get(Query + "querycheci&checi=K").Text());
        Assert.Equal("<script type=\"text/javascript\">alert('车站不能为空');history.go(-1);</script>", Site.Get(Query + "querychezhan").Text());
    }

    [Fact]
    public void AFailingRequestShowsTheErrorPage()
    {
        // A zz value without a dash makes the home page fail. The site then redirects to the error
        // page, which shows its fixed busy message.
        var failing = Site.Get("/default.aspx", "zz=nodash");
        Assert.Equal("/error.aspx?aspxerrorpath=/default.aspx", failing.Headers.Location.OriginalString);
        Assert.Contains("<span id=\"Label1\">网络忙，请稍候重试。</span>", Site.Get(failing.Headers.Location.OriginalString).Text());
        // A message passed in errmsg is shown HTML-encoded, so "a&b" appears as "a&amp;b".
        Assert.Contains("<span id=\"Label1\">a&amp;b</span>", Site.Get("/error.aspx?errmsg=a%26b").Text());
    }

    /// <summary>The member "admin" (password "member"), whose status code has the administrator's 1 at its eleventh place.</summary>
    static void Admin(string password)
    {
        var db = new DataAccess();
        // Deleting first lets every test that calls this start from the same single admin row.
        db.ExecuteSql("delete from blog_Member where mem_Name='admin'");
        db.ExecuteSql("delete from blog_status where stat_name='Admin'");
        db.ExecuteSql("insert into blog_status (stat_name, stat_Code) values ('Admin', '000000000010')");
        db.ExecuteSql("insert into blog_Member (mem_Name, mem_Password, mem_Status, mem_hashKey) values ('admin', '" + StringUtil.EncryptPassword("member", "MD5") + "', 'Admin', '"
            + StringUtil.EncryptPassword(password, "MD5") + "')");
    }

    [Fact]
    public void OnlyAnAdministratorGetsTheLoginAndThenTheWelcomePage()
    {
        Assert.StartsWith("<script type=\"text/javascript\">alert('您不是管理员，不可以使用本功能!');window.location.href='default.aspx';</script>", Site.Get("/control.aspx").Text());
        Admin("secret");
        // Cookies that a visitor writes himself are not a login.
        Assert.StartsWith("<script type=\"text/javascript\">alert('您不是管理员", Site.Get("/control.aspx", "usercode=000000000010; username=admin; memhashKey=admin").Text());
        // Logging in through the job gives the member cookies. With them, the control page shows
        // its second password form instead of the refusal.
        string admin = Site.Job("job=loginCyvevex&name=admin&pwd=member").Cookies();
        Assert.Contains("name=\"adpass\"", Site.Get("/control.aspx", admin).Text());
        var wrong = Site.PostBack("/control.aspx", new Dictionary<string, string> { { "adpass", "wrong" }, { "Button1", "登录" } }, admin);
        Assert.StartsWith("<script type=\"text/javascript\">alert('用户名或密码不正确！');", wrong.Text());
        var login = Site.PostBack("/control.aspx", new Dictionary<string, string> { { "adpass", "secret" }, { "Button1", "登录" } }, admin);
        // Only the cookies from the login post-back, added to the member's, turn the control page
        // into a redirect to the welcome page.
        Assert.StartsWith("<script type=\"text/javascript\">window.location.href='admin/welCome.aspx';</script>", Site.Get("/control.aspx", admin + "; " + login.Cookies()).Text());
        Assert.Contains("/admin/Huoche.aspx", Site.Get("/admin/welCome.aspx").Text());
        // The welcome page is requested under both spellings of its name and lists the train admin
        // and password pages.
        Assert.Contains("/admin/modipwd.aspx", Site.Get("/admin/welcome.aspx").Text());
    }

    [Fact]
    public void PasswordChangeStoresTheNewPasswordUnlessTheTwoDiffer()
    {
        Admin("secret");
        var differ = Site.PostBack("/admin/modipwd.aspx", new Dictionary<string, string> { { "txtpwd", "a1" }, { "txtpwd1", "b1" }, { "Button1", "修改" } });
        Assert.Contains("<span id=\"Label1\">两次输入密码不一致</span>", differ.Text());
        var blank = Site.PostBack("/admin/modipwd.aspx", new Dictionary<string, string> { { "txtpwd", "" }, { "txtpwd1", "" }, { "Button1", "修改" } });
        Assert.DoesNotContain("密码修改成功", blank.Text());
        var changed = Site.PostBack("/admin/modipwd.aspx", new Dictionary<string, string> { { "txtpwd", "new1" }, { "txtpwd1", "new1" }, { "Button1", "修改" } });
        Assert.Contains("<span id=\"Label1\">密码修改成功</span>", changed.Text());
        Assert.Equal(StringUtil.EncryptPassword("new1", "MD5"), new DataAccess().ExecuteScalar("select mem_Password from blog_Member where mem_Name='admin'"));
    }

    [Fact]
    public void GenerationButtonsWriteThePagesThatTheSiteLinksTo()
    {
        string a = Site.Name(), b = Site.Name(), c = Site.Name(), province = Site.Name();
        string line = Site.Line(a, b, c);
        // b is given the new province, and that province gets a row in t_provice, so the generated
        // province page has a station to list.
        new AreaTrain().Area_Insert(b, province, StringUtil.UtilIndexCode(b));
        new DataAccess().ExecuteSql("insert into t_provice (provicename) values ('" + province + "')");
        // Each generation button must answer 200; the pages checked below are read only after all
        // four have run.
        foreach (string button in new[] { "Button5", "Button6", "Button7", "Button8" })
            Assert.Equal(HttpStatusCode.OK, Site.PostBack("/admin/Huoche.aspx", new Dictionary<string, string> { { button, "x" } }).StatusCode);

        var ti = new TrainInfo();
        string station = Site.Get("/chezhan/" + ti.getZhanID(b) + ".html").Text();
        Assert.Contains("<title>" + b + "站列车时刻表</title>", station);
        Assert.Contains("<a href=\"../checi/" + line + ".html\">" + line + "</a>", station);
        string train = Site.Get("/checi/" + line + ".html").Text();
        // Each stop on the train page links to its station page and shows its arrival time, here c
        // at 08:30 the next day.
        Assert.Contains("<a href=\"../chezhan/" + ti.getZhanID(c) + ".html\">" + c + "</a></td><td align='center' height='21'>次日08:30</td>", train);
        Assert.Contains("<a href=\"../checi/" + line + ".html\" >" + line + "</a>", Site.Get("/checi/checi.htm").Text());
        string provinceId = new DataAccess().ExecuteScalar("select id from t_provice where provicename='" + province + "'").ToString();
        Assert.Contains("<a href=\"../chezhan/" + ti.getZhanID(b) + ".html\" >" + b + "</a>", Site.Get("/provice/" + provinceId + ".html").Text());
    }

    [Fact]
    public void TheCalendarOpensAndShowsThePickedDay()
    {
        var open = Site.PostBack("/calendar.aspx", new Dictionary<string, string> { { "btnDate", "x" } }).Text();
        // This pulls the post-back argument of the calendar link whose text is 15.
        var day = System.Text.RegularExpressions.Regex.Match(open, @"__doPostBack\('cal\$Calendar1','(\d+)'\)""[^>]*>15<");
        Assert.True(day.Success);
        // The markup from the opening post-back is passed along, so the day click is posted
        // against the page that showed the calendar.
        string picked = Site.PostBack("/calendar.aspx", new Dictionary<string, string> { { "__EVENTTARGET", "cal$Calendar1" }, { "__EVENTARGUMENT", day.Groups[1].Value } }, null, open).Text();
        Assert.Contains("<span id=\"lblDate\">" + System.DateTime.Today.ToString("MM") + "/15/" + System.DateTime.Today.Year + "</span>", picked);
        // After a day is picked, the label shows it as MM/15/yyyy and the calendar is no longer
        // rendered.
        Assert.DoesNotContain("Calendar1", picked);
    }
}
