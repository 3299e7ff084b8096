<%@ Page Language="C#" Inherits="admin_huoche" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>生成静态页面</title></head>
<body>
<form id="form1" runat="server">
  <asp:Button ID="Button5" runat="server" Text="生成车站页面" OnClick="Button5_Click" />
  <asp:Button ID="Button6" runat="server" Text="生成车次页面" OnClick="Button6_Click" />
  <asp:Button ID="Button7" runat="server" Text="生成省份车站页面" OnClick="Button7_Click" />
  <asp:Button ID="Button8" runat="server" Text="生成全部车次页面" OnClick="Button8_Click" />
</form>
</body>
</html>
