/*
 * Answers lookups against t_weather, ZIPCODE and t_provice. getYbInfo chooses one query from the
 * form of its input and reports through rtype which row shape came back. The other methods fetch a
 * province name with its cities, or one city's details plus the result of dataTable.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using COM.CYVEVEX.COMP;

namespace CN.RALLANIX.DB
{
    public class youbian : DataAccess
    {
        

        public DataView getYbInfo(string para,out int rtype) {

            // Quotes are removed rather than doubled, so "O'x" is searched as "Ox". A null para
            // throws here.
            para = para.Replace("'","");

            // rtype stays 1 for every t_weather query and becomes 0 only for the ZIPCODE address
            // search, whose rows have no id or prov.
            rtype = 1;

            string strCmd = null;
            if (StringUtil.IsChina(para))
            {

                // This is true when some stored city name occurs inside para, so text with extra
                // words after the city still takes the city query.
                if (isCity(para))
                {
                    //市cmd
                    strCmd = "select a.id,city,prov,zipcode as zip,quhao as oth,provicename  from  t_weather a left join t_provice b on a.prov=b.id where charindex(city,'" + para + "')>0 ";
                }
                else
                {
                    //县区cmd
                    
                    strCmd = "select address as oth ,a.zip ,a.city,b.provicename as provicename from  ZIPCODE a left join t_provice b on a.province=b.id where  address like '" + para + "%'";
                    

                    rtype = 0;
                }
                
            }
            else if(para.Length==6){
                 //邮编cmd               
                strCmd = "select a.id,city,prov,zipcode as zip,quhao as oth,provicename  from  t_weather a left join t_provice b on a.prov=b.id where zipcode='" + para + "'";
            }else{
               //区号cmd                
                strCmd = "select a.id,city,prov,zipcode as zip,quhao as oth,provicename  from  t_weather a left join t_provice b on a.prov=b.id where quhao='" + para + "'";
            }

            return dataView(strCmd);
        }

        private bool isCity(string para) { 
            // Because the query selects the constant '', any matching row gives a non-null result,
            // so null means no city matched.
            return (ExecuteScalar("select '' from t_weather where charindex(city,'"+para+"')>0")!=null);
        }

        private static string escape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public DataView getPcity(string provid,out string provname)
        {
            
            object objp = ExecuteScalar("select provicename from t_provice where id='" + escape(provid)+"' ");
            if (objp == null)
            {
                provname = "";
            }
            else
            {
                provname = objp.ToString();
            }
   
            return dataView("select id,city,prov,quhao,zipcode from t_weather where prov='" + escape(provid) + "' ");
        }

        public DataView getCityZip(string provid, string cityid,out string provname,out string cityname,out string quhao,out string zipcode)
        {
            // Four columns come back in one value joined by '_'. A column that itself contains '_'
            // would shift the split pieces.
            object obj = ExecuteScalar("select provicename+'_'+city+'_'+quhao+'_'+zipcode from t_weather a left join t_provice b on a.prov=b.id where a.id='" + escape(cityid) + "' and a.prov='" + escape(provid) + "'");
            if (obj == null || obj == DBNull.Value)
            {
                provname = "";
                quhao = "";
                zipcode = "";
                cityname = "";
            }
            else
            {
                string[] strings = obj.ToString().Split('_');
                provname = strings[0];
                cityname = strings[1];
                quhao = strings[2];
                zipcode = strings[3];
            }
            SqlParameter[] prams ={
                                  new SqlParameter("@cityid",SqlDbType.Int),
                                  new SqlParameter("@provid",SqlDbType.Int)
                              };
            // The ids are strings assigned to Int parameters, so non-numeric text fails when the
            // command runs.
            prams[0].Value = cityid;
            prams[1].Value = provid;


            return dataTable("ybchaxun", prams).DefaultView;
        }

    }
}
