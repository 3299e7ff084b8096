/*
 * Checks the other calls of both data libraries, CN.RALLANIX.DB and COM.CYVEVEX.DB, on rows the
 * test writes first with raw SQL through one shared DataAccess, and the member jobs through
 * Site.Job with the cookies its answers set. Most names and numbers are made per run from a GUID
 * prefix or Random, and rows are found by them with Table.Select rather than by position in a
 * whole table. Where both libraries have a class of the same shape, a test loops over tuples of
 * their method groups and runs the same assertions on each.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using CN.RALLANIX.DB;
using COM.CYVEVEX.COMP;
using Xunit;

/// <summary>The data library's other jobs, each on data put in first, through the SQL Server stand-in.</summary>
public class LibraryJobTests
{
    static readonly DataAccess db = new DataAccess();
    static readonly string baseFolder = AppDomain.CurrentDomain.BaseDirectory;

    static void Sql(params string[] statements)
    {
        // Statements run one by one in the given order; their results are discarded.
        foreach (string s in statements) db.ExecuteSql(s);
    }

    /// <summary>
    /// Returns the column's values in the view's row order as boxed objects, so Assert.Equal on the
    /// result also compares types: an int 3 is not equal to a long 3.
    /// </summary>
    static object[] Column(DataView dv, string name) => dv.Cast<DataRowView>().Select(r => r[name]).ToArray();

    /// <summary>
    /// Eight hex characters from a new GUID, such as 3f2a9c01.
    /// </summary>
    static string Unique() => Guid.NewGuid().ToString("N").Substring(0, 8);

    static string Province(string name, string jiancheng = "")
    {
        Sql("insert into t_provice (provicename, jiancheng) values ('" + name + "', '" + jiancheng + "')");
        // The new id is read back as the largest id, which holds while ids only grow and no other
        // insert runs in between; test parallelization is turned off for the assembly.
        return db.ExecuteScalar("select max(id) from t_provice").ToString();
    }

    /// <summary>Whom the site reads the cookies that an answer set as: "user name,user code,admin key,".</summary>
    static string Who(System.Net.Http.HttpResponseMessage response) => Site.Job("job=whoami", response.Cookies()).Text().Trim().Replace("done", "");

    /// <summary>
    /// Runs the account flow in order for one library, v being the job suffix Rallanix or Cyvevex:
    /// register, a repeated register refused, a bad password refused, a good login, then a login
    /// with day=7. Who reads back through the whoami job whom the answer's cookies name, with done
    /// removed, e.g. "m3f2a9c01,000000110000,," for a new member without an admin key.
    /// </summary>
    static void MemberRequests(string v, string name)
    {
        var registered = Site.Job("job=register" + v + "&name=" + name + "&pwd=pw1");
        Assert.Contains("alert('恭喜您，注册成功');window.location.href='login.aspx';", registered.Text());
        Assert.Equal(name + ",000000110000,,", Who(registered));
        Assert.Contains("alert('用户名以存在请更换！');", Site.Job("job=register" + v + "&name=" + name + "&pwd=x").Text());
        Assert.Contains("alert('用户名或密码不正确！');", Site.Job("job=login" + v + "&name=" + name + "&pwd=bad").Text());
        var login = Site.Job("job=login" + v + "&name=" + name + "&pwd=pw1");
        Assert.Equal(name + ",000000110000,,", Who(login));
        var remembered = Site.Job("job=login" + v + "&name=" + name + "&pwd=pw1&day=7");
        // With day=7, two Set-Cookie headers whose names start with user must carry an expiry
        // date.
        Assert.Equal(2, remembered.Headers.GetValues("Set-Cookie").Count(c => c.StartsWith("user") && c.Contains("expires=")));
    }

    [Fact]
    public void MembersOfCnRallanixDb()
    {
        string name = "m" + Unique();
        MemberRequests("Rallanix", name);
        var users = new Users();
        Assert.True(users.Vld_UserName(name));
        Assert.StartsWith(name + ",", Who(Site.Job("job=updateRallanix&name=" + name + "&pwd=pw2")));
        Assert.Equal("c@d.cn", users.blog_Mem(name)[0]["mem_Email"]);
        Assert.Equal(1, users.Vld_User(name, "pw2").Count);
        // Member_SELECT is passed twice: the conversions to the four-string list delegate and to
        // the one-string search delegate pick different overloads.
        ListSearchStatusDelete("adminRallanix", users.Member_SELECT, users.Member_SELECT, users.Member_UPDATE, users.Member_DELETE, name);
    }

    [Fact]
    public void MembersOfComCyvevexDb()
    {
        string name = "m" + Unique();
        MemberRequests("Cyvevex", name);
        // A login in this library answers with a redirect to the admin welcome page.
        Assert.Equal("/admin/welcome.aspx", Site.Job("job=loginCyvevex&name=" + name + "&pwd=pw1").Headers.Location.OriginalString);
        var users = new COM.CYVEVEX.DB.Users();
        users.UP_blog_Member(name, "pw2", "", "", "", "", "");
        Assert.Equal(1, users.Vld_User(name, "pw2").Count);
        // Vld_Admin finds no row for this member even with the right password.
        Assert.Equal(0, users.Vld_Admin(name, "pw2").Count);
        Assert.Equal("a@b.cn", users.blog_Mem(name)[0]["mem_Email"]);
        // The profile fields given are written; an empty password keeps the stored one.
        users.UP_blog_Member(name, "", "女", "e@f.cn", "1", "f.cn", "3");
        // The "1" passed for mem_HideEmail comes back as the int 1, while mem_QQ stays the text
        // "3".
        Assert.Equal(new object[] { "女", "e@f.cn", 1, "f.cn", "3" }, new[] { "mem_Sex", "mem_Email", "mem_HideEmail", "mem_HomePage", "mem_QQ" }.Select(k => users.blog_Mem(name)[0][k]));
        Assert.Equal(1, users.Vld_User(name, "pw2").Count);
        ListSearchStatusDelete(null, users.Member_SELECT, users.Member_SELECT, users.Member_UPDATE, users.Member_DELETE, name);
    }

    /// <summary>The list, search, status and delete calls that both versions share.</summary>
    static void ListSearchStatusDelete(string adminJob, Func<string, string, string, string, DataView> list, Func<string, DataView> search,
        Action<string, string> status, Action<string> delete, string name)
    {
        // list takes a filter, an order, a page size and a page number. Two members are added
        // after name, so theirs are the highest ids; with two rows per page in mem_ID desc order,
        // page 1 must be third then second and page 2 must start with name, e.g. ids 40, 41, 42
        // give [42, 41] and [40, …]. This needs no member added between the registration and these
        // inserts.
        string second = "p" + Unique(), third = "p" + Unique();
        Sql("insert into blog_Member (mem_Name) values ('" + second + "')", "insert into blog_Member (mem_Name) values ('" + third + "')");
        Assert.Equal(new object[] { third, second }, Column(list("", "mem_ID desc", "2", "1"), "mem_Name"));
        Assert.Equal(name, list("", "mem_ID desc", "2", "2")[0]["mem_Name"]);
        // An empty order and page size still return the filtered row.
        Assert.Equal(name, list("mem_Name='" + name + "'", "", "", "1")[0]["mem_Name"]);
        // Searching by the name without its first two characters still finds the member, so search
        // matches part of a name.
        string id = search(name.Substring(2))[0]["mem_ID"].ToString();
        status(id, "Locked");
        Assert.Equal("Locked", search(name)[0]["mem_Status"]);
        // Only the CN.RALLANIX.DB run passes an admin job.
        if (adminJob != null)
        {
            // Gives the member an admin key, the MD5 form of "key" made by StringUtil; the admin
            // job's cookies must then name the member in the admin key field.
            Sql("update blog_Member set mem_hashKey='" + StringUtil.EncryptPassword("key", "MD5") + "' where mem_ID=" + id);
            Assert.EndsWith("," + name + ",", Who(Site.Job("job=" + adminJob + "&name=" + name + "&pwd=key")));
        }
        delete(id);
        Assert.Equal(0, search(name).Count);
    }

    [Fact]
    public void LinksAreListedShownChangedAndDeleted()
    {
        var v3 = new blog_Links();
        var v4 = new COM.CYVEVEX.DB.blog_Links();
        // Each tuple holds one library's five link methods, so the loop body runs once per library
        // with the same checks.
        foreach (var (insert, all, shown, update, delete) in new (Action<string, string, string, string>, Func<DataView>, Func<DataView>, Action<string, string, string, string, string, string, string>, Action<string>)[]
            { (v3.Links_INSERT, v3.Links_List, v3.Links_Select, v3.Links_UPDATE, v3.Links_DELETE), (v4.Links_INSERT, v4.Links_List, v4.Links_Select, v4.Links_UPDATE, v4.Links_DELETE) })
        {
            string name = Unique();
            // insert takes name, URL, image and order; the order text "3" comes back as the int 3.
            insert(name, "http://a.cn", "a.gif", "3");
            DataRow row = all().Table.Select("link_Name='" + name + "'").Single();
            Assert.Equal(3, row["link_Order"]);
            Assert.Single(shown().Table.Select("link_Name='" + name + "'"));
            string id = row["link_ID"].ToString();
            // After this update with its last two values 0 and 1, the link must be gone from
            // Links_Select while Links_List shows it with link_IsMain 1.
            update(id, name, "http://b.cn", "b.gif", "4", "0", "1");
            Assert.Empty(shown().Table.Select("link_Name='" + name + "'"));
            Assert.Equal(new object[] { "http://b.cn", 1 }, new[] { all().Table.Select("link_ID=" + id)[0]["link_URL"], all().Table.Select("link_ID=" + id)[0]["link_IsMain"] });
            delete(id);
            Assert.Empty(all().Table.Select("link_ID=" + id));
        }
    }

    [Fact]
    public void BlogAndSiteInfoAreRead()
    {
        string u = Unique();
        // blog_Info and Web_Info are emptied first so the one inserted row is row 0 for the four
        // info readers; the comment is attached to the newest post through max(log_ID), and the
        // post to the newest category through max(cate_ID).
        Sql("delete from blog_Info", "insert into blog_Info (blog_Name, blog_PerPage) values ('" + u + "', 10)",
            "delete from Web_Info", "insert into Web_Info (Web_Name, Web_Url) values ('" + u + "', 'http://a.cn')",
            "insert into blog_module (type, SortID) values ('" + u + "', 1)",
            "insert into blog_Category (cate_Name, cate_Order) values ('" + u + "', 1)",
            "insert into blog_Content (log_CateID, log_title, log_PostTime) select max(cate_ID), '" + u + "', '2011-03-05 10:00:00' from blog_Category",
            "insert into blog_Comment (blog_ID, comm_Author, comm_Content) select max(log_ID), '" + u + "', 'hi' from blog_Content",
            "insert into blog_Links (link_Name, link_URL, link_Order) values ('" + u + "', 'http://a.cn', 1)");
        // The log's length before the calls lets the check below look only at text appended since.
        string log = Site.LogFile;
        var m3 = new blog_module();
        var m4 = new COM.CYVEVEX.DB.blog_module();
        var w3 = new WebInfo();
        var w4 = new COM.CYVEVEX.DB.WebInfo();
        // module_Select without an id lists all modules; with one it gives the module with that
        // id.
        string module = m3.module_Select().Table.Select("type='" + u + "'").Single()["id"].ToString();
        Assert.Equal(u, m4.module_Select(module)[0]["type"]);
        Assert.Equal(u, m3.module_Select(module)[0]["type"]);
        Assert.Contains(u, Column(m4.module_Select(), "type"));
        // The CN.RALLANIX.DB calendar finds the post dated 2011-03-05 between the two dates.
        Assert.Contains(u, Column(m3.Content_Side_Calendar("2011-03-01", "2011-03-31"), "log_title"));
        // COM.CYVEVEX.DB writes Access date literals (#...#): SQL Server rejects them, so nothing comes back and the error is logged.
        Assert.Equal(0, m4.Content_Side_Calendar("2011-03-01", "2011-03-31").Count);
        Assert.Contains("(dataView) :错误sql:SELECT log_id,log_title,log_PostTime,log_IsShow FROM blog_Content where log_PostTime > #2011-03-01", Site.LogFile.Substring(log.Length));
        // Each run stores another March 2011 post, so the count is only checked to be at least 1;
        // Convert.ToInt32 accepts the values whether they come back as int, long or text.
        foreach (DataView archive in new[] { m3.Content_archive(), m4.Content_archive() })
            Assert.Contains(archive.Cast<DataRowView>(), r => Convert.ToInt32(r["PostYear"]) == 2011 && Convert.ToInt32(r["PostMonth"]) == 3 && Convert.ToInt32(r["count"]) >= 1);
        foreach (DataView info in new[] { m3.blog_Info(), m4.blog_Info(), w3.blog_Info(), w4.blog_Info() })
            Assert.Equal(u, info[0][0]);
        foreach (DataView categories in new[] { m3.Category_CategoryList(), m4.Category_CategoryList(), w3.Category_CategoryList(), w4.Category_CategoryList() })
            Assert.Contains(u, Column(categories, "cate_Name"));
        // The comment just inserted must be the first row of Comment_New in all four classes.
        foreach (DataView comments in new[] { m3.Comment_New(), m4.Comment_New(), w3.Comment_New(), w4.Comment_New() })
            Assert.Equal(u, comments[0]["comm_Author"]);
        foreach (DataView links in new[] { m3.log_BlogLinks(), m4.log_BlogLinks(), w3.log_BlogLinks(), w4.log_BlogLinks() })
            Assert.Contains(u, Column(links, "link_Name"));
    }

    [Fact]
    public void IdiomsAreFoundByTextLengthAndPattern()
    {
        // These idioms are inserted on every run without removing earlier copies, which is why
        // results below pass through Distinct before being compared.
        Sql("insert into chengyu (cname) values ('一心一意')", "insert into chengyu (cname) values ('高高兴兴')", "insert into chengyu (cname) values ('天外有天')",
            "insert into chengyu (cname) values ('自欺欺人')", "insert into chengyu (cname) values ('以牙还牙')", "insert into chengyu (cname) values ('喜气洋洋')",
            "insert into chengyu (cname) values ('人人自危')", "insert into chengyu (cname) values ('一不做二不休')");
        var c = new chengyu();
        // Mode 1 finds the six-character idiom from two characters in its middle.
        Assert.Contains("一不做二不休", Column(c.getChengyu("做二", "1"), "cname"));
        Assert.Equal(new object[] { "一心一意" }, Column(c.getChengyu("一心", "2"), "cname").Distinct());
        Assert.Equal(new object[] { "一心一意" }, Column(c.getChengyu("？意", "3"), "cname").Distinct());
        Assert.InRange(c.getRom().Count, 1, 30);
        // getZishuChengyu(6) gives six-character idioms, so the four-character one is absent.
        Assert.Contains("一不做二不休", Column(c.getZishuChengyu(6), "cname"));
        Assert.DoesNotContain("一心一意", Column(c.getZishuChengyu(6), "cname"));
        // Each pattern marks with A the character that repeats in a four-character idiom and with
        // B a second repeated one: ACAD matches 一心一意 (first and third alike), CADA matches 以牙还牙
        // (second and fourth), AABB matches 高高兴兴. The six-character idiom must match none.
        foreach (var (pattern, idiom) in new[] { ("ACAD", "一心一意"), ("AABB", "高高兴兴"), ("AACD", "人人自危"), ("ACDA", "天外有天"), ("CAAD", "自欺欺人"), ("CADA", "以牙还牙"), ("CDAA", "喜气洋洋") })
        {
            var found = Column(c.getGeXing(pattern), "cname");
            Assert.Contains(idiom, found);
            Assert.DoesNotContain("一不做二不休", found);
        }
    }

    [Fact]
    public void PlatesAreListedForTheirProvince()
    {
        // The province's short name 苏 decides which plates are listed: only those starting with
        // it, such as 苏A, each joined to its area with a full-width colon.
        string id = Province("苏" + Unique(), "苏");
        Sql("insert into chepai (chepai, areaname) values ('苏A', '南京')", "insert into chepai (chepai, areaname) values ('浙A', '杭州')");
        string name;
        var plates = Column(new chepai().getChePaiInfo(id, out name), "chep");
        Assert.StartsWith("苏", name);
        Assert.Contains("苏A：南京", plates);
        Assert.DoesNotContain("浙A：杭州", plates);
    }

    [Fact]
    public void DocumentsAreStoredChangedListedAndDeleted()
    {
        var c = new crm();
        string title = Unique();
        // The same document is stored twice; in id desc order ids[0] is the newer, and page 2 at
        // one row per page must be ids[1], the older.
        c.GWContent_INSERT(title, "k", "正文", "2");
        c.GWContent_INSERT(title, "k", "正文", "2");
        var ids = Column(c.GWContent_List("ctitle='" + title + "'", "id desc", "10", "1"), "id");
        Assert.Equal(ids[1], c.GWContent_List("ctitle='" + title + "'", "id desc", "1", "2")[0]["id"]);
        string id = ids[0].ToString();
        Assert.Equal("正文", c.getCrmbyID(id)[0]["content"]);
        c.GWContent_Update(title, "k2", "新正文", "3", id);
        // typeid "3" comes back as the int 3.
        Assert.Equal(new object[] { "k2", "新正文", 3 }, new[] { c.getCrmbyID(id)[0]["ckey"], c.getCrmbyID(id)[0]["content"], c.getCrmbyID(id)[0]["typeid"] });
        c.GWDelete(id);
        Assert.Equal(0, c.getCrmbyID(id).Count);
    }

    [Fact]
    public void TicketPostsAreStoredWithTheirPagesListedAndDeleted()
    {
        var f = new fubu();
        string checi = "Z" + Unique().Substring(0, 5), last = new Random().Next(100000, 999999).ToString();
        // addPiao takes a type, train, from, to, seat, ticket count, date, city, phone, memo,
        // another number and the post's lastid, and writes epiao/<date>/<lastid>.html under the
        // base folder. Type 1 gives the 求购 title, and the & in the memo is written as &amp;.
        f.addPiao(1, checi, "北京", "上海", "硬卧", 2, "2030-1-2", "北京", "123", "备注&急", 2, last);
        string page = File.ReadAllText(Path.Combine(baseFolder, "epiao/2030-1-2/" + last + ".html"));
        Assert.Contains("<title>求购 " + checi + "次 北京到上海车票</title>", page);
        Assert.Contains("所在城市：北京 联系电话：123<br/>备注&amp;急", page);
        // Adding the same lastid again leaves one row, as the Single below requires.
        f.addPiao(1, checi, "北京", "上海", "硬卧", 2, "2030-1-2", "北京", "123", "备注&急", 2, last);
        Assert.Single(f.getDEpiao(100, 1).Table.Select("lastid='" + last + "'"));

        Assert.Contains(checi, Column(f.getDEpiao(100, 1), "checi"));
        using (var reader = f.getEpiao(1, 1))
        {
            Assert.True(reader.Read());
            Assert.Equal(checi, reader["checi"]);
        }
        Assert.Contains(checi, Column(f.Czpiao("北京", "上海"), "checi"));
        Assert.Contains("epiao/2030-1-2/" + last + ".html", Column(f.Epiao_list(), "eurl"));
        Assert.Contains("北京到上海 发车日期：2030-1-2", Column(f.Epiao_list(), "echufa"));
        Assert.True(string.CompareOrdinal(f.getLastID(2), last) >= 0);
        f.addPiao(0, "K1", "北京", "上海", "硬座", 1, "2030-1-3", "", "", "", 1, "99");
        f.addPiao(0, "K1", "北京", "上海", "硬座", 1, "2030-1-3", "", "", "", 1, "100");
        // "100" is expected though "99" is larger as text, so getLastID does not pick the largest
        // text; both rows are removed right after.
        Assert.Equal("100", f.getLastID(1));
        f.delPiao("99");
        f.delPiao("100");

        f.updatePiao(1, checi, "北京", "上海", "软卧", 3, "2030-1-2", "", "", "改", 2, last);
        DataRow row = f.getDEpiao(100, 1).Table.Select("lastid='" + last + "'").Single();
        Assert.Equal(new object[] { "软卧", 3, "改" }, new[] { row["xibie"], row["piaoNum"], row["memo"] });
        f.delPiao(last);
        Assert.Empty(f.getDEpiao(100, 1).Table.Select("lastid='" + last + "'"));
        f.addPiao(0, checi, "北京", "上海", "硬座", 1, "2030-1-3", "", "", "", 2, last);
        // delPiaoID removes by the row id, where delPiao removes by lastid.
        f.delPiaoID(f.getDEpiao(100, 0).Table.Select("lastid='" + last + "'").Single()["id"].ToString());
        Assert.Empty(f.getDEpiao(100, 0).Table.Select("lastid='" + last + "'"));
    }

    [Fact]
    public void TicketCollectorStoresTheRemotePostsAndDropsTheMissingOnes()
    {
        int first = new Random().Next(100000, 900000);
        string folder = Path.Combine(Site.Repository, "run/remote/piao.example");
        Directory.CreateDirectory(folder);
        string post = File.ReadAllText(Path.Combine(baseFolder, "piao.htm"));
        // The remote pages are files under run/remote/piao.example named after the request path
        // and query; first+1 is the same post turned into a 求购 post for K2.
        File.WriteAllBytes(Path.Combine(folder, "show.asp?id=" + first), Encoding.GetEncoding("gb2312").GetBytes(post));
        File.WriteAllBytes(Path.Combine(folder, "show.asp?id=" + (first + 1)), Encoding.GetEncoding("gb2312").GetBytes(post.Replace("[转让]", "[求购]").Replace("K1", "K2")));
        var f = new fubu();
        // first+2 is stored locally as a type 0 post but has no remote page, and the collector
        // must drop it.
        f.addPiao(0, "K9", "北京", "上海", "硬座", 1, "2030-1-4", "", "", "", 0, (first + 2).ToString());

        // From the start id, the collector must store first as a type 0 post with the fields of
        // piao.htm, first+1 as a type 1 post, and write the page of first under its 2030-1-5
        // folder.
        Assert.True(f.piaocaiji(first.ToString(), "http://piao.example/show.asp?id="));
        DataRow sold = f.getDEpiao(100, 0).Table.Select("lastid='" + first + "'").Single();
        Assert.Equal(new object[] { "K1", "北京", "上海", "硬卧", 2, "2030-1-5", "北京", "电话123" },
            new[] { "checi", "chufazhan", "daodazhan", "xibie", "piaoNum", "fadate", "nowcity", "memo" }.Select(k => sold[k]));
        Assert.Single(f.getDEpiao(100, 1).Table.Select("lastid='" + (first + 1) + "' and checi='K2'"));
        Assert.Empty(f.getDEpiao(100, 0).Table.Select("lastid='" + (first + 2) + "'"));
        Assert.True(File.Exists(Path.Combine(baseFolder, "epiao/2030-1-5/" + first + ".html")));
    }

    [Fact]
    public void OfficialSiteClassesAndPagesAreManaged()
    {
        var classes = new gw_class();
        var sites = new gw_content();
        string name = "类" + Unique();
        // GWCLASS_INSERT takes a name, a number, a template page and a parent class id, 0 for a
        // top-level class.
        classes.GWCLASS_INSERT(name, "1", "gwruanjian.htm", "0");
        string id = classes.GWAllCLASS_List().Table.Select("classname='" + name + "'").Single()["class_id"].ToString();
        classes.GWCLASS_INSERT(name + "子", "2", "", id);
        DataRow child = classes.GWAllCLASS_List().Table.Select("classname='" + name + "子'").Single();
        // A child class reports its parent's name as funame, and GWCLASS_List leaves the child
        // out.
        Assert.Equal(name, child["funame"]);
        Assert.Contains(name, Column(classes.GWCLASS_List(), "classname"));
        Assert.DoesNotContain(name + "子", Column(classes.GWCLASS_List(), "classname"));
        classes.GWCLASS_DELETE(child["class_id"].ToString());
        classes.GWCLASS_UPDATE(id, name + "改", "1", "gwruanjian.htm", "0");
        Assert.Equal(name + "改", sites.GetClassName(id));
        Assert.Single(sites.getGWCLass(id));
        Assert.Contains(name + "改", Column(sites.GWClass_List(), "className"));

        sites.GWContent_INSERT("测试官网", "www.rallanix.cn/gw", "", "800-1", "", "简介", "工具一 www.a.cn\r\n工具二 b.cn\r\n工具三 ", id, "0");
        DataRow site = sites.getGWContentList(id).Table.Rows[0];
        string gw = site["id"].ToString();
        Assert.Equal("http://www.rallanix.cn/gw", site["gw_url"]);
        Assert.Contains(gw, Column(sites.GWContent_List(), "id").Select(x => x.ToString()));
        Assert.Single(sites.GWContent_List("gw_classid=" + id, "id", "10", "1"));
        Assert.Contains("<a href=http://www.rallanix.cn/gw target=_blank >测试官网</a><br />简介", sites.getGongju(id));
        sites.GWContent_UpdateCount(gw);
        // gw_count goes from 0 to 1 for the new site.
        Assert.Equal(1, sites.getAllContent(id)[0]["gw_count"]);

        sites.ContentShengCheng(id);
        // The file name is the pinyin of the site name, ceshiguanwang for 测试官网, then _ and the
        // site id.
        string page = File.ReadAllText(Path.Combine(baseFolder, "g/ceshiguanwang_" + gw + ".html"));
        Assert.Contains("<title>测试官网官网_" + name + "改</title>", page);
        Assert.Contains("<p>测试官网售后维修电话:800-1</p>", page);
        Assert.Contains("<li><a href=\"http://www.a.cn\">工具一</a></li>\n  <li><a href=\"http://b.cn\">工具二</a></li>\n  <li><a href=\"\">工具三</a></li>", page);

        sites.GWContent_Update("测试官网", "https://b.cn", "", "", "", "新简介", "", id, gw);
        Assert.Equal(new object[] { "https://b.cn", "新简介" }, new[] { sites.getAllContent(id)[0]["gw_url"], sites.getAllContent(id)[0]["gw_memo"] });

        // Classes are added until the ids reach 8, because the next site is stored under class 8
        // by number.
        while (Convert.ToInt32(db.ExecuteScalar("select max(class_id) from gw_class")) < 8)
            classes.GWCLASS_INSERT(Unique(), "9", "gwmeirong.htm", "0");
        sites.GWContent_INSERT("网" + Unique(), "a.cn", "", "", "", "", "", "8", "0");
        // In the site: outside ASP.NET, Mono's HttpUtility.UrlEncode leaves WebConfigurationManager without the test's connection string.
        Site.Job("job=gwtemp");
        // After gwtemp, every site of class 8 must have a gw_other holding a Tieba link with a
        // %-encoded name.
        Assert.All(Column(sites.getAllContent("8"), "gw_other"), other => Assert.Contains("贴吧 http://tieba.baidu.com/f?kw=%", (string)other));

        sites.GWContent_INSERT("测试官网二", "b.cn", "", "", "", "", "", id, "0");
        // With id desc and one row per page, page 2 is gw and page 1 the newer 测试官网二, which is
        // deleted next.
        Assert.Equal(gw, sites.GWContent_List("gw_classid=" + id, "id desc", "1", "2")[0]["id"].ToString());
        sites.GWContent_Del(sites.GWContent_List("gw_classid=" + id, "id desc", "1", "1")[0]["id"].ToString());
        sites.GWContent_Del(gw);
        Assert.Equal(0, sites.getGWContentList(id).Count);
    }

    [Fact]
    public void DreamsAndGuestbook()
    {
        string dream = "梦见" + Unique();
        Sql("insert into zhougongjiemeng (zdream, zcontent) values ('" + dream + "', '吉')");
        var j = new jiemeng();
        // The dream is stored with 梦见 in front, and searching without it still finds its content.
        Assert.Equal("吉", j.getContentByName(dream.Substring(2)));
        // A miss echoes the query inside a span, with & HTML-encoded.
        Assert.Equal("没有找到<span class='redb'>猫&amp;狗</span>的相关解释", j.getContentByName("猫&狗"));
        string id = db.ExecuteScalar("select id from zhougongjiemeng where zdream='" + dream + "'").ToString(), name;
        Assert.Equal("吉", j.getContentByid(id, out name));
        Assert.Equal(dream, name);

        var book = new liuyanben();
        string text = Unique();
        book.liuyan_INSERT(text, "qq", "a.cn");
        DataRow row = book.liuyan_List().Table.Select("ly_content='" + text + "'").Single();
        // ly_time comes back typed as DateTime, not as text.
        Assert.IsType<DateTime>(row["ly_time"]);
        book.liuyan_DELETE(row["ly_ID"].ToString());
        Assert.Empty(book.liuyan_List().Table.Select("ly_content='" + text + "'"));
    }

    [Fact]
    public void MobileSegmentsAreStoredUpdatedAndFound()
    {
        var v3 = new Mobile();
        var v4 = new COM.CYVEVEX.DB.Mobile();
        foreach (var (insert, query, text, last) in new (Action<string, string, string, string>, Func<string, DataView>, Func<string, string>, Func<string>)[]
            { (v3.Mobile_Insert, v3.QueryMobile, v3.GetQueryMobile, v3.getLastHaoduan), (v4.Mobile_Insert, v4.QueryMobile, v4.GetQueryMobile, v4.getLastHaoduan) })
        {
            string segment = new Random().Next(1300000, 1399999).ToString();
            insert(segment, "江苏", "南京", "全球通");
            // GetQueryMobile gives province and city joined by a space.
            Assert.Equal("江苏 南京", text(segment));
            insert(segment, "江苏", "苏州", "神州行");
            // Inserting the same segment again replaces its city and card type.
            Assert.Equal(new object[] { "苏州", "神州行" }, new[] { query(segment)[0]["city"], query(segment)[0]["cardtype"] });
            Assert.Equal("没有找到", text("1"));
            // The separator before 时间 is the ideographic space U+3000.
            Assert.StartsWith("最近一次采集的号段：" + segment + "\u3000时间：", last());
        }
    }

    [Fact]
    public void IdCardRegionsAreFound()
    {
        // The 32 rows are cleared first, so the province has exactly one city and the city one
        // district: 32, 3201 and 320102.
        Sql("delete from t_shenfenzhen where sfid like '32%'", "insert into t_shenfenzhen (sfid, sfprov) values ('32', '江苏省')",
            "insert into t_shenfenzhen (sfid, sfprov) values ('3201', '南京市')", "insert into t_shenfenzhen (sfid, sfprov) values ('320102', '玄武区')");
        var v3 = new shenfenzheng();
        var v4 = new COM.CYVEVEX.DB.shenfenzheng();
        foreach (var (info, cities, areas) in new (Func<string, string>, Func<string, Tuple<DataView, string>>, Func<string, Tuple<DataView, string, string>>)[]
            {
                (v3.getSFZinfo, s => { string p; var d = v3.getSciyt(s, out p); return Tuple.Create(d, p); }, s => { string c, p; var d = v3.getSfArea(s, out c, out p); return Tuple.Create(d, c, p); }),
                (v4.getSFZinfo, s => { string p; var d = v4.getSciyt(s, out p); return Tuple.Create(d, p); }, s => { string c, p; var d = v4.getSfArea(s, out c, out p); return Tuple.Create(d, c, p); }),
            })
        {
            // Each pass uses one library: getSFZinfo names a code, getSciyt lists a province's
            // cities and names it, and getSfArea lists a city's districts and names the city and
            // province.
            Assert.Equal("南京市", info("3201"));
            Assert.Equal("抱歉，没有查到", info("99"));
            var city = cities("32");
            Assert.Equal("江苏省", city.Item2);
            Assert.Equal(new object[] { "3201" }, Column(city.Item1, "sfid"));
            var area = areas("3201");
            Assert.Equal(new[] { "南京市", "江苏省" }, new[] { area.Item2, area.Item3 });
            Assert.Equal(new object[] { "320102" }, Column(area.Item1, "sfid"));
        }
    }

    [Fact]
    public void TrafficViolationLinksAreManaged()
    {
        var w = new weizhang();
        string prov = "省" + Unique(), id = Province(prov), name;
        w.weizhang_INSERT("省" + Unique(), "wz.cn", "南京");
        w.weizhang_INSERT(prov, "wz.cn", "南京");
        DataView links = w.getWeiZhangInfo(id, out name);
        Assert.Equal(prov, name);
        Assert.Equal(new object[] { "http://wz.cn" }, Column(links, "wzurl"));
        w.weizhang_INSERT(prov, "wz.cn", "无锡");
        var wids = Column(w.GetWZ_List("provname='" + prov + "'", "id", "10", "1"), "id");
        // Ordered by id at one row per page, page 2 is the second link, the one for 无锡, which is
        // deleted next.
        Assert.Equal(wids[1], w.GetWZ_List("provname='" + prov + "'", "id", "1", "2")[0]["id"]);
        w.weizhang_Del(wids[1].ToString());
        string wid = wids[0].ToString();
        w.weizhang_Update(prov, "http://wz2.cn", "苏州", wid);
        Assert.Equal(new object[] { "苏州" }, Column(w.getWeiZhangInfo(id, out name), "cityname"));
        w.weizhang_Del(wid);
        // An empty order still lists by the filter; after both deletes the province has no links.
        Assert.Equal(0, w.GetWZ_List("provname='" + prov + "'", "", "10", "1").Count);
    }

    [Fact]
    public void NameAnalysisDictionaryAndSearchHistory()
    {
        string u = Unique();
        // The table name 81 is bracket-quoted because it starts with a digit.
        Sql("insert into bihua (cname) values ('" + u + "龙')", "insert into [81] (num, title) values (81, '" + u + "')", "insert into sancai (title) values ('" + u + "')",
            "insert into zidian (bushou, hanzi) values ('" + u.Substring(0, 4) + "', '" + u.Substring(4) + "')");
        var x = new xingming();
        // getBihua returns the bihua row id of the name, and 0 when the name is unknown or empty.
        Assert.Equal(Convert.ToInt32(db.ExecuteScalar("select id from bihua where cname='" + u + "龙'")), x.getBihua(u + "龙"));
        Assert.Equal(0, x.getBihua("无" + u));
        Assert.Equal(0, x.getBihua(""));
        Assert.Contains(u, Column(x.getWuGe(81), "title"));
        Assert.Single(x.getSancai(u));
        var z = new zidian();
        // u is split into four characters of bushou and four of hanzi, and each is looked up by
        // the other.
        Assert.Equal(u.Substring(4), z.getPb(u.Substring(0, 4))[0]["hanzi"]);
        Assert.Equal(u.Substring(0, 4), z.gethz(u.Substring(4))[0]["bushou"]);

        var h = new COM.CYVEVEX.DB.CHistroy();
        h.addC(u);
        h.addC(u);
        // Adding the same text twice keeps one row whose count is 2.
        Assert.Equal(2, h.getCData().Table.Select("content='" + u + "'").Single()["ccount"]);
    }

    [Fact]
    public void AdministrativeDivisionsAreFoundAndDescribed()
    {
        // 99 becomes a province with a city 9901 that has 市辖区 and 某区, and a group 9902 named
        // 省直辖县级行政单位 whose county 990201 is marked provzhixia=1.
        Sql("delete from xzqh where xzid like '99%'", "insert into xzqh (xzid, xzname) values ('99', '某省')", "insert into xzqh (xzid, xzname) values ('9901', '某市')",
            "insert into xzqh (xzid, xzname) values ('9902', '省直辖县级行政单位')", "insert into xzqh (xzid, xzname, provzhixia) values ('990201', '某县', 1)",
            "insert into xzqh (xzid, xzname) values ('990101', '市辖区')", "insert into xzqh (xzid, xzname) values ('990102', '某区')");
        var x = new xzqh();
        string prov, city;
        // Listing the province gives the city and, in place of the 9902 group, its county 990201.
        Assert.Equal(new object[] { "9901", "990201" }, Column(x.getSciyt("99", out prov), "xzid"));
        Assert.Equal("某省", prov);
        // The city's 市辖区 row 990101 is left out of its districts.
        Assert.Equal(new object[] { "990102" }, Column(x.getSfArea("9901", out city, out prov), "xzid"));
        Assert.Equal(new[] { "某市", "某省" }, new[] { city, prov });
        // UpdateGaiKuang takes the overview, the description and the code; getSfxian returns them
        // with the district's city and province names.
        x.UpdateGaiKuang("概况", "简介", "990102");
        DataRow area = x.getSfxian("990102").Table.Rows[0];
        Assert.Equal(new object[] { "某区", "简介", "概况", "某市", "某省" }, new[] { area["xzname"], area["xzqhcontent"], area["gaikuang"], area["cityname"], area["provname"] });
    }

    [Fact]
    public void PostcodesAndAreaCodesAreFound()
    {
        string provName = "省" + Unique(), prov = Province(provName), city = "城" + Unique().Substring(0, 3), town = "镇" + Unique();
        var random = new Random();
        string zip = random.Next(100000, 999999).ToString(), quhao = random.Next(1000, 9999).ToString();
        Sql("insert into t_weather (city, prov, zipcode, quhao) values ('" + city + "', " + prov + ", '" + zip + "', '" + quhao + "')",
            "insert into ZIPCODE (address, zip, city, province) values ('" + town + "', '990002', '" + city + "', " + prov + ")");
        var y = new youbian();
        int type;
        // The query is the city with 市 added, which the stored name lacks, and it still matches;
        // type is 1 for this city query and 0 for the town below, and oth holds the area code.
        Assert.Equal(quhao, y.getYbInfo(city + "市", out type)[0]["oth"]);
        Assert.Equal(1, type);
        Assert.Equal("990002", y.getYbInfo(town, out type)[0]["zip"]);
        Assert.Equal(0, type);
        // A postcode or an area code finds the weather row of its city, with the province name
        // joined in.
        Assert.Equal(provName, y.getYbInfo(zip, out type)[0]["provicename"]);
        Assert.Equal(city, y.getYbInfo(quhao, out type)[0]["city"]);
        string name, cityName, cityQuhao, cityZip;
        string cityId = y.getPcity(prov, out name)[0]["id"].ToString();
        Assert.Equal(provName, name);
        // getCityZip gives the province, city, area code and postcode by out parameters and lists
        // the city's ZIPCODE rows, whose oth is the address.
        var zips = y.getCityZip(prov, cityId, out name, out cityName, out cityQuhao, out cityZip);
        Assert.Equal(new[] { provName, city, quhao, zip }, new[] { name, cityName, cityQuhao, cityZip });
        Assert.Equal(new object[] { town }, Column(zips, "oth"));
        // One instance, one parameter list: the procedure after the table call gets only these two.
        var prams = new[] { new System.Data.SqlClient.SqlParameter("@cityid", cityId), new System.Data.SqlClient.SqlParameter("@provid", prov) };
        var data = new DataAccess();
        data.dataTable("ybchaxun", prams);
        var ds = new DataSet();
        // SqlClient lets a SqlParameter belong to one command's collection at a time, so this
        // second call works only if the first one gave the parameters back.
        data.ExecutePorcedure("ybchaxun", prams, ref ds);
        Assert.Equal(town, ds.Tables[0].Rows[0]["oth"]);
    }

    [Fact]
    public void StaticHelperRunsStatementsOnSqlServer()
    {
        string u = Unique();
        var param = new System.Data.SqlClient.SqlParameter("@name", u);
        // Executenonquery returns the 1 row inserted.
        Assert.Equal(1, Mydatatwo.Executenonquery("insert into CHistroy (content) values (@name)", CommandType.Text, new IDataParameter[] { param }));
        // Executescalar gives text, and ccount, which the insert did not set, reads back as "1".
        Assert.Equal("1", Mydatatwo.Executescalar("select ccount from CHistroy where content='" + u + "'", CommandType.Text));
        Assert.Equal(u, COM.CYVEVEX.DB.Mydatatwo.Executetable("select content from CHistroy where content='" + u + "'", CommandType.Text).Rows[0][0]);
        Assert.Equal(u, COM.CYVEVEX.DB.Mydatatwo.Executedataset("select content from CHistroy where content='" + u + "'", CommandType.Text).Tables[0].Rows[0][0]);
        // A batch of an update and a select returns the select's value, 2 after one increment.
        Assert.Equal("2", Mydatatwo.Executescalar("update CHistroy set ccount=ccount+1 where content='" + u + "'; select ccount from CHistroy where content='" + u + "'", CommandType.Text));
        // One parameter is used twice in the same statement.
        Assert.Equal("3", Mydatatwo.Executescalar("update CHistroy set ccount=ccount+1 where content=@name; select ccount from CHistroy where content=@name", CommandType.Text,
            new IDataParameter[] { new System.Data.SqlClient.SqlParameter("@name", u) }));
        // Each call has its own connection: one left open by a reader, or by a failed reader, is not another call's.
        using (var reader = Mydatatwo.Executereader("select content from CHistroy where content='" + u + "'", CommandType.Text))
        {
            Assert.True(reader.Read());
            Assert.Equal(u, reader[0]);
            Assert.Equal("3", Mydatatwo.Executescalar("select ccount from CHistroy where content='" + u + "'", CommandType.Text));
        }
        // A failing reader throws, and the next call below must still answer.
        Assert.ThrowsAny<Exception>(() => COM.CYVEVEX.DB.Mydatatwo.Executereader("select x from no_such_table", CommandType.Text));
        Assert.Equal("3", COM.CYVEVEX.DB.Mydatatwo.Executescalar("select ccount from CHistroy where content='" + u + "'", CommandType.Text));
    }
}
