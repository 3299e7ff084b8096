<%@ Page Language="C#" Inherits="more" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>最近查询</title></head>
<body>
<p><%= s_title %></p>
<p><a href="/default.aspx">返回首页</a></p>
</body>
</html>
