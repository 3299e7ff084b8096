/*
 * Stores and queries train timetables. T_TrainInfo holds one row per train keyed by LineID,
 * T_lineInfo holds its stops keyed by line, stop number and station id, and T_TrainArea holds the
 * stations. lineid_Insert, DanTrainInfo_Insert, TrainInfo_Insert and blnTrainLine() read the
 * fields set by a constructor, so the instance must be built with the wanted values first; the
 * other methods take their inputs as parameters. Station names become ids through getAreaID, which
 * creates missing stations with AreaTrain. Most lookups return DataViews limited to trains with
 * flag=2.
 */
using System;
using System.Data;
using System.Web;
using COM.CYVEVEX.COMP;

namespace CN.RALLANIX.DB
{
    /// <summary>
    /// TrainInfo 。
    /// </summary>
    public class TrainInfo : DataAccess
    {
        /// <summary>
        /// Values written to the T_TrainInfo columns of the same name by the upsert methods.
        /// </summary>
        private float yingzuo;
        private float yingwo;
        private float ruanzuo;
        private float ruanwo;
        private int procKilo;
        private string trainType;
        private string shifaTime;
        private string zhongdaoTime;
        private string procTime;
        private string shifa;
        private string zhongdian;
        /// <summary>
        /// Set only by the twelve-argument constructor, each as the matching value divided by
        /// procKilo.
        /// </summary>
        private float yingzuo_price;
        private float yingwo_price;
        private float ruanzuo_price;
        private float ruanwo_price;
        /// <summary>
        /// Key of the train in both T_TrainInfo (LineID) and T_lineInfo (lineid).
        /// </summary>
        private string lineid;
        /// <summary>
        /// Written to the flag column; only the thirteen-argument constructor sets it, so other
        /// instances write 0.
        /// </summary>
        private int flag;

        public TrainInfo()
	{
	}

        /// <summary>
        /// Leaves flag at 0 and derives the *_price fields by float division. For example, yingzuo
        /// 120 with procKilo 600 gives 0.2. A procKilo of 0 yields infinity or NaN instead of an
        /// exception.
        /// </summary>
        public TrainInfo(float yingzuo, float yingwo, float ruanzuo, float ruanwo, int procKilo, string lineid, string trainType, string shifaTime, string zhongdaoTime, string procTime, string shifa, string zhongdian)
        {
            this.yingzuo = yingzuo;
            this.yingwo = yingwo;
            this.ruanzuo = ruanzuo;
            this.ruanwo = ruanwo;
            this.procKilo = procKilo;
            this.trainType = trainType;
            this.shifaTime = shifaTime;
            this.zhongdaoTime = zhongdaoTime;
            this.procTime = procTime;
            this.shifa = shifa;
            this.zhongdian = zhongdian;
            this.lineid = lineid;
            yingzuo_price = yingzuo / procKilo;
            yingwo_price = yingwo / procKilo;
            ruanzuo_price = ruanzuo / procKilo;
            ruanwo_price = ruanwo / procKilo;
        }

        /// <summary>
        /// Same fields as the twelve-argument form plus flag, but the *_price fields stay 0.
        /// </summary>
        public TrainInfo(float yingzuo, float yingwo, float ruanzuo, float ruanwo, int procKilo, string lineid, string trainType, string shifaTime, string zhongdaoTime, string procTime, string shifa, string zhongdian, int flag)
        {
            this.yingzuo = yingzuo;
            this.yingwo = yingwo;
            this.ruanzuo = ruanzuo;
            this.ruanwo = ruanwo;
            this.procKilo = procKilo;
            this.trainType = trainType;
            this.shifaTime = shifaTime;
            this.zhongdaoTime = zhongdaoTime;
            this.procTime = procTime;
            this.shifa = shifa;
            this.zhongdian = zhongdian;
            this.lineid = lineid;
            this.flag = flag;

        }

