/*
 * Converts Chinese characters to pinyin through their two-byte GB2312 codes. The static
 * constructor fills Codes with the code of each character of Firsts, and fills SecondLevel by
 * mapping each character of Seconds to the syllable of its group. Syllable looks a character up in
 * SecondLevel when its code is above 0xD7F9. Otherwise it binary-searches Codes for the last first
 * character whose code is not above it. HConvert and StringUtil.UtilIndexCode both build on
 * Syllable and keep unchanged any character for which it returns null.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace COM.CYVEVEX.COMP
{
    /// <summary>
    /// 汉字转拼音。GB2312 一级汉字按拼音排序，Firsts 是每个音节的第一个字，
    /// 一个字的拼音就是编码不大于它的最后一个音节。二级汉字按部首排序，
    /// Seconds 按 Syllables 的顺序列出每个音节的二级汉字，以空格分隔。其他字符原样保留。
    /// </summary>
    public class Hz2Py
    {
        /// <summary>
        /// Syllable returns Syllables[i] for the i-th entry of Codes, so the i-th character of
        /// Firsts must begin the i-th syllable here. The trailing cen, ei, n, nou and pou come
        /// after zuo, and since Firsts ends with 昨, they are reached only through Seconds.
        /// </summary>
        private static readonly string[] Syllables = ("a ai an ang ao ba bai ban bang bao bei ben beng bi bian biao bie bin bing bo bu ca cai can cang "
            + "cao ce ceng cha chai chan chang chao che chen cheng chi chong chou chu chuai chuan chuang chui "
            + "chun chuo ci cong cou cu cuan cui cun cuo da dai dan dang dao de deng di dian diao die ding diu "
            + "dong dou du duan dui dun duo e en er fa fan fang fei fen feng fo fou fu ga gai gan gang gao ge "
            + "gei gen geng gong gou gu gua guai guan guang gui gun guo ha hai han hang hao he hei hen heng "
            + "hong hou hu hua huai huan huang hui hun huo ji jia jian jiang jiao jie jin jing jiong jiu ju "
            + "juan jue jun ka kai kan kang kao ke ken keng kong kou ku kua kuai kuan kuang kui kun kuo la lai "
            + "lan lang lao le lei leng li lia lian liang liao lie lin ling liu long lou lu luan lue lun luo "
            + "ma mai man mang mao me mei men meng mi mian miao mie min ming miu mo mou mu na nai nan nang nao "
            + "ne nei nen neng ni nian niang niao nie nin ning niu nong nu nuan nue nuo o ou pa pai pan pang "
            + "pao pei pen peng pi pian piao pie pin ping po pu qi qia qian qiang qiao qie qin qing qiong qiu "
            + "qu quan que qun ran rang rao re ren reng ri rong rou ru ruan rui run ruo sa sai san sang sao se "
            + "sen seng sha shai shan shang shao she shen sheng shi shou shu shua shuai shuan shuang shui shun "
            + "shuo si song sou su suan sui sun suo ta tai tan tang tao te teng ti tian tiao tie ting tong tou "
            + "tu tuan tui tun tuo wa wai wan wang wei wen weng wo wu xi xia xian xiang xiao xie xin xing "
            + "xiong xiu xu xuan xue xun ya yan yang yao ye yi yin ying yo yong you yu yuan yue yun za zai zan "
            + "zang zao ze zei zen zeng zha zhai zhan zhang zhao zhe zhen zheng zhi zhong zhou zhu zhua zhuai "
            + "zhuan zhuang zhui zhun zhuo zi zong zou zu zuan zui zun zuo cen ei n nou pou").Split(' ');
        /// <summary>
        /// Must stay in ascending GB2312 order because Codes is binary-searched; 啊 pairs with a, 埃
        /// with ai, and so on by index.
        /// </summary>
        private const string Firsts = "啊埃鞍肮凹芭白斑邦苞杯奔崩逼鞭标鳖彬兵玻捕擦猜餐苍操厕层插拆搀昌超车郴撑吃充抽初揣川疮吹春戳疵聪凑粗"
            + "蹿摧村磋搭呆耽当刀德蹬堤颠碉跌丁丢东兜督端堆墩掇蛾恩而发藩坊菲芬丰佛否夫噶该干冈篙哥给根耕工钩辜刮乖"
            + "棺光瑰辊锅哈骸酣夯壕呵嘿痕哼轰喉呼花槐欢荒灰荤豁击嘉歼僵蕉揭巾荆炯揪鞠捐撅均喀开刊康考坷肯坑空抠枯夸"
            + "块宽匡亏坤括垃莱蓝琅捞勒雷棱厘俩联粮撩列琳玲溜龙楼芦峦掠抡萝妈埋瞒芒猫么玫门萌眯棉苗蔑民明谬摸谋拇拿"
            + "氖南囊挠呢馁嫩能妮蔫娘鸟捏您柠牛脓奴暖虐挪哦欧啪拍攀乓抛呸喷砰坯篇飘撇拼乒坡扑期掐牵枪橇切钦青琼秋趋"
            + "圈缺裙然瓤饶惹壬扔日戎揉茹软蕊闰若撒腮三桑搔瑟森僧莎筛珊墒梢奢砷声师收蔬刷摔栓霜谁吮说斯松搜苏酸虽孙"
            + "蓑塌胎坍汤掏特藤梯天挑贴厅通偷凸湍推吞拖挖歪豌汪威瘟嗡挝巫昔瞎掀相萧楔薪星兄休墟轩靴勋压焉殃邀椰一茵"
            + "英哟拥幽迂鸳曰耘匝栽咱赃遭责贼怎增扎摘瞻樟招遮珍蒸芝中舟珠抓拽专桩椎谆捉兹鬃邹租钻嘴尊昨";
        /// <summary>
        /// Groups are split on single spaces, so two spaces in a row make an empty group for a
        /// syllable with no second-level characters. Adding or removing a space shifts every later
        /// group onto the wrong syllable.
        /// </summary>
        private const string Seconds = "嗄锕 捱嗳嗌嫒瑷暧砹锿霭 谙埯揞犴庵桉铵鹌黯  坳拗嗷岙廒遨媪骜獒聱螯鏊鳌鏖 茇菝岜灞钯粑鲅魃 捭掰擘 阪坂钣瘢"
            + "癍舨 蒡浜 勹葆孢煲鸨褓趵龅 孛陂邶蓓呗悖碚鹎褙鐾鞴 畚坌贲锛 嘣甏 匕俾荜荸萆薜吡哔狴庳愎滗濞弼妣婢嬖璧畀铋秕"
            + "裨筚箅篦舭襞跸髀 匾弁苄忭汴缏煸砭碥窆褊蝙笾鳊 婊骠杓飑飙飚灬镖镳瘭裱鳔髟 蹩 傧豳缤玢槟殡膑镔髌鬓 禀冫邴摒 "
            + "亳啵饽檗礴钹鹁簸跛踣 卟逋瓿晡钚钸醭 嚓礤  孱骖璨粲黪 伧 艹嘈漕螬艚 恻 噌 猹馇汊姹杈槎檫锸镲衩 侪钗瘥虿"
            + " 冁谄蒇廛忏潺澶羼婵骣觇禅镡蟾躔 伥鬯苌菖徜怅惝阊娼嫦昶氅鲳 怊晁焯耖 坼屮砗 谌谶抻嗔宸琛榇碜龀 丞埕枨柽晟塍"
            + "瞠铖裎蛏酲 傺坻墀茌叱哧啻嗤彳饬媸敕眵鸱瘛褫蚩螭笞篪踟魑 茺忡憧铳舂艟 俦帱惆瘳雠 亍刍怵憷绌杵楮樗褚蜍蹰黜 搋"
            + "啜嘬膪踹 舛遄巛氚钏舡 怆 陲棰槌 莼鹑蝽 辶辍踔龊 茈呲祠鹚糍 苁淙骢琮璁枞 辏腠 蔟徂猝殂酢蹙蹴 汆撺爨镩 "
            + "萃啐悴璀榱毳 忖皴 厝嵯脞锉矬痤鹾蹉 耷哒嗒怛妲沓褡笪靼鞑 埭甙呔岱迨骀绐玳黛 儋萏啖澹殚赕眈疸瘅聃箪 谠凼菪宕"
            + "砀铛裆 刂叨忉氘焘纛 锝 噔嶝戥磴镫簦 氐籴诋谛邸荻嘀娣柢棣觌砥碲睇镝羝骶 阽坫巅玷钿癜癫簟踮 铞铫貂鲷 垤堞揲"
            + "喋嗲牒瓞耋蹀鲽 仃啶玎腚碇铤疔耵酊 铥 垌咚岽峒氡胨胴硐鸫 蔸窦蚪篼 芏嘟渎椟牍碡蠹笃髑黩 椴煅簖 怼憝碓镦 沌"
            + "炖砘礅盹趸 咄哚缍柁铎裰踱 噩谔垩苊莪萼呃愕阏屙婀轭腭锇锷鹗颚鳄 蒽摁 佴迩珥铒鸸鲕 垡砝 蕃蘩幡梵燔畈蹯 匚邡"
            + "彷枋钫舫鲂 芾狒悱淝妃绯榧腓斐扉镄痱蜚篚翡霏鲱 偾瀵棼鲼鼢 俸酆葑唪沣砜  缶 匐凫阝郛芙苻茯莩菔拊呋幞怫滏艴孚"
            + "驸绂绋桴赙祓砩黻黼罘稃馥蚨蜉蝠蝮麸趺跗鲋鳆 尬呷尕尜旮钆 丐陔垓戤赅 坩苷尴擀泔淦澉绀橄旰矸疳酐 戆罡筻 睾诰郜"
            + "藁缟槔槁杲锆 鬲仡哿圪塥嗝纥搿膈硌镉袼虼舸骼  亘茛哏艮 哽赓绠鲠 廾珙肱蚣觥 佝诟岣遘媾缑枸觏彀笱篝鞲 嘏诂菰"
            + "呱崮汩梏轱牯牿臌毂瞽罟钴锢鸪鹄痼蛄酤觚鲴鹘 卦诖栝胍鸹聒 掴 倌莞掼涫盥鹳鳏 咣犷桄胱 匦刿庋宄妫桧晷皈簋鲑鳜 "
            + "丨衮绲磙鲧 馘埚呙帼崞猓椁虢蜾蝈 铪 嗨胲醢 邗菡撖阚瀚晗焓顸颔蚶鼾 沆绗珩颃 蒿薅嗥嚆濠灏昊皓颢蚝 诃劾壑嗬阖"
            + "曷盍颌蚵翮   蘅桁 黉訇讧荭蕻薨闳泓 堠後逅瘊篌糇鲎骺 冱唿囫岵猢怙惚浒滹琥槲轷觳烀煳戽扈祜瓠鹕鹱虍笏醐斛 骅"
            + "桦铧 踝 郇奂萑擐圜獾洹浣漶寰逭缳锾鲩鬟 隍徨湟潢遑璜肓癀蟥篁鳇 诙茴荟蕙咴哕喙隳洄浍彗缋珲晖恚虺蟪麾 诨馄阍溷"
            + " 劐藿攉嚯夥砉钬锪镬耠蠖 丌亟乩剞佶偈诘墼芨芰荠蒺蕺掎叽咭哜唧岌嵴洎彐屐骥畿玑楫殛戟戢赍觊犄齑矶羁嵇稷瘠虮笈笄暨"
            + "跻跽霁鲚鲫髻麂 伽郏葭岬浃迦珈戛胛恝铗镓痂瘕蛱笳袈跏 僭谏谫菅蒹搛囝湔蹇謇缣枧楗戋戬牮犍毽腱睑锏鹣裥笕翦趼踺鲣鞯"
            + " 茳洚绛缰犟礓耩糨豇 佼僬艽茭挢噍峤徼湫姣敫皎鹪蛟醮跤鲛 讦卩拮喈嗟婕孑桀碣疖颉蚧羯鲒骱 卺荩堇噤馑廑妗缙瑾槿赆"
            + "觐钅衿矜 刭儆阱菁獍憬泾迳弪婧肼胫腈旌靓 冂迥炅扃 僦啾阄柩桕鸠鹫赳鬏 倨讵苣苴莒菹掬遽屦琚椐榘榉橘犋飓钜锔窭裾"
            + "趄醵踽龃雎鞫 鄄狷涓桊蠲锩镌隽 厥劂谲矍蕨噘噱崛獗孓珏桷橛爝镢蹶觖 捃皲麇 佧咔胩 剀垲蒈忾恺铠锎锴 侃莰戡龛瞰"
            + " 伉闶钪 尻栲犒铐 嗑岢恪溘骒缂珂轲氪瞌钶锞稞疴窠颏蝌髁 裉龈 铿 倥崆箜 芤蔻叩眍筘 刳堀喾绔骷 侉 蒯郐哙狯"
            + "脍 髋 诓诳邝圹夼哐纩贶 馗匮夔隗蒉揆喹喟悝愦逵暌睽聩蝰篑跬 悃阃琨锟醌鲲髡 蛞 剌邋旯砬瘌 崃徕涞濑赉睐铼癞籁"
            + " 岚漤榄斓罱镧褴 莨蒗啷阆锒稂螂 唠崂栳铑铹痨耢醪 仂叻泐鳓 羸诔嘞嫘缧檑耒酹 塄愣 俪俚郦坜苈莅蓠藜呖唳喱猁溧"
            + "澧逦娌嫠骊缡枥栎轹戾砺詈罹锂鹂疠疬蛎蜊蠡笠篥粝醴跞雳鲡鳢黧  蔹奁潋濂琏楝殓臁裢裣蠊鲢 墚椋踉魉 蓼尥嘹獠寮缭钌"
            + "鹩 冽埒捩咧洌趔躐鬣 蔺啉嶙廪懔遴檩辚膦瞵粼躏麟 酃苓呤囹泠绫柃棂瓴聆蛉翎鲮 浏遛骝绺旒熘锍镏鹨鎏 垅茏泷珑栊胧"
            + "砻癃 偻蒌喽嵝镂瘘耧蝼髅 垆捋撸噜闾泸渌漉逯璐栌榈橹轳辂辘氇胪膂镥稆鸬鹭褛簏舻鲈 脔娈栾鸾銮 锊 囵 倮蠃荦摞猡"
            + "泺漯珞椤脶镙瘰雒 唛犸嬷杩蟆 劢荬霾 墁幔缦熳镘颟螨蹒鳗鞔 邙漭硭蟒 袤茆峁泖瑁昴牦耄旄懋瞀蝥蟊髦  莓嵋猸浼湄"
            + "楣镅鹛袂魅 扪焖懑钔 勐甍瞢懵朦礞虻蜢蠓艋艨 芈冖谧蘼咪嘧猕汨宓弭脒祢敉糸縻麋 沔渑湎宀腼眄黾 喵邈缈杪淼眇鹋 "
            + "乜咩蠛篾 苠岷闵泯缗珉愍鳘 冥茗溟暝瞑酩  谟茉蓦馍嫫殁镆秣瘼耱貊貘麽 侔哞缪眸蛑鍪 仫坶苜沐毪钼 捺肭镎衲 鼐"
            + "艿萘柰 喃囡楠腩蝻赧 攮囔馕曩 孬垴呶猱瑙硇铙蛲 讷疒  恁  伲坭猊怩昵旎睨铌鲵 廿埝辇黏鲇鲶  茑嬲脲袅 陧"
            + "蘖嗫颞臬蹑  佞咛甯聍 狃忸妞 侬哝 弩胬孥驽恧钕衄   傩搦喏锘 喔噢 讴怄瓯耦 葩杷筢 俳蒎哌 拚爿泮袢襻蟠"
            + " 滂逄螃 匏狍庖脬疱 辔帔旆锫醅霈 湓 堋嘭怦蟛 丕仳陴邳郫圮埤鼙芘擗噼庀淠媲纰枇甓睥罴铍癖疋蚍蜱貔 谝骈犏胼翩"
            + "蹁 剽嘌嫖缥殍瞟螵 丿苤氕 姘嫔榀牝颦 俜娉枰鲆 叵鄱珀钋钷皤笸 匍噗溥濮璞攴氆攵镤镨蹼 亓俟圻芑芪萁萋葺蕲嘁屺"
            + "岐汔淇骐绮琪琦杞桤槭耆祺憩碛颀蛴蜞綦綮蹊鳍麒 葜袷髂 倩佥阡凵芊芡茜掮岍悭慊骞搴褰缱椠肷愆钤虔箝 丬戕嫱樯戗炝锖"
            + "锵镪襁蜣羟跄 劁诮谯荞愀憔缲樵硗跷鞒 郄惬妾挈锲箧 芩揿吣嗪噙溱檎锓螓衾 苘圊檠磬蜻罄箐謦鲭黥 邛芎茕穹蛩筇跫銎"
            + " 俅巯犰逑遒楸赇虬蚯蝤裘糗鳅鼽 诎劬蕖蘧岖衢阒璩觑氍朐祛磲鸲癯蛐蠼麴瞿黢 诠荃犭悛绻辁畎铨蜷筌鬈 阕阙悫 逡 苒"
            + "蚺髯 禳穰 荛娆桡  亻仞荏葚饪轫稔衽   嵘狨榕肜蝾 糅蹂鞣 蓐薷嚅洳溽濡缛铷襦颥 朊 芮蕤枘睿蚋  偌箬 卅"
            + "仨挲脎飒 噻 馓毵糁 搡磉颡 埽缫臊瘙鳋 啬铯穑   唼歃铩痧裟霎鲨 酾 剡讪鄯埏芟彡潸姗嬗骟膻钐疝蟮舢跚鳝 垧"
            + "绱殇熵觞 劭苕潲蛸筲艄 厍佘猞滠歙畲麝 诜谂莘哂渖椹胂矧蜃 嵊眚笙 谥埘莳蓍弑饣轼贳炻礻铈螫舐筮豉豕鲥鲺 扌狩绶"
            + "艏 倏塾菽摅沭澍姝纾毹腧殳秫 唰 蟀 闩涮 孀 氵  蒴搠妁槊铄 厮兕厶咝汜泗澌姒驷纟缌祀锶鸶耜蛳笥 凇菘崧嵩忪"
            + "悚淞竦 叟薮嗖嗾馊溲飕瞍锼螋 夙谡蔌嗉愫涑簌觫稣 狻 谇荽濉邃燧眭睢 荪狲飧榫隼 唢嗦嗍娑桫睃羧 闼溻遢榻铊趿鳎"
            + " 邰薹肽炱钛跆鲐 郯昙忐钽锬覃 傥帑饧溏瑭樘铴镗耥螗螳羰醣 鼗啕洮韬饕 忒忑慝铽 滕 倜荑悌逖绨缇鹈裼醍 掭忝阗"
            + "殄畋 佻祧窕蜩笤粜龆鲦髫 萜餮 莛葶婷梃町蜓霆 佟僮仝茼嗵恸潼砼 亠钭骰 堍荼菟钍酴 抟彖疃 煺 氽饨暾豚 乇佗"
            + "坨庹沲沱柝橐砣箨酡跎鼍 佤娲腽 崴 剜芄菀纨绾琬脘畹蜿 罔惘辋魍 偎诿隈圩葳薇囗帏帷嵬猥猬闱沩洧涠逶娓玮韪軎炜煨"
            + "痿艉鲔 刎阌汶玟璺雯 蓊蕹 倭莴幄渥肟硪龌 兀仵阢邬圬芴呒唔庑怃忤浯寤迕妩婺骛杌牾焐鹉鹜痦蜈鋈鼯 僖兮隰郗菥葸蓰"
            + "奚唏徙饩阋浠淅屣嬉玺樨曦觋欷熹禊禧皙穸蜥螅蟋舄舾羲粞翕醯鼷 狎遐瑕柙硖罅黠 冼苋莶藓岘猃暹娴氙燹祆鹇痫蚬筅籼酰跣"
            + "跹霰 芗葙饷庠骧缃蟓鲞飨 哓崤潇逍骁绡枭枵筱箫魈 偕亵勰燮薤撷獬廨渫瀣邂绁缬榭榍躞 囟馨忄昕歆鑫 陉荇荥擤悻硎 "
            + " 咻岫馐庥溴鸺貅髹 诩勖蓿洫溆顼栩煦盱胥糈醑 儇谖萱揎泫渲漩璇楦暄炫煊碹铉镟痃 谑泶踅鳕 巽埙荀荨蕈薰峋徇獯恂洵"
            + "浔曛窨醺鲟 伢垭揠吖岈迓娅琊桠氩砑睚痖 厣赝俨偃兖讠谳郾鄢芫菸崦恹闫湮滟妍嫣琰檐晏胭腌焱罨筵酽魇餍鼹 徉怏泱炀烊"
            + "恙蛘鞅 夭爻吆崾徭幺珧杳轺曜肴鹞窈繇鳐 靥谒邺揶晔烨铘 刈劓佚佾诒圯埸懿苡薏弈奕挹弋呓咦咿噫峄嶷猗饴怿怡悒漪迤驿"
            + "缢殪轶贻欹旖熠眙钇镒镱痍瘗癔翊衤蜴舣羿翳酏黟 胤鄞廴垠堙茚吲喑狺夤洇氤铟瘾蚓霪 嬴郢茔莺萦蓥撄嘤膺滢潆瀛瑛璎楹媵"
            + "鹦瘿颍罂 唷 俑壅墉喁慵邕镛甬鳙饔 卣攸侑莠莜莸尢呦囿宥柚猷牖铕疣蚰蚴蝣鱿黝鼬 禺毓伛俣谀谕萸蓣揄圄圉嵛狳饫馀庾"
            + "阈鬻妪妤纡瑜昱觎腴欤於煜燠肀聿钰鹆鹬瘐瘀窬窳蜮蝓竽臾舁雩龉 垸塬掾沅媛瑗橼爰眢鸢螈箢鼋 龠瀹樾刖钺 郓芸狁恽愠纭"
            + "韫殒昀氲熨筠 拶咂 崽甾 瓒昝簪糌趱錾 奘驵臧 唣 仄赜啧帻迮昃笮箦舴  谮 缯甑罾锃 揸吒咤哳楂砟痄蚱齄 砦瘵"
            + " 谵搌旃 仉鄣幛嶂獐嫜璋蟑 诏啁棹钊笊 谪摺柘辄磔鹧褶蜇赭 圳蓁浈缜桢榛轸赈胗朕祯畛稹鸩箴 诤峥钲铮筝 卮陟郅埴"
            + "芷摭帙徵夂忮彘咫骘栉枳栀桎轵轾贽胝膣祉祗黹雉鸷痣蛭絷酯跖踬踯豸觯 冢锺螽舯踵 荮妯纣绉胄籀酎 丶伫侏邾苎茱洙渚潴"
            + "杼槠橥炷铢疰瘃竺箸舳翥躅麈   啭馔颛  惴骓缒隹 肫窀 倬诼擢浞涿濯禚斫镯 谘嵫姊孳缁梓辎赀恣眦锱秭耔笫粢趑觜"
            + "訾龇鲻髭 偬腙粽 诹陬鄹驺楱鲰 俎镞 攥缵躜 蕞 撙樽鳟 阼唑怍胙祚 岑涔 诶 嗯 耨 裒掊";
        private static readonly Encoding Gb2312 = Encoding.GetEncoding("gb2312");
        /// <summary>
        /// Parallel to Firsts: Codes[i] is the code of Firsts[i], and so ascending too.
        /// </summary>
        private static readonly int[] Codes = new int[Firsts.Length];
        /// <summary>
        /// Keyed by character; a character listed in two groups keeps the syllable of the later
        /// group, because the indexer overwrites.
        /// </summary>
        private static readonly Dictionary<char, string> SecondLevel = new Dictionary<char, string>();

        static Hz2Py()
        {
            for (int i = 0; i < Firsts.Length; i++)
            {
                Codes[i] = Code(Firsts[i]);
            }
            string[] groups = Seconds.Split(' ');
            for (int i = 0; i < groups.Length; i++)
            {
                foreach (char c in groups[i])
                {
                    // The group index picks the syllable, so Seconds must not have more groups
                    // than Syllables has entries, or this throws and the type fails to initialize.
                    SecondLevel[c] = Syllables[i];
                }
            }
        }

        private static int Code(char c)
        {
            byte[] b = Gb2312.GetBytes(c.ToString());
            // The two bytes combine big-endian: bytes 0xB0 and 0xA1 give 0xB0 * 256 + 0xA1 =
            // 0xB0A1. ASCII encodes to one byte, as does a character GB2312 lacks once replaced by
            // '?', so both get 0.
            return b.Length == 2 ? b[0] * 256 + b[1] : 0;
        }

        /// <summary>
        /// 一个字的拼音，不是 GB2312 汉字时返回 null
        /// </summary>
        public static string Syllable(char c)
        {
            int code = Code(c);
            // Codes above 0xD7F9 use only the second-level table; a character there that Seconds
            // does not list gives null.
            if (code > 0xD7F9)
            {
                string syllable;
                return SecondLevel.TryGetValue(c, out syllable) ? syllable : null;
            }
            // Anything coded below the first character of Firsts, including 0 for single-byte
            // characters, gives null.
            if (code < Codes[0])
            {
                return null;
            }
            // BinarySearch returns i on an exact hit, otherwise the complement of the next larger
            // entry's index, so ~i - 1 is the entry just below. A code between Codes[5] and
            // Codes[6] gives ~i = 6 and syllable 5, "ba". A code above the last entry gives ~i =
            // Codes.Length and the last syllable, zuo.
            int i = Array.BinarySearch(Codes, code);
            return Syllables[i >= 0 ? i : ~i - 1];
        }

        /// <summary>
        /// 全拼，例如 北京 得 beijing
        /// </summary>
        public string HConvert(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                // Syllables join with no separator and other characters pass through, so "北京2"
                // gives "beijing2".
                sb.Append(Syllable(c) ?? c.ToString());
            }
            return sb.ToString();
        }
    }
}
