/*
 * Reads and writes member records in blog_Member by building SQL text. Text values are quoted
 * through SqlText, and unquoted values are checked by SqlToken. The statements then run through
 * the inherited ExecuteScalar, dataView, ExecuteSql or ExecuteSqlWithTransaction. Login and
 * registration compare the output of StringUtil.EncryptPassword with stored columns and write the
 * results into response cookies via UsersInfo.NewCookie. On failure they call Jscript to show an
 * alert and go back one page in history. The strSql field is scratch space: it only matters
 * between being built and being run in the same call.
 */
using System;
using System.Data;
using COM.CYVEVEX.COMP;
using System.Web;
using System.Data.OleDb;
using System.Text.RegularExpressions;

namespace CN.RALLANIX.DB
{
	/// <summary>
	/// 用户相关操作
	/// </summary>
	public class Users : DataAccess
	{
		string strSql;

		/// <summary>
		/// 验证用户名是否存在
		/// </summary>
		public bool Vld_UserName(string username) 
		{
			// COUNT('') counts the matching rows, and the result is compared as text, so any count
			// other than "0" means the name is taken.
			strSql="SELECT COUNT('') FROM blog_Member WHERE mem_Name='" + SqlText(username) + "'";
			if(ExecuteScalar(strSql).ToString() != "0")
				return true;
			else
				return false;
		}

		/// <summary>
		/// 验证用户名和密码是否正确
		/// </summary>
		public DataView Vld_User(string username,string password)
		{
			// The inner join means a member whose mem_Status has no blog_status row is not found,
			// even with the right password. The password is compared only after EncryptPassword,
			// so mem_Password holds that output.
			string strSql="SELECT blog_Member.*, blog_status.stat_attType, blog_status.stat_attSize, blog_status.stat_Code, blog_status.stat_title"
				+ " FROM blog_Member INNER JOIN blog_status ON blog_Member.mem_Status = blog_status.stat_name"
				+ " WHERE mem_Name='"+SqlText(username)+"' AND mem_Password='"+StringUtil.EncryptPassword(password,"MD5")+"'";
			return dataView(strSql);
		}

		/// <summary>
		/// 验证管理员用户名和密码是否正确
		/// </summary>
		public DataView Vld_Admin(string username,string password)
		{
			// Checks against mem_hashKey, not mem_Password, and returns at most one row, with
			// mem_Name as its only column.
			string strSql="SELECT Top 1 mem_Name FROM blog_member"
				+ " WHERE mem_Name='"+SqlText(username)+"' AND mem_hashKey='"+StringUtil.EncryptPassword(password,"MD5")+"'";
			return dataView(strSql);
		}

		/// <summary>
		/// 验证用户登陆
		/// Cooikes记录用户代码
		/// </summary>
		/// <param name="day">保存天数</param>
		public void VldUserLogin(string strUserName,string strPassWord,int day)
		{
			// Runs the inputs through StringUtil.InputText with limits 10 and 20, the same limits
			// used at registration, so a lookup processes a name the way it was stored.
			DataView dv=Vld_User(StringUtil.InputText(strUserName,10),StringUtil.InputText(strPassWord,20));
			if(dv.Count>0)
			{
				HttpContext.Current.Response.Cookies.Add(UsersInfo.NewCookie("username",dv[0]["mem_Name"].ToString()));
				// stat_Code comes from the joined blog_status row for the member's status.
				HttpContext.Current.Response.Cookies.Add(UsersInfo.NewCookie("usercode",dv[0]["stat_Code"].ToString()));
				// With day 0 no Expires is set, which leaves session cookies. Otherwise the expiry
				// is now plus day+30 days; for example, day 7 gives 37 days.
				if(day!=0)
				{
					HttpContext.Current.Response.Cookies["username"].Expires=DateTime.Now.AddDays(day+30);
					HttpContext.Current.Response.Cookies["usercode"].Expires=DateTime.Now.AddDays(day+30);
				}
			}
			else
			{
				Jscript.Alert("用户名或密码不正确！");
				Jscript.GoHistory(-1);
			}
		}

