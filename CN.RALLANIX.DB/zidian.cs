/*
 * Returns zidian rows whose bushou or hanzi column exactly equals the given text, with quotes
 * doubled by SqlSafe.Text.
 */
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
namespace CN.RALLANIX.DB
{
     /// <summary>
     /// zidian 的摘要说明
     /// </summary>
      public class zidian : DataAccess
     {
          public DataView getPb(string pb)
          {
              return dataView("select * from zidian where bushou='" + SqlSafe.Text(pb) + "'");
          }
          public DataView gethz(string pb)
          {
              // The parameter is also named pb here, but it is matched against hanzi.
              return dataView("select * from zidian where hanzi='" + SqlSafe.Text(pb) + "'");
          }
     }
}
