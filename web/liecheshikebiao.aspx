<%@ Page Language="C#" Inherits="queryzhan" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>列车时刻表</title></head>
<body>
<%= s_content %>
<p><a href="/default.aspx">返回首页</a></p>
</body>
</html>
