<%@ Page Language="C#" %>
<script runat="server">
    // Test host: runs the import jobs that need a request, as an admin page would.
    protected void Page_Load(object sender, EventArgs e)
    {
        var data = new COM.CYVEVEX.DB.WriteTrainData();
        switch (Request["job"])
        {
            case "fenxi": data.fenxiTieLuFile(Request["path"]); break;
            case "update": data.UpdateTrainInfo(Request["checi"]); break;
            case "remoteRallanix": new CN.RALLANIX.DB.WriteTrainData().UpdateTrainInfo(Request["checi"]); break;
            case "qingchu": data.qingchu(); break;
            case "registerRallanix": new CN.RALLANIX.DB.Users().Add_blog_Member(Request["name"], Request["pwd"], "男", "a@b.cn", "b.cn", "1"); break;
            case "registerCyvevex": new COM.CYVEVEX.DB.Users().Add_blog_Member(Request["name"], Request["pwd"], "男", "a@b.cn", "b.cn", "1"); break;
            case "loginRallanix": new CN.RALLANIX.DB.Users().VldUserLogin(Request["name"], Request["pwd"], Convert.ToInt32(Request["day"])); break;
            case "loginCyvevex": new COM.CYVEVEX.DB.Users().VldUserLogin(Request["name"], Request["pwd"], Convert.ToInt32(Request["day"])); break;
            case "updateRallanix": new CN.RALLANIX.DB.Users().UP_blog_Member(Request["name"], Request["pwd"], "1", "c@d.cn", "0", "d.cn", "2"); break;
            case "gwtemp": new CN.RALLANIX.DB.gw_content().GWContent_Update_Temp(); break;
            case "adminRallanix": new CN.RALLANIX.DB.Users().VldAminLogin(Request["name"], Request["pwd"]); break;
            case "whoami": Response.Write(COM.CYVEVEX.COMP.UsersInfo.GetUserName + "," + COM.CYVEVEX.COMP.UsersInfo.GetUserCode + "," + COM.CYVEVEX.COMP.UsersInfo.GetmemhashKey + ","); break;
        }
        Response.Write("done");
    }
</script>
