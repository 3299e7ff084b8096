<%@ Page Language="C#" %>
<%@ Register TagPrefix="uc" TagName="popUpCalendar" Src="~/popUpCalendar.ascx" %>
<script runat="server">
    // Example host of popUpCalendar: the button opens it, a picked day is shown.
    protected void btnDate_Click(object sender, EventArgs e)
    {
        cal.displayCalendar("选择日期", DateTime.Today, "txtDate", 40, 10);
    }
    protected void Page_PreRender(object sender, EventArgs e)
    {
        lblDate.Text = cal.sdate;
    }
</script>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>日期</title></head>
<body>
<form id="form1" runat="server">
  <asp:Button ID="btnDate" runat="server" Text="选择日期" OnClick="btnDate_Click" />
  <asp:Label ID="lblDate" runat="server" />
  <uc:popUpCalendar ID="cal" runat="server" />
</form>
</body>
</html>