        /// <summary>
        /// Sets only lineid, which is enough for lineid_Insert and blnTrainLine(). The methods that
        /// call Equals on trainType and the other strings need a fuller constructor once a row
        /// exists.
        /// </summary>
        public TrainInfo(string lineid)
        {
            this.lineid = lineid;
        }

        /// <summary>
        /// Marks an existing train row with flag=1, or inserts a row carrying only LineID; this
        /// statement sets no other column.
        /// </summary>
        public void lineid_Insert()
        {
            DataView dv =QueryAreaName(lineid);
            if (dv.Count > 0)
            {
                ExecuteSql("Update  T_TrainInfo set flag=1 where lineid='" + SafeSql(lineid) + "' ");
                return;
            }
            else
            {
                ExecuteSql("Insert into T_TrainInfo (LineID) values ('" + SafeSql(lineid) + "')");
                return;
            }
        }

        /// <summary>
        /// When a T_TrainInfo row exists, every T_lineInfo row for lineid is deleted before the
        /// comparison, so the stops are gone even when false is returned. Returns false only when
        /// every compared column already equals the fields; otherwise it updates or inserts and
        /// returns true.
        /// </summary>
        public Boolean DanTrainInfo_Insert()
        {
            DataView dv = QueryAreaName(lineid);
            if (dv.Count > 0)
            {
                ExecuteSql("delete from T_lineInfo where  lineid='" + SafeSql(lineid) + "'");
                // The non-short-circuit & evaluates all thirteen comparisons.
                // string.Equals(object) is true only for an equal string, so a DBNull text column
                // never counts as a match.
                if (trainType.Equals(dv[0]["TrainType"]) & lineid.Equals(dv[0]["LineID"]) & Convert.ToSingle(dv[0]["yingzuo"]) == yingzuo & Convert.ToSingle(dv[0]["yingwo"]) == yingwo & Convert.ToSingle(dv[0]["ruanzuo"]) == ruanzuo & Convert.ToInt32(dv[0]["procKilo"]) == procKilo & Convert.ToInt32(dv[0]["flag"]) == flag & shifa.Equals(dv[0]["shifa"]) & zhongdian.Equals(dv[0]["zhongdian"]) & zhongdaoTime.Equals(dv[0]["zhongdaoTime"]) & shifaTime.Equals(dv[0]["shifaTime"]) & procTime.Equals(dv[0]["procTime"]) & Convert.ToSingle(dv[0]["ruanwo"]) == ruanwo)
                {
                    return false;
                }
                else
                {
                    // Rewrites every compared column except LineID, which selects the row.
                    ExecuteSql("Update T_TrainInfo set TrainType='" + SafeSql(trainType) + "',yingzuo=" + yingzuo + ",yingwo=" + yingwo + ",ruanzuo=" + ruanzuo + ",ruanwo=" + ruanwo + ",shifa='" + SafeSql(shifa) + "',zhongdian='" + SafeSql(zhongdian) + "',shifaTime='" + SafeSql(shifaTime) + "',zhongdaoTime='" + SafeSql(zhongdaoTime) + "',procTime='" + SafeSql(procTime) + "',procKilo=" + procKilo + ",flag=" + flag + " where lineid='" + SafeSql(lineid) + "'");
                    return true;
                }
            }
            else
            {
                ExecuteSql("Insert into T_TrainInfo (LineID,TrainType,yingzuo,yingwo,ruanzuo,ruanwo,shifa,zhongdian,procKilo,procTime,shifaTime,zhongdaoTime,flag) values ('" + SafeSql(lineid) + "','" + SafeSql(trainType) + "'," + yingzuo + "," + yingwo + "," + ruanzuo + "," + ruanwo + ",'" + SafeSql(shifa) + "','" + SafeSql(zhongdian) + "'," + procKilo + ",'" + SafeSql(procTime) + "','" + SafeSql(shifaTime) + "','" + SafeSql(zhongdaoTime) + "'," + flag + ")");
                return true;
            }
        }

