/*
 * Checks the event log and the data layer directly, without going through pages. Entries are
 * written through EventLogFactory and read back as the text appended to Site.LogFile. Timetable
 * rows created by Site.Line are read back through the TrainInfo and AreaTrain lookups. Each test
 * uses freshly generated names, so rows left by earlier runs cannot match.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using CN.RALLANIX.DB;
using COM.CYVEVEX.COMP;
using COM.CYVEVEX.GeneralEventLog;
using Xunit;

public class EventLogTests
{
    [Fact]
    public void FactoryWritesUpToTheConfiguredLevelOnly()
    {
        string before = Site.LogFile, shown = Guid.NewGuid().ToString(), hidden = Guid.NewGuid().ToString();
        EventLogFactory.WriteEntry("shown", shown, EventLogType.Information);
        // Under the site's configuration, an Information entry is expected in the file and a
        // FailureAudit entry is expected to be left out.
        EventLogFactory.WriteEntry("hidden", hidden, EventLogType.FailureAudit);
        // Only text after the starting snapshot is checked, so this relies on the log file only
        // ever growing.
        string added = Site.LogFile.Substring(before.Length);
        // A written line is a timestamp, then the source in parentheses, then " :" and the
        // message.
        Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\(shown\) :" + shown, added);
        Assert.DoesNotContain(hidden, added);
    }
}

public class TimetableDataTests
{
    [Fact]
    public void WrittenLinesReadBackThroughLookupsAndChaxun()
    {
        string a = Site.Name(), b = Site.Name(), c = Site.Name();
        string line = Site.Line(a, b, c);
        var ti = new TrainInfo();

        Assert.Equal("特快", ti.getCheciID(line)[0]["traintype"]);
        Assert.Equal(new[] { a, b, c }, ti.getCheciDetail(line).Cast<System.Data.DataRowView>().Select(r => (string)r["area_name"]));
        // Other stations may share a's index code, so this asks only that a is among the rows
        // returned.
        Assert.Contains(ti.getDAreaNameByPinyin(StringUtil.UtilIndexCode(a)).Cast<System.Data.DataRowView>(), r => (string)r["area_name"] == a);
        Assert.Equal(line, ti.getZhanInfo(ti.getZhanID(b))[0]["lineid"]);
        string provname, provid;
        Assert.Equal("", ti.getZhanName(ti.getZhanID(b), out provname, out provid));
        Assert.Equal(new[] { "", "" }, new[] { provname, provid });

        var found = ti.getDZhanZhanInfo(b, c);
        Assert.Equal(1, found.Count);
        // b is stop 2 at 1000 km, leaving at 02:10 the next day; c is reached at 08:30 the next
        // day at 1463 km.
        Assert.Equal(new object[] { line, 2, "02:10", "次日", 1000, "08:30", "次日", 1463 },
            new[] { "lineid", "seqNumber", "gotime", "ccomeriqi", "cprockilo", "cometime", "zcomeriqi", "zprockilo" }.Select(k => found[0][k]));
        // The same stations in reverse give no rows, so the lookup follows the direction of
        // travel.
        Assert.Equal(0, ti.getDZhanZhanInfo(c, a).Count);
    }

    [Fact]
    public void InsertsKeepOrReplaceWhatIsStored()
    {
        string a = Site.Name(), c = Site.Name();
        string line = Site.Line(a, Site.Name(), c);
        var same = new TrainInfo(0, 0, 0, 0, 1463, line, "特快", "18:00", "08:30", "14小时30分", a, c, 2);
        // These values equal what Site.Line stored, so the insert reports false; changing only the
        // train type reports true and replaces the stored type.
        Assert.False(same.TrainInfo_Insert());
        Assert.True(new TrainInfo(0, 0, 0, 0, 1463, line, "快速", "18:00", "08:30", "14小时30分", a, c, 2).TrainInfo_Insert());
        Assert.Equal("快速", new TrainInfo().QueryAreaName(line)[0]["TrainType"]);

        var area = new AreaTrain();
        area.Area_Insert(a, "江苏", "x");
        Assert.Equal("江苏", area.QueryAreaName(a)[0]["Area_Provice"]);
        // A second insert for an existing area name keeps the first pinyin, as the next line
        // shows.
        area.Area_Insert(a, "江苏", "y");
        Assert.Equal("x", new DataAccess().ExecuteScalar("select area_pinyin from T_TrainArea where area_name='" + a + "'"));
    }

    [Fact]
    public void FailingStatementIsLoggedRaisedAndItsTransactionRolledBack()
    {
        string before = Site.LogFile, name = Guid.NewGuid().ToString();
        var db = new DataAccess();
        Assert.Throws<SqlException>(() => db.ExecuteSqlWithTransaction("insert into T_Links (link_Name) values ('" + name + "'); update no_such_table set x=1"));
        Assert.Throws<SqlException>(() => db.ExecuteSql("update no_such_table set x=2"));
        Assert.Throws<SqlException>(() => db.ExecuteScalar("select x from no_such_table"));
        Assert.Throws<SqlException>(() => db.ExecutePorcedure("no_such_procedure", new SqlParameter[0]));
        string added = Site.LogFile.Substring(before.Length);
        // Each failure is logged with the method's name as the source, followed by the statement
        // text.
        Assert.Contains("(ExecuteSqlWithTransaction) :错误sql:insert into T_Links", added);
        Assert.Contains("(ExecuteSql) :update no_such_table set x=2错误信息：", added);
        Assert.Equal("0", db.ExecuteScalar("select count(*) from T_Links where link_Name='" + name + "'").ToString());
    }
}
