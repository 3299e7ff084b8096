/*
 * Manages entries in gw_content and categories in gw_class, and renders them as HTML. Inserts and
 * updates pass the URL through addHttp and trim gw_other, and UpdateCount adds one view.
 * getAllContent joins each entry with its category's classmemo. ContentShengCheng feeds each entry
 * of a category to shengchen, which uses classmemo as the template file name, fills placeholders
 * and writes g/<pinyin>_<id>.html. getGongju renders one category as three HTML columns, and
 * GWContent_Update_Temp rewrites gw_other for every entry in category 8.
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
namespace CN.RALLANIX.DB
{
	/// <summary>
	/// gw_content 的摘要说明
    /// 官方网站数据
	/// </summary>
	public class gw_content : DataAccess
	{
       
       public void GWContent_INSERT(string gw_Name, string gw_URL,string gw_dl, string gw_800,string gw_dl2, string gw_memo,string gw_other,string gw_classid,string cid)
        {
            gw_URL = addHttp(gw_URL);
            gw_other = gw_other.Trim();
            // gw_classid is stored as quoted text, while cid goes through SqlSafe.Number, so a
            // non-integer cid is stored as NULL.
            ExecuteSqlWithTransaction("INSERT INTO gw_content (gw_name,gw_url,gw_dl,gw_800,gw_dl2,gw_memo,gw_other,gw_classid,gw_cid) VALUES ('" +
                         SqlSafe.Text(gw_Name) + "','" +
                         SqlSafe.Text(gw_URL) + "','" +
                         SqlSafe.Text(gw_dl) + "','" +
                         SqlSafe.Text(gw_800) + "','" +
                         SqlSafe.Text(gw_dl2) + "','" +
                         SqlSafe.Text(gw_memo) + "','" +
                         SqlSafe.Text(gw_other) + "','"+SqlSafe.Text(gw_classid)+"',"+SqlSafe.Number(cid)+" )");
            

           
            
        }

       private string addHttp(string url)
       {
           if(!url.StartsWith("http://") && !url.StartsWith("https://")){
               url="http://"+url;
           }
           return url;
       }
       /// <summary>
       /// 返回官网ID
       /// </summary>
       /// <param name="gwname"></param>
       private string GetGWID(string gwname)
       {
           // If several rows share the name, only the first value returned is used.
           return ExecuteScalar("select [id]  from gw_content  where gw_name='" + SqlSafe.Text(gwname) + "'").ToString();
       }

       /// <summary>
       /// 返回类名
       /// </summary>
       /// <param name="gwclassid"></param>
       public string GetClassName(string gwclassid)
       {
           // A non-integer id becomes class_id=NULL, which matches no row.
           return ExecuteScalar("select className  from gw_class  where class_id=" + SqlSafe.Number(gwclassid) + " ").ToString();
       }

       /// <summary>
       /// 返回类备注
       /// </summary>
       /// <param name="gwclassid"></param>
       private string GetClassMemo(string gwclassid)
       {
           return ExecuteScalar("select classMemo  from gw_class  where class_id=" + SqlSafe.Number(gwclassid) + " ").ToString();
       }

       /// <summary>
       /// 返回类排序
       /// </summary>
       /// <param name="gwclassid"></param>
       private string GetClassSort(string gwclassid)
       {
           return ExecuteScalar("select classsort  from gw_class  where class_id=" + SqlSafe.Number(gwclassid) + " ").ToString();
       }

        /// <summary>
       /// 官网类表
       /// </summary>
       public DataView GWClass_List()
       {
           // Categories are ordered by classsort.
           return dataView("SELECT * FROM gw_class  order by classsort");
       }

        	/// <summary>
		/// 获取链接指向本站的官网数据
		/// </summary>
		public DataView GWContent_List()
		{
            // Keeps only rows whose gw_url contains a fixed host string.
            return dataView("SELECT * FROM gw_content where charindex('rallanix.cn',gw_url)>0   order by id");
		}

        /// <summary>
		/// 获取官网数据分页
		/// </summary>
		public DataView GWContent_List(string SearchCondition, string OrderList, string PageSize, string PageIndex)
		{
			// This is the number of rows to skip: PageIndex 3 with PageSize 10 gives 20. Both
			// values are converted with Convert.ToInt32, which throws on non-numeric text.
			int pagecount = (Convert.ToInt32(PageIndex) -1 ) * Convert.ToInt32(PageSize);
			string strSql = "Select top " + PageSize + " * From gw_content where 1=1 ";
			if(SearchCondition != "") strSql += " and " + SearchCondition;
			// From page 2 on, the ids of the first pagecount rows under the same filter and order
			// are excluded. Page 3 of size 10 therefore skips the top 20, and page 1 needs no
			// subquery.
			if(Convert.ToInt32(PageIndex) > 1) strSql  += " and id not in (select top " + pagecount + " id from gw_content where 1=1" + (SearchCondition != "" ? " and " + SearchCondition : "") + (OrderList != "" ? " order by " + OrderList : "") + ")";
			if(OrderList != "") strSql += " order by " + OrderList;
			return dataView(strSql);
		}
      
        /// <summary>
        /// 修改官网数据
        /// </summary>
        public void GWContent_Update(string gw_name, string gw_url, string gw_dl, string gw_800, string gw_dl2, string gw_memo, string gw_other, string gw_classid, string gw_id)
        {

            gw_url = addHttp(gw_url);
            gw_other = gw_other.Trim();
            // Both update paths reach this statement, so gw_url and gw_other are normalised here
            // too. The row is found by SqlSafe.Number(gw_id).
            ExecuteSqlWithTransaction("Update gw_content set gw_name='" + SqlSafe.Text(gw_name) + "',gw_url='" + SqlSafe.Text(gw_url) + "',gw_dl='" + SqlSafe.Text(gw_dl) + "',gw_800='" + SqlSafe.Text(gw_800) + "', gw_dl2='" + SqlSafe.Text(gw_dl2) + "',gw_memo='" + SqlSafe.Text(gw_memo) + "',gw_other='" + SqlSafe.Text(gw_other) + "',gw_classid='" + SqlSafe.Text(gw_classid) + "' where id=" + SqlSafe.Number(gw_id) + "" );
           
        }
        /// <summary>
        /// 增加查看数
        /// </summary>
        /// <param name="gw_id"></param>
        public void GWContent_UpdateCount(string gw_id)
        {

            // In SQL, NULL+1 stays NULL, so a row whose gw_count is NULL never counts up.
            ExecuteSqlWithTransaction("Update gw_content set gw_count=gw_count+1 where id=" + SqlSafe.Number(gw_id) + "");

        }

        /// <summary>
        /// 修改临时的贴吧图片连接
        /// </summary>
        public void GWContent_Update_Temp()
        {
            // Each rewritten row goes back through GWContent_Update. addHttp leaves
            // already-prefixed URLs unchanged, and gw_other is trimmed.
            DataView dv = getAllContent("8");
            string st_other;
            for (int i = 0; i < dv.Count; i++)
            {
                
                
                // The name is URL-encoded as GB2312 bytes for use as a query parameter.
                string gw_name_gb = System.Web.HttpUtility.UrlEncode(dv[i]["gw_name"].ToString(), System.Text.Encoding.GetEncoding("GB2312"));
                
                // Builds two lines joined by \n, each a label, a space and then a URL. This is the
                // shape shengchen splits into #gwothcontentN# and #gwothurlN#.
                st_other = dv[i]["gw_name"].ToString() + "贴吧 http://tieba.baidu.com/f?kw=" + gw_name_gb+"\n"+ dv[i]["gw_name"].ToString() + "图片 http://image.baidu.com/i?ct=201326592&cl=2&lm=-1&tn=baiduimage&pv=&word=" + gw_name_gb+"&z=0";
                GWContent_Update(dv[i]["gw_name"].ToString(), dv[i]["gw_url"].ToString(), dv[i]["gw_dl"].ToString(), dv[i]["gw_800"].ToString(), dv[i]["gw_dl2"].ToString(), dv[i]["gw_memo"].ToString(),
                                     st_other,dv[i]["gw_classid"].ToString(), dv[i]["id"].ToString());
            }
        }
        /// <summary>
        /// 查询顶级分类
        /// </summary>
        public DataView getGWCLass(string gw_classid)
        {
            // fuid=0 limits the results to top-level categories. An empty gw_classid lists all of
            // them, while a non-integer one matches none.
            string sqlStr = "Select  * from gw_class where fuid=0 ";
            if (gw_classid != "")
            {
                sqlStr = sqlStr + " and class_id=" + SqlSafe.Number(gw_classid) + " ";
            }
            return dataView(sqlStr);
        }

        public DataView getGWContentList(string gw_classid)
        {
            string sqlStr = "Select  * from gw_content  where gw_classid=" + SqlSafe.Number(gw_classid) + " ";
            return dataView(sqlStr);
        }



        public string getGongju(string gw_classid)
        {
            DataView dv = getGWContentList(gw_classid);
            System.Text.StringBuilder strHTML = new System.Text.StringBuilder(" <div class='dd'><ul>");
            System.Text.StringBuilder strHTML2 = new System.Text.StringBuilder(" <div class='dd'><ul>");
            
            System.Text.StringBuilder strHTML3 = new System.Text.StringBuilder(" <div class='dd'><ul>");
            // Rows are dealt round-robin by i % 3: rows 0, 3 and 6 go to the first column, rows 1
            // and 4 to the second, and so on.
            for (int i = 0; i < dv.Count; i++)
            {
                int bl = i % 3;
                switch (bl)
                {
                    case 0:
                        strHTML.Append("<li><div class='pip'><img src='/images/dot.gif' /></div><a href=" + dv[i]["gw_url"] + " target=_blank >"
                         + dv[i]["gw_name"] + "</a><br />" + dv[i]["gw_memo"] + "</li>");
                        break;
                    case 1:
                        strHTML2.Append("<li><div class='pip'><img src='/images/dot.gif' /></div><a href=" + dv[i]["gw_url"] + " target=_blank >"
                        + dv[i]["gw_name"] + "</a><br />" + dv[i]["gw_memo"] + "</li>");
                        break;
                    case 2:
                        strHTML3.Append("<li><div class='pip'><img src='/images/dot.gif' /></div><a href=" + dv[i]["gw_url"] + " target=_blank >"
                        + dv[i]["gw_name"] + "</a><br />" + dv[i]["gw_memo"] + "</li>");
                        break;
                }
                
            }
            // Every column is closed even when empty, so the output is always three div blocks.
            strHTML.Append("</ul></div>");
            strHTML2.Append("</ul></div>");
            strHTML3.Append("</ul></div>");
            return strHTML.ToString()+strHTML2.ToString()+strHTML3.ToString();
        }

        /// <summary>
        /// 删除官网数据
        /// </summary>
        public void GWContent_Del(string id)
        {

            ExecuteSqlWithTransaction("Delete from gw_content where id=" + SqlSafe.Number(id) + " ");
            
        }
        /// <summary>
        /// 导航菜单
        /// </summary>
        /// <param name="classid"></param>
        private string getMenu(string classid)
        {
            gw_class gcd = new gw_class();
            DataView dv = gcd.GWCLASS_List();
            System.Text.StringBuilder selectHTML = new System.Text.StringBuilder("<li>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</li><li><a   href='index.htm'>官网首页</a></li>");

           for (int i = 0; i < dv.Count; i++)
            {
                // The test is a suffix match, so classid 12 also marks class 2 as current.
                if (classid.EndsWith(dv[i]["class_id"].ToString()))
                {
                    selectHTML.Append("<li><a  class='current' href='" + dv[i]["class_id"] + ".html '>" + dv[i]["className"] + "</a></li>");
                }
                else
                {
                    selectHTML.Append("<li><a   href='" + dv[i]["class_id"] + ".html '>" + dv[i]["className"] + "</a></li>");
                }
            }
            return selectHTML.ToString();
        }

        public DataView getAllContent(string class_id)
        {
            // The inner join drops entries whose gw_classid has no gw_class row. An empty class_id
            // returns every entry.
            string strsql = "select a.*,b.classmemo from gw_content a inner join gw_class b on a.gw_classid=b.class_id  ";
            if (class_id != "")
            {
                strsql = strsql + " where a.gw_classid="+SqlSafe.Number(class_id)+"";
            }
            return dataView(strsql);
        }
        /// <summary>
        /// 存放生成静态页
        /// </summary>
        /// <param name="gw_classid"></param>
        public void ContentShengCheng(string gw_classid)
        {
            COM.CYVEVEX.COMP.Hz2Py hz = new COM.CYVEVEX.COMP.Hz2Py();
             DataView dv = getAllContent(gw_classid);
            for (int i = 0; i < dv.Count; i++)
            {
                // HConvert of the name supplies the gw_pinyin part of the file name, and classmemo
                // is passed as the template file name.
                shengchen(dv[i]["gw_name"].ToString(),dv[i]["gw_url"].ToString(),dv[i]["gw_dl"].ToString(),
                    dv[i]["gw_800"].ToString(),dv[i]["gw_dl2"].ToString(),dv[i]["gw_memo"].ToString(),dv[i]["gw_other"].ToString(),dv[i]["gw_classid"].ToString(),
                    dv[i]["id"].ToString(), hz.HConvert(dv[i]["gw_name"].ToString()), dv[i]["classmemo"].ToString());
            }
        }

       

        public void da()
        {

        }

        /// <summary>
        /// 生成静态页
        /// </summary>
        /// <param name="moban">模板文件名</param>
        private void shengchen(string gw_name, string gw_url, string gw_dl, string gw_800,string gw_dl2, string gw_memo, string gw_other, string gw_classid, string gw_id, string gw_pinyin, string moban)
        {
            COM.CYVEVEX.COMP.FileControl fc = new COM.CYVEVEX.COMP.FileControl();
            string str_content;
            string str_path;
            // Uses the same ~/ detection as the ticket pages, and the chosen prefix is reused for
            // the output path.
            if (fc.IsExistFile("~/moban/" + moban))
            {
                str_path = "~/";
            }
            else
            {
                str_path = "";
            }
            str_content = fc.ReaderFileData(str_path + "moban/" + moban);
            
            str_content = str_content.Replace("#gwname#", gw_name);
            // An empty gw_800 clears the placeholder instead of leaving it.
            if (gw_800.Length > 0)
            {
                str_content = str_content.Replace("#gw800#", gw_name + "售后维修电话:" + gw_800);
            }
            else
            {
                str_content = str_content.Replace("#gw800#","");
            }
            str_content = str_content.Replace("#gwclassid#", gw_classid);
            // GetClassName runs one extra query for each generated page.
            str_content = str_content.Replace("#gwclassname#", GetClassName(gw_classid));
            str_content = str_content.Replace("#gwmemo#", gw_memo.Replace("\r\n","<br/>"));

            // An empty URL shows 暂无; otherwise the URL becomes both the link target and its
            // visible text.
            if(gw_url.Length<=0){
                gw_url = "暂无";
            }
            else
            {
                gw_url = "点击<a href='" + gw_url + "' target='_blank'><span class='redb'>" + gw_url + "</span></a>直达";
            }

            str_content = str_content.Replace("#gwurl#", gw_url);
            // Only this template receives the whole gw_other block, with line breaks turned into
            // <br/>.
            if (moban.Equals("gwmeirong.htm"))
            {
                str_content = str_content.Replace("#gwothcontent#", gw_other.Replace("\r\n", "<br/>"));
            }
            if(moban.Equals("gwruanjian.htm")|moban.Equals("gwtongxun.htm")|moban.Equals("gwfuzhuang.htm")){
                // Splitting on the characters \r and \n separately, with empty entries dropped,
                // handles both CRLF text and the \n-only text from GWContent_Update_Temp.
                string[] temp = gw_other.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                for(int i=1;i<17;i++)
                {
                    if(temp.Length>=i)
                    {
                        string[] temp2 = temp[i-1].Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        str_content = str_content.Replace("#gwothurl" + i + "#", temp2.Length > 1 ? addHttp(temp2[1]) : "");
                        str_content = str_content.Replace("#gwothcontent" + i + "#", temp2[0]);
                    }
                    else
                    {
                        str_content = str_content.Replace("#gwothurl" + i + "#", "");
                        str_content = str_content.Replace("#gwothcontent" + i + "#", "");
                    }
                }
            }
            
            // An existing file with the same name is overwritten through WriteFileText.
            fc.WriteFileText(str_path + "g/" + gw_pinyin + "_"+ gw_id + ".html", str_content);
        }
    }
}
