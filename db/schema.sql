-- The site's database (SQL Server). Batches are separated by GO.

-- Timetable
CREATE TABLE T_TrainInfo (
    LineID nvarchar(20) NOT NULL PRIMARY KEY,
    TrainType nvarchar(50),
    yingzuo float,
    yingwo float,
    ruanzuo float,
    ruanwo float,
    shifa nvarchar(50),
    zhongdian nvarchar(50),
    procKilo int,
    procTime nvarchar(50),
    shifaTime nvarchar(20),
    zhongdaoTime nvarchar(20),
    flag int DEFAULT 0,
    updatetime datetime DEFAULT getdate()
);
CREATE TABLE T_lineInfo (
    id int IDENTITY(1,1) PRIMARY KEY,
    lineid nvarchar(20),
    Area_ID int,
    seqNumber int,
    comeTime nvarchar(20),
    goTime nvarchar(20),
    procTime nvarchar(50),
    procKilo int,
    comeRiqi nvarchar(10),
    yingzuo float,
    yingwo float,
    ruanzuo float,
    ruanwo float,
    updatetime datetime DEFAULT getdate()
);
CREATE TABLE T_TrainArea (
    id int IDENTITY(1,1) PRIMARY KEY,
    Area_Name nvarchar(50),
    Area_Provice nvarchar(50),
    area_pinyin nvarchar(50)
);
CREATE TABLE t_provice (
    id int IDENTITY(1,1) PRIMARY KEY,
    provicename nvarchar(50),
    jiancheng nvarchar(10)
);

-- Members, blog and site
CREATE TABLE blog_status (
    stat_name nvarchar(50) NOT NULL PRIMARY KEY,
    stat_title nvarchar(50),
    stat_Code nvarchar(50),
    stat_attType nvarchar(255),
    stat_attSize int
);
CREATE TABLE blog_Member (
    mem_ID int IDENTITY(1,1) PRIMARY KEY,
    mem_Name nvarchar(50),
    mem_Password nvarchar(50),
    mem_Sex nvarchar(10),
    mem_Email nvarchar(50),
    mem_HomePage nvarchar(100),
    mem_QQ nvarchar(20),
    mem_Status nvarchar(50) DEFAULT 'Member',
    mem_hashKey nvarchar(50),
    mem_HideEmail int
);
CREATE TABLE T_Links (
    link_ID int IDENTITY(1,1) PRIMARY KEY,
    link_Name nvarchar(50),
    link_URL nvarchar(255),
    link_Image nvarchar(255),
    link_Order int,
    link_IsShow int DEFAULT 1,
    link_IsMain int DEFAULT 0
);
CREATE TABLE blog_Links (
    link_ID int IDENTITY(1,1) PRIMARY KEY,
    link_Name nvarchar(50),
    link_URL nvarchar(255),
    link_Image nvarchar(255),
    link_Order int,
    link_IsShow int DEFAULT 1
);
CREATE TABLE blog_module (
    id int IDENTITY(1,1) PRIMARY KEY,
    type nvarchar(20),
    SortID int
);
CREATE TABLE blog_Category (
    cate_ID int IDENTITY(1,1) PRIMARY KEY,
    cate_Name nvarchar(50),
    cate_Order int,
    cate_Intro nvarchar(255),
    cate_OutLink int DEFAULT 0,
    cate_URL nvarchar(255),
    cate_icon nvarchar(255),
    cate_count int DEFAULT 0,
    cate_Lock int DEFAULT 0,
    cate_local int DEFAULT 0,
    cate_Secret int DEFAULT 0
);
CREATE TABLE blog_Content (
    log_ID int IDENTITY(1,1) PRIMARY KEY,
    log_CateID int,
    log_title nvarchar(255),
    log_PostTime datetime DEFAULT getdate(),
    log_IsShow int DEFAULT 1,
    log_IsDraft int DEFAULT 0
);
CREATE TABLE blog_Comment (
    comm_ID int IDENTITY(1,1) PRIMARY KEY,
    blog_ID int,
    comm_Author nvarchar(50),
    comm_Content nvarchar(max),
    comm_PostTime datetime DEFAULT getdate()
);
CREATE TABLE blog_Info (
    blog_Name nvarchar(50), blog_URL nvarchar(255), blog_PerPage int, blog_LogNums int,
    blog_CommNums int, blog_MemNums int, blog_VisitNums int, blog_BookPage int,
    blog_MessageNums int, blog_commPage int, blog_affiche nvarchar(max), blog_about nvarchar(max),
    blog_colPage int, blog_colNums int, blog_tbNums int, blog_showtotal int,
    blog_FilterName nvarchar(max), blog_FilterIP nvarchar(max), blog_commTimerout int, blog_commUBB int,
    blog_commImg int, blog_postFile int, blog_postCalendar int, blog_DefaultSkin nvarchar(50),
    blog_SkinName nvarchar(50), blog_SplitType int, blog_introChar int, blog_introLine int,
    blog_validate int, blog_Title nvarchar(255), blog_ImgLink int, blog_commLength int,
    blog_downLocal int, blog_DisMod int, blog_Disregister int, blog_master nvarchar(50),
    blog_email nvarchar(50), blog_CountNum int, blog_wapNum int, blog_wapImg int,
    blog_wapHTML int, blog_wapLogin int, blog_wapComment int, blog_wap int,
    blog_wapURL nvarchar(255), blog_tbKey nvarchar(50)
);
CREATE TABLE Web_Info (
    Web_Name nvarchar(50), Web_Url nvarchar(255), Web_Title nvarchar(255), Web_logo nvarchar(255),
    Web_KeyWords nvarchar(255), Web_Desc nvarchar(255), Web_email nvarchar(50), Web_BA nvarchar(50)
);
CREATE TABLE lyb (
    ly_ID int IDENTITY(1,1) PRIMARY KEY,
    ly_content nvarchar(max),
    ly_lianxi nvarchar(100),
    ly_site nvarchar(255),
    ly_time datetime DEFAULT getdate()
);
CREATE TABLE CHistroy (
    id int IDENTITY(1,1) PRIMARY KEY,
    content nvarchar(100),
    ccount int DEFAULT 1
);

