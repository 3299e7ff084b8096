/*
 * Loads railway timetable data into the database from saved HTML pages or from a live query page,
 * then builds static HTML pages from what was stored. The public entry points resolve a directory
 * with FileControl.checkValidSessionPath and walk it recursively. diguiFile passes every file
 * except index.htm and diguiFileCheCi passes only index.htm; either way each file's text and name
 * reach a parser through the FXInfo delegate. The parsers cut fields out of the markup with
 * StringUtil.GetContent between fixed marker strings and work out per-stop day labels and
 * durations with jisuanRiqi and jisuanProcTime. They store trains and stops through TrainInfo and
 * stations through the shared AreaTrain field, with all HTML helpers going through the one shared
 * GetRemoteObj field. readFromTrainOrg then regenerates each station page with doZhan and the
 * train page with doCheci by filling template placeholders.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using System.Text.RegularExpressions;
using COM.CYVEVEX.COMP;
using System.IO;
using COM.CYVEVEX.GeneralEventLog;
using System.Web;
using CN.RALLANIX.DB;

namespace COM.CYVEVEX.DB
{
    /// <summary>
    /// 数据分析器
    /// </summary>
    public class WriteTrainData : DataAccess
    {
        /// <summary>
        /// Callback that receives one file's full text and its bare name, not its path; the
        /// directory walkers call it once per matching file, and Areafenxi, ipCheciFenxi and
        /// readFromTrainOrg all match this shape.
        /// </summary>
        public delegate void FXInfo(string text, string filename);

        /// <summary>
        /// Station store used by Areafenxi, which calls Area_Insert once for each station name it
        /// finds.
        /// </summary>
        private AreaTrain area = new AreaTrain();
        /// <summary>
        /// Shared helper for tag stripping, whitespace normalisation and remote page fetching;
        /// every parser in this class goes through this one instance.
        /// </summary>
        private GetRemoteObj gr = new GetRemoteObj();


        #region 地区分析

        /// <summary>
        /// Walks a directory tree depth-first, in the order GetFileSystemInfos returns entries. A
        /// path that does not exist, or that is a file rather than a directory, ends the call with
        /// nothing done. Each file not named index.htm (compared case-insensitively) is read whole
        /// and passed to fenxi with its bare name. Subdirectories recurse with the same callback,
        /// and nothing here catches exceptions, so one thrown by fenxi stops the whole walk.
        /// </summary>
        public void diguiFile(FileSystemInfo fileinfo, FXInfo fenxi)
        {
            if (!fileinfo.Exists)
                return;
            DirectoryInfo dirInfo = fileinfo as DirectoryInfo;
            if (dirInfo == null)
                return;
            FileControl fc = new FileControl();

            FileSystemInfo[] files = dirInfo.GetFileSystemInfos();
            for (int i = 0; i < files.Length; i++)
            {

                FileInfo file = files[i] as FileInfo;
                if (file != null)
                {
                    if (!file.Name.ToLower().Equals("index.htm"))
                    {
                        string text = fc.ReaderFileData(file);
                        fenxi(text, file.Name);
                    }
                }
                else
                {
                    diguiFile(files[i], fenxi);
                }
            }
        }

        /// <summary>
        /// Reads a province's station index page: the province name from the page title, and the
        /// station block between two fixed markers. The block is stripped of tags and its
        /// separators are unified before GetUnicode, so the names can be split on '.' with empty
        /// pieces dropped. Each name is stored with the province name and the index code from
        /// StringUtil.UtilIndexCode, one Area_Insert call per occurrence.
        /// </summary>
        public void Areafenxi(string text,string filename)
        {
            string stations, provice, pinyin;
            string[] names, separators;
            separators = new string[] { "." };
            provice = StringUtil.GetContent(text, "<title>", "省列车时刻表在线查询</title>", 2);
            stations = StringUtil.GetContent(text, "点击车站名称进入查看经过该站的列车，车站名称按拼音顺序排列）</span>", "<strong>输入<font color=", 2);

            
            stations = gr.RemoveHTML(stations);
            // Non-breaking spaces, CR, LF and tab all become '.'; for example 'A&nbsp;B\r\nC'
            // becomes 'A.B..C' after these four replacements.
            stations = stations.Replace("&nbsp;", ".");
            stations = stations.Replace("\r", ".");
            stations = stations.Replace("\n", ".");
            stations = stations.Replace("\t",".");
            stations = gr.GetUnicode(stations, ".");
            // RemoveEmptyEntries drops the empty pieces left where separators were adjacent.
            names = stations.Split(separators,StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < names.Length; i++)
            {
                pinyin = StringUtil.UtilIndexCode(names[i]);
                area.Area_Insert(names[i], provice, pinyin);
            }

        }
        /// <summary>
        /// 解析车次html文件，并存库
        /// </summary>
        private void TrainFenxi(string text)
        {
            // The page goes through ReplaceEnterSpace first; the markers below are written with no
            // spaces inside tags, so they are matched against that normalised form.
            text = gr.ReplaceEnterSpace(text);
            float S_yingzuo, S_yingwo, S_ruanzuo, S_ruanwo;
            int procKilo;
            string trainType, shifaTime, zhongdaoTime, lineID, procTime;
            string from, to;

            // The train number comes from the page title. The distance must be a plain integer or
            // Convert.ToInt32 throws, and nothing in this method catches it.
            lineID = StringUtil.GetContent(text, "<title>", "次-火车时刻表-火车网</title>", 2);
            procKilo = Convert.ToInt32(StringUtil.GetContent(text, "全程</td><tdalign=centerbgcolor=#FFFFFF>", "</td><tdalign=centerbgcolor=#CCCCCC>全程运行", 2));
            procTime = StringUtil.GetContent(text, "全程运行</td><tdalign=centerbgcolor=#FFFFFF>", "</td><tdwidth=18rowspan=4align=center><fontcolor=white>票价信息", 2);
            string fare = StringUtil.GetContent(text, "硬座</td><tdalign=centerbgcolor=#FFFFFF>", "</td></tr><tr><tdalign=centerbgcolor=#CCCCCC>始发", 2);
            // A fare shown as 暂无 (not available) is stored as 0; any other text must parse as a
            // float. The same rule is applied to all four fare classes below.
            if (fare.Equals("暂无"))
                S_yingzuo = 0;
            else
                S_yingzuo = Convert.ToSingle(fare);
            fare = StringUtil.GetContent(text, "硬卧中</td><tdalign=centerbgcolor=#FFFFFF>", "</td></tr><tr><tdalign=centerbgcolor=#CCCCCC>始发时刻", 2);
            if (fare.Equals("暂无"))
                S_yingwo = 0;
            else
                S_yingwo = Convert.ToSingle(fare);
            fare = StringUtil.GetContent(text, "软座</td><tdalign=centerbgcolor=#FFFFFF>", "</td></tr><tr><tdalign=centerbgcolor=#CCCCCC>类型", 2);
            if (fare.Equals("暂无"))
                S_ruanzuo = 0;
            else
                S_ruanzuo = Convert.ToSingle(fare);
            fare = StringUtil.GetContent(text, "软卧</td><tdalign=centerbgcolor=#FFFFFF>", "</td></tr></table><br><tableborder=0bgcolor=#0033cccellspacing=1cellpadding=0width=500align=center><trbgcolor=#ffffff><tdalign=centerheight=18>车次", 2);
            if (fare.Equals("暂无"))
                S_ruanwo = 0;
            else
                S_ruanwo = Convert.ToSingle(fare);

            // Origin, terminus, their times and the train type are each taken between neighbouring
            // table labels, so every extraction depends on the order of cells in the source table.
            from = StringUtil.GetContent(text, "始发</td><tdalign=centerbgcolor=#FFFFFF>", "</td><tdalign=centerbgcolor=#CCCCCC>终点", 2);
            to = StringUtil.GetContent(text, "终点</td><tdalign=centerbgcolor=#FFFFFF>", "</td><tdalign=centerbgcolor=#CCCCCC>硬卧中", 2);
            shifaTime = StringUtil.GetContent(text, "始发时刻</td><tdalign=centerbgcolor=#FFFFFF>", "</td><tdalign=centerbgcolor=#CCCCCC>终到时刻", 2);
            zhongdaoTime = StringUtil.GetContent(text, "终到时刻</td><tdalign=centerbgcolor=#FFFFFF>", "</td><tdalign=centerbgcolor=#CCCCCC>软座", 2);
            trainType = StringUtil.GetContent(text, "类型</td><tdalign=centerbgcolor=#FFFFFF>", "</td><tdalign=centerbgcolor=#CCCCCC></td><tdalign=centerbgcolor=#FFFFFF></td><tdalign=centerbgcolor=#CCCCCC>软卧", 2);

            // Argument order: four fares, distance, train number, type, departure time, arrival
            // time, total time, origin, terminus.
            TrainInfo ti = new TrainInfo(S_yingzuo, S_yingwo, S_ruanzuo, S_ruanwo, procKilo, lineID, trainType, shifaTime, zhongdaoTime, procTime, from, to);
            ti.TrainInfo_Insert();
        }
        #endregion

        #region 车次分析
        /// <summary>
        /// 分析没有时刻表的车次信息
        /// </summary>

        private void ipCheciFenxi(string text, string filename)
        {
            string[] tokens;
            int procKilo;
            string totalTime, page;
            FileControl file;
            int i, i1;
            string[] stops;
            string fileName;
            TrainInfo ti, train;
            int j, j1;
            string riqi, proctime;
            string[] separators = new string[] { " " };
            file = new FileControl();
            // Keeps only the body of the train list table, from the end of its header to the
            // following prompt text. Tags are then stripped and tabs turned into spaces, so all
            // rows collapse into one space-separated token stream.
            text = StringUtil.GetContent(text, "到达时间</th></tr></thead>", "请选择上面相应的省、市进入查询或： ", 2);
            text = StringUtil.NoHTML(text);
            text = text.Replace("\t", " ");
            tokens = text.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            // Each train row must yield exactly 9 tokens. A count that is zero or not a multiple
            // of 9 drops the whole file with a log entry. Example: 27 tokens give 3 trains; 28
            // tokens give none.
            if (tokens.Length <= 0 || (tokens.Length % 9) != 0)
            {
                EventLogFactory.WriteEntry("ipCheciFenxi", "错误内部文件名" + filename, EventLogType.FailureAudit);
                return;
            }
            for (i = 0; i < tokens.Length / 9; i++)
            {
                i1 = i * 9;
                ti = new TrainInfo();
                // blnTrainLine with the train number decides whether this row is processed; when
                // it returns true the train's detail page is never read.
                if (!ti.blnTrainLine(tokens[i1]))
                {
                    // Detail pages are stored with '-' in place of '/', which would otherwise act
                    // as a path separator. A file that cannot be read skips this train without
                    // logging.
                    fileName = tokens[i1].Replace("/", "-");
                    try
                    {
                        page = file.ReaderFileData(@"huochedata\checi\" + fileName + ".htm");
                    }
                    catch
                    {
                        continue;
                    }
                    page = gr.ReplaceEnterSpace(page);
                    stops = ipLineInfo(page);
                    // Stop rows have 6 cells each: stop number, station, arrival, departure,
                    // elapsed time and distance. A token count not divisible by 6 is logged under
                    // the detail file name and the train is skipped.
                    if (stops.Length <= 0 || (stops.Length % 6) != 0)
                    {
                        EventLogFactory.WriteEntry("ipCheciFenxi", "错误内部文件名" + fileName, EventLogType.FailureAudit);
                        continue;
                    }
                    procKilo = 0;
                    // Total time is read before the next line turns every '-' in the page into
                    // '0'; after that replacement a lone '-' in the distance cell parses as 0.
                    totalTime = StringUtil.GetContent(page, "全程耗时：", "</td>\t<td>全程距离", 2);
                    page = page.Replace("-", "0");
                    procKilo = Convert.ToInt32(StringUtil.GetContent(page, "<td>全程距离：", "公里</td>", 2));
                    //查询次的基本数据
                    train = new TrainInfo(0, 0, 0, 0, procKilo, tokens[i1], tokens[i1 + 1], tokens[i1 + 3], tokens[i1 + 8], totalTime, tokens[i1 + 2], tokens[i1+7],2);
                    // The constructor call above fills the positions that TrainFenxi uses for
                    // train number, type, departure, arrival, origin and terminus with tokens 0,
                    // 1, 3, 8, 2 and 7, and the fares with 0. Stops and the train row are written
                    // only when blnTrainLine on this object returns false.
                    if (!train.blnTrainLine())
                    {
                        for (j = 0; j < stops.Length / 6; j++)
                        {
                            j1 = j * 6;
                            // stops[2] and stops[3] are the first row's arrival and departure;
                            // stops[length-4] and stops[length-3] are the last row's arrival and
                            // departure. After these copies both end stops hold a time in both
                            // columns.
                            stops[2] = stops[3];
                            stops[stops.Length - 3] = stops[stops.Length - 4];

                            // A stop is stored only when the first departure, this arrival and
                            // this elapsed time are all five characters long. That is the HH:MM
                            // shape jisuanRiqi slices with Substring; rows in any other shape are
                            // skipped.
                            if ((stops[3].Length == 5) & (stops[j1 + 2].Length) == 5 & (stops[j1 + 4].Length) == 5)
                            {
                                // The first stop has zero elapsed time and no day label. Later
                                // stops are measured from the first departure, stops[3].
                                if (j == 0)
                                {
                                    proctime = "0";
                                    riqi = "";
                                }
                                else
                                {
                                    // Example: if ReturnTimeAdd yields 26.5 hours for the first
                                    // departure plus this stop's elapsed time, the label is 次日
                                    // (next day). The returned duration then runs from the first
                                    // departure to this arrival, one day later.
                                    proctime = jisuanRiqi(stops[3], stops[j1 + 2], stops[j1 + 4], out riqi);
                                }
                                // Fares are passed as 0 because this layout carries none; the
                                // elapsed value stored is the computed duration, not the raw cell.
                                train.LineInfo_Insert(tokens[i1], stops[j1 + 1], Convert.ToInt32(stops[j1]), stops[j1 + 2], stops[j1 + 3], proctime, Convert.ToInt32(stops[j1 + 5]), riqi, 0, 0, 0, 0);

                            }
                        }

                        // The train row is written after all of its stops.
                        train.TrainInfo_Insert();
                    }
                }
            }
        }
        /// <summary>
        /// 解析时刻表的
        /// </summary>
        /// <param name="text">要解析的 html文档</param>
        /// <returns></returns>
        private string[] ipLineInfo(string text)
        {
            // Cuts from the distance column header to the next 输入 text, strips tags, turns every
            // '-' into '0' and tabs into spaces, then splits on spaces with empties dropped.
            // ipCheciFenxi reads the flat list in groups of 6, so a station name containing a
            // space would shift every later group.
            text = StringUtil.GetContent(text, "里程（公里）", "输入", 2);
            text = StringUtil.NoHTML(text);
            text = text.Replace("-", "0");
            text = text.Replace("\t", " ");
            string[] cells;
            string[] separators = new string[] { " " };
            cells = text.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            return cells;
        }
        #endregion
        #region 处理文件
        /// <summary>
        /// 更新文件信息
        /// </summary>
        /// <param name="path">路径</param>
        public void dealInfo(string path)
        {
            // Feeds every index.htm below the resolved path to Areafenxi, so this loads provinces
            // and stations, not trains.
            FileControl file = new FileControl();
            FileSystemInfo dirInfo = file.checkValidSessionPath(path);
            diguiFileCheCi(dirInfo, new FXInfo(Areafenxi));
        }
        #endregion

        #region 车次过滤
        /// <summary>
        /// 车次过滤
        /// </summary>
        public void cbTrain(string path)
        {
            // Both train tables are emptied through the inherited ExecuteSql before the walk, so a
            // failure part-way leaves only the trains parsed so far. Every file except index.htm
            // is then parsed by ipCheciFenxi.
            ExecuteSql("delete t_lineinfo");
            ExecuteSql("delete t_traininfo");
            FileControl file = new FileControl();
            FileSystemInfo dirInfo = file.checkValidSessionPath(path);
            diguiFile(dirInfo, new FXInfo(ipCheciFenxi));
        }
        #endregion

        #region 分析铁路文件
        public void fenxiTieLuFile(string path)
        {
            // Same walk as cbTrain without clearing the tables. Each file's text goes to
            // readFromTrainOrg, which uses the file name only in its log messages.
            FileControl file = new FileControl();
            FileSystemInfo dirInfo = file.checkValidSessionPath(path);
            diguiFile(dirInfo, new FXInfo(readFromTrainOrg));
        }

        #region 列车编辑

        public void UpdateTrainInfo(string checi)
        {
            string page, url;
            int n = 0;
            // The train number goes into the query string as given. The page is requested again,
            // a second apart, while it contains the site's error text, at most ten more times;
            // n counts the extra requests. A page still in error is then logged by readFromTrainOrg.
            url = "http://search.huochepiao.com/chaxun/resultc.asp?txtCheCi=" + checi;
            page = gr.GetRemoteHtmlCode_WebRequest(url, "get", "", "gb2312");
            while (page.IndexOf("系统错误，无法显示你所需要的数据") >= 0 && n < 10)
            {
                System.Threading.Thread.Sleep(1000);
                page = gr.GetRemoteHtmlCode_WebRequest(url, "get", "", "gb2312");
                n++;
            }
            // The query address is passed as the file name, so log entries for this train show the
            // requested address.
            readFromTrainOrg(page, url);
        }
        public void readFromTrainOrg(string traininfo, string filename)
        {
            string procTime, shifaTime, zhongdaoTime, shifazhan, daodazhan, traintype, riqi, lineID = "";
            string firstGoTime = "";
            int procKilo;
            // Parses one train query result page. Header fields come from a copy passed through
            // ReplaceEnterSpace, and the stop table from a copy passed through ReplaceEnter, whose
            // markers keep their spaces. The train row is inserted before any stop, each stop is
            // inserted and its station page rebuilt, and the train page is rebuilt last. A failure
            // while reading the header is logged and ends the call before anything is written.
            string trainOrg = gr.ReplaceEnterSpace(traininfo);
            try
            {
                lineID = StringUtil.GetContent(trainOrg, "车次<spanclass=redb>", "</span>的详细信息如下", 2);
                // A train number that is empty or longer than 15 characters is treated as a page
                // that did not match the markers; it is logged by file name and dropped.
                if (lineID.Length == 0 || lineID.Length > 15)
                {
                    EventLogFactory.WriteEntry("writeTrainData:readFromTrainOrg", "错误文件名" + filename, EventLogType.FailureAudit);
                    return;
                }
                procTime = StringUtil.GetContent(trainOrg, "运行时间</td><tdalign=centerbgcolor=#ffffff>", "</td><tdrowspan=5align=center>", 2);
                shifaTime = StringUtil.GetContent(trainOrg, "发车时间</td><tdalign=center>", "</td><tdalign=centerbgcolor=#e2e2e2>到站时间", 2);
                zhongdaoTime = StringUtil.GetContent(trainOrg, "到站时间</td><tdalign=center>", "</td><tdheight=18align=centerbgcolor=#e2e2e2>硬卧上", 2);
                traintype = StringUtil.GetContent(trainOrg, "类型</td><tdalign=center>", "</td><tdalign=centerbgcolor=#e2e2e2>全程", 2);
                // The distance must be an integer; a parse failure lands in the catch below and is
                // logged with whatever train number was read by then.
                procKilo = Convert.ToInt32(StringUtil.GetContent(trainOrg, "全程</td><tdalign=center>", "公里</td><tdheight=18align=centerbgcolor=#e2e2e2>硬卧下", 2));
                shifazhan = StringUtil.GetContent(trainOrg, "#e2e2e2>始发站</td><tdalign=center>", "</td><tdalign=centerbgcolor=#e2e2e2>到达站", 2);
                daodazhan = StringUtil.GetContent(trainOrg, "到达站</td><tdalign=center>", "</td><tdheight=18align=centerbgcolor=#e2e2e2>硬座", 2);
            }
            catch (Exception)
            {
                EventLogFactory.WriteEntry("writeTrainData:readFromTrainOrg", "错误车次" + lineID, EventLogType.Warning);
                return;
            }
            string tableStart = "</table><br> <table border=0 bgcolor=#0033cc cellspacing=1 cellpadding=0 width=560 align=center>";
            string tableEnd = "</table><br> <div align=center>订房";
            // The stop table runs from the end of the header table to the following 订房 block.
            string stopTable = StringUtil.GetContent(gr.ReplaceEnter(traininfo), tableStart, tableEnd, 2);
            // Piece 0 is everything before the first row end and is skipped by starting the loop
            // at 1; empty pieces are skipped by the check inside the loop.
            string[] rows = Regex.Split(stopTable, "</tr>", RegexOptions.IgnoreCase);
            TrainInfo ti = new TrainInfo(0, 0, 0, 0, procKilo, lineID, traintype, shifaTime, zhongdaoTime, procTime, shifazhan, daodazhan, 2);
            ti.DanTrainInfo_Insert();
            for (int i = 1; i < rows.Length; i++)
            {
                if (rows[i] != "")
                {
                    // Cells 1 to 6 are stop number, station, arrival, departure, run time and
                    // distance. This code runs outside the try, so a row with fewer cells or a
                    // non-numeric number throws out of the method after the train row is already
                    // stored.
                    string[] cells = Regex.Split(rows[i], "</td>", RegexOptions.IgnoreCase);
                    string comeTime, zhanName, goTime, runTime;
                    int seqNumber = Convert.ToInt32(getRightContent(cells[1], "", ">"));
                    // Removing '</a>' first makes the last '>' belong to the opening anchor tag,
                    // so only the station name is left.
                    zhanName = getRightContent(cells[2], "</a>", ">");
                    comeTime = getRightContent(cells[3], "", ">");
                    goTime = getRightContent(cells[4], "", ">");
                    runTime = getRightContent(cells[5], "", ">");
                    int stopKilo = Convert.ToInt32(getRightContent(cells[6], "", ">"));
                    // The terminus shows a label instead of a departure time, and the origin shows
                    // a label instead of an arrival time. Each takes the time from the other
                    // column, so both columns hold a time.
                    if (goTime == "终点站")
                    {
                        goTime = comeTime;
                    }
                    if (comeTime == "始发站")
                    {
                        comeTime = goTime;

                    }
                    // Stop number 1 records the reference departure in firstGoTime. Each later stop
                    // gets its day label from that start plus the elapsed time in its runTime
                    // column, converted by getHourMinute. The rows must therefore arrive in stop
                    // order.
                    if (seqNumber == 1)
                    {
                        riqi = "";
                        firstGoTime = goTime;
                    }
                    else
                    {
                        // Only the out label is kept; the duration jisuanRiqi returns is
                        // discarded, and runTime is stored as the page shows it. Example: a
                        // runTime of '26小时5分' becomes '26:05' for the calculation.
                        jisuanRiqi(firstGoTime, goTime, getHourMinute(runTime), out riqi);
                    }
                    ti.LineInfo_Insert(lineID, zhanName, seqNumber, comeTime, goTime, runTime, stopKilo, riqi, 0, 0, 0, 0);
                    // Every stop rebuilds its station page, so a train with n stops regenerates n
                    // station pages.
                    doZhan(zhanName);
                }
            }
            // doCheci builds its stop table from getCheciDetail, so it runs after the loop has
            // stored every stop.
            doCheci(lineID);
        }

        /// <summary>
        /// Returns the text after the last '&gt;', once every occurrence of rightStr has been
        /// removed (when rightStr is not empty). Example: '&lt;td align=center&gt;14:05' gives
        /// '14:05'. With no '&gt;' at all, LastIndexOf is -1 and the whole string comes back.
        /// </summary>
        private string getRightContent(string str, string rightStr, string lookforstr)
        {
            if (rightStr != "")
            {
                str = str.Replace(rightStr, "");
            }
            int n = str.LastIndexOf(">");
            str = str.Substring(n + 1);
            return str;
        }

        /// <summary>
        /// 循环站点
        /// </summary>
        /// <param name="shifaTime">始发时间</param>
        /// <param name="procKilo">总路程距离</param>
        /// <param name="info">获取的站点信息</param>
        /// <param name="lineID">正在查询线路</param>
        /// <param name="flag">10:13列，6:8列</param>
        private void LineLoop(string procTime, string shifaTime, string zhongdaoTime, string trainType, string lineID, int procKilo, string[] info, int flag)
        {
            // Returns at once when info is empty or its length is a multiple of neither 10 nor 6;
            // otherwise flag alone picks the layout.
            if (info.Length <= 0 || ((info.Length % 10) != 0 & (info.Length % 6) != 0))
            {
                return;
            }
            string proctime, riqi;
            // Ten-cell rows: stop number, station, day text, arrival, departure, distance with 公里,
            // then four fares with 元. The last row supplies the fares stored on the train, its day
            // text (info[length-8]) for the total time, and its station (info[length-9]) as
            // terminus; info[1] is the origin.
            if (flag == 10)
            {
                // The procTime argument is replaced here by the value from jisuanProcTime.
                procTime = jisuanProcTime(ReplaceRiqi(info[info.Length - 8]), zhongdaoTime, shifaTime);
                TrainInfo ti = new TrainInfo(Convert.ToSingle(info[info.Length - 4].Replace("元", "")),
                    Convert.ToSingle(info[info.Length - 3].Replace("元", "")),
                    Convert.ToSingle(info[info.Length - 2].Replace("元", "")),
                    Convert.ToSingle(info[info.Length - 1].Replace("元", "")), procKilo, lineID, trainType,
                    shifaTime, zhongdaoTime, procTime, info[1], info[info.Length - 9], 2);
                ti.TrainInfo_Insert();

                for (int i = 0; i < info.Length / 10; i++)
                {
                    int i1 = i * 10;
                    riqi = ReplaceRiqi(info[i1 + 2]);
                    // An arrival of '-' or 始发站 (origin) marks the first stop and gets zero elapsed
                    // time. Other stops are measured from info[4], the first row's departure, to
                    // this arrival, shifted by this row's day label.
                    if (info[i1 + 3].Trim().Equals("-") || info[i1 + 3].Trim().Equals("始发站"))
                    {
                        proctime = "0";
                    }
                    else
                    {
                        proctime = jisuanProcTime(riqi, info[i1 + 3], info[4]);
                    }
                    ti.LineInfo_Insert(lineID, info[i1 + 1], Convert.ToInt32(info[i1]), info[i1 + 3], info[i1 + 4], proctime, Convert.ToInt32(info[i1 + 5].Replace("公里", "")), riqi, Convert.ToSingle(info[i1 + 6].Replace("元", "")), Convert.ToSingle(info[i1 + 7].Replace("元", "")), Convert.ToSingle(info[i1 + 8].Replace("元", "")), Convert.ToSingle(info[i1 + 9].Replace("元", "")));
              
                }
            }
            // Six-cell rows carry no fares. The terminus is info[length-5], its day text is
            // info[length-4], and all fares are stored as 0.
            if (flag == 6)
            {
                procTime = jisuanProcTime(ReplaceRiqi(info[info.Length - 4]), zhongdaoTime, shifaTime);
                TrainInfo ti = new TrainInfo(0, 0, 0, 0, procKilo, lineID, trainType, shifaTime, zhongdaoTime, procTime, info[1], info[info.Length - 5],2);
                ti.TrainInfo_Insert();
                for (int i = 0; i < info.Length / 6; i++)
                {
                    int i1 = i * 6;
                    riqi = ReplaceRiqi(info[i1 + 2]);
                    if (info[i1 + 3].Trim().Equals("始发站") || info[i1 + 3].Trim().Equals("-"))
                    {
                        proctime = "0";
                    }
                    else
                    {
                        proctime = jisuanProcTime(riqi, info[i1 + 3], info[4]);
                    }
                    ti.LineInfo_Insert(lineID, info[i1 + 1], Convert.ToInt32(info[i1]), info[i1 + 3], info[i1 + 4], proctime, Convert.ToInt32(info[i1 + 5].Replace("公里", "")), riqi, 0, 0, 0, 0);
        
                }
            }
        }
        #endregion
        #region 计算日期
        /// <summary>
        /// 根据到达时间，发车时间，耗时，计算第几天的到达
        /// </summary>
        private string jisuanRiqi(string comeTime, string goTime, string procTime, out string riqi)
        {
            // Both time inputs must start with HH:MM: Substring(0, 2) and Substring(3, 2) read the
            // hours and minutes, and the character between is ignored. Example: '07:45' gives 7 h
            // 45 min.
            TimeSpan ts1 = new TimeSpan(Convert.ToInt32(comeTime.Substring(0, 2)), Convert.ToInt32(comeTime.Substring(3, 2)), 0);

            TimeSpan ts2 = new TimeSpan(Convert.ToInt32(procTime.Substring(0, 2)), Convert.ToInt32(procTime.Substring(3, 2)), 0);
            double hours = StringUtil.ReturnTimeAdd(ts1, ts2);

            // The hours from ReturnTimeAdd are bucketed by whole days: below 24 gives no label and
            // 24 up to 48 gives 次日 (next day). Higher values step through 第3日 to 第5日, and 120 or
            // more all become 第6日. Example: 50 hours gives 第3日.
            if (hours < 24)
            {
                riqi = "";
            }
            else if (hours >= 24 & hours < 48)
            {
                riqi = "次日";
            }
            else if (hours >= 48 & hours < 72)
            {
                riqi = "第3日";
            }
            else if (hours >= 72 & hours < 96)
            {
                riqi = "第4日";
            }
            else if (hours >= 96 & hours < 120)
            {
                riqi = "第5日";
            }
            else
            {
                riqi = "第6日";
            }
            // The same label then moves goTime's day forward in jisuanProcTime, so the returned
            // duration spans the right number of days.
            return jisuanProcTime(riqi, comeTime, goTime);
        }

        private string jisuanProcTime(string riqi, string comeTime, string goTime)
        {
            // Both times are placed on one fixed base day, and the label moves only goTime forward
            // by 1 to 5 days; an empty or unknown label leaves it on the base day. Example:
            // comeTime 22:30 and goTime 01:40 with 次日 give a gap of 3 h 10 min, formatted by
            // StringUtil.DateDiff.
            string comeDate = "2007-5-22 ";
            string goDate = "2007-5-22 ";
            switch (riqi)
            {
                case "次日":
                    goDate = "2007-5-23 ";
                    break;
                case "第3日":
                    goDate = "2007-5-24 ";
                    break;
                case "第4日":
                    goDate = "2007-5-25 ";
                    break;
                case "第5日":
                    goDate = "2007-5-26 ";
                    break;
                case "第6日":
                    goDate = "2007-5-27 ";
                    break;
                default:
                    goDate = "2007-5-22 ";
                    break;
            }
            return StringUtil.DateDiff(Convert.ToDateTime(comeDate + comeTime), Convert.ToDateTime(goDate + goTime));
        }
        /// <summary>
        /// Turns elapsed text into HH:MM. When 小时 is present, Regex.Split gives the hours before it
        /// and the minutes after it, with 分 removed: '5小时30分' gives '05:30', and '12小时' leaves an
        /// empty minute that pads to '00', giving '12:00'. Without 小时 only minutes are read, so
        /// '45分' becomes '00:45'. A part longer than two digits stays that length.
        /// </summary>
        private string getHourMinute(string proctime)
        {
            string hour = "00", minute = "00";
            string[] parts = Regex.Split(proctime, "小时");
            if (parts.Length == 1)
            {
                if (proctime.IndexOf("小时") > 0)
                {
                    hour = proctime.Replace("小时", "");
                }
                if (proctime.IndexOf("分") > 0)
                {
                    minute = proctime.Replace("分", "");
                }
            }
            else
            {
                hour = parts[0];
                minute = parts[1].Replace("分", "");
            }
            return hour.PadLeft(2, '0') + ":" + minute.PadLeft(2, '0');
        }

        /// <summary>
        /// Maps day text of the form 第N天 to the labels jisuanProcTime understands, with 第2天
        /// becoming 次日. 当天 (same day) and any unrecognised text give an empty label, which means
        /// the base day.
        /// </summary>
        private string ReplaceRiqi(string dayText)
        {
            string riqi = "";
            switch (dayText)
            {
                case "当天":
                    riqi = ""; break;
                case "第2天":
                    riqi = "次日"; break;
                case "第3天":
                    riqi = "第3日"; break;
                case "第4天":
                    riqi = "第4日"; break;
                case "第5天":
                    riqi = "第5日"; break;
                case "第6天":
                    riqi = "第6日"; break;
                default: break;
            }
            return riqi;
        }
        #endregion
        /// <summary>
        /// Filters a cell list and returns the trimmed survivors in their original order. Any '-元'
        /// inside a cell first becomes '0'. Cells starting with one of the four listed prefixes are
        /// dropped; the prefix test runs on the untrimmed cell, so a cell with leading spaces does
        /// not match.
        /// </summary>
        private string[] aryTrainInfo(string[] cells, string paiChu)
        {
            int n = 0;
            ArrayList ary = new ArrayList();

            // With a non-empty paiChu, a trimmed cell found anywhere in this comma-separated text
            // is kept before the suffix test, so these names survive even when they end with
            // paiChu. The test is a substring search, so any fragment of the text, an empty string
            // included, also matches.
            string yuanStations = "元谋,广元,广元东,广元南,元坝,东元庆,礼元,元宝山,元氏,三元坝,元田坝,大元,元山子";
            for (int i = 0; i < cells.Length; i++)
            {
                if (cells[i].IndexOf("-元") >= 0)
                    cells[i] = cells[i].Replace("-元", "0");

                if (paiChu.Length > 0)
                {
                    if (yuanStations.IndexOf(cells[i].Trim()) >= 0)
                    {
                        ary.Add(cells[i].Trim());
                        n++;
                    }
                    else if (!cells[i].Trim().EndsWith(paiChu) && !cells[i].StartsWith("求购") && !cells[i].StartsWith("转让") && !cells[i].StartsWith("机票") && !cells[i].StartsWith("2－7折预定"))
                    {
                        ary.Add(cells[i].Trim());
                        n++;
                    }
                }
                else if (!cells[i].StartsWith("求购") && !cells[i].StartsWith("转让") && !cells[i].StartsWith("机票") && !cells[i].StartsWith("2－7折预定"))
                {
                    ary.Add(cells[i].Trim());
                    n++;
                }
            }
            Console.WriteLine("end");
            return (string[])ary.ToArray(typeof(string));
        }

        #region 地区分析

        /// <summary>
        /// Mirror of diguiFile with the opposite filter: only files named index.htm, in any letter
        /// case, reach fenxi. Every subdirectory is still searched, so one call handles a tree with
        /// an index page in each directory.
        /// </summary>
        public void diguiFileCheCi(FileSystemInfo fileinfo, FXInfo fenxi)
        {
            if (!fileinfo.Exists)
                return;
            DirectoryInfo dirInfo = fileinfo as DirectoryInfo;
            if (dirInfo == null)
                return;
            FileControl fc = new FileControl();

            FileSystemInfo[] files = dirInfo.GetFileSystemInfos();
            for (int i = 0; i < files.Length; i++)
            {

                FileInfo file = files[i] as FileInfo;
                if (file != null)
                {
                    if (file.Name.ToLower().Equals("index.htm"))
                    {
                        string text = fc.ReaderFileData(file);
                        fenxi(text, file.Name);
                    }
                }
                else
                {
                    diguiFileCheCi(files[i], fenxi);
                }
            }
        }
        #endregion
        #region 其他部分
        private void readLineID(string lineid, string oldfilename)
        {
            // Reverses the file naming used elsewhere: '.htm' is stripped and '-' turned back into
            // '/', so a stored name 'A-B.htm' gives train number 'A/B'. The query address for that
            // number is then handed to ReWriteReadinnerText along with the list file path.
            string checi = oldfilename.Replace(".htm", "").Replace("-", "/");
            FileControl fc = new FileControl();
            fc.ReWriteReadinnerText("huochedata/tielu/renamelist.txt", "http://search.huochepiao.com/chaxun/resultc.asp?txtCheCi=" + checi);
        }
        /// <summary>
        /// 清除
        /// </summary>
        public void qingchu()
        {
            FileControl fc = new FileControl();
            // Style 120 formats updatetime as yyyy-mm-dd hh:mi:ss, and varchar(10) keeps only the
            // date part. Every train whose update date differs from the server's current local
            // date is selected.
            DataView dv = dataView("select lineid from t_traininfo where convert(varchar(10),updatetime,120) <> '" + DateTime.Now.ToString("yyyy-MM-dd") + "'");
            for (int i = 0; i < dv.Count; i++)
            {
                // Each stale train is deleted with its single quotes doubled for the SQL literal.
                // Its page is then removed using the same '/' to '-' file naming.
                ExecuteSql("delete t_traininfo where lineid='" + dv[i]["lineid"].ToString().Replace("'", "''") + "'");
                fc.DeleteFile("/checi/" + dv[i]["lineid"].ToString().Replace("/", "-") + ".html");
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// 生成车站页面
        /// </summary>
        /// <param name="strZhanName"></param>
        /// <returns></returns>
        public bool doZhan(string strZhanName)
        {
            // Builds one page per row that getZhan returns for this name, each named by the row's
            // id, so a name shared by several stations gives several pages. Returns false only
            // when no row is found.
            bool written = false;

            FileControl fc = new FileControl();

            string template = fc.ReaderFileData("/moban/mzhan.htm");
            string fileName, page;
            TrainInfo ti = new TrainInfo();
            DataView dv = ti.getZhan(strZhanName);
            for (int i = 0; i < dv.Count; i++)
            {
                // getZhanInfo lists the trains passing this station; every value is HTML-encoded
                // before it goes into the table.
                DataView dv2 = ti.getZhanInfo(dv[i]["id"].ToString());
                page = template.Replace("#area#", HttpUtility.HtmlEncode(dv[i]["area_name"].ToString()));
                StringBuilder strB = new StringBuilder(@"<table border='0' bgcolor='#aaddff' cellspacing='1' cellpadding='0' width='98%' align='center'>");
                strB.Append("<tr bgcolor='#f1f1f1'> ");
                strB.Append("<th align='center' height='21'>车次</td>");
                strB.Append("<th align='center' height='21'>火车类型</td>");
                strB.Append("<th align='center' height='21'>始发站</td>");
                strB.Append("<th align='center' height='21'>始发时间</td>");
                strB.Append("<th align='center' height='21'>经过站</td>");
                strB.Append("<th align='center' height='21'>经过站到达时间</td>");
                strB.Append("<th align='center' height='21'>经过站发车时间</td>");
                strB.Append("<th align='center' height='21'>终点站</td>");
                strB.Append("<th align='center' height='21'>到达时间</td></tr>");

                for (int j = 0; j < dv2.Count; j++)
                {
                    fileName = dv2[j]["lineid"].ToString().Replace("/", "-");
                    strB.Append("<tr bgcolor='#ffffff' onMouseOver=\" this.bgColor='#eeeeee';\" onMouseOut=\"this.bgColor='#ffffff';\">");
                    strB.Append("<td align='center' height='21'><a href=\"../checi/" + HttpUtility.HtmlEncode(fileName) + ".html\">" + HttpUtility.HtmlEncode(dv2[j]["lineid"].ToString()) + "</a></td>");
                    strB.Append("<td align='center' height='21'>" + HttpUtility.HtmlEncode(dv2[j]["traintype"].ToString()) + "</td>");
                    // Origin and terminus link to their own station pages, whose ids come from
                    // getZhanID.
                    strB.Append("<td align='center' height='21'><a href=\"../chezhan/" + HttpUtility.HtmlEncode(ti.getZhanID(dv2[j]["shifa"].ToString())) + ".html\">" + HttpUtility.HtmlEncode(dv2[j]["shifa"].ToString()) + "</td>");
                    strB.Append("<td align='center' height='21'>" + HttpUtility.HtmlEncode(dv2[j]["shifatime"].ToString()) + "</td>");
                    strB.Append("<td align='center' height='21'>" + HttpUtility.HtmlEncode(dv2[j]["area_name"].ToString()) + "</td>");
                    // The arrival cell shows the stored day label before the time, for example 次日
                    // followed by 01:40.
                    strB.Append("<td align='center' height='21'>" + HttpUtility.HtmlEncode(dv2[j]["comeriqi"].ToString()) + HttpUtility.HtmlEncode(dv2[j]["cometime"].ToString()) + "</td>");
                    strB.Append("<td align='center' height='21'>" + HttpUtility.HtmlEncode(dv2[j]["gotime"].ToString()) + "</td>");
                    strB.Append("<td align='center' height='21'><a href=\"../chezhan/" + HttpUtility.HtmlEncode(ti.getZhanID(dv2[j]["zhongdian"].ToString())) + ".html\">" + HttpUtility.HtmlEncode(dv2[j]["zhongdian"].ToString()) + "</td>");
                    strB.Append("<td align='center' height='21'>" + HttpUtility.HtmlEncode(dv2[j]["zhongdaotime"].ToString()) + "</td>");
                    strB.Append("</tr>");
                }
                strB.Append("</table>");
                page = page.Replace("#content#", strB.ToString());
                fc.WriteFileText("/chezhan/" + dv[i]["id"].ToString() + ".html", page);
                written = true;
            }
            return written;
        }
        /// <summary>
        /// 生成省份车站页面
        /// </summary>
        /// <returns></returns>
        public bool doProviceZhan()
        {
            // One page per province, listing its stations in pinyin order, each linking to its
            // station page. The file is named by the province id.
            bool written = false;

            FileControl fc = new FileControl();

            string template = fc.ReaderFileData("/moban/mprovice.htm");
            string page;
            TrainInfo ti = new TrainInfo();
            DataView dv = ti.getProvice();
            for (int i = 0; i < dv.Count; i++)
            {
                // Stations are fetched by province name, while the file below is named by province
                // id.
                DataView dv2 = ti.getProviceZhan(dv[i]["provicename"].ToString());
                page = template.Replace("#area#", HttpUtility.HtmlEncode(dv[i]["provicename"].ToString()));
                StringBuilder strB = new StringBuilder(@"<table border='0'  cellspacing='1' cellpadding='0' width='96%' align='center'>");
                strB.Append("<tr><td align='left' style='word-break:break-all'> ");
                for (int j = 0; j < dv2.Count; j++)
                {
                    strB.Append("&nbsp;&nbsp;<a href=\"../chezhan/" + HttpUtility.HtmlEncode(dv2[j]["id"].ToString()) + ".html\" >" + HttpUtility.HtmlEncode(dv2[j]["area_name"].ToString()) + "</a>");
                }
                strB.Append("</td></tr></table>");
                page = page.Replace("#content#", strB.ToString());
                fc.WriteFileText("/provice/" + dv[i]["id"].ToString() + ".html", page);
                // The result becomes true once any province page is written, and stays false when
                // getProvice returns no rows.
                written = true;
            }
            return written;
        }
        /// <summary>
        /// 生成车次页面
        /// </summary>
        /// <param name="strLineid"></param>
        /// <returns></returns>
        public bool doCheci(string strLineid)
        {
            // For each row getCheciSub returns for this train number, a summary table goes into
            // #contentsub# and the header placeholders #area#, #area1# and #checi# are filled. A
            // stop table and a station-to-station query link then go into #content#. Returns false
            // when no row matches.
            bool written = false;

            string fileName, page;
            FileControl fc = new FileControl();
            string template = fc.ReaderFileData("/moban/mcheci.htm");
            TrainInfo ti = new TrainInfo();
            DataView dv = ti.getCheciSub(strLineid);
            for (int i = 0; i < dv.Count; i++)
            {
                StringBuilder strB = new StringBuilder(@"<table border='0' bgcolor='#aaddff' cellspacing='1' cellpadding='0' width='70%' align='center'>");
                strB.Append("<tr  bgcolor='#ffffff'>");
                strB.Append("<td height='22' align='center' bgcolor='#e2e2e2'>车次</td>");
                strB.Append("<td align='center'>" + HttpUtility.HtmlEncode(dv[i]["lineid"].ToString()) + "</td>");
                strB.Append("<td align='center' bgcolor='#e2e2e2'>类型</td>");
                strB.Append("<td align='center' >" + HttpUtility.HtmlEncode(dv[i]["traintype"].ToString()) + "</td>");
                strB.Append("</tr>");
                strB.Append("<tr bgcolor='#ffffff'> ");
                strB.Append("<td height='22' align='center' bgcolor='#e2e2e2'>始发站</td>");
                strB.Append("<td align='center' >" + HttpUtility.HtmlEncode(dv[i]["shifa"].ToString()) + "</td>");
                strB.Append("<td align='center' bgcolor='#e2e2e2'>终点站</td>");
                strB.Append("<td align='center' >" + HttpUtility.HtmlEncode(dv[i]["zhongdian"].ToString()) + "</td>");
                strB.Append("</tr>");
                strB.Append("<tr bgcolor='#ffffff'> ");
                strB.Append("<td height='22' align='center' bgcolor='#e2e2e2'>全程耗时</td>");
                strB.Append("<td align='center' >" + HttpUtility.HtmlEncode(dv[i]["proctime"].ToString()) + "</td>");
                strB.Append("<td align='center' bgcolor='#e2e2e2'>全程距离</td>");
                strB.Append("<td align='center' >" + HttpUtility.HtmlEncode(dv[i]["prockilo"].ToString()) + "公里</td>");
                strB.Append("</tr></table>");
                page = template.Replace("#area#", HttpUtility.HtmlEncode(dv[i]["shifa"].ToString()));
                page = page.Replace("#area1#", HttpUtility.HtmlEncode(dv[i]["zhongdian"].ToString()));
                page = page.Replace("#checi#", HttpUtility.HtmlEncode(dv[i]["lineid"].ToString()));
                page = page.Replace("#contentsub#", strB.ToString());

                // '/' in the train number becomes '-' in the file name, matching the links built
                // in doZhan and doCheciAll and the names qingchu deletes.
                fileName = dv[i]["lineid"].ToString().Replace("/", "-");

                DataView dv2 = ti.getCheciDetail(dv[i]["lineid"].ToString());
                strB = new StringBuilder(@"<table border='0' bgcolor='#aaddff' cellspacing='1' cellpadding='0' width='98%' align='center'>");
                strB.Append("<tr bgcolor='#f1f1f1'> ");
                strB.Append("<th align='center' height='21'>站次</td>");
                strB.Append("<th align='center' height='21'>车站</td>");
                strB.Append("<th align='center' height='21'>到达时间</td>");
                strB.Append("<th align='center' height='21'>开车时间</td>");
           
                strB.Append("<th align='center' height='21'>行走时间</td>");
                strB.Append("<th align='center' height='21'>里程(公里)</td></tr>");
                for (int j = 0; j < dv2.Count; j++)
                {
                    strB.Append("<tr bgcolor='#ffffff' onMouseOver=\" this.bgColor='#eeeeee';\" onMouseOut=\"this.bgColor='#ffffff';\">");
                    strB.Append("<td align='center' height='21'>" + HttpUtility.HtmlEncode(dv2[j]["seqNumber"].ToString()) + "</td>");
                    strB.Append("<td align='center' height='21'><a href=\"../chezhan/" + HttpUtility.HtmlEncode(dv2[j]["area_id"].ToString()) + ".html\">" + HttpUtility.HtmlEncode(dv2[j]["area_name"].ToString()) + "</a></td>");
                    // The arrival cell shows the stored day label before the time.
                    strB.Append("<td align='center' height='21'>" + HttpUtility.HtmlEncode(dv2[j]["comeriqi"].ToString()) + HttpUtility.HtmlEncode(dv2[j]["cometime"].ToString()) + "</td>");
                    strB.Append("<td align='center' height='21'>" + HttpUtility.HtmlEncode(dv2[j]["gotime"].ToString()) + "</td>");
                    strB.Append("<td align='center' height='21'>" + HttpUtility.HtmlEncode(dv2[j]["proctime"].ToString()) + "</td>");
                    strB.Append("<td align='center' height='21'>" + HttpUtility.HtmlEncode(dv2[j]["prockilo"].ToString()) + "</td>");
                    strB.Append("</tr>");
                }
                strB.Append("</table><br/><br/>");
                strB.Append("<h1>");
                // URL encoding goes through HttpContext.Current.Server, so this method needs a
                // current HTTP request; outside one, HttpContext.Current is null and the call
                // throws.
                strB.Append("查看更多<a href=\"../liecheshikebiao.aspx?zhongdian=" + HttpContext.Current.Server.UrlEncode(dv[i]["zhongdian"].ToString()) + "&chufa=" + HttpContext.Current.Server.UrlEncode(dv[i]["shifa"].ToString()) + "&qyerytype=queryzhanzhan\"><span class='redb'>" + HttpUtility.HtmlEncode(dv[i]["shifa"].ToString()) + "</span>到<span class='redb'>" + HttpUtility.HtmlEncode(dv[i]["zhongdian"].ToString()) + "</span>列车时刻表</a>");
                strB.Append("</h1>");
                page = page.Replace("#content#", strB.ToString());
                fc.WriteFileText("../checi/" + fileName + ".html", page);
                written = true;
            }
            return written;
        }
        /// <summary>
        /// 处理主页相关的所有车次
        /// </summary>
        /// <returns></returns>
        public bool doCheciAll()
        {
            // Builds a single index page listing every train type from getDTrainType with links to
            // all trains of that type. The result is true even when there are no types.
            bool written = false;
            string fileName, page;
            FileControl fc = new FileControl();

            page = fc.ReaderFileData("../moban/mallcheci.htm");
            TrainInfo ti = new TrainInfo();
            DataView dv = ti.getDTrainType();

            StringBuilder strB = new StringBuilder(@"<table border='0'  cellspacing='1' cellpadding='0' width='96%' align='center'>");
            strB.Append("<tr><td align='left' style='word-break:break-all'> ");
            for (int i = 0; i < dv.Count; i++)
            {
                DataView dv2 = ti.getAllLineID(dv[i]["traintype"].ToString());

                strB.Append("<span class=redb>" + HttpUtility.HtmlEncode(dv[i]["traintype"].ToString()) + ":</span>");
                for (int j = 0; j < dv2.Count; j++)
                {
                    fileName = dv2[j]["lineid"].ToString().Replace("/", "-");
                    strB.Append("&nbsp;&nbsp;<a href=\"../checi/" + HttpUtility.HtmlEncode(fileName) + ".html\" >" + HttpUtility.HtmlEncode(dv2[j]["lineid"].ToString()) + "</a>");
                }
                strB.Append("<hr size=1>");
            }
            strB.Append("</td></tr></table>");
            page = page.Replace("#content#", strB.ToString());
            fc.WriteFileText("../checi/checi.htm", page);
            written = true;
            return written;
        }
    }
}
