<%@ Page Language="C#" Inherits="error" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>出错了</title></head>
<body>
<p><asp:Label ID="Label1" runat="server" /></p>
<p><a href="/default.aspx">返回首页</a></p>
</body>
</html>