        /// <summary>
        /// Parameter form of the upsert that always returns true and stamps updatetime: an
        /// unchanged row only gets a new updatetime, a changed row is rewritten with it, and a
        /// missing row is inserted with it. It reads the parameters, not the fields, so any
        /// constructor will do.
        /// </summary>
        public Boolean TrainInfo_Insert_Update(float yingzuo, float yingwo, float ruanzuo, float ruanwo, int procKilo, string lineid, string trainType, string shifaTime, string zhongdaoTime, string procTime, string shifa, string zhongdian,int flag)
        {
            DataView dv = QueryAreaName(lineid);
            if (dv.Count > 0)
            {
                if (trainType.Equals(dv[0]["TrainType"]) & lineid.Equals(dv[0]["LineID"]) & Convert.ToSingle(dv[0]["yingzuo"]) == yingzuo & Convert.ToSingle(dv[0]["yingwo"]) == yingwo & Convert.ToSingle(dv[0]["ruanzuo"]) == ruanzuo & Convert.ToInt32(dv[0]["procKilo"]) == procKilo & Convert.ToInt32(dv[0]["flag"]) == flag & shifa.Equals(dv[0]["shifa"]) & zhongdian.Equals(dv[0]["zhongdian"]) & zhongdaoTime.Equals(dv[0]["zhongdaoTime"]) & shifaTime.Equals(dv[0]["shifaTime"]) & procTime.Equals(dv[0]["procTime"]) & Convert.ToSingle(dv[0]["ruanwo"]) == ruanwo)
                {
                    // DateTime.Now is joined in as text in the current culture's date format, as
                    // in the other updatetime writes below.
                    ExecuteSql("update T_TrainInfo set updatetime='" + DateTime.Now + "' where lineid='" + SafeSql(lineid) + "' ");
                    return true;
                }
                else
                {
                    ExecuteSql("Update T_TrainInfo set TrainType='" + SafeSql(trainType) + "',yingzuo=" + yingzuo + ",yingwo=" + yingwo + ",ruanzuo=" + ruanzuo + ",ruanwo=" + ruanwo + ",shifa='" + SafeSql(shifa) + "',zhongdian='" + SafeSql(zhongdian) + "',shifaTime='" + SafeSql(shifaTime) + "',zhongdaoTime='" + SafeSql(zhongdaoTime) + "',procTime='" + SafeSql(procTime) + "',procKilo=" + procKilo + ",flag=" + flag + ",updatetime='" + DateTime.Now + "' where lineid='" + SafeSql(lineid) + "'");
                    return true;
                }
            }
            else
            {
                ExecuteSql("Insert into T_TrainInfo (LineID,TrainType,yingzuo,yingwo,ruanzuo,ruanwo,shifa,zhongdian,procKilo,procTime,shifaTime,zhongdaoTime,flag,updatetime) values ('" + SafeSql(lineid) + "','" + SafeSql(trainType) + "'," + yingzuo + "," + yingwo + "," + ruanzuo + "," + ruanwo + ",'" + SafeSql(shifa) + "','" + SafeSql(zhongdian) + "'," + procKilo + ",'" + SafeSql(procTime) + "','" + SafeSql(shifaTime) + "','" + SafeSql(zhongdaoTime) + "'," + flag + ",'" + DateTime.Now + "' )");
                return true;
            }
        }

