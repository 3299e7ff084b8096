/*
 * Runs the timetable imports through the library and through the site's job queries, then checks
 * the stored train rows and the generated /checi pages. Job sends a query through Site.Job and
 * trims the answer, which a finished job gives as "done". AssertK7 holds the checks shared by the
 * saved-page test and the remote-page test, for whichever train number the page was stored under.
 */
using System;
using System.IO;
using System.Text;
using CN.RALLANIX.DB;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The timetable imports, on the saved pages in data/.</summary>
public class ImportTests
{
    static readonly string data = AppDomain.CurrentDomain.BaseDirectory;

    static string Job(string query) => Site.Job(query).Text().Trim();

    static void AssertK7(string line)
    {
        var found = new TrainInfo().getDZhanZhanInfo("苏州", "上海");
        // Expects the Suzhou stop to leave at 22:05 on the next day (次日) at 300 km; the (int) cast
        // needs zprockilo to come back as an int.
        Assert.Contains(found.Table.Select("lineid='" + line + "'"), r => (string)r["zcomeriqi"] == "次日" && (string)r["gotime"] == "22:05" && (int)r["zprockilo"] == 300);
        Assert.Contains("<td align='center' height='21'>2</td><td align='center' height='21'><a href=\"../chezhan/" + new TrainInfo().getZhanID("苏州")
            + ".html\">苏州</a></td><td align='center' height='21'>22:00</td><td align='center' height='21'>22:05</td><td align='center' height='21'>2小时</td>", Site.Get("/checi/" + line + ".html").Text());
    }

    [Fact]
    public void ProvincePagesAndTrainListsFillTheTimetable()
    {
        var import = new COM.CYVEVEX.DB.WriteTrainData();
        import.dealInfo("import");
        var area = new AreaTrain().QueryAreaName("无锡");
        Assert.Equal("江苏", area[0]["Area_Provice"]);
        Assert.Contains(new TrainInfo().getDAreaNameByPinyin("wx").Table.Select(), r => (string)r["area_name"] == "无锡");

        import.cbTrain("import");
        var k9 = new TrainInfo().getCheciSub("K9/K10");
        // The array holds boxed values, so prockilo must come back as the int 300; a long or text
        // 300 would not be equal.
        Assert.Equal(new object[] { "快速", "南京", "上海", "10小时10分", 300 }, new[] { k9[0]["traintype"], k9[0]["shifa"], k9[0]["zhongdian"], k9[0]["proctime"], k9[0]["prockilo"] });
        var stops = new TrainInfo().getCheciDetail("K9/K10");
        Assert.Equal(3, stops.Count);
        Assert.Equal(new object[] { "上海", "次日", "06:10", "10小时10分" }, new[] { stops[2]["area_name"], stops[2]["comeriqi"], stops[2]["cometime"], stops[2]["proctime"] });
        Assert.Equal(0, new TrainInfo().getCheciSub("K11").Count);
    }

    [Fact]
    public void SavedDetailPagesAreStoredAndTheirPagesWritten()
    {
        string folder = Path.Combine(Site.Repository, "web/huochedata/tielu");
        Directory.CreateDirectory(folder);
        // The saved page is copied into the folder that the fenxi job is pointed at by its
        // ~-relative path.
        File.Copy(Path.Combine(data, "tielu/K7.htm"), Path.Combine(folder, "K7.htm"), true);
        Assert.Equal("done", Job("job=fenxi&path=" + Site.Q("~/huochedata/tielu")));
        AssertK7("K7");
    }

    [Fact]
    public void TheRemoteDetailPageIsFetchedAndStored()
    {
        string line = "K" + new Random().Next(100, 999);
        string file = Path.Combine(Site.Repository, "run/remote/search.huochepiao.com/chaxun/resultc.asp?txtCheCi=" + line);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        var gb = Encoding.GetEncoding("gb2312");
        File.WriteAllBytes(file, gb.GetBytes("<html>系统错误，无法显示你所需要的数据</html>"));
        // The .new file is the saved K7 page with its train number swapped for the random one,
        // encoded as gb2312 like the error page.
        File.WriteAllBytes(file + ".new", gb.GetBytes(File.ReadAllText(Path.Combine(data, "tielu/K7.htm")).Replace(">K7<", ">" + line + "<")));
        // The remote site answers with its error text until the real page replaces it, two seconds on.
        var replace = new System.Threading.Thread(() => { System.Threading.Thread.Sleep(2000); File.Replace(file + ".new", file, null); });
        replace.Start();
        Assert.Equal("done", Job("job=update&checi=" + line));
        replace.Join();
        AssertK7(line);

        // A page that stays in error is given up after ten more requests, in both libraries.
        string failing = "K" + new Random().Next(1000, 9999);
        // Cutting the train number off the end of the path and adding another gives its sibling
        // file, e.g. …txtCheCi=K123 becomes …txtCheCi=K4567.
        File.WriteAllBytes(file.Substring(0, file.Length - line.Length) + failing, gb.GetBytes("<html>系统错误，无法显示你所需要的数据</html>"));
        foreach (string job in new[] { "update", "remoteRallanix" })
            Assert.Equal("done", Job("job=" + job + "&checi=" + failing));
        // Both jobs still answer done, yet no train row is stored for the failing number.
        Assert.Equal(0, new TrainInfo().getCheciSub(failing).Count);
    }

    [Fact]
    public void ClearingRemovesTrainsNotUpdatedTodayWithTheirPages()
    {
        var ti = new TrainInfo();
        string old = Site.Line(Site.Name(), Site.Name(), Site.Name()), today = Site.Line(Site.Name(), Site.Name(), Site.Name());
        // Button6 is posted before old's page is checked to exist, so that page's 404 after
        // qingchu comes from the clear.
        Site.PostBack("/admin/Huoche.aspx", new System.Collections.Generic.Dictionary<string, string> { { "Button6", "x" } });
        Assert.Equal(System.Net.HttpStatusCode.OK, Site.Get("/checi/" + old + ".html").StatusCode);
        // Only old is backdated; today keeps the update time it got, so qingchu must remove old
        // with its page and keep today.
        new DataAccess().ExecuteSql("update T_TrainInfo set updatetime='2000-01-01 08:00:00' where lineid='" + old + "'");
        Assert.Equal("done", Job("job=qingchu"));
        Assert.Equal(0, ti.getCheciSub(old).Count);
        Assert.Equal(System.Net.HttpStatusCode.NotFound, Site.Get("/checi/" + old + ".html").StatusCode);
        Assert.Equal(1, ti.getCheciSub(today).Count);
    }
}
