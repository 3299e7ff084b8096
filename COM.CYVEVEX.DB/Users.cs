/*
 * Handles member accounts: login checks, registration, profile edits, admin listing with paging,
 * status changes and deletion. Queries are built as SQL strings, with values passed through
 * SqlSafe. Passwords are compared or stored as the StringUtil.EncryptPassword "MD5" result, never
 * as entered. The login and registration methods act on the current HTTP response directly: on
 * success they write cookies and redirect, and on failure they call the Jscript alert and
 * history-back helpers.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using COM.CYVEVEX.COMP;
using CN.RALLANIX.DB;
namespace COM.CYVEVEX.DB
{
	/// <summary>
	/// 会员数据访问。
	/// </summary>
	public class Users:DataAccess
	{   
		/// <summary>
		/// Scratch SQL text shared by Vld_UserName, Add_blog_Member and UP_blog_Member. Each method
		/// overwrites it before use, so one instance must not run these methods concurrently.
		/// </summary>
		private string strSql;
        
		/// <summary>
		/// 验证 UserName是否重复
		/// </summary>
		
		public bool Vld_UserName(string username) 
		{            
			// COUNT('') counts the matching rows, so the result is "0" only when the name is
			// unused; the method returns true when the name already exists.
			strSql="SELECT COUNT('') FROM blog_Member WHERE mem_Name='"+SqlSafe.Quote(username)+"'";
			string count=ExecuteScalar(strSql).ToString(); 
			if(count!="0") 
			{      
				return true;  
			}
			else 
			{  
				return false;
			}
		} 
		/// <summary>
		/// 返回用户数据
		/// </summary>
		/// <param name="username">用户名</param>
		/// <param name="password">密码</param>
		
		public DataView Vld_User(string username, string password) 
		{            
			// Joins each member to the blog_status row whose stat_name equals mem_Status, so a
			// member whose status has no such row is never returned, even with a correct password.
			string strsql="SELECT blog_Member.*, blog_status.stat_attType, blog_status.stat_attSize, blog_status.stat_Code, blog_status.stat_title FROM blog_Member INNER JOIN blog_status ON blog_Member.mem_Status = blog_status.stat_name WHERE mem_Name='"+SqlSafe.Quote(username)+"' AND mem_Password='"+StringUtil.EncryptPassword(password,"MD5")+"'";
			return dataView(strsql);
		} 

		public DataView Vld_Admin(string username, string password) 
		{            
			// Checks the password hash against mem_hashKey, not mem_Password, and returns at most
			// one row holding only mem_Name.
			string strsql="SELECT Top 1 mem_Name FROM blog_member WHERE mem_Name='"+SqlSafe.Quote(username)+"' AND mem_hashKey='"+StringUtil.EncryptPassword(password,"MD5")+"'";
			return dataView(strsql);
		} 
		/// <summary>
		/// 判断用户是否存在，如果存在权限正确跳转
		/// </summary>
		/// <param name="strUserName">用户名</param>
		/// <param name="strPassWord">密码</param>
		
		public void VldUserLogin(string strUserName, string strPassWord,int day ) 
		{   
			// Name and password go through StringUtil.InputText with limits 10 and 20, the same
			// limits Add_blog_Member applies before storing.
			System.Data.DataView myDataView=Vld_User(StringUtil.InputText(strUserName,10),StringUtil.InputText(strPassWord,20));
			if(myDataView.Count>0)                         //比较用户名和密码 
			{    
				System.Web.HttpCookie cUserName = UsersInfo.NewCookie("username",myDataView[0]["mem_Name"].ToString());
				System.Web.HttpCookie cUserCode = UsersInfo.NewCookie("usercode",myDataView[0]["stat_Code"].ToString());

				HttpContext.Current.Response.Cookies.Add(cUserName);
				HttpContext.Current.Response.Cookies.Add(cUserCode);
				// The cookies are already in the collection, but Expires is set on the same
				// objects before the redirect sends the response. Example: day 7 gives an expiry
				// 37 days from now. With day 0, the cookies keep whatever expiry NewCookie gave
				// them.
				if(day!=0)	//用COOKIE保存
				{
					cUserName.Expires = System.DateTime.Now.AddDays(day+30);	//增加30天储存期
					cUserCode.Expires = System.DateTime.Now.AddDays(day+30);
				}
				HttpContext.Current.Response.Redirect("/admin/welcome.aspx");
			}
			else 
			{   
				Jscript.Alert("用户名或密码不正确！");
				Jscript.GoHistory(-1);
			}
		}
		/// <summary>
		/// 判断管理员是否存在，如果存在则写入Cookie
		/// </summary>
		/// <param name="strUserName">用户名</param>
		/// <param name="strPassWord">密码</param>
		
		public void VldAminLogin(string strUserName, string strPassWord) 
		{
            System.Data.DataView myDataView=Vld_Admin(StringUtil.InputText(strUserName,10),StringUtil.InputText(strPassWord,20));
			if(myDataView.Count>0)                         //比较用户名和密码 
			{       
				// Column 0 of Vld_Admin's result is mem_Name, so the "memhashKey" cookie holds the
				// admin's name.
				System.Web.HttpCookie cHashKey = UsersInfo.NewCookie("memhashKey",myDataView[0][0].ToString());
				HttpContext.Current.Response.Cookies.Add(cHashKey);
			}
			else 
			{   
				Jscript.Alert("用户名或密码不正确！");
				Jscript.GoHistory(-1);
			}
		}
		/// <summary>
		/// 添加用户
		/// </summary>
		
		public void Add_blog_Member(string Username,string Password,string Gender,string Email,string Homepage,string Qq)
		{
            
			Username=StringUtil.InputText(Username,10);
			Password=StringUtil.InputText(Password,20);
			
			Email=StringUtil.InputText(Email,50);
			Homepage=StringUtil.InputText(Homepage,100);
			Qq=StringUtil.InputText(Qq,10);
            
			// The duplicate test runs on the InputText result, which is the same value that is
			// inserted below.
			if (Vld_UserName(Username)) 
			{   
                Jscript.Alert("用户名以存在请更换！");
				Jscript.GoHistory(-1);
				return;
			}
			try
			{    
				// Only the MD5 result of the password is stored. Gender is the one value not
				// passed through InputText.
				strSql="INSERT INTO blog_Member (mem_Name, mem_Password, mem_Sex, mem_Email, mem_HomePage, mem_QQ) VALUES ('"+SqlSafe.Quote(Username)+"', '"+StringUtil.EncryptPassword(Password,"MD5")+"','"+SqlSafe.Quote(Gender)+"', '"+SqlSafe.Quote(Email)+"', '"+SqlSafe.Quote(Homepage)+"', '"+SqlSafe.Quote(Qq)+"')";
				ExecuteSqlWithTransaction(strSql);
				HttpContext.Current.Response.Cookies.Add(UsersInfo.NewCookie("username",Username));
				HttpContext.Current.Response.Cookies.Add(UsersInfo.NewCookie("usercode","000000110000"));
				Jscript.AlertAndRedirect("恭喜您，注册成功","login.aspx");
			}
			catch
			{    
				Jscript.Alert("注册失败");
				Jscript.GoHistory(-1);
			}
		}
		/// <summary>
		/// 修改信息
		/// </summary>
		public void UP_blog_Member(string Username,string Password,string Gender,string Email, string HideEmail,string Homepage,string Qq)
		{
			Username=StringUtil.InputText(Username,10);
			Password=StringUtil.InputText(Password,20);
			
			Email=StringUtil.InputText(Email,50);
			Homepage=StringUtil.InputText(Homepage,100);
			Qq=StringUtil.InputText(Qq,10);
			try
			{    
				// 只写入填了的项，空的保留原值（修改密码页只传密码）
				strSql="update blog_member set mem_Name=mem_Name";
				if(Password!="") 
				{
					strSql+= ",mem_Password='"+StringUtil.EncryptPassword(Password,"MD5")+"'";
				}
				if(Gender!="") strSql+=",mem_Sex=@Gender";
				if(Email!="") strSql+=",mem_Email=@Email";
				if(HideEmail!="") strSql+=",mem_HideEmail=@HideEmail";
				if(Homepage!="") strSql+=",mem_HomePage=@Homepage";
				if(Qq!="") strSql+=",mem_QQ=@Qq";
                
				strSql+= " where  mem_Name='"+SqlSafe.Quote(Username)+"'";
                // All five parameters are passed, whether or not their placeholder was added
                // above.
                ExecuteSqlWithTransaction(strSql,sqlParam("@Gender",Gender),sqlParam("@Email",Email),sqlParam("@HideEmail",HideEmail),sqlParam("@Homepage",Homepage),sqlParam("@Qq",Qq));
			}
			catch
			{    
				Jscript.Alert("修改失败");
				Jscript.GoHistory(-1);
			}
		}
		/// <summary>
		/// 返回会员列表
		/// </summary>
		public DataView Member_SELECT(string SearchCondition,string OrderList,string PageSize, string PageIndex)
		{  
			string whereStr, andStr,sqlSelectFieldNames;
			// An empty PageSize defaults to 10; PageIndex is 1-based.
			if(PageSize=="")
			{
				PageSize="10";
			}
			// The number of rows on earlier pages. Example: PageIndex 3 with PageSize 10 gives 20.
			int startIndex=(System.Convert.ToInt32(PageIndex)-1)*System.Convert.ToInt32(PageSize);
			sqlSelectFieldNames="*";
			if(SearchCondition !="")
			{
				whereStr="WHERE "+SearchCondition;
				andStr="AND "+SearchCondition;
			}
			else
			{
				whereStr="";
				andStr="";
			}
			if(OrderList !="")
			{
				whereStr=whereStr+" ORDER BY "+OrderList+" ";
				andStr=andStr+" ORDER BY "+OrderList+" ";
			}
			// For later pages, the outer query takes PageSize rows whose mem_ID is below the
			// smallest mem_ID among the first startIndex filtered, ordered rows. This yields the
			// next page when OrderList sorts by mem_ID descending. SearchCondition and OrderList
			// are inserted unchanged, so each must be a valid SQL fragment.
			if(Convert.ToInt32(PageIndex)>1)
			{
				return dataView("SELECT TOP "+SqlSafe.Number(PageSize)+" "+sqlSelectFieldNames+" FROM blog_Member"+
					"	 WHERE (mem_ID < (SELECT Min(mem_ID) FROM (SELECT TOP "+startIndex+" mem_ID FROM blog_Member  "+whereStr+") AS T)) "+andStr+"");    
			}
			else
			{
				return dataView("SELECT TOP "+SqlSafe.Number(PageSize)+" "+sqlSelectFieldNames+" FROM blog_Member "+whereStr+"");
			}
		}

		/// <summary>
		/// 查找用户个性化数据
		/// </summary>
		public DataView Member_SELECT(string mem_Name)
		{  
			// Substring match: an empty name returns every member, and % or _ in the input still
			// act as wildcards because Quote escapes only quotes.
			string strsql="SELECT * FROM blog_Member where mem_Name like '%"+SqlSafe.Quote(mem_Name)+"%'";
			return dataView(strsql);
		}

		/// <summary>
		/// 删除会员
		/// </summary>
		public void Member_DELETE(string mem_ID) 
		{            
			// A non-numeric mem_ID becomes 0 through SqlSafe.Number.
			string strsql="DELETE FROM blog_Member where mem_ID="+SqlSafe.Number(mem_ID)+"";
			ExecuteSql(strsql);     
		}
		/// <summary>
		/// 更新会员状态
		/// </summary>	
		public void Member_UPDATE(string mem_ID,string mem_Status) 
		{            
			string strsql="UPDATE blog_Member SET mem_Status = '"+SqlSafe.Quote(mem_Status)+"' where mem_ID="+SqlSafe.Number(mem_ID)+"";
			ExecuteSql(strsql);     
		}
		/// <summary>
		/// 查找单个会员
		/// </summary>
		public DataView blog_Mem(string username) 
		{  
			// Exact-name lookup, after the same InputText limit of 10 used at login.
			username=StringUtil.InputText(username,10);
			string strsql="SELECT * FROM blog_Member where mem_Name='"+SqlSafe.Quote(username)+"'";
			return dataView(strsql);
		}
	}
}