        /// <summary>
        /// Works like DanTrainInfo_Insert without deleting stops: false when the stored row already
        /// matches the fields, true after an update or insert; updatetime is not written.
        /// </summary>
        public Boolean TrainInfo_Insert()
        {
            DataView dv = QueryAreaName(lineid);
            if (dv.Count > 0)
            {
                if (trainType.Equals(dv[0]["TrainType"]) & lineid.Equals(dv[0]["LineID"]) & Convert.ToSingle(dv[0]["yingzuo"]) == yingzuo & Convert.ToSingle(dv[0]["yingwo"]) == yingwo & Convert.ToSingle(dv[0]["ruanzuo"]) == ruanzuo & Convert.ToInt32(dv[0]["procKilo"]) == procKilo & Convert.ToInt32(dv[0]["flag"]) == flag & shifa.Equals(dv[0]["shifa"]) & zhongdian.Equals(dv[0]["zhongdian"]) & zhongdaoTime.Equals(dv[0]["zhongdaoTime"]) & shifaTime.Equals(dv[0]["shifaTime"]) & procTime.Equals(dv[0]["procTime"]) & Convert.ToSingle(dv[0]["ruanwo"]) == ruanwo)
                {
                    return false;
                }
                else
                {
                    ExecuteSql("Update T_TrainInfo set TrainType='" + SafeSql(trainType) + "',yingzuo=" + yingzuo + ",yingwo=" + yingwo + ",ruanzuo=" + ruanzuo + ",ruanwo=" + ruanwo + ",shifa='" + SafeSql(shifa) + "',zhongdian='" + SafeSql(zhongdian) + "',shifaTime='" + SafeSql(shifaTime) + "',zhongdaoTime='" + SafeSql(zhongdaoTime) + "',procTime='" + SafeSql(procTime) + "',procKilo=" + procKilo + ",flag=" + flag + " where lineid='" + SafeSql(lineid) + "'");
                    return true;
                }
            }
            else
            {
                ExecuteSql("Insert into T_TrainInfo (LineID,TrainType,yingzuo,yingwo,ruanzuo,ruanwo,shifa,zhongdian,procKilo,procTime,shifaTime,zhongdaoTime,flag) values ('" + SafeSql(lineid) + "','" + SafeSql(trainType) + "'," + yingzuo + "," + yingwo + "," + ruanzuo + "," + ruanwo + ",'" + SafeSql(shifa) + "','" + SafeSql(zhongdian) + "'," + procKilo + ",'" + SafeSql(procTime) + "','" + SafeSql(shifaTime) + "','" + SafeSql(zhongdaoTime) + "'," + flag + ")");
                return true;
            }
        }

        /// <summary>
        /// Reads T_TrainInfo rows by LineID with all columns, because the upsert comparisons index
        /// them by name; callers look only at the first row.
        /// </summary>
        public DataView QueryAreaName(string lineid)
        {
            return dataView("select * from T_TrainInfo where LineID='" + SafeSql(lineid) + "'");
        }

