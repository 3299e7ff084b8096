<%@ Page Language="C#" Inherits="_Default" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>列车时刻表</title></head>
<body>
<p><%= s_title %></p>
<%= s_cookie %>
<form action="/liecheshikebiao.aspx" method="get">
  出发站 <input name="chufa" /> 到达站 <input name="zhongdian" />
  <input type="hidden" name="qyerytype" value="queryzhanzhan" /><input type="submit" value="站站查询" />
</form>
<form action="/liecheshikebiao.aspx" method="get">
  车次 <input name="checi" /><input type="hidden" name="qyerytype" value="querycheci" /><input type="submit" value="车次查询" />
</form>
<form action="/liecheshikebiao.aspx" method="get">
  车站 <input name="chezhan" /><input type="hidden" name="qyerytype" value="querychezhan" /><input type="submit" value="车站查询" />
</form>
<p><a href="/more.aspx">更多查询</a> <a href="/checi/checi.htm">全部车次</a></p>
</body>
</html>
