<%@ Page Language="C#" Inherits="control" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>管理登录</title></head>
<body>
<form id="form1" runat="server">
<asp:Panel ID="Control" runat="server" Visible="false">
  管理密码 <asp:TextBox ID="adpass" runat="server" TextMode="Password" />
  <asp:Button ID="Button1" runat="server" Text="登录" OnClick="Button1_Click" />
</asp:Panel>
</form>
</body>
</html>