        /// <summary>
        /// Uses the lineid field; true when count(*) comes back as anything but "0".
        /// </summary>
        public Boolean blnTrainLine()
        {
            string count = ExecuteScalar("select count(*) from T_TrainInfo where LineID='" + SafeSql(lineid) + "'").ToString();
            if (!count.Equals("0"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Treats any non-null scalar from the row query as proof that strStrLineID exists.
        /// </summary>
        public Boolean blnTrainLine(string strLineID)
        {
            object obj = ExecuteScalar("select * from T_TrainInfo where LineID='" + SafeSql(strLineID) + "'");
            if (obj != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares only type, LineID, endpoints and their times. Returns false when a stored row
        /// matches all six, and true when it differs or no row exists.
        /// </summary>
        public Boolean blnTrainLineLike(string lineid, string trainType, string shifaTime, string zhongdaoTime, string shifa, string zhongdian)
        {
            DataView dv = QueryAreaName(lineid);
            if (dv.Count > 0)
            {
                if (trainType.Equals(dv[0]["TrainType"]) & lineid.Equals(dv[0]["LineID"]) & shifa.Equals(dv[0]["shifa"]) & zhongdian.Equals(dv[0]["zhongdian"]) & zhongdaoTime.Equals(dv[0]["zhongdaoTime"]) & shifaTime.Equals(dv[0]["shifaTime"]))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Gives one stop replace semantics: the row keyed by lineId, seqNumber and station id is
        /// deleted, then a new one is inserted with all twelve values. getAreaID may first create
        /// the station.
        /// </summary>
        public void LineInfo_Insert(string lineId, string areaName, int seqNumber, string comeTime, string goTime, string procTime, int procKilo, string comeRiqi, float yingzuo, float yingwo, float ruanzuo, float ruanwo)
        {
            string str;
            int areaID = getAreaID(areaName);
            // The key includes the station id, so the same seqNumber at a different station is a
            // separate row and is not removed.
            DataView dv = dataView("select * from T_lineInfo where lineid='" + SafeSql(lineId) + "' and seqNumber=" + seqNumber + " and Area_ID=" + areaID + "");
            if (dv.Count > 0)
            {
                ExecuteSqlWithTransaction("delete  from T_lineInfo where  lineid='" + SafeSql(lineId) + "' and seqNumber=" + seqNumber + " and Area_ID=" + areaID + " ");
            }
            str = "Insert into T_lineInfo (lineid,area_id,seqNumber,comeTime,goTime,procTime,procKilo,comeRiqi,yingzuo,yingwo,ruanzuo,ruanwo)";
            str += " values ('" + SafeSql(lineId) + "' ," + areaID + "," + seqNumber + ",'" + SafeSql(comeTime) + "','" + SafeSql(goTime) + "','" + SafeSql(procTime) + "'," + procKilo + ", ";
            str = str + "'" + SafeSql(comeRiqi) + "', ";
            str = str + "" + yingzuo + ", ";
            str = str + "" + yingwo + ", ";
            str = str + "" + ruanzuo + ", ";
            str = str + "" + ruanwo + ") ";
            ExecuteSqlWithTransaction(str);
        }

        /// <summary>
        /// Returns the T_TrainArea id for a name. A missing station is first inserted with an empty
        /// province and a pinyin from StringUtil.UtilIndexCode, then the method calls itself to
        /// read the new id.
        /// </summary>
        private int getAreaID(string areaName)
        {
            AreaTrain at = new AreaTrain();
            DataView dv = at.QueryAreaName(areaName);
            if (dv.Count > 0)
            {
                return Convert.ToInt32(dv[0]["id"]);
            }
            else
            {
                at.Area_Insert(areaName, "",StringUtil.UtilIndexCode(areaName));
                return getAreaID(areaName);
            }
        }

        /// <summary>
        /// Updates in place instead of replacing. An existing stop whose times, procKilo and
        /// comeRiqi all match only gets a new updatetime; otherwise those five values and
        /// updatetime are rewritten. Fares are written only when a new row is inserted.
        /// </summary>
        public void LineInfo_Insert_Update(string lineId, string areaName, int seqNumber, string comeTime, string goTime, string procTime, int procKilo, string comeRiqi, float yingzuo, float yingwo, float ruanzuo, float ruanwo)
        {
            string str;
            int areaID = getAreaID(areaName);
            DataView dv = dataView("select * from T_lineInfo where lineid='" + SafeSql(lineId) + "' and seqNumber=" + seqNumber + " and Area_ID=" + areaID + "");
            if (dv.Count > 0)
            {
                // Only five columns decide "unchanged"; differing fares alone do not trigger a
                // rewrite.
                if (comeTime.Equals(dv[0]["comeTime"]) & goTime.Equals(dv[0]["goTime"]) & procTime.Equals(dv[0]["procTime"]) & procKilo == Convert.ToInt32(dv[0]["procKilo"]) & comeRiqi.Equals(dv[0]["comeRiqi"]))
                {
                    ExecuteSql("update t_lineinfo set updatetime='" + DateTime.Now + "' where  lineid='" + SafeSql(lineId) + "' and seqNumber=" + seqNumber + " and Area_ID=" + areaID + " ");
                    return;
                }
                else
                {
                    ExecuteSql("update t_lineinfo set cometime='" + SafeSql(comeTime) + "',gotime='" + SafeSql(goTime) + "',proctime='" + SafeSql(procTime) + "',prockilo='" + procKilo + "',comeRiqi='" + SafeSql(comeRiqi) + "',updatetime='" + DateTime.Now + "'  where  lineid='" + SafeSql(lineId) + "' and seqNumber=" + seqNumber + " and Area_ID=" + areaID + "  ");
                    return;
                }
            }
            // Reached only when no row with this key exists, so a plain insert is enough here.
            str = "Insert into T_lineInfo (lineid,area_id,seqNumber,comeTime,goTime,procTime,procKilo,comeRiqi,yingzuo,yingwo,ruanzuo,updatetime,ruanwo)";
            str += " values ('" + SafeSql(lineId) + "' ," + areaID + "," + seqNumber + ",'" + SafeSql(comeTime) + "','" + SafeSql(goTime) + "','" + SafeSql(procTime) + "'," + procKilo + ", ";
            str = str + "'" + SafeSql(comeRiqi) + "', ";
            str = str + "" + yingzuo + ", ";
            str = str + "" + yingwo + ", ";
            str = str + "" + ruanzuo + ", ";
            str = str + "'" + DateTime.Now + "', ";
            str = str + "" + ruanwo + ") ";
            ExecuteSqlWithTransaction(str);
        }

        public DataView getDZhanZhanInfo(string chufa, string zhongdian)
        {
            System.Data.SqlClient.SqlParameter[] parms =
             {
            new System.Data.SqlClient.SqlParameter("@chufa", SqlDbType.NVarChar,30),
            new System.Data.SqlClient.SqlParameter("@daoda",SqlDbType.NVarChar,30)
            };
            parms[0].Value = chufa;
            parms[1].Value = zhongdian;
            return dataTable("chaxun", parms).DefaultView;
        }

        /// <summary>
        /// Lists every flag=2 train that stops at station zhanid, with its endpoints and the stop's
        /// date, times and sequence, ordered by cometime then lineid.
        /// </summary>
        public DataView getZhanInfo(string zhanid)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(" Select a.traintype,a.shifa,a.shifatime,a.zhongdian,a.zhongdaotime,b.* from t_traininfo A inner join ");
            // The filter on T_TrainArea.id keeps only stops whose station row exists with that id.
            sb.Append(" (SELECT lineid,T_TrainArea.id, area_name,comeriqi,cometime,gotime,seqNumber from t_lineinfo left join T_TrainArea on t_lineinfo.area_id=T_TrainArea.id where T_TrainArea.id= '" + SafeSql(zhanid) + "') B");
            sb.Append("  on a.lineid=b.lineid where a.flag=2 order by b.cometime,b.lineid");
            return dataView(sb.ToString());
        }

        /// <summary>
        /// An empty name returns every station. null is not equal to "", so it becomes the
        /// condition area_name=''.
        /// </summary>
        public DataView getZhan( string strZhanName)
        {
            string sql = "Select  id,area_name from T_TrainArea";
            if (strZhanName != "")
            {
                sql = sql + " where area_name='" + SafeSql(strZhanName) +"'";
            }
            return dataView(sql);
        }

        /// <summary>
        /// Returns the station id as text, or "" when the name is not found.
        /// </summary>
        public string getZhanID(string areaname)
        {
            object obj = ExecuteScalar("Select id from T_TrainArea where area_name='" + SafeSql(areaname) + "'");
            if (obj == null)
            {
                obj = "";
            }
            return obj.ToString();
        }

        /// <summary>
        /// Reads name, province and province id in one scalar by joining them with '_' and
        /// splitting again: "X_Y_7" returns "X", with provname "Y" and provid "7". A null or DBNull
        /// result sets all three to "".
        /// </summary>
        public string getZhanName(string zhandi,out string provname,out string provid)
        {
            string str;
            object obj = ExecuteScalar("select a.area_name+'_'+a.area_provice+'_'+cast(b.id as varchar(8)) as id  from t_trainarea a left join t_provice b on a.area_provice =b.provicename where a.id='" + SafeSql(zhandi) + "' ");
            if (obj == null || obj == DBNull.Value)
            {
                str = "";
                provname="";
                provid="";
            }
            else
            {
                string[] parts=obj.ToString().Split('_');
                provname=parts[1];
                provid=parts[2];
                str =parts[0];
            }
            return str;
        }

        public DataView getCheciID(string checiid)
        {
            // Substring match: checiid "12" finds every flag=2 lineid containing "12".
            string sql = "Select  lineid,traintype,shifa,zhongdian from T_TrainInfo where lineid like '%" + SafeSql(checiid) + "%' and flag=2 ";
            return dataView(sql);
        }

        /// <summary>
        /// An empty lineid lists all flag=2 trains; any other value narrows to that one train.
        /// </summary>
        public DataView getCheciSub(string lineid)
        {
            string sql = "Select  lineid,traintype,shifa,zhongdian,proctime,prockilo from T_TrainInfo where flag=2 ";
            if (lineid != "")
            {
                sql = sql + " and lineid='" + SafeSql(lineid) + "'";
            }
            return dataView(sql);
        }

        /// <summary>
        /// Same columns for one flag=2 train, at most one row.
        /// </summary>
        public DataView getPersonCheciSub(string lineid)
        {
            string sql = "Select top 1 lineid,traintype,shifa,zhongdian,proctime,prockilo from T_TrainInfo where lineid='" + SafeSql(lineid) + "' and flag=2 ";
            return dataView(sql);
        }

        /// <summary>
        /// Station names whose stored pinyin equals the argument exactly.
        /// </summary>
        public DataView getDAreaNameByPinyin(string pinyin)
        {
            string sql = "Select  area_name from T_TrainArea where area_pinyin='" + SafeSql(pinyin) + "'";
            return dataView(sql);
        }

        /// <summary>
        /// Stops of one train in seqNumber order; the inner join leaves out stops whose area_id has
        /// no station row.
        /// </summary>
        public DataView getCheciDetail(string checiid)
        {
            return dataView("SELECT lineid,area_id,area_name,seqNumber,comeriqi,cometime,gotime,proctime,prockilo FROM T_LineInfo A INNER JOIN T_TrainArea B ON A.Area_ID = B.ID where lineid='" + SafeSql(checiid) + "' order by seqnumber ");
        }

        public DataView getProvice()
        {
            string sql = "Select  id,provicename from t_provice ";
            return dataView(sql);
        }

        /// <summary>
        /// Province name for an id, or "" when none is found.
        /// </summary>
        public string getProviceName(string provid)
        {
            string str;
            object obj = ExecuteScalar("select provicename from t_provice where id='" + SafeSql(provid) + "' ");
            if (obj == null)
            {
                str = "";
            }
            else
            {
                str = obj.ToString();
            }
            return str;
        }

        /// <summary>
        /// Stations of a province by name, ordered by pinyin.
        /// </summary>
        public DataView getProviceZhan(string provicename)
        {
            return dataView("SELECT  id,area_name,area_pinyin FROM T_TrainArea where  area_provice='" + SafeSql(provicename) + "' order by area_pinyin ");
        }

        /// <summary>
        /// Each distinct train type once.
        /// </summary>
        public DataView getDTrainType()
        {
            string sql = "Select distinct traintype from t_traininfo  ";
            return dataView(sql);
        }

        /// <summary>
        /// Trains of one type ordered by lineid, with no flag filter.
        /// </summary>
        public DataView getAllLineID(string traintype)
        {
            return dataView("SELECT lineid,shifa,zhongdian FROM t_traininfo where  traintype='" + SafeSql(traintype) + "' order by lineid ");
        }

        private static string SafeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
