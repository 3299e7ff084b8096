public partial class control
{
    protected global::System.Web.UI.WebControls.Panel Control;

    protected global::System.Web.UI.WebControls.TextBox adpass;
}
