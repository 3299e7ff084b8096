<%@ Page Language="C#" Inherits="admin_modipwd" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>修改密码</title></head>
<body>
<form id="form1" runat="server">
  新密码 <asp:TextBox ID="txtpwd" runat="server" TextMode="Password" />
  <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtpwd" ErrorMessage="请输入密码" /><br />
  再输一次 <asp:TextBox ID="txtpwd1" runat="server" TextMode="Password" />
  <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtpwd1" ErrorMessage="请再输入一次" /><br />
  <asp:Button ID="Button1" runat="server" Text="修改" OnClick="Button1_Click" />
  <asp:Label ID="Label1" runat="server" />
</form>
</body>
</html>
