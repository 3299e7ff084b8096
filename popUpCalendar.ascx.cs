using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

public class popUpCalendar : System.Web.UI.UserControl
{
    protected Calendar Calendar1;
    protected Panel pnlCalendar;

    public string sdate;

    protected void Page_Load(object sender, EventArgs e)
    {
        
    }

    //Called from the code behind when the user wants to display the calendar
    public void displayCalendar(string sCalToolText, DateTime dSelectedDate, string sDateFieldName, int iTop, int iLeft)
    {
        // Acts as a toggle: a call while the panel is shown only hides it, ignoring all arguments,
        // so a caller must call twice to move or re-date an open calendar.
        if(!pnlCalendar.Visible)
        {
            //Set the position of the calendar
            pnlCalendar.Style["top"] = iTop.ToString();
            pnlCalendar.Style["left"] = iLeft.ToString();

            Calendar1.SelectedDate = dSelectedDate;
            // VisibleDate moves the displayed month to the preselected date; setting SelectedDate
            // alone leaves the calendar on its current month.
            Calendar1.VisibleDate = dSelectedDate;
            Calendar1.ToolTip = sCalToolText;

            //Store the name of the text box field to write the result to
            //as an attribute of the calendar
            Calendar1.Attributes["SelectedField"] = sDateFieldName;

            pnlCalendar.Visible = true;
        }
        else
            hideCalendar();
    }
    
    public void hideCalendar()
    {
        pnlCalendar.Visible = false;
    }

    public void Calendar1_SelectionChanged(Object sender, EventArgs e)
    {
        // Stored as a culture-dependent short date string; sdate keeps its previous value until a
        // day is picked.
        sdate = Calendar1.SelectedDate.ToShortDateString();
        hideCalendar();
    }
}
