<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>管理首页</title></head>
<body>
<ul>
  <li><a href="/admin/Huoche.aspx">生成静态页面</a></li>
  <li><a href="/admin/modipwd.aspx">修改密码</a></li>
</ul>
</body>
</html>
