<%@ Control Language="C#" Inherits="popUpCalendar" %>
<asp:Panel ID="pnlCalendar" runat="server" Visible="false" style="position:absolute">
  <asp:Calendar ID="Calendar1" runat="server" OnSelectionChanged="Calendar1_SelectionChanged" />
</asp:Panel>
