/*
 * An admin page whose four button handlers each create a new WriteTrainData and call one of its
 * routines on postback, with no state shared between clicks.
 */
#region

using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using COM.CYVEVEX.DB;

#endregion

public class admin_huoche : Page {
  protected Button Button5;
  protected Button Button6;
  protected Button Button7;
  protected Button Button8;

  protected void Page_Load(object sender, EventArgs e) {
    // Runs on every load, postbacks included, so each button's routine gets up to 9999999 seconds
    // before ASP.NET aborts the request.
    Server.ScriptTimeout = 9999999;
  }


  protected void Button5_Click(object sender, EventArgs e) {
    var data = new WriteTrainData();
    data.doZhan("");
  }

  protected void Button6_Click(object sender, EventArgs e) {
    var data = new WriteTrainData();
    data.doCheci("");
  }

  protected void Button7_Click(object sender, EventArgs e) {
    var data = new WriteTrainData();
    data.doProviceZhan();
  }

  protected void Button8_Click(object sender, EventArgs e) {
    var data = new WriteTrainData();
    data.doCheciAll();
  }
}