-- Tickets, official sites, documents
CREATE TABLE epiao (
    id int IDENTITY(1,1) PRIMARY KEY,
    infoType int,
    checi nvarchar(20),
    chufazhan nvarchar(50),
    daodazhan nvarchar(50),
    xibie nvarchar(20),
    piaoNum int,
    fadate nvarchar(20),
    nowcity nvarchar(50),
    tel nvarchar(50),
    [memo] nvarchar(500),
    comefrom int,
    lastid nvarchar(20)
);
CREATE TABLE gw_class (
    class_id int IDENTITY(1,1) PRIMARY KEY,
    className nvarchar(50),
    classSort int,
    classmemo nvarchar(100),
    fuid int DEFAULT 0
);
CREATE TABLE gw_content (
    id int IDENTITY(1,1) PRIMARY KEY,
    gw_name nvarchar(100),
    gw_url nvarchar(255),
    gw_dl nvarchar(255),
    gw_800 nvarchar(50),
    gw_dl2 nvarchar(255),
    gw_memo nvarchar(max),
    gw_other nvarchar(max),
    gw_classid int,
    gw_cid int,
    gw_count int DEFAULT 0
);
CREATE TABLE crm (
    id int IDENTITY(1,1) PRIMARY KEY,
    ctitle nvarchar(255),
    ckey nvarchar(255),
    content nvarchar(max),
    typeid int
);
CREATE TABLE weizhang (
    id int IDENTITY(1,1) PRIMARY KEY,
    provname nvarchar(50),
    wzurl nvarchar(255),
    cityname nvarchar(50)
);

-- Reference data
CREATE TABLE chengyu (id int IDENTITY(1,1) PRIMARY KEY, cname nvarchar(50));
CREATE TABLE chepai (chepai nvarchar(10), areaname nvarchar(50));
CREATE TABLE zhougongjiemeng (id int IDENTITY(1,1) PRIMARY KEY, zdream nvarchar(100), zcontent nvarchar(max));
CREATE TABLE t_mobile (
    id int IDENTITY(1,1) PRIMARY KEY,
    haoduan nvarchar(20),
    provice nvarchar(50),
    city nvarchar(50),
    cardtype nvarchar(50),
    areanumber nvarchar(10),
    atime datetime DEFAULT getdate()
);
CREATE TABLE t_shenfenzhen (id int IDENTITY(1,1) PRIMARY KEY, sfid nvarchar(10), sfprov nvarchar(100));
CREATE TABLE bihua (id int IDENTITY(1,1) PRIMARY KEY, cname nvarchar(max));
CREATE TABLE [81] (num int, title nvarchar(50));
CREATE TABLE sancai (title nvarchar(50));
CREATE TABLE xzqh (
    id int IDENTITY(1,1) PRIMARY KEY,
    xzid nvarchar(10),
    xzname nvarchar(50),
    provzhixia int DEFAULT 0,
    xzqhcontent nvarchar(max),
    gaikuang nvarchar(max)
);
CREATE TABLE t_weather (id int IDENTITY(1,1) PRIMARY KEY, city nvarchar(50), prov int, zipcode nvarchar(10), quhao nvarchar(10));
CREATE TABLE ZIPCODE (address nvarchar(100), zip nvarchar(10), city nvarchar(50), province int);
CREATE TABLE zidian (bushou nvarchar(10), hanzi nvarchar(10));

-- The status that registration gives a new member (usercode 000000110000)
INSERT INTO blog_status (stat_name, stat_title, stat_Code, stat_attType, stat_attSize) VALUES ('Member', '注册会员', '000000110000', '', 0);
GO

-- Station to station: every shown line (flag=2) that stops at @chufa and later at @daoda
CREATE PROCEDURE chaxun @chufa nvarchar(30), @daoda nvarchar(30) AS
SELECT t.LineID AS lineid, t.TrainType AS traintype, c.seqNumber, c.Area_ID AS cid, ca.Area_Name AS carea_name,
       c.goTime AS gotime, c.comeRiqi AS ccomeriqi, c.procKilo AS cprockilo,
       z.Area_ID AS zid, za.Area_Name AS zarea_name, z.comeTime AS cometime, z.comeRiqi AS zcomeriqi, z.procKilo AS zprockilo
FROM T_TrainInfo t
INNER JOIN T_lineInfo c ON c.lineid = t.LineID
INNER JOIN T_TrainArea ca ON ca.id = c.Area_ID
INNER JOIN T_lineInfo z ON z.lineid = t.LineID AND z.seqNumber > c.seqNumber
INNER JOIN T_TrainArea za ON za.id = z.Area_ID
WHERE t.flag = 2 AND ca.Area_Name = @chufa AND za.Area_Name = @daoda
ORDER BY c.goTime
GO

-- Postcodes of a city: the addresses of its province that lie in it
CREATE PROCEDURE ybchaxun @cityid int, @provid int AS
SELECT a.address AS oth, a.zip, a.city, b.provicename
FROM ZIPCODE a LEFT JOIN t_provice b ON a.province = b.id
WHERE a.province = @provid AND a.city = (SELECT city FROM t_weather WHERE id = @cityid)
GO
