/*
 * Reads saved timetable HTML pages from disk, or a page fetched by train number, and cuts fields
 * out of them by searching for fixed text markers. The results are written to the database through
 * TrainInfo (train and stop rows) and AreaTrain (station rows). Pages from the fetched-train path
 * are then rendered as static station and train HTML files from templates. dealInfo sends each
 * directory's index page to Areafenxi, cbTrain clears both train tables before sending the other
 * pages to ipCheciFenxi, and fenxiTieLuFile and UpdateTrainInfo feed readFromTrainOrg, which ends
 * by calling doZhan and doCheci. Times travel as "HH:mm" strings, and day offsets travel as riqi
 * labels ("" for the same day, 次日 for the next day, 第N日 for day N) that jisuanRiqi and
 * jisuanProcTime turn into durations.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Data;
using COM.CYVEVEX.COMP;
using System.IO;
using System.Web;
using CN.RALLANIX.DB;
using System.Text;
using COM.CYVEVEX.GeneralEventLog;

namespace CN.RALLANIX.DB
{
    /// <summary>
    /// Inherits ExecuteSql from DataAccess for the bulk deletes in cbTrain and qingchu; all other
    /// database writes go through TrainInfo and AreaTrain.
    /// </summary>
    public class WriteTrainData : DataAccess
    {
        /// <summary>
        /// Callback shape shared by diguiFile and diguiFileCheCi: the file's full text plus its
        /// bare name, which the handlers use only for log messages or as a source label.
        /// </summary>
        public delegate void FXInfo(string text,string filename) ;
        /// <summary>
		/// 遍历文件
		/// </summary>
		/// <param name="fileinfo">目录</param>
		/// <param name="fenxi">分析信息</param>
		public void diguiFile(FileSystemInfo fileinfo, FXInfo fenxi)
        {

            // A missing path ends the walk quietly, so a bad directory produces no rows and no
            // error.
            if (!fileinfo.Exists)
                return;
            DirectoryInfo dirInfo = fileinfo as DirectoryInfo;
            // A path that names a file rather than a directory is also ignored; only directories
            // are walked.
            if (dirInfo == null)
                return;
            FileControl fileC = new FileControl();
			
            // GetFileSystemInfos returns files and subdirectories together, so one loop handles
            // both kinds of entry.
            FileSystemInfo[] files = dirInfo.GetFileSystemInfos();
            for (int i = 0; i < files.Length; i++)
            {
                FileInfo file = files[i] as FileInfo;
                //是文件
                if (file != null)
                {
                    // Every file except the directory index page is passed on; the ToLower makes
                    // the match case-insensitive, so "INDEX.HTM" is skipped too. diguiFileCheCi
                    // uses the opposite test.
                    if(!file.Name.ToLower().Equals("index.htm"))
                    {
                            string text=
                        fileC.ReaderFileData(file);
                        fenxi(text,file.Name);
                    }
                }
                else//对于子目录，进行递归调用 
                    diguiFile(files[i], fenxi);

            }

        }
        #region 获取区域信息
        /// <summary>
        /// Shared across calls: Areafenxi inserts every station it finds through this one instance.
        /// </summary>
        AreaTrain area=new AreaTrain();
        /// <summary>
        /// Shared helper for HTML stripping, whitespace compaction and page fetching; several
        /// parsers below use the same instance.
        /// </summary>
        private COM.CYVEVEX.COMP.GetRemoteObj gr=new COM.CYVEVEX.COMP.GetRemoteObj();
        public void Areafenxi(string text,string filename)
		{
            string provice,pinyin,stations;
            string[]  names;
				// The province name is the title text in front of the fixed title suffix; if the
				// marker is absent, the result depends on GetContent.
				provice=StringUtil.GetContent(text,"<title>","省列车时刻表在线查询</title>",2);
				
			    stations=StringUtil.GetContent(text,"点击车站名称进入查看经过该站的列车，车站名称按拼音顺序排列）</span>","<strong>输入<font color=",2);
                
				// Tags are removed, and then every non-breaking space, CR, LF and tab becomes ".",
				// so that after GetUnicode a single split on "." yields the station names.
				stations=gr.RemoveHTML(stations);
				stations=stations.Replace("&nbsp;",".");
				stations=stations.Replace("\r",".");
				stations=stations.Replace("\n",".");
				stations=stations.Replace("\t",".");
				stations=gr.GetUnicode(stations,".");
				char[] separators = ".".ToCharArray();   //分割字符串用
                // RemoveEmptyEntries drops the empty pieces that runs of consecutive separators
                // leave behind, so adjacent whitespace does not produce blank station names.
                names = stations.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
				
				int i;
				
				for( i=0;i< names.Length;i++)
				{
					// Each station is stored with the page's province and a pinyin index code
					// computed from its own name.
					pinyin=StringUtil.UtilIndexCode(names[i]);
                    
					area.Area_Insert(names[i],provice,pinyin);
				}
			
		}
        #endregion
        #region 分析时间
        
		private void TrainFenxi(string text)
		{
            string fromArea,toArea,lineid,traintype,cometime,gotime,proctime;
            int intKilo;
            float seat1,seat2,seat3,seat4;
				// The markers below are written with no spaces (for example "tdalign=center"), so
				// they only match the compacted text that ReplaceEnterSpace produces.
				text=gr.ReplaceEnterSpace(text);
                                       				
				lineid=StringUtil.GetContent(text,"<title>","次-火车时刻表-火车网</title>",2);
				// The kilometre cell must parse as an integer; anything else throws and aborts the
				// whole page, because this method has no try/catch.
				intKilo= Convert.ToInt32(StringUtil.GetContent(text,"全程</td><tdalign=centerbgcolor=#FFFFFF>","</td><tdalign=centerbgcolor=#CCCCCC>全程运行",2));
				proctime=StringUtil.GetContent(text,"全程运行</td><tdalign=centerbgcolor=#FFFFFF>","</td><tdwidth=18rowspan=4align=center><fontcolor=white>票价信息",2);
                string strTemp=  StringUtil.GetContent(text, "硬座</td><tdalign=centerbgcolor=#FFFFFF>", "</td></tr><tr><tdalign=centerbgcolor=#CCCCCC>始发", 2);
                // A fare cell reading 暂无 ("none yet") is stored as 0. Any other text must parse as
                // a float or the call throws.
                if (strTemp.Equals("暂无")) seat1 = 0;
                else seat1 = Convert.ToSingle(strTemp);
			    strTemp=  StringUtil.GetContent(text,"硬卧中</td><tdalign=centerbgcolor=#FFFFFF>","</td></tr><tr><tdalign=centerbgcolor=#CCCCCC>始发时刻",2);
                if (strTemp.Equals("暂无")) seat2 = 0;
                else seat2 = Convert.ToSingle(strTemp);
			    strTemp=  StringUtil.GetContent(text,"软座</td><tdalign=centerbgcolor=#FFFFFF>","</td></tr><tr><tdalign=centerbgcolor=#CCCCCC>类型",2);
                if (strTemp.Equals("暂无")) seat3 = 0;
                else seat3 = Convert.ToSingle(strTemp);
                strTemp=StringUtil.GetContent(text, "软卧</td><tdalign=centerbgcolor=#FFFFFF>", "</td></tr></table><br><tableborder=0bgcolor=#0033cccellspacing=1cellpadding=0width=500align=center><trbgcolor=#ffffff><tdalign=centerheight=18>车次", 2);
                if (strTemp.Equals("暂无")) seat4 = 0;
                else seat4 = Convert.ToSingle(strTemp);
			    fromArea=StringUtil.GetContent(text,"始发</td><tdalign=centerbgcolor=#FFFFFF>","</td><tdalign=centerbgcolor=#CCCCCC>终点",2);
                toArea = StringUtil.GetContent(text, "终点</td><tdalign=centerbgcolor=#FFFFFF>", "</td><tdalign=centerbgcolor=#CCCCCC>硬卧中", 2);
			    gotime=StringUtil.GetContent(text,"始发时刻</td><tdalign=centerbgcolor=#FFFFFF>","</td><tdalign=centerbgcolor=#CCCCCC>终到时刻",2);
			    cometime=StringUtil.GetContent(text,"终到时刻</td><tdalign=centerbgcolor=#FFFFFF>","</td><tdalign=centerbgcolor=#CCCCCC>软座",2);
			    traintype=StringUtil.GetContent(text,"类型</td><tdalign=centerbgcolor=#FFFFFF>","</td><tdalign=centerbgcolor=#CCCCCC></td><tdalign=centerbgcolor=#FFFFFF></td><tdalign=centerbgcolor=#CCCCCC>软卧",2);
				// The argument order is four fares, kilometres, train number, type, departure
				// time, arrival time, total time, origin, destination; ipCheciFenxi and LineLoop
				// pass their values in the same order.
				TrainInfo tt=new TrainInfo(seat1,seat2,seat3,seat4,intKilo,lineid,traintype,gotime,cometime,proctime,fromArea,toArea);
				//存入数据库
				tt.TrainInfo_Insert();
		}
		#endregion
		#region 从网站上分析车次信息,并存入数据库
		private void ipCheciFenxi(string text,string filename)
		{
            string[] tokens;
			int intKilo;
            string proctime;
			FileControl fileC=new FileControl();
			char [] separators ={' '};
				// Only the listing table between its header row and the text below it is kept.
				// Tags are then stripped and tabs become spaces, so a split on spaces gives flat
				// cells.
				text=StringUtil.GetContent(text, "到达时间</th></tr></thead>", "请选择上面相应的省、市进入查询或： ", 2);
				text=StringUtil.NoHTML(text);
				text=text.Replace("\t"," ");
                tokens = text.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
				//如果格式不对
				if(tokens.Length<=0||tokens.Length%9!=0)
				{
					EventLogFactory.WriteEntry("ipCheciFenxi","错误内部文件名"+filename,EventLogType.Error);
					return;
				}
				for(int j=0;j<tokens.Length/9;j++)
				{
					// Cell offsets used below within the nine-cell row: 0 train number, 1 type, 2
					// origin, 3 departure time, 7 destination, 8 arrival time.
					int k=j*9;
                    TrainInfo ti = new TrainInfo();
                    // The per-train detail is read and stored only when blnTrainLine returns false
                    // for this train number.
                    if(!ti.blnTrainLine(tokens[k]))
                    {
                        // Detail pages are looked up under the same sanitised name that
                        // CheciFileName gives elsewhere, for example "K1/K2" becomes "K1-K2.htm".
                        string fileName=CheciFileName(tokens[k]);
                        text=fileC.ReaderFileData("huochedata\\checi\\"+fileName+".htm");
                        text=gr.ReplaceEnterSpace(text);
                        string[] stops=ipLineInfo(text);
                        // The stop table has six cells per stop: sequence number, station,
                        // arrival, departure, running time, kilometres. A broken table is logged,
                        // and that train is skipped while the loop goes on.
                        if(stops.Length<=0||stops.Length%6!=0)
                        {
                            EventLogFactory.WriteEntry("ipCheciFenxi","错误内部文件名"+fileName,EventLogType.Error);
                    
                        }
                        else
                        {
                            intKilo=0;
                            proctime=StringUtil.GetContent(text, "全程耗时：", "</td>\t<td>全程距离", 2);
                            // The total distance must parse as an integer or the whole call
                            // throws, and this method has no handler for it.
                            intKilo = Convert.ToInt32(StringUtil.GetContent(text, "<td>全程距离：", "公里</td>", 2));
                            TrainInfo train = new TrainInfo(0, 0, 0, 0, intKilo, tokens[k], tokens[k + 1], tokens[k + 3], tokens[k + 8], proctime,tokens[k + 2],tokens[k + 7],2);
                            if (!train.blnTrainLine())
                            {
                                for (int i = 0; i < stops.Length / 6; i++)
                                {
                                    int h = i * 6;
                                    // The first stop has no arrival time, so its arrival cell
                                    // takes its departure time. The next line gives the last
                                    // stop's departure cell (index Length-3) its arrival time.
                                    // Both are rewritten on every pass, with the same result each
                                    // time.
                                    stops[2] = stops[3];
                                    stops[stops.Length - 3] = stops[stops.Length - 4];
                                    //如果是有效的起始时间和停留时间
                                    if(stops[3].Length==5&& stops[h+2].Length==5  &&stops[h+4].Length==5)
                                    {
                                        string riqi;
                                        if (i == 0)
                                        {
                                            // The first stop starts the journey, so it has zero
                                            // elapsed time and no day label.
                                            proctime = "0";
                                            riqi = "";
                                        }
                                        else
                                        {
                                            // Elapsed time is measured from the train's first
                                            // departure (stops[3]) to this stop's arrival, and
                                            // riqi gets this stop's day label.
                                            proctime = jisuanRiqi(stops[3], stops[h + 2], stops[h + 4],out riqi);
                                        }

                                        train.LineInfo_Insert(tokens[k], stops[h + 1], Convert.ToInt32(stops[h]), stops[h + 2], stops[h + 3], proctime, Convert.ToInt32(stops[h + 5]), riqi, 0, 0, 0, 0);
                                    }
                                }

                                // The train row is inserted only after its stops have been
                                // written.
                                train.TrainInfo_Insert();
                            }
                        }
                    }
				}
			
		}
		#endregion
		#region 分析车次的运行线路
		private string[] ipLineInfo(string text)
		{
            string[] cells;
            string[] separators = new string[1];
            separators[0] = " ";
			// Keeps the stop table from its kilometre header up to the following input prompt.
			// Tags are then stripped so that the cells come out space-separated, in groups of six.
			text=StringUtil.GetContent(text, "里程（公里）", "输入", 2);
			text=StringUtil.NoHTML(text);
			text=text.Replace("\t"," ");
            cells = text.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
            return cells;
		}
		#endregion
        #region 处理数据
        /// <summary>
        /// Handles station extraction: only the index page of each directory under path is parsed,
        /// through Areafenxi.
        /// </summary>
        public void dealInfo(string path)
        {

            FileControl file = new FileControl();
            FileSystemInfo dirInfo = file.checkValidSessionPath(path);
            diguiFileCheCi(dirInfo, new FXInfo(Areafenxi));
        }

        public void cbTrain(string path)
        {
            // Both tables are emptied first, so a run rebuilds all train and stop rows from the
            // files. The stop table is cleared before the train table.
            ExecuteSql("delete t_lineinfo") ;
            ExecuteSql("delete t_traininfo") ;
            
            
              FileControl file = new FileControl();
             FileSystemInfo dirInfo = file.checkValidSessionPath(path);
             // Every file except the index pages goes to ipCheciFenxi, which also opens detail
             // files by relative path.
             diguiFile(dirInfo, new FXInfo(ipCheciFenxi));
        }
        /// <summary>
        /// 分析上述的结果
        /// </summary>
        /// <param name="path"></param>
        public void fenxiTieLuFile(string path)
        {
            FileControl file = new FileControl();
            FileSystemInfo dirInfo = file.checkValidSessionPath(path);
            // Runs readFromTrainOrg over each saved non-index page; the file name is used only in
            // log messages.
            diguiFile(dirInfo, new FXInfo(readFromTrainOrg));
        }
        #endregion
        #region 从火车网上获取信息操作
        public void UpdateTrainInfo(string checi)
        {
            string page,url;
            int getHtmlTimes=0;
            // The train number is added to the query string as it stands, with no encoding.
            url="http://search.huochepiao.com/chaxun/resultc.asp?txtCheCi="+checi;
            // The page is fetched with GET and decoded as gb2312, the encoding that the Chinese
            // markers below are matched against.
            page = gr.GetRemoteHtmlCode_WebRequest(url, "get","", "gb2312");
            // While the page still shows the site's error notice, it is fetched again after a
            // one-second pause. With at most 10 retries, the worst case is 11 requests and about
            // 10 seconds. The last page is parsed even if it still holds the error.
            while(page.IndexOf("系统错误，无法显示你所需要的数据")>=0 && getHtmlTimes<10)
            {
                System.Threading.Thread.Sleep(1000);
                page = gr.GetRemoteHtmlCode_WebRequest(url, "get","", "gb2312");
                getHtmlTimes++;
            }
            
            // The URL takes the place of a file name, so log entries for fetched pages show the
            // address that was requested.
            readFromTrainOrg(page ,url);
        }
        #endregion
        #region 分析从火车网抓下来的数据
        /// <summary>
        /// 从网上获取的数据写入数据库
        /// </summary>
        /// <param name="traininfo"></param>
        public void readFromTrainOrg(string traininfo,string filename)
        {
            string train,starttime,endtime,traintype,proctime,gofrom,toarea,riqi="";
            string lineID="";
            int kilo=0;
            string firstGoTime="";
           string text=gr.ReplaceEnterSpace(traininfo);
           try
           {
              
               // The train number must be 1 to 15 characters long; an empty or longer result means
               // the marker did not match, so the page is logged and dropped.
               lineID=StringUtil.GetContent(text, "车次<spanclass=redb>", "</span>的详细信息如下", 2);
               if(lineID.Length==0 || lineID.Length>15)
               {
                   EventLogFactory.WriteEntry("writeTrainData:readFromTrainOrg", "错误文件名" + filename, EventLogType.Error);
                   return;
               }
            proctime=StringUtil.GetContent(text,"运行时间</td><tdalign=centerbgcolor=#ffffff>","</td><tdrowspan=5align=center>",2);
            starttime=StringUtil.GetContent(text,"发车时间</td><tdalign=center>","</td><tdalign=centerbgcolor=#e2e2e2>到站时间",2);
            endtime=StringUtil.GetContent(text,"到站时间</td><tdalign=center>","</td><tdheight=18align=centerbgcolor=#e2e2e2>硬卧上",2);
            traintype=StringUtil.GetContent(text,"类型</td><tdalign=center>","</td><tdalign=centerbgcolor=#e2e2e2>全程",2);
            // Any parse failure in this block, such as non-numeric kilometres, is caught below and
            // logged as a warning with the train number, and nothing is written.
            kilo= Convert.ToInt32(StringUtil.GetContent(text, "全程</td><tdalign=center>", "公里</td><tdheight=18align=centerbgcolor=#e2e2e2>硬卧下", 2));
            gofrom=StringUtil.GetContent(text,"#e2e2e2>始发站</td><tdalign=center>","</td><tdalign=centerbgcolor=#e2e2e2>到达站",2);
            toarea=StringUtil.GetContent(text,"到达站</td><tdalign=center>","</td><tdheight=18align=centerbgcolor=#e2e2e2>硬座",2);
            
           }
           catch(Exception)
           {
               EventLogFactory.WriteEntry("writeTrainData:readFromTrainOrg", "错误车次"+lineID, EventLogType.Warning);
               return ;
           }
                // The stop table is cut from text that only had its line breaks handled, not the
                // compacted text, because its markers keep their spaces.
                string stopTable=StringUtil.GetContent(gr.ReplaceEnter(traininfo),"</table><br> <table border=0 bgcolor=#0033cc cellspacing=1 cellpadding=0 width=560 align=center>","</table><br> <div align=center>订房",2);
            // Splitting on the row end leaves the header row in slot 0, and the loop starts at 1
            // to skip it. An empty trailing piece is filtered by the check inside the loop.
            string [] rows=System.Text.RegularExpressions.Regex.Split(stopTable,"</tr>",RegexOptions.IgnoreCase);
            // The train row is written before its stops, with zero fares.
            TrainInfo tt=new TrainInfo(0,0,0,0,kilo,lineID,traintype,starttime,endtime,proctime,gofrom,toarea,2);
            tt.DanTrainInfo_Insert();
            for(int i=1;i<rows.Length; i++)
            {
                if(rows[i]!="")
                {
                    string[] cells=System.Text.RegularExpressions.Regex.Split(rows[i],"</td>",RegexOptions.IgnoreCase);
                    string zhanName,comeTime,goTime,runTime,stopKilo;
                    int seqNumber;
                    // getRightContent keeps the text after the last ">" in each cell, which strips
                    // the wrapping tags. Cell 0 is not used, and cell 2 first loses its closing
                    // link tag.
                    seqNumber=Convert.ToInt32(getRightContent(cells[1],"",">"));
                        zhanName=getRightContent(cells[2],"</a>",">");
                    comeTime=getRightContent(cells[3],"",">");
                    goTime=getRightContent(cells[4],"",">");
                    runTime=getRightContent(cells[5],"",">");
                    stopKilo=getRightContent(cells[6],"",">");
                    // The terminal stop shows 终点站 ("terminal") instead of a departure time, and
                    // the origin shows 始发站 ("origin") instead of an arrival time; each borrows the
                    // other time so that both columns hold times.
                    if(goTime=="终点站")
                        goTime=comeTime;
                    if(comeTime=="始发站")
                        comeTime=goTime;
                    if(seqNumber==1)
                    {
                        riqi="";
                        // Sequence 1 is the origin: its departure is kept as the reference time
                        // for later stops, and its running time loses the 分 (minutes) suffix.
                        firstGoTime =goTime;
                        runTime=runTime.Replace("分","");

                    }
                    else
                    {
                        // Later stops get their day label from the origin departure plus the
                        // running time, which getHourMinute first turns into "HH:mm". The riqi
                        // produced here is what LineInfo_Insert receives.
                        proctime=jisuanRiqi(firstGoTime,goTime,getHourMinute(runTime),out riqi);
                    }
                    tt.LineInfo_Insert(lineID,zhanName,seqNumber,comeTime,goTime,runTime,Convert.ToInt32(stopKilo),riqi,0,0,0,0);
                     // Regenerates the static page of each station as its row is written.
                     doZhan(zhanName);
                }
            }
            // Regenerates the static page for the whole train after all of its stops are stored.
            doCheci(lineID);
        }
        private static string CheciFileName(string lineid)
        {
            // Turns a train number into a file name, for example "T1/T2" becomes "T1-T2", and
            // replaces every character the file system rejects with "-" as well. doZhan, doCheci
            // and doCheciAll use it, so the page links match the written files.
            string name = lineid.Replace("/", "-");
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '-');
            return name;
        }
        private string getRightContent(string str,string rightStr,string lookforstr)
        {
            if(rightStr!="")
                str=str.Replace(rightStr,"");
            // LastIndexOf gives -1 when lookforstr is absent, so Substring(0) returns the whole
            // string. For example, "<td>12:30" gives "12:30", while "12:30" with no ">" comes back
            // unchanged.
            int intIndex=str.LastIndexOf(lookforstr);
            str=str.Substring(intIndex+1);
            return str;
            
        }
        #endregion
        #region 处理下载的数据
        /// <summary>
        /// 从网上下载的数据
        /// </summary>
        /// <param name="procTime"></param>
        /// <param name="shifaTime"></param>
        /// <param name="zhongdaoTime"></param>
        /// <param name="trainType"></param>
        /// <param name="lineID"></param>
        /// <param name="procKilo"></param>
        /// <param name="info"></param>
        /// <param name="flag"></param>
        private void LineLoop(string procTime,string shifaTime,string zhongdaoTime ,string trainType,string lineID,int procKilo,string[] info,int flag)
        {
            // The row width must be 10 (with four fare columns) or 6 (without). A flat array that
            // is empty, or not a multiple of either, is ignored.
            if (info.Length <= 0 || (info.Length % 10 != 0 && info.Length % 6 != 0))
                return; //如果格式不对，返回
            string riqi;
            if (flag== 10)
            {
                 // The total journey time uses the day text of the last row, at index Length-8
                 // (offset 2 of the final 10-cell row). The four fares come from that row's last
                 // four cells with the 元 suffix removed.
                 procTime = jisuanProcTime(ReplaceRiqi(info[info.Length - 8]), zhongdaoTime, shifaTime);
                TrainInfo tt = new TrainInfo(Convert.ToSingle(info[info.Length - 4].Replace("元", "")), Convert.ToSingle(info[info.Length - 3].Replace("元", "")), Convert.ToSingle(info[info.Length - 2].Replace("元", "")), Convert.ToSingle(info[info.Length - 1].Replace("元", "")), procKilo, lineID, trainType, shifaTime, zhongdaoTime, procTime, info[1], info[info.Length -9],2);
                tt.TrainInfo_Insert();
                for (int i = 0; i < info.Length / 10; i++)
                {
                    int h = i * 10;
                    riqi = ReplaceRiqi(info[h + 2]);
                    // The origin row shows "-" or 始发站 in its time cell, so it gets zero elapsed
                    // time.
                    if (info[h + 3].Trim().Equals("-")|| info[h + 3].Trim().Equals("始发站") )
                    {
                        procTime = "0";
                    }
                    else
                    {
                        // Elapsed time for each stop is measured against info[4], the first row's
                        // offset-4 cell.
                        procTime = jisuanProcTime(riqi, info[h + 3], info[4]);
                    }
                    tt.LineInfo_Insert(lineID, info[h + 1], Convert.ToInt32(info[h]), info[h + 3], info[h + 4], procTime, Convert.ToInt32(info[h + 5].Replace("公里", "")), riqi, Convert.ToSingle(info[h + 6].Replace("元", "")), Convert.ToSingle(info[h + 7].Replace("元", "")), Convert.ToSingle(info[h + 8].Replace("元", "")), Convert.ToSingle(info[h + 9].Replace("元", "")));
                }

            }
            if (flag == 6)
            {
                // In the 6-cell layout, the last row's day text sits at Length-4 and its station
                // name at Length-5.
                procTime = jisuanProcTime(ReplaceRiqi(info[info.Length - 4]), zhongdaoTime, shifaTime);
                TrainInfo tt = new TrainInfo(0, 0, 0, 0, procKilo, lineID, trainType, shifaTime, zhongdaoTime, procTime, info[1], info[info.Length - 5],2);
                tt.TrainInfo_Insert();
                for (int i = 0; i < info.Length /6 ; i++)
                {
                    int h = i * 6;
                    riqi = ReplaceRiqi(info[h + 2]);
                    if (info[h + 3].Trim().Equals("始发站") || info[h + 3].Trim().Equals("-"))
                        procTime = "0";
                    else
                        procTime = jisuanProcTime(riqi, info[h + 3], info[4]);
                    tt.LineInfo_Insert(lineID, info[h + 1], Convert.ToInt32(info[h]), info[h + 3], info[h + 4], procTime, Convert.ToInt32(info[h + 5].Replace("公里", "")), riqi, 0, 0, 0, 0);
                }

            }
        }
        /// <summary>
        /// comeTime and procTime must both be "HH:mm": characters 0-1 are read as hours and 3-4 as
        /// minutes, so a value such as "9:05" throws or is misread.
        /// </summary>
        private string jisuanRiqi(string  comeTime,string goTime,string procTime,out string riqi)
        {
           
            TimeSpan tsComeTime=new TimeSpan(Convert.ToInt32(comeTime.Substring(0,2)),Convert.ToInt32(comeTime.Substring(3,2)),0);
            TimeSpan tsProcTime=new TimeSpan(Convert.ToInt32(procTime.Substring(0,2)),Convert.ToInt32(procTime.Substring(3,2)),0);
           double  intEndTime=StringUtil.ReturnTimeAdd(tsComeTime,tsProcTime);
           // The summed value is grouped in steps of 24. For example, 22:00 plus 03:10 gives a
           // value in the 24 to 48 range if ReturnTimeAdd returns hours, which selects 次日.
           // Anything from 120 up becomes 第6日.
           if(intEndTime<24)
               riqi="";
           else if(intEndTime>=24 & intEndTime<48  )
               riqi="次日";
           else if(intEndTime>=48 & intEndTime<72  )
               riqi="第3日";
           else if(intEndTime>=72 & intEndTime<96 )
               riqi="第4日";
           else if(intEndTime>=96 & intEndTime<120  )
               riqi="第5日";
           else
               riqi="第6日";
           // The day label then moves goTime forward that many days against comeTime on a fixed
           // base date, and DateDiff formats the gap.
           return jisuanProcTime(riqi,comeTime,goTime);
       }
        private string jisuanProcTime(string riqi,string comeTime,string goTime)
        {
            string comeDate="2007-5-22 ";
            string goDate="2007-5-22 ";
            // The labels match the ones jisuanRiqi and ReplaceRiqi produce. 次日 moves goTime one
            // day later, 第3日 two days, and so on up to 第6日 at five days. Any other label,
            // including "", keeps both times on the same day.
            switch(riqi)
            {
                case "次日":
                    goDate="2007-5-23 ";
                    break;
                    case "第3日":
                    goDate="2007-5-24 ";
                    break;
                    case "第4日":
                    goDate="2007-5-25 ";
                    break;
                    case "第5日":
                    goDate="2007-5-26 ";
                    break;
                    case "第6日":
                    goDate="2007-5-27 ";
                    break;
                default:
                    goDate="2007-5-22 ";
                    break;
            }
             return StringUtil.DateDiff(Convert.ToDateTime(comeDate+comeTime),Convert.ToDateTime(goDate +goTime));
        }
        private string getHourMinute(string proctime)
        {
            string hh="00";
            string mm="00";
               
               // Splits a running time such as "2小时30分" (2 hours 30 minutes) into ["2","30分"],
               // which gives "02:30". "3小时" splits into ["3",""] and gives "03:00".
               string[]  parts=Regex.Split(proctime,"小时");
               // With no 小时 (hours) in the text, only minutes can apply: "45分" gives "00:45", and
               // text with neither unit gives "00:00".
               if(parts.Length==1)
            {
                if(proctime.IndexOf("小时")>0)
                 hh=proctime.Replace("小时","");
                if(proctime.IndexOf("分")>0)
                mm=proctime.Replace("分","");
            }
            else
            {
                hh=parts[0];
                mm=parts[1].Replace("分","");
            }
            return hh.PadLeft(2,'0')+":"+mm.PadLeft(2,'0');
        }
        #endregion

        #region 从其他地方获取的数据
        /// <summary>
        /// 替换日期
        /// </summary>
        /// <param name="riiq"></param>
        /// <returns></returns>
        private string ReplaceRiqi(string dayText)
        {
             string riqi="";
                // Turns day text from another source (当天 for the same day, 第2天 to 第6天 for days 2
                // to 6) into the riqi labels that jisuanProcTime understands. Unknown text gives
                // "", which counts as the same day.
                switch(dayText)
                {
                    case "当天":
                        riqi="";
                        break;
                    case "第2天":
                        riqi="次日";
                        break;
                    case "第3天":
                        riqi="第3日";
                        break;
                    case "第4天":
                        riqi="第4日";
                        break;
                    case "第5天":
                        riqi="第5日";
                        break;
                    case "第6天":
                        riqi="第6日";
                        break;
                }
            return riqi;
        }
        #endregion
        private string[] aryTrainInfo(string[] cells,string paiChu)
        {
            
			int i=0;
            ArrayList newary = new ArrayList();
            string yuanStations="元谋,广元,广元东,广元南,元坝,东元庆,礼元,元宝山,元氏,三元坝,元田坝,大元,元山子";
            for(int k=0;k<cells.Length; k++)
            {
                // A missing fare written as "-元" becomes "0" before it is returned.
                if(cells[k].IndexOf("-元")>=0)
                    cells[k]=cells[k].Replace("-元","0");
                if(paiChu.Length>0)
                {
                    // The list of station names is searched as one string, so any cell that is a
                    // substring of it is kept. That includes a name such as 广元 and also a cell
                    // that is empty after trimming, because IndexOf of "" is 0.
                    if(yuanStations.IndexOf(cells[k].Trim())>=0)
                    {
                        newary.Add(cells[k].Trim()); 
                        i++;
                        continue;
                    }
                    // Cells ending with paiChu, or starting with one of the advertising prefixes
                    // (buy request, transfer, air ticket, discount booking), are dropped. Station
                    // names that match the list above are kept even when they end with paiChu.
                    if(cells[k].Trim().EndsWith(paiChu) || cells[k].StartsWith("求购") || cells[k].StartsWith("转让")|| cells[k].StartsWith("机票") || cells[k].StartsWith("2－7折预定"))
                        continue;
                }
                else
                {
                     // With no paiChu, only the advertising prefixes are filtered out.
                     if(cells[k].StartsWith("求购") ||  cells[k].StartsWith("转让")|| cells[k].StartsWith("机票")|| cells[k].StartsWith("2－7折预定"))
                        continue;
                }
                      newary.Add(cells[k].Trim()); 
                        i++;
                    
            }
            Console.WriteLine("end");
            // Cells that are kept are trimmed before they are returned.
            return (string[])newary.ToArray(typeof(string));
        }
        #region 车次所有信息
        /// <summary>
		/// 遍历文件
		/// </summary>
		/// <param name="fileinfo">目录</param>
		/// <param name="fenxi">分析信息</param>
		public void diguiFileCheCi(FileSystemInfo fileinfo, FXInfo fenxi)
        {

            if (!fileinfo.Exists)
                return;
            DirectoryInfo dirInfo = fileinfo as DirectoryInfo;
            if (dirInfo == null)
                return;
            FileControl fileC = new FileControl();
			
            FileSystemInfo[] files = dirInfo.GetFileSystemInfos();
            for (int i = 0; i < files.Length; i++)
            {
                FileInfo file = files[i] as FileInfo;
                //是文件
                if (file != null)
                {
                    // The mirror of diguiFile: only each directory's index page is handed to the
                    // callback, and subdirectories are still walked.
                    if(file.Name.ToLower().Equals("index.htm"))
                    {
                            string text=
                        fileC.ReaderFileData(file);
                        fenxi(text,file.Name);
                    }
                }
                else//对于子目录，进行递归调用 
                    diguiFileCheCi(files[i], fenxi);

            }

        }
		private void readLineID(string lineid,string oldfilename)
		{
			// Reverses CheciFileName's slash substitution, so "K1-K2.htm" gives "K1/K2" for the
			// query that is written to the rename list.
			string checi=oldfilename.Replace(".htm","").Replace("-","/");
			FileControl fileC=new FileControl();
			fileC.ReWriteReadinnerText("huochedata/tielu/renamelist.txt","http://search.huochepiao.com/chaxun/resultc.asp?txtCheCi="+checi);
		}
		
		#endregion
        /// <summary>
        /// 清除以前的记录
        /// </summary>
        public void qingchu()
        {
            // Deletes every row whose updatetime date, formatted with SQL style 112 as yyyyMMdd,
            // differs from today's date on this machine, and also every row with a null time. Only
            // rows updated today remain.
            ExecuteSql("delete t_traininfo where convert(varchar(10),updatetime,112)<>'"+System.DateTime.Now.ToString("yyyyMMdd")
                +"' or updatetime is null  ");
            ExecuteSql("delete t_lineinfo where convert(varchar(10),updatetime,112)<> '"+System.DateTime.Now.ToString("yyyyMMdd")+"' or updatetime is null ");
        }
        #region 生成车次静态页面
        /// <summary>
        /// 生成车站和途径车次静态页面
        /// </summary>
        /// <param name="strZhanName"></param>
        /// <returns></returns>
        public bool doZhan(string strZhanName)
        {
            bool blnResult=false;
            string fileName,page="";
            FileControl fc=new FileControl();
            string template=fc.ReaderFileData("../moban/mzhan.htm");
            TrainInfo tt=new TrainInfo();
            // getZhan can return several stations for one name, and a separate page is written for
            // each, named after its id.
            System.Data.DataView dvArea= tt.getZhan(strZhanName );
            for(int m=0;m<dvArea.Count;m++)
            {
                System.Data.DataView dView=tt.getZhanInfo(dvArea[m]["id"].ToString());
                page=template.Replace("#area#",dvArea[m]["area_name"].ToString());
                StringBuilder strContent=new StringBuilder("<table border='0' bgcolor='#0033cc' cellspacing='1' cellpadding='0' width='98%' align='center'>");
                strContent.Append("<tr bgcolor='#f1f1f1'> ");
                strContent.Append("<th align='center' height='21'>车次</td>");
                strContent.Append("<th align='center' height='21'>火车类型</td>");
                strContent.Append("<th align='center' height='21'>始发站</td>");
                strContent.Append("<th align='center' height='21'>始发时间</td>");
                strContent.Append("<th align='center' height='21'>经过站</td>");
                strContent.Append("<th align='center' height='21'>经过站到达时间</td>");
                strContent.Append("<th align='center' height='21'>经过站发车时间</td>");
                strContent.Append("<th align='center' height='21'>终点站</td>");
                strContent.Append("<th align='center' height='21'>到达时间</td></tr>");
                for(int k=0;k<dView.Count;k++)
                {
                     // The train link uses CheciFileName so that it points at the file doCheci
                     // writes for that train.
                     fileName=CheciFileName(dView[k]["lineid"].ToString());
                    strContent.Append("<tr bgcolor='#ffffff' onMouseOver=\" this.bgColor='#eeeeee';\" onMouseOut=\"this.bgColor='#ffffff';\">");
                strContent.Append("<td align='center' height='21'>"+"<a href=../checi/"+fileName +".html>"+dView[k]["lineid"]+"</a></td>");
                strContent.Append("<td align='center' height='21'>"+dView[k]["traintype"]+"</td>");
                // Origin and destination links resolve each station name to an id through
                // getZhanID, which matches the file name this method writes for that station.
                strContent.Append("<td align='center' height='21'>"+"<a href=../zhan/"+tt.getZhanID(dView[k]["shifa"].ToString() )+".html>"+dView[k]["shifa"]+"</td>");
                strContent.Append("<td align='center' height='21'>"+dView[k]["shifatime"]+"</td>");
                strContent.Append("<td align='center' height='21'>"+dView[k]["area_name"]+"</td>");
                strContent.Append("<td align='center' height='21'>"+dView[k]["comeriqi"]+dView[k]["cometime"]+"</td>");
                    strContent.Append("<td align='center' height='21'>"+dView[k]["gotime"]+"</td>");
                    strContent.Append("<td align='center' height='21'>" + "<a href=../zhan/" + tt.getZhanID(dView[k]["zhongdian"].ToString()) + ".html>" + dView[k]["zhongdian"] + "</td>");
                strContent.Append("<td align='center' height='21'>"+dView[k]["zhongdaotime"]+"</td>");
               strContent.Append("</tr>");
                }
                strContent.Append("</table>");
                page=page.Replace("#content#",strContent.ToString());
                // The page is returned as true once at least one station page is written; if
                // getZhan finds no rows, nothing is written and false is returned.
                fc.WriteFileText("../zhan/"+dvArea[m]["id"].ToString()+".html",page);
                blnResult=true;
            }
            return blnResult;
        }
        /// <summary>
        /// 车次静态化
        /// </summary>
        /// <param name="strLineid"></param>
        /// <returns></returns>
        public bool doCheci(string strLineid)
        {
            bool blnResult=false; 
            string fileName,page="";
            FileControl fc=new FileControl();
            string template=fc.ReaderFileData("../moban/mcheci.htm");
            TrainInfo tt=new TrainInfo();
            // getCheciSub may return more than one row for a train number; each row rewrites the
            // same file name, so the last row's page is the one that stays.
            System.Data.DataView   dvTrainInfo= tt.getCheciSub(strLineid);
            for(int m=0;m<dvTrainInfo.Count;m++)
            {
                StringBuilder strContentsub=new StringBuilder("<table border='0' bgcolor='#0033cc' cellspacing='1' cellpadding='0' width='70%' align='center'>");
                 strContentsub.Append("<tr  bgcolor='#ffffff'>");
                 strContentsub.Append("<td height='22' align='center' bgcolor='#e2e2e2'>车次</td>");
                 strContentsub.Append("<td align='center'>"+dvTrainInfo[m] ["lineid"].ToString()+"</td>");
                 strContentsub.Append("<td align='center' bgcolor='#e2e2e2'>类型</td>");
                 strContentsub.Append("<td align='center' >"+dvTrainInfo [m]["traintype"].ToString() +"</td>");
                 strContentsub.Append("</tr>");
                 strContentsub.Append("<tr bgcolor='#ffffff'> ");
                 strContentsub.Append("<td height='22' align='center' bgcolor='#e2e2e2'>始发站</td>");
                 strContentsub.Append("<td align='center' >"+dvTrainInfo[m]["shifa"].ToString() +"</td>");
                 strContentsub.Append("<td align='center' bgcolor='#e2e2e2'>终点站</td>");
                 strContentsub.Append("<td align='center' >"+dvTrainInfo[m]["zhongdian"].ToString() +"</td>");
                 strContentsub.Append("</tr>");
                 strContentsub.Append("<tr bgcolor='#ffffff'> ");
                 strContentsub.Append("<td height='22' align='center' bgcolor='#e2e2e2'>全程耗时</td>");
                 strContentsub.Append("<td align='center' >"+dvTrainInfo[m]["proctime"].ToString() +"</td>");
                 strContentsub.Append("<td align='center' bgcolor='#e2e2e2'>全程距离</td>");
                 strContentsub.Append("<td align='center' >"+dvTrainInfo[m]["prockilo"].ToString() +"公里</td>");
                strContentsub.Append("</tr></table>");
                page=template.Replace("#area#",dvTrainInfo [m]["shifa"].ToString());
                page=page.Replace("#area1#",dvTrainInfo[m]["zhongdian"].ToString());
                page=page.Replace("#checi#",dvTrainInfo[m]["lineid"].ToString());
                page=page.Replace("#contentsub#",strContentsub.ToString());
                fileName=CheciFileName(dvTrainInfo[m]["lineid"].ToString());
                System.Data.DataView dView=tt.getCheciDetail(dvTrainInfo[m] ["lineid"].ToString());
                StringBuilder strContent=new StringBuilder("<table border='0' bgcolor='#0033cc' cellspacing='1' cellpadding='0' width='98%' align='center'>");
                strContent.Append("<tr bgcolor='#f1f1f1'> ");
                strContent.Append("<th align='center' height='21'>站次</td>");
                strContent.Append("<th align='center' height='21'>车站</td>");
                strContent.Append("<th align='center' height='21'>到达时间</td>");
                strContent.Append("<th align='center' height='21'>开车时间</td>");
                strContent.Append("<th align='center' height='21'>行走时间</td>");
                strContent.Append("<th align='center' height='21'>里程(公里)</td></tr>");
                
                for(int k=0;k<dView.Count;k++)
                {
                    strContent.Append("<tr bgcolor='#ffffff' onMouseOver=\" this.bgColor='#eeeeee';\" onMouseOut=\"this.bgColor='#ffffff';\">");
                    strContent.Append("<td align='center' height='21'>"+dView[k]["seqNumber"]+"</td>");
                    strContent.Append("<td align='center' height='21'>"+"<a href=../zhan/"+dView[k]["area_id"]+".html>"+dView[k]["area_name"]+"</a></td>");
                    strContent.Append("<td align='center' height='21'>"+dView[k]["comeriqi"]+dView[k]["cometime"]+"</td>");
                    strContent.Append("<td align='center' height='21'>"+dView[k]["gotime"]+"</td>");
                    strContent.Append("<td align='center' height='21'>"+dView[k]["proctime"]+"</td>");
                    strContent.Append("<td align='center' height='21'>"+dView[k]["prockilo"]+"</td>");
                    strContent.Append("</tr>");
                }
                strContent.Append("</table><br/><br/>");
                strContent.Append("<h1>");
                // HttpContext.Current is used here, so this method needs a live web request;
                // outside one it is null and the call throws. Both station names are URL-encoded
                // for the query string.
                strContent.Append("<a href='../queryzhan.aspx?zhongdian="+HttpContext.Current.Server.UrlEncode(dvTrainInfo[m]["zhongdian"].ToString()) +"&chufa="+HttpContext.Current.Server.UrlEncode(dvTrainInfo[m]["shifa"].ToString ())+"&qyerytype=queryzhanzhan'>查看更多<span class='redb'>"+dvTrainInfo[m]["shifa"].ToString()+"</span>至<span class='redb'>"+dvTrainInfo[m]["zhongdian"].ToString ()+"</span>火车时刻表</a>");
                strContent.Append("</h1>"); 
               page=page.Replace("#content#",strContent.ToString());
                fc.WriteFileText("../checi/"+fileName+".html",page);
                blnResult=true;
            }
            return blnResult;
        }
        /// <summary>
        /// 生成车次分类起始页面
        /// </summary>
        /// <returns></returns>
        public bool doCheciAll()
        {
            bool bln=false;
             string fileName,page;
            FileControl fc=new FileControl();
            page=fc.ReaderFileData("../moban/mallcheci.htm");
            TrainInfo tt=new TrainInfo();
            // Builds one index page that groups every train number under its type, each linking to
            // the page that doCheci wrote for it.
            DataView dvTrain=tt.getDTrainType  ();
           StringBuilder strContent=new StringBuilder("<table border='0'  cellspacing='1' cellpadding='0' width='96%' align='center'>");
            strContent.Append("<tr><td align='left' style='word-break:break-all'> ");
            for(int j=0;j<dvTrain.Count;j++)
            {
            DataView dView=tt.getAllLineID(dvTrain[j]["traintype"].ToString());
                
                 strContent.Append("<span class=redb>"+dvTrain[j]["traintype"]+":</span>");
            for(int m=0;m<dView.Count;m++)
            {
                 fileName=CheciFileName(dView[m]["lineid"].ToString());
                strContent.Append("&nbsp;&nbsp;<a href=../checi/"+fileName+".html >"+dView[m]["lineid"]+"</a>");
        }
                  strContent.Append("<hr size=1>");
            }
                    strContent.Append("</td></tr></table>");
                page=page.Replace("#content#",strContent.ToString());
                // The same file is overwritten on each run, and true is returned whenever the
                // method gets this far.
                fc.WriteFileText("../checi/checi.htm",page);
                bln=true;
           
            return bln;
        }
        #endregion
       
       
       

    }
}
