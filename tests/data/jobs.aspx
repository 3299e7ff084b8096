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
            case "qingchu": data.qingchu(); break;
        }
        Response.Write("done");
    }
</script>
