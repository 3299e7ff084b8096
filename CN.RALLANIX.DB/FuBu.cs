/*
 * Stores ticket transfer and purchase posts in the epiao table and writes one static HTML page per
 * post. piaocaiji fetches 100 consecutive numbered pages from a remote site, starting at a given
 * lastid, and cuts fields out of each page between fixed marker strings. A complete page goes to
 * addPiao, which updates or inserts the row and then always calls shengch to render the page from
 * a template. An incomplete page deletes any row stored under that number. getLastID returns the
 * highest numeric lastid stored for one source, and the read methods return top-N lists, upcoming
 * posts for a route, or a list with each post's page path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Security;

namespace CN.RALLANIX.DB
{
    /// <summary>
    /// 车票转让/求购信息
    /// </summary>
    public class fubu : DataAccess
    {
        #region "addPiao-添加车票信息"

        public void addPiao(int infoType, string checi, string chufazhan, string daodazhan, string xibie, int piaoNum, string fadate, string nowCity, string tel, string memo, int comefrom, string lastid)
        {
           
            // The duplicate test matches every listed column including lastid, but not nowCity,
            // tel or comefrom. An empty view means no identical row exists, so the else-branch
            // inserts.
            DataView dv = dataView("select '' from epiao where infotype="+infoType+" and checi='" + SqlSafe.Text(checi) + "' and chufazhan='" + SqlSafe.Text(chufazhan) + "' and daodazhan='" + SqlSafe.Text(daodazhan) + "' and xibie='" + SqlSafe.Text(xibie) + "' and piaonum=" + piaoNum + " and  fadate='" + SqlSafe.Text(fadate) + "' and [memo]='" + SqlSafe.Text(memo) + "' and lastid='" + SqlSafe.Text(lastid) + "'");
            if (dv.Count > 0)
            {
                // This runs only after an identical row was found, so it writes back the same
                // values. The filter is lastid alone, so it touches every row with that lastid
                // whatever its comefrom. nowcity, tel and comefrom are not written here.
                ExecuteSqlWithTransaction("update  epiao set infotype="+infoType+",checi='" + SqlSafe.Text(checi) + "',chufazhan='" + SqlSafe.Text(chufazhan) + "',daodazhan='" + SqlSafe.Text(daodazhan) + "',xibie='" + SqlSafe.Text(xibie) + "',piaonum=" + piaoNum + ",  fadate='" + SqlSafe.Text(fadate) + "',[memo]='" + SqlSafe.Text(memo) + "' where lastid='" + SqlSafe.Text(lastid) + "'");
            }
            else
            {
                // A post whose lastid already exists but whose fields differ also reaches this
                // insert, and gets its own row.
                ExecuteSqlWithTransaction("insert into epiao (infoType,checi,chufazhan,daodazhan,xibie,piaoNum,fadate,nowcity,tel,[memo],comefrom,lastid) values  ("+infoType+",'" + SqlSafe.Text(checi) + "','" + SqlSafe.Text(chufazhan) + "','" + SqlSafe.Text(daodazhan) + "','" + SqlSafe.Text(xibie) + "'," + piaoNum + ",'" + SqlSafe.Text(fadate) + "','" + SqlSafe.Text(nowCity) + "','" + SqlSafe.Text(tel) + "','" + SqlSafe.Text(memo) + "'," + comefrom + ",'" + SqlSafe.Text(lastid) + "')");

            }
            // The page is regenerated on both branches, so calling addPiao again refreshes the
            // file even when the row did not change.
            shengch(infoType, checi, chufazhan, daodazhan, xibie, piaoNum, fadate, nowCity, tel, memo, comefrom, lastid);
        }
        /// <summary>
        /// Runs the same UPDATE as addPiao's match branch, but unconditionally and without
        /// regenerating the page. The nowCity, tel and comefrom arguments are accepted but never
        /// written.
        /// </summary>
        public void updatePiao(int infoType, string checi, string chufazhan, string daodazhan, string xibie, int piaoNum, string fadate, string nowCity, string tel, string memo, int comefrom, string lastid)
        {

            ExecuteSqlWithTransaction("update  epiao set infotype=" + infoType + ",checi='" + SqlSafe.Text(checi) + "',chufazhan='" + SqlSafe.Text(chufazhan) + "',daodazhan='" + SqlSafe.Text(daodazhan) + "',xibie='" + SqlSafe.Text(xibie) + "',piaonum=" + piaoNum + ",  fadate='" + SqlSafe.Text(fadate) + "',[memo]='" + SqlSafe.Text(memo) + "' where lastid='" + SqlSafe.Text(lastid) + "'");
          
        }
        
        /// <summary>
        /// 根据lastid删除
        /// </summary>
        /// <param name="lastid"></param>
        public void delPiao(string lastid)
        {
            // Removes every row with this lastid from every source. The static HTML file written
            // by shengch is left in place.
            ExecuteSqlWithTransaction("delete from epiao where  lastid='" + SqlSafe.Text(lastid) + "'");
            
        }

        /// <summary>
        /// 根据id删除
        /// </summary>
        /// <param name="id"></param>
        public void delPiaoID(string id)
        {
            // SqlSafe.Number turns a non-integer id into NULL, and id=NULL is never true under
            // standard null comparison, so such input deletes nothing.
            ExecuteSqlWithTransaction("delete from epiao where  id=" + SqlSafe.Number(id) + "");

        }
        /// <summary>
        /// 获取前几条数据，按信息类型
        /// </summary>
        public SqlDataReader getEpiao(int topCount, int itype)
        {
            // topCount and itype are ints and are concatenated directly. Rows come newest id
            // first, and fadate only orders rows that share an id.
            return dataReader("select top "+ topCount+" * from epiao where  infotype="+itype+" order by id desc, fadate desc");
        }
        /// <summary>
        /// 获取前几条数据
        /// </summary>
        public DataView getDEpiao(int topCount, int itype)
        {
            // Runs the same query as getEpiao, but buffers the result into a DataView.
            return dataView("select top " + topCount + " * from epiao where  infotype=" + itype + " order by id desc, fadate desc");
        }
        /// <summary>
        /// 查看某个出发站到达站的发布信息
        /// </summary>
        /// <param name="chufa"></param>
        /// <param name="daoda"></param>
        public DataView Czpiao(string chufa,string daoda)
        {
            
            // fadate is compared with this text as a string, which follows calendar order only
            // when fadate uses the same zero-padded yyyy-MM-dd form. Because the test is strictly
            // greater, posts departing today are excluded.
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            string sql = "select  * from epiao where  fadate>'" + today + "' and chufazhan='" + SqlSafe.Text(chufa) + "' and daodazhan='" + SqlSafe.Text(daoda) + "'    order by fadate desc, id desc";
            return dataView(sql);

        }

        public DataView Epiao_list()
        {
            // echufa is a display label built from start station, 到, destination and date. eurl is
            // the relative path that shengch writes to. If any of these columns is NULL, SQL
            // string concatenation makes the whole value NULL under the default setting.
            return dataView("select id,infotype,chufazhan+'到'+daodazhan+' 发车日期：'+fadate as echufa ,'epiao/'+fadate+'/'+lastid+'.html' as eurl from epiao  order by fadate desc,id desc");
        }
        //生成静态页
        private void shengch(int infoType, string checi, string chufazhan, string daodazhan, string xibie, int piaoNum, string fadate, string nowCity, string tel, string memo, int comefrom, string lastid)
        {
            COM.CYVEVEX.COMP.FileControl fc = new COM.CYVEVEX.COMP.FileControl();
            string contact="";
            // Each field becomes one table row: a grey label cell, then the value. Text values
            // pass through SecurityElement.Escape so markup characters are escaped, and piaoNum is
            // an int written as is.
            StringBuilder sb_content = new StringBuilder("<table border='0' class='kuang'  bgcolor='#84ADE7' cellspacing='1' cellpadding='0' width='100%' align='center'>");
            sb_content.Append("<tr  bgcolor='#ffffff'>");
            sb_content.Append("<td height='22' width='40px'  align='center' bgcolor='#e2e2e2'>车次</td>");
            sb_content.Append("<td align='center'>" + SecurityElement.Escape(checi)  + "</td>");
            sb_content.Append("</tr>");
            sb_content.Append("<tr bgcolor='#ffffff'> ");
            sb_content.Append("<td height='22' width='40px' align='center' bgcolor='#e2e2e2'>出发站</td>");
            sb_content.Append("<td align='center' >" + SecurityElement.Escape(chufazhan)  + "</td>");
            sb_content.Append("</tr>");
            sb_content.Append("<tr bgcolor='#ffffff'> ");
            sb_content.Append("<td height='22' width='40px' align='center' bgcolor='#e2e2e2'>到达站</td>");
            sb_content.Append("<td align='center' >" + SecurityElement.Escape(daodazhan) + "</td>");
            sb_content.Append("</tr>");
            sb_content.Append("<tr  bgcolor='#ffffff'>");
            sb_content.Append("<td height='22' width='40px' align='center' bgcolor='#e2e2e2'>发车日期</td>");
            sb_content.Append("<td align='center'>" + SecurityElement.Escape(fadate)+ "</td>");
            sb_content.Append("</tr>");
            sb_content.Append("<tr bgcolor='#ffffff'> ");
            sb_content.Append("<td height='22' width='40px' align='center' bgcolor='#e2e2e2'>席别</td>");
            sb_content.Append("<td align='center' >" + SecurityElement.Escape(xibie)  + "</td>");

            sb_content.Append("</tr>");
            sb_content.Append("<tr bgcolor='#ffffff'> ");
            sb_content.Append("<td height='22' width='40px' align='center' bgcolor='#e2e2e2'>车票数量</td>");
            sb_content.Append("<td align='center' >" + piaoNum + "</td>");

            sb_content.Append("</tr>");
            // nowCity and tel are read with .Length, so neither may be null. With only a phone
            // number, contact starts with a leading space.
            if (nowCity.Length > 0) contact = "所在城市：" + nowCity;
            if (tel.Length > 0) contact = contact + " 联系电话：" + tel;
            sb_content.Append("<tr bgcolor='#ffffff'> ");
            sb_content.Append("<td height='22' align='center' bgcolor='#e2e2e2'>其他说明</td>");
            sb_content.Append("<td align='center' >" + SecurityElement.Escape(contact)  + "<br/>" + SecurityElement.Escape(memo) +" </td>");

            sb_content.Append("</tr></table>");
            string str_path, str_content;
            // If the template exists under the application root, the ~/ prefix is used both to
            // read it and to write the output. Otherwise both paths are used as bare relative
            // paths.
            if (fc.IsExistFile("~/moban/epiao.htm"))
            {
                str_path="~/";
            }else{
                str_path="";
            }
            str_content = fc.ReaderFileData(str_path+"moban/epiao.htm");
            str_content = str_content.Replace("#checi#",SecurityElement.Escape(checi));
            str_content = str_content.Replace("#area#",SecurityElement.Escape(chufazhan));
            str_content = str_content.Replace("#area1#",SecurityElement.Escape(daodazhan));
            // Enum.GetName returns null for a number that is not a member of infoType, and
            // String.Replace treats a null replacement as empty, so the placeholder is simply
            // removed.
            str_content = str_content.Replace("#infotype#", Enum.GetName(typeof(infoType), infoType));
            str_content = str_content.Replace("#contentsub#", sb_content.ToString());


            // 发车日期和 lastid 来自采集的页面，写出的文件必须留在 epiao 目录里
            string str_file = str_path + "epiao/" + fadate + "/" + lastid + ".html";
            // The resolved target must start with the resolved epiao folder plus a separator. A
            // fadate such as ../x resolves outside the folder, and the separator stops a sibling
            // folder named epiao2 from passing. On failure nothing is written and nothing is
            // thrown, while the database row stays saved.
            if (fc.checkValidSessionPath(str_file).FullName.StartsWith(fc.checkValidSessionPath(str_path + "epiao").FullName + System.IO.Path.DirectorySeparatorChar))
            {
                fc.WriteFileText(str_file, str_content);
            }
        }

        /// <summary>
        /// 获取某来源最大的lastid
        /// </summary>
        public string getLastID(int fromtype)
        {
            // The cast makes max numeric, so 100 beats 99; as text, 99 would win. A lastid that is
            // not an integer makes the cast fail in SQL.
            return ExecuteScalar("select max(cast(lastid as int)) as lastid from epiao  where comefrom="+fromtype+" ").ToString();

        }

        

        public bool piaocaiji(string lastid,string url)
        {
            string pageUrl,response;
            string checi="";
            // Convert.ToInt32 throws FormatException when lastid is not numeric.
            int firstId = System.Convert.ToInt32(lastid);
            COM.CYVEVEX.COMP.GetRemoteObj gro = new COM.CYVEVEX.COMP.GetRemoteObj();

            string chufazhan, daodazhan, xibie, fadate;
            string infoLabel, nowcity, tel, memo;
            // tel is never assigned again, so collected posts carry no phone number. nowcity and
            // memo are overwritten on every complete page.
            nowcity = "";
            tel = "";
            memo = "";
            // Scans exactly 100 numbers, from firstId through firstId+99. For example, lastid 500
            // fetches pages 500 to 599, so the page at lastid itself is fetched again.
            for (int i = firstId; i < firstId + 100; i++)
            {
                pageUrl = url + System.Convert.ToString(i);
                // Pages are fetched with GET and decoded as gb2312. The markers below are written
                // for the text as ReplaceEnterSpace returns it, for example spanclass with no
                // space.
                response = gro.GetRemoteHtmlCode_WebRequest(pageUrl, "get", "", "gb2312");
                response = gro.ReplaceEnterSpace(response);
                // These defaults reset on every page. ft never changes, so every collected row
                // gets the HUOCHE source.
                infoType it = infoType.转让;
                fromType ft = fromType.HUOCHE;

                infoLabel = COM.CYVEVEX.COMP.StringUtil.GetContent(response, "供求信息</a>\t\t<br/><br/>\t\t\t\t<h3>[", "]</span>",2);
                checi = COM.CYVEVEX.COMP.StringUtil.GetContent(response, "车次：<spanclass=redb>", "</span><br/>\t\t\t出发站：",2);
                chufazhan = COM.CYVEVEX.COMP.StringUtil.GetContent(response, "</span><br/>\t\t\t出发站：", "<br/>\t\t\t到达站：",2);

                daodazhan = COM.CYVEVEX.COMP.StringUtil.GetContent(response, "到达站：", "<br/>\t\t\t数量：",2);
                xibie = COM.CYVEVEX.COMP.StringUtil.GetContent(response, "席别：", "<br/>\t\t\t发车日期：",2);
               
                fadate = COM.CYVEVEX.COMP.StringUtil.GetContent(response, "<br/>\t\t\t发车日期：", "\t\t</div>\t\t<br/><br/>\t\t<h2>转让/求购人信息</h2>",2);
                // A page counts as a post only when all five fields are non-empty.
                if (checi.Length>0 && chufazhan.Length>0 && daodazhan.Length>0
                    && xibie.Length>0 && fadate.Length > 0)
                {
                    // A missing or non-numeric count makes Convert.ToInt32 throw, which ends the
                    // whole scan, so the remaining numbers are not processed.
                    int piaonum=System.Convert.ToInt32(COM.CYVEVEX.COMP.StringUtil.GetContent(response, "数量：<spanclass=redb>", "</span>张<br/>",2));

                    nowcity = COM.CYVEVEX.COMP.StringUtil.GetContent(response, "所在城市：", "<br/>\t\t\t联系方式/其它说明",2);
                    memo = COM.CYVEVEX.COMP.StringUtil.GetContent(response, "<br/>\t\t\t联系方式/其它说明：", "</div>",2);
                    memo=memo.Replace("\t","");
                    // An exact 转让 label keeps transfer, and any label ending in 求购 becomes
                    // purchase. Any other label keeps the 转让 default.
                    if (infoLabel.Equals("转让"))
                    { it = infoType.转让; }
                    if (infoLabel.EndsWith("求购"))
                    { it = infoType.求购; }

                    // The page number i becomes lastid, so the row, its HTML file name and later
                    // getLastID results all follow the remote numbering.
                    addPiao(System.Convert.ToInt32(it), checi, chufazhan, daodazhan, xibie, piaonum, fadate, nowcity, tel, memo, System.Convert.ToInt32(ft), i.ToString());
                }
                else
                {
                    // A row collected earlier is dropped once its page no longer yields all five
                    // fields.
                    delPiao(i.ToString());
                }
                // Pauses 3 seconds after every page, so one full run takes at least 300 seconds.
                System.Threading.Thread.Sleep(3000);

            }
            // Always returns true. Failures surface only as exceptions.
            return true;
        }

        #endregion
       

    }
}