		public void VldAminLogin(string strUserName,string strPassWord)
		{
			DataView dv=Vld_Admin(StringUtil.InputText(strUserName,10),StringUtil.InputText(strPassWord,20));
			if(dv.Count>0)
			{
				// Column 0 is mem_Name, the only selected column, so the memhashKey cookie holds
				// the admin's name.
				HttpContext.Current.Response.Cookies.Add(UsersInfo.NewCookie("memhashKey",dv[0][0].ToString()));
			}
			else
			{
				Jscript.Alert("用户名或密码不正确！");
				Jscript.GoHistory(-1);
			}
		}


		/// <summary>
		/// 注册用户添加
		/// </summary>
		public void Add_blog_Member(string Username,string Password,string Gender,string Email,string Homepage,string Qq)
		{
			Username=StringUtil.InputText(Username,10);
			Password=StringUtil.InputText(Password,20);
			Email=StringUtil.InputText(Email,50);
			Homepage=StringUtil.InputText(Homepage,100);
			Qq=StringUtil.InputText(Qq,10);
			// The duplicate check and the insert are separate statements.
			if(Vld_UserName(Username)==true)
			{
				Jscript.Alert("用户名以存在请更换！");
				Jscript.GoHistory(-1);
			}
			else
			{
				try
				{
					strSql="INSERT INTO blog_Member (mem_Name, mem_Password, mem_Sex, mem_Email, mem_HomePage, mem_QQ) VALUES ('"
						+ SqlText(Username)+"', '"+StringUtil.EncryptPassword(Password,"MD5")+"','"+SqlText(Gender)+"', '"+SqlText(Email)+"', '"+SqlText(Homepage)+"', '"+SqlText(Qq)+"')";
					// mem_Status is not set by this insert, and the usercode cookie gets a fixed
					// string rather than a value read from blog_status.
					ExecuteSqlWithTransaction(strSql);
					HttpContext.Current.Response.Cookies.Add(UsersInfo.NewCookie("username",Username));
					HttpContext.Current.Response.Cookies.Add(UsersInfo.NewCookie("usercode","000000110000"));
					// Any exception from the insert or the cookie writes goes to the catch and
					// shows the failure alert.
					Jscript.AlertAndRedirect("恭喜您，注册成功","login.aspx");
				}
				catch
				{
					Jscript.Alert("注册失败");
					Jscript.GoHistory(-1);
				}
			}
		}

		/// <summary>
		/// 用户修改
		/// </summary>
		public void UP_blog_Member(string Username,string Password,string Gender,string Email,string HideEmail,string Homepage,string Qq)
		{
			Username=StringUtil.InputText(Username,10);
			Password=StringUtil.InputText(Password,20);
			Email=StringUtil.InputText(Email,50);
			Homepage=StringUtil.InputText(Homepage,100);
			Qq=StringUtil.InputText(Qq,10);
			try
			{
				strSql="update blog_member set ";
				// An empty password leaves the stored one unchanged, and the SET list then starts
				// at mem_Sex; a new password adds its own trailing comma.
				if(Password!="")
				{
					strSql += "mem_Password='"+StringUtil.EncryptPassword(Password,"MD5")+"',";
				}
				// Gender and HideEmail are written without quotes, so SqlToken checks them. Its
				// ArgumentException is raised inside this try and ends as the failure alert.
				strSql+="mem_Sex="+SqlToken(Gender)+",mem_Email='"+SqlText(Email)+"',mem_HideEmail="+SqlToken(HideEmail)+",mem_HomePage='"+SqlText(Homepage)+"',mem_QQ='"+SqlText(Qq)+"' where  mem_Name='"+SqlText(Username)+"'";
				ExecuteSqlWithTransaction(strSql);
				HttpContext.Current.Response.Cookies.Add(UsersInfo.NewCookie("username",Username));
				Jscript.JavaScriptLocationHref("index.htm");
			}
			catch
			{
				Jscript.Alert("修改失败");
				Jscript.GoHistory(-1);
			}
		}

