/*
 * Serves a train timetable query page: Page_Load reads a query type and its parameters from
 * QueryString, checks them with Jscript.throwMessage, and hands off to one handler per type.
 * Station-to-station queries use TrainInfo to build either an HTML timetable or, when either name
 * fails StringUtil.IsChina, a radio-button form for choosing stations. Train-number and station
 * queries redirect to a static page when the lookup is unambiguous, or otherwise write a message
 * or list into s_content. Results are remembered in cookies through writeCook, and BindGrid passes
 * the station-pair link to the shared zhuangtai instance.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COM.CYVEVEX.COMP;
using COM.CYVEVEX.DB;
using CN.RALLANIX.DB;


public partial class queryzhan : System.Web.UI.Page
{
    /// <summary>
    /// Departure station text from the query string. It is protected so the page markup can reach
    /// it, and it is set in Page_Load before BindGrid reads it.
    /// </summary>
    protected string chufa = string.Empty;

    protected string zhongdian = string.Empty;

    /// <summary>
    /// HTML fragment built by the handlers. It stays empty when the query type is null or
    /// unrecognised, and for the querypiao branch, which only validates its input.
    /// </summary>
    protected string s_content = string.Empty;

    protected void Page_Load(object sender, EventArgs e)
    {
        // A null type ends processing with no content. Any value not matched below also falls
        // through every branch and leaves s_content empty.
        string qyerytype = QueryString.GetQyeryType;
        if (qyerytype == null)
        {
            return;
        }
        if (qyerytype.Equals("queryzhanzhan"))
        {
            this.chufa = QueryString.GetChufa;

            this.zhongdian = QueryString.GetZhongdian;

            if (this.chufa == null || this.chufa.Length <= 0)
            {
                Jscript.throwMessage("出发站不能为空");
            }
            if (this.zhongdian == null || this.zhongdian.Length <= 0)
            {
                Jscript.throwMessage("到达站不能为空");
            }
            // The comparison is exact and case-sensitive, so the same station written in two
            // different forms passes this check.
            if (this.chufa.Equals(this.zhongdian))
            {
                Jscript.throwMessage("出发站和到达站不能一样");
            }
            this.BindGrid();
        }
        else if (qyerytype.Equals("querypiao"))
        {
            // These checks are the same as in the queryzhanzhan branch, but BindGrid is not
            // called, so no content is built.
            this.chufa = QueryString.GetChufa;

            this.zhongdian = QueryString.GetZhongdian;
            if (this.chufa == null || this.chufa.Length <= 0)
            {
                Jscript.throwMessage("出发站不能为空");
            }
            if (this.zhongdian == null || this.zhongdian.Length <= 0)
            {
                Jscript.throwMessage("到达站不能为空");
            }
            if (this.chufa.Equals(this.zhongdian))
            {
                Jscript.throwMessage("出发站和到达站不能一样");
            }
        }
        else if (qyerytype.Equals("querycheci"))
        {
            string checi = QueryString.GetCheci;

            // A train number must have at least two characters; null, empty and one-character
            // values are rejected.
            if (checi == null || checi.Length < 2)
            {
                Jscript.throwMessage("车次编号有误");
            }
            this.RedirectCheci(checi);
        }
        else if (qyerytype.Equals("querychezhan"))
        {
            string chezhanName = QueryString.GetCheZhan;

            if (chezhanName == null || chezhanName.Length <= 0)
            {
                Jscript.throwMessage("车站不能为空");
            }
            this.RedirectZhan(chezhanName);
        }
    }

    /// <summary>
    /// Looks up the train lines matching checi. No match writes a not-found message; exactly one
    /// match sets cookies and redirects; several matches write a linked list into s_content.
    /// </summary>
    private void RedirectCheci(string checi)
    {
        TrainInfo ti = new TrainInfo();
        DataView checiInfo = ti.getCheciID(checi);
        if (checiInfo.Count <= 0)
        {
            this.s_content = "没有查询到<span class='redb'>" + HttpUtility.HtmlEncode(checi) + "</span>这个车次";
            return;
        }
        // i is declared outside the loop so that afterwards it holds the row count; the i == 1
        // check below therefore means exactly one match.
        int i = 0;
        string onlyonecheci = null;
        StringBuilder sb = new StringBuilder("名称中含有<span class='redb'>" + HttpUtility.HtmlEncode(checi) + "</span>的列车车次<br/>");
        for (i = 0; i < checiInfo.Count; ++i)
        {
            // Slashes are replaced so the id can be used as a file name: "K1/K2" becomes "K1-K2"
            // and links to /checi/K1-K2.html.
            string encodecheci = checiInfo[i]["lineid"].ToString().Replace("/", "-");
            if (i == 0)
            {
                onlyonecheci = encodecheci;
            }
            sb.Append("<a href='/checi/" + encodecheci + ".html'>" + checiInfo[i]["lineid"] + "次 " + checiInfo[i]["shifa"] + "--" + checiInfo[i]["zhongdian"] + "</a> " + checiInfo[i]["traintype"] + "<br/>");
        }
        if (i == 1)
        {
            // Two cookies are written: one named after the train itself that holds a ready-made
            // link, and a fixed "cc" cookie holding the last single-match train.
            this.writeCook(onlyonecheci, "<a href='/checi/" + onlyonecheci + ".html'>" + onlyonecheci + "次</a>");

            this.writeCook("cc", onlyonecheci);

            Response.Redirect("/checi/" + onlyonecheci + ".html");
            return;
        }
        this.s_content = sb.ToString();
    }

    /// <summary>
    /// Resolves a station name to its id. A missing or empty id writes a not-found message;
    /// otherwise the name is remembered and the request is redirected to the station page.
    /// </summary>
    private void RedirectZhan(string zhanName)
    {
        string zhanId = string.Empty;
        TrainInfo ti = new TrainInfo();
        zhanId = ti.getZhanID(zhanName);
        if (zhanId == null || zhanId.Length <= 0)
        {
            this.s_content = "没有查询到<span class='redb'>" + HttpUtility.HtmlEncode(zhanName) + "</span>这个车站";
            return;
        }
        // The cookie stores name and id joined by a hyphen, e.g. name "X" with id "12" gives
        // "X-12".
        this.writeCook("cz", zhanName + "-" + zhanId);
        Response.Redirect("/chezhan/" + zhanId + ".html");
    }

    /// <summary>
    /// Chinese input yields a single radio for that name. Any other input is treated as pinyin, and
    /// one radio is emitted for each matching area name, so an unmatched value returns an empty
    /// string. Each radio carries checked, and browsers keep only the last checked radio in a group
    /// selected.
    /// </summary>
    private string getRadios(string zhan, string radioname)
    {
        string radios = "";
        if (StringUtil.IsChina(zhan))
        {
            radios = "<input type='radio' name='" + radioname + "' value='" + HttpUtility.HtmlEncode(zhan) + "' checked>" + HttpUtility.HtmlEncode(zhan);
        }
        else
        {
            TrainInfo ti = new TrainInfo();
            DataView dvArea = ti.getDAreaNameByPinyin(zhan);
            for (int i = 0; i < dvArea.Count; ++i)
            {
                radios = radios + "<input type='radio' name='" + radioname + "' value='" + dvArea[i]["area_name"] + "' checked>" + dvArea[i]["area_name"] + "<br/>";
            }
        }
        return radios;
    }

    /// <summary>
    /// Returns the travel time and, through newComeTime, the arrival time with a day label. Each
    /// day label becomes a date via getDate, and the day difference chooses the prefix: 1 gives the
    /// next-day label, 2 to 5 the third- to sixth-day labels, and 0 or anything else none.
    /// </summary>
    private string jisuanZhanZhanProcTime(string Comeriqi, string Goriqi, string comeTime, string goTime, out string newComeTime)
    {
        int riqidiff;
        string goDate = this.getDate(Goriqi);
        string comeDate = this.getDate(Comeriqi);
        riqidiff = StringUtil.DateDiffDay(Convert.ToDateTime(goDate), Convert.ToDateTime(comeDate));
        switch (riqidiff)
        {
            case 0: newComeTime = comeTime;
                break;
            case 1: newComeTime = "次日" + comeTime;
                break;
            case 2: newComeTime = "第3日" + comeTime;
                break;
            case 3: newComeTime = "第4日" + comeTime;
                break;
            case 4: newComeTime = "第5日" + comeTime;
                break;
            case 5: newComeTime = "第6日" + comeTime;
                break;
            default: newComeTime = comeTime;
                break;
        }
        // Each timestamp is built by joining a getDate date, which ends in a space, to the time
        // text, so both times must parse with Convert.ToDateTime.
        return StringUtil.DateDiff(Convert.ToDateTime(comeDate + goTime), Convert.ToDateTime(goDate + comeTime));
    }

    /// <summary>
    /// Maps each day label to a fixed date, one day apart in order, so that only the differences
    /// between them matter. Unrecognised labels, including empty ones, map to the earliest date.
    /// </summary>
    private string getDate(string riqi)
    {
        string retDate;
        switch (riqi)
        {
            case "次日": retDate = "2007-5-23 ";
                break;
            case "第3日": retDate = "2007-5-24 ";
                break;
            case "第4日": retDate = "2007-5-25 ";
                break;
            case "第5日": retDate = "2007-5-26 ";
                break;
            case "第6日": retDate = "2007-5-27 ";
                break;
            default: retDate = "2007-5-22 ";
                break;
        }
        return retDate;
    }

    /// <summary>
    /// For two Chinese names, renders the timetable of direct trains plus the title and meta tags;
    /// otherwise renders a form for choosing the exact stations.
    /// </summary>
    private void BindGrid()
    {
        string procTime, comeRiqi, lieURL, lineInfoTitleStr;
        if (StringUtil.IsChina(this.chufa) && StringUtil.IsChina(this.zhongdian))
        {
            TrainInfo ti = new TrainInfo();
            DataView lineList = ti.getDZhanZhanInfo(this.chufa, this.zhongdian);
            if (lineList.Count <= 0)
            {
                this.s_content = "没有查询到从<span class='redb'>" + HttpUtility.HtmlEncode(this.chufa) + "</span>到<span class='redb'>" + HttpUtility.HtmlEncode(this.zhongdian) + "</span>直达车";
                return;
            }
            StringBuilder lieList = new StringBuilder("<table border='0' bgcolor='#aaddff' cellspacing='1' cellpadding='0' width='100%' align='center'>");
            lieList.Append("<tr bgcolor='#f1f1f1'> ");
            lieList.Append("<th align='center' height='21'>车次</td>");
            lieList.Append("<th align='center' height='21'>火车类型</td>");
            lieList.Append("<th align='center' height='21'>出发站</td>");

            lieList.Append("<th align='center' height='21'>开车时间</td>");
            lieList.Append("<th align='center' height='21'>到达站</td>");
            lieList.Append("<th align='center' height='21'>到达时间</td>");
            lieList.Append("<th align='center' height='21'>用时</td>");
            lieList.Append("<th align='center' height='21'>里程(公里)</td></tr>");
            for (int i = 0; i < lineList.Count; ++i)
            {
                // In each row, c-prefixed columns fill the departure cells and z-prefixed columns
                // the arrival cells. comeRiqi receives the labelled arrival time and is reset to
                // null at the end of the row.
                procTime = this.jisuanZhanZhanProcTime(lineList[i]["ccomeriqi"].ToString(), lineList[i]["zcomeriqi"].ToString(), lineList[i]["cometime"].ToString(), lineList[i]["gotime"].ToString(), out comeRiqi);

                // The link starts with "checi/" without a leading slash, so it resolves relative
                // to this page's path, unlike the /chezhan/ links.
                lieURL = lineList[i]["lineid"].ToString().Replace("/", "-");

                lieURL = "checi/" + lieURL;

                // A seqNumber of 1 shows the departure station with the bold first label; any
                // other value shows the second label.
                lineInfoTitleStr = Convert.ToInt32(lineList[i]["seqNumber"]) == 1 ? lineList[i]["carea_name"] + "<strong>(始发车)</strong>" : lineList[i]["carea_name"] + "(过路车)";

                lieList.Append("<tr bgcolor='#ffffff' onMouseOver=\" this.bgColor='#eeeeee';\" onMouseOut=\"this.bgColor='#ffffff';\">");

                lieList.Append("<td align='center' height='21'><a href='" + lieURL + ".html' target='_blank'>" + lineList[i]["lineid"] + "</a></td>");

                lieList.Append("<td align='center' height='21'>" + lineList[i]["traintype"] + "</td>");

                lieList.Append("<td align='center' height='21'><a href='/chezhan/" + lineList[i]["cid"] + ".html'  target='_blank'>" + lineInfoTitleStr + "</a></td>");

                lieList.Append("<td align='center' height='21'>" + lineList[i]["gotime"] + "</td>");

                lieList.Append("<td align='center' height='21'><a href='/chezhan/" + lineList[i]["zid"] + ".html'  target='_blank'>" + lineList[i]["zarea_name"] + "</a></td>");

                lieList.Append("<td align='center' height='21'>" + comeRiqi + "</td>");

                lieList.Append("<td align='center' height='21'>" + procTime + "</td>");

                // The distance is the difference of the two cumulative kilometre values, e.g. 1200
                // - 300 gives 900.
                lieList.Append("<td align='center' height='21'>" + (Convert.ToInt32(lineList[i]["zprockilo"]) - Convert.ToInt32(lineList[i]["cprockilo"])) + "</td>");
                lieList.Append("</tr>");
                comeRiqi = null;
            }
            lieList.Append("</table><br />");
            // Offers the reverse route by swapping the two stations. The stations are URL-encoded
            // in the query string and HTML-encoded in the visible text.
            lieList.Append("<a href=/liecheshikebiao.aspx?chufa=" + Server.UrlEncode(this.zhongdian) + "&zhongdian=" + Server.UrlEncode(this.chufa) + "&qyerytype=queryzhanzhan ><span class='redb'>" + HttpUtility.HtmlEncode(this.zhongdian) + "</span>到<span class='redb'>" + HttpUtility.HtmlEncode(this.chufa) + "</span>列车时刻表</a>");

            // The same link, in the original direction, is passed to the shared zhuangtai instance
            // through Datain.
            zhuangtai zt = zhuangtai.getInstance();

            zt.Datain("<a href=/liecheshikebiao.aspx?chufa=" + Server.UrlEncode(this.chufa) + "&zhongdian=" + Server.UrlEncode(this.zhongdian) + "&qyerytype=queryzhanzhan title='" + HttpUtility.HtmlEncode(this.chufa) + "至" + HttpUtility.HtmlEncode(this.zhongdian) + "列车时刻表' >" + HttpUtility.HtmlEncode(this.chufa) + "到" + HttpUtility.HtmlEncode(this.zhongdian) + "</a>");

            // The "zz" cookie stores the pair joined by a hyphen, e.g. "A-B".
            this.writeCook("zz", this.chufa + "-" + this.zhongdian);

            this.s_content = lieList.ToString();

            lieList = null;

            // The title and meta tags are only added when results exist. Page.Header is non-null
            // only when the page head runs at server.
            this.Page.Title = this.chufa + "到" + this.zhongdian + "列车时刻表_列车时刻表_去查查";

            HtmlMeta description = new HtmlMeta();

            description.Name = "Description";

            description.Content = this.chufa + "到" + this.zhongdian + "列车时刻表";

            this.Page.Header.Controls.Add(description);

            HtmlMeta keywords = new HtmlMeta();

            keywords.Name = "keywords";

            keywords.Content = this.chufa + "," + this.zhongdian + ",列车时刻表,火车查询 ";

            this.Page.Header.Controls.Add(keywords);
        }
        else
        {
            // The form has an empty action, so it posts back to this page. It carries the radio
            // groups chufa and zhongdian and a hidden queryzhanzhan type.
            StringBuilder lieList = new StringBuilder("<table border='0'  cellspacing='1' cellpadding='0' width='75%' align='center'>");
            lieList.Append("<form name='form1' method='post' action=''>");
            lieList.Append("<tr align='center'> <td colspan='2' height='20'>请确认您要查询的车站<br><br></td></tr>");
            lieList.Append("<tr  align='center' valign='top'> ");
            lieList.Append(" <td width='50%' height='30'><font color='#FF0000'>出发站：</font><br>");
            lieList.Append(this.getRadios(this.chufa, "chufa") + "</td>");
            lieList.Append(" <td width='50%' height='30'><font color='#FF0000'>到达站：</font><br>");
            lieList.Append(this.getRadios(this.zhongdian, "zhongdian") + "</td></tr>");

            lieList.Append("<tr align='center'> ");
            lieList.Append("<td colspan='2'>");
            lieList.Append("<br><input type='submit' size='8' style='width:80px' name='Submit' value='确定'>");
            lieList.Append("<input type='hidden' name='qyerytype' value='queryzhanzhan' />");
            lieList.Append("</td>  </tr>  </form></table><br/>");
            this.s_content = lieList.ToString();
        }
    }

    /// <summary>
    /// A null value writes nothing. Otherwise the value is URL-encoded, the name is used as given,
    /// and the cookie expires 360 days from now.
    /// </summary>
    private void writeCook(string name, string value)
    {
        if (value == null)
        {
            return;
        }
        HttpCookie cookie = new HttpCookie(name, HttpUtility.UrlEncode(value));
        cookie.Expires = DateTime.Now.AddDays(360.0);
        Response.Cookies.Add(cookie);
    }
}