		/// <summary>
		/// 根据条件分页查询用户
		/// </summary>
		public DataView Member_SELECT(string SearchCondition,string OrderList,string PageSize,string PageIndex)
		{
			string SearchConditionOne;	//搜索条件
			string SearchConditionTwo;	//搜索内嵌条件
			string SelectTableName;		//搜索字段
			string sql;

			//默认每页十条数据
			if(PageSize=="")
			{
				PageSize="10";
			}

			// Counts the rows that come before the requested page; for example, page 3 with size
			// 10 gives 20. An empty PageIndex makes Convert.ToInt32 throw FormatException.
			int intPageIndex =(Convert.ToInt32(PageIndex)-1)* Convert.ToInt32(PageSize);

			SelectTableName="*";

			//条件分类
			if(SearchCondition!="")
			{
				// SearchCondition and OrderList go in as raw SQL fragments, so callers pass
				// finished WHERE and ORDER BY expressions.
				SearchConditionOne="WHERE "+ SearchCondition;
				SearchConditionTwo="AND "+ SearchCondition;
			}
			else
			{
				SearchConditionOne="";
				SearchConditionTwo="";
			}
			//排序分类
			if(OrderList!="")
			{
				SearchConditionOne=SearchConditionOne + " ORDER BY " +OrderList + " ";
				SearchConditionTwo=SearchConditionTwo + " ORDER BY " +OrderList + " ";
			}

			if(Convert.ToInt32(PageIndex)>1)
			{
				// Takes rows whose mem_ID is below the smallest id among the first intPageIndex
				// rows. For example, page 3 uses the first 20 ids and then takes the next 10 below
				// them. This gives consecutive pages only when the ordering puts mem_ID in
				// descending order.
				sql="SELECT TOP " + PageSize + " " + SelectTableName + " "
					+" FROM blog_Member"
					+"\t WHERE (mem_ID < (SELECT Min(mem_ID) FROM (SELECT TOP "+ intPageIndex +" mem_ID FROM blog_Member  "+ SearchConditionOne +") AS T)) " + SearchConditionTwo + "";
			}
			else
			{
				// Used for page 1 and for any PageIndex of 1 or less.
				sql="SELECT TOP " + PageSize + " " + SelectTableName + " FROM blog_Member "+ SearchConditionOne +"";
			}
			return dataView(sql);
		}

		/// <summary>
		/// 根据用户名模糊查询用户
		/// </summary>
		public DataView Member_SELECT(string mem_Name)
		{
			string sql;
			// SqlText escapes quotes only, so % and _ in the name keep their LIKE wildcard
			// meaning.
			sql="SELECT * FROM blog_Member where mem_Name like '%"+ SqlText(mem_Name) +"%'";

			return dataView(sql);
		}

		/// <summary>
		/// 根据ID删除用户
		/// </summary>
		public void Member_DELETE(string mem_ID)
		{
			string sql;
			// The ID is unquoted, so SqlToken limits its characters; an empty or null ID still
			// comes through as empty text.
			sql="DELETE FROM blog_Member where mem_ID="+ SqlToken(mem_ID) +"";

			ExecuteSql(sql);
		}

		/// <summary>
		/// 根据ID更新用户状态
		/// </summary>
		public void Member_UPDATE(string mem_ID,string mem_Status)
		{
			string sql;
			sql="UPDATE blog_Member SET mem_Status = '"+ SqlText(mem_Status) +"' where mem_ID="+ SqlToken(mem_ID) +"";
			ExecuteSql(sql);
		}

		/// <summary>
		/// 读取用户数据
		/// </summary>
		public DataView blog_Mem(string username)
		{
			// Uses the same InputText limit as login and registration, so the lookup matches the
			// stored name.
			username=StringUtil.InputText(username,10);
			string strSql="SELECT * FROM blog_Member where mem_Name='"+SqlText(username)+"'";
			return dataView(strSql);
		}

		// 转义SQL字符串中的单引号
		private static string SqlText(string value)
		{
			// Doubling each single quote keeps the value inside its '...' literal, for example
			// it's becomes it''s. A null value becomes empty.
			return value==null ? "" : value.Replace("'","''");
		}

		// 校验不加引号写入SQL的值只含字母、数字、下划线、点和减号
		private static string SqlToken(string value)
		{
			if(value==null)
			{
				return "";
			}
			// In .NET, \w also matches Unicode letters and digits, not only ASCII ones, and the *
			// lets an empty string pass.
			if(!Regex.IsMatch(value,@"^[\w.\-]*$"))
			{
				throw new ArgumentException("非法的参数值");
			}
			return value;
		}
	}
}
