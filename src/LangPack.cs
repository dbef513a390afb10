/*
 * Holds one language's worth of localized content as a Unity ScriptableObject asset: a TextMeshPro
 * font, button and report sprites, dialogue and interface strings, a few font sizes and some
 * layout offsets. The class has no methods and only stores data for other scripts to read. The
 * field initializers are only the values a newly created asset starts with. Once an asset exists,
 * Unity saves its inspector values, so editing an initializer here leaves existing language assets
 * unchanged. Unity stores these values by field name, so renaming a field loses its saved value on
 * existing assets unless the old name is mapped.
 */
using UnityEngine;
using TMPro;


//本脚本是 语言包脚本，只要更改语言包，即可LANG支持不同的语言，
//语言包也是mono的脚本，本脚本用于定义游戏运行时，主系统mono脚本查询所需的字符串
//主系统mono脚本：Lang
[CreateAssetMenu (fileName="New Language",menuName="GameData/Creat Langue")]
public class LangPack : ScriptableObject
{
    /// <summary>
    /// Header only groups fields in the inspector and has no runtime effect. The font is a
    /// TextMeshPro asset, so it should contain glyphs for every character used in this pack's
    /// strings and sprites' companion text.
    /// </summary>
    [Header("语言主题")]
    public TMP_FontAsset lang_Font;                     //专用字体
    /// <summary>
    /// Sprite fields have no initializer, so each one is null on a new asset until it is assigned
    /// in the inspector. A comma list still declares separate serialized fields, each with its own
    /// inspector slot.
    /// </summary>
    public Sprite startS,howS,optionS,creditS,moreS;     //引入界面按钮图片
    public Sprite storyS,surviveS,upgradeS;             //战斗界面按钮图片
    public Sprite achiveS,cgS;                          //游戏系统图片
    public Sprite backS,okS,cancelS,quitGameS;          //系统通用按钮图片
    public Sprite leaderBoardS;                         //高分榜
    
    /// <summary>
    /// These Sprite fields share the upgrade_ prefix with the string fields further down, such as
    /// upgrade_title and upgrade_lv. They are distinct members of different types, so a rename or
    /// search must target the right one.
    /// </summary>
    public Sprite upgrade_skill;
    public Sprite upgrade_item;
    public Sprite upgrade_exit;
    public Sprite upgrade_exp;
    public Sprite upgrade_learn;
    public Sprite upgrade_buy;
    public Sprite upgrade_back;

    public Sprite survival_survival;
    public Sprite survival_ready;
    //stage战斗阶段报告画面
    [Header ("结算 / 死亡 ")]
    public Sprite stage_stage,stage_lets,stage_revenge;
    public Sprite stage_clearA,stage_clearB,stage_congratulations;
    public Sprite stage_survivalStats,stage_gameover;
    public Sprite stage_justDefense,stage_combo,stage_enableNecklace;
    /// <summary>
    /// Combo steps and rating words are individual sprite fields rather than an array. Adding a new
    /// rating therefore needs a new field here and a new reference in whatever reads it.
    /// </summary>
    public Sprite stage_combo01,stage_combo02,stage_combo03,stage_combo04;
    public Sprite stage_good,stage_nice,stage_cool,stage_sweet;
    public Sprite stage_awesome,stage_great,stage_excellent,stage_wonderful,stage_fabulous,stage_brilliant,stage_gorgeous;
    /// <summary>
    /// Eleven report row labels as images. report_justDefense here is separate from
    /// stage_justDefense above. The report_ prefix is also used by the string fields
    /// report_perfect, report_slow and report_dieTime near the end.
    /// </summary>
    public Sprite report_currentHealth,report_clearTime,report_hurt,report_useItem,report_destroyObjects,report_score,report_maxCombo,report_justDefense,report_survivalRound,report_survivalTime,report_enemyBeat;
    

    /// <summary>
    /// Font sizes are floats, matching TextMeshPro's float font size. The values 30 and 20 apply
    /// only to newly created assets.
    /// </summary>
    [Header("剧情对话 / 文字")]
    public float DL_asideFontSize = 30;                     //对话主题文字大小
    public float DL_fontSize = 20;                          //对话环白文字大小
    public int DL_charSpeed = 2;                            //对话速度 / 停留时间
    /// <summary>
    /// Speaker names are stored apart from the dialogue lines. Only DL0_05 embeds speaker names
    /// inside its own text, so translating a name here does not change that line.
    /// </summary>
    public string DL_name_bloodFox = "血狐";
    public string DL_name_will = "威尔";
    public string DL_name_alex = "亚历克斯博士";
    public string DL_name_bob = "胖鲍勃";
    public string DL_name_madDr = "野心博士";
    public string DL_name_member = "组织成员";
    public string DL_name_cyborg = "机械改造人";
    public string DL_name_cheryl = "谢丽尔";

    //教程关
    [Header("引导关")]
    public string DL_fistStat = "拳/刀状态下";
    public string DL_consumeHP = "消耗一定生命值";
    public string DL_consumeSP = "消耗一定技能值";
    public string DL_berserkMode = "狂暴模式";
    [TextArea]
    public string DL_berserkTip = "需要一颗能量珠进入爆气状态，爆气状态中，速度得到增加，各种需要消耗能量的必杀技将不消耗技能值。";
    public string DL_goRevenge = "敌人就在右边，复仇去吧！";

    //大背景
    [Header("故事背景")]
    public string DL0_A_01 = "这是一个混乱的时代......";
    public string DL0_A_02 = "军队，战争，在黑暗中争夺资源而互相残杀的人类......";
    public string DL0_A_03 = "然而在这令人哀伤的世界中";
    public string DL0_A_04 = "流传这个复仇者的传奇故事......";

    //序章
    [Header("第1关剧情")]
    [TextArea]
    public string DL0_01 = "那次爆炸居然没让你死掉，真是让我惊讶！看样子你果然是最完美的实验体，就这样杀了你，真是可惜啊......";
    /// <summary>
    /// TextArea only replaces the inspector widget with a multi-line box; the string value at
    /// runtime is unaffected.
    /// </summary>
    [TextArea]
    public string DL0_02 = "你确定不想和我一起联手征服这个世界吗？";
    /// <summary>
    /// The color tag is TextMeshPro rich text. It is styled only where rich text is enabled on the
    /// displaying component and otherwise shows literally, so a translation must keep the opening
    /// and closing tags paired.
    /// </summary>
    [TextArea]
    public string DL0_03 = "从明天起，这个世界不会再有<color=green>神之手</color>这个组织了！";
    [TextArea]
    public string DL0_04 = "看来你跟你的父亲一样顽固，那么马上就送你去另一个世界去见你父亲吧！！！";
    /// <summary>
    /// The \n escape is a real newline, so this single field yields two lines. Both lines sit
    /// inside the same size and color tags.
    /// </summary>
    [TextArea]
    public string DL0_05 = "<size=30><color=red>威尔: 哈！！！\n血狐: 呀！！！</color></size>";
    [TextArea]
    public string DL0_06 = "两年前......";
    [TextArea]
    public string DL0_07 = "亚力克斯博士，追了你这么久，我们终于还是在这里见面了，那么长话短说......";
    [TextArea]
    public string DL0_08 = "希望把你能把你手上的能源结晶交给我们，我们可以用它制造出世界上最强的人间兵器，同样，你也会拥有数不尽的财富和权力。";
    [TextArea]
    public string DL0_09 = "你们这群疯子，恶魔，你们杀了我的妻子，害我家破人亡，能源结晶落到你们手上只会给这个世界带来更大的灾难，就是死我也不会把它交给你们的！！！";
    [TextArea]
    public string DL0_10 = "看来你又一次拒绝了我们的邀请，我真是不希望用暴力的方式来进行我们之间的谈判，不过现在看来只能如你所愿了......";
    [TextArea]
    public string DL0_11 = "爸爸！！啊......";
    [TextArea]
    public string DL0_12 = "好久没运动了，看来稍微用力过猛了些，把我们的小朋友也给伤到了。";
    [TextArea]
    public string DL0_13 = "真是可怜的孩子，我们可不能就这样丢下他，就让他子承父业，用他的身体来试验他父亲的能源结晶吧。";

    //出发
    [TextArea]
    public string DL0_14 = "两年以后...";
    [TextArea]
    public string DL0_15 = "复仇的时刻到了!";
    //终章
    [Header("第4关剧情")]
    [TextArea]
    public string DL4_01 = "哈哈哈！";
    [TextArea]
    public string DL4_02 = "好久不见了，零号，哈哈！！！不过这也许是我们最后一次见面了，我拥有完全超越你的性能！";
    [TextArea]
    public string DL4_03 = "哈哈，我最喜欢把人慢慢折磨死了！就像我杀你妈那样！你也来享受一下吧！哈哈哈！！！";
    [TextArea]
    public string DL4_04 = "我会让你住嘴的，肥猪......";

    //终章HARD
    [Header("第5关剧情")]
    [TextArea]
    public string DL5_01 = "看来他的左手已经完全和能源结晶融合在一起了，加上我特制的金属臂作为容器，真是绝配，哈哈！";
    [TextArea]
    public string DL5_02 = "恩，看来他将成为第一件完美的改造品，不久我将会率领改造人军团征服这个世界，哈哈哈！";
    [TextArea]
    public string DL5_03 = "能量出现异常反应，失去控制！";
    [TextArea]
    public string DL5_04 = "压力水平无法读取！磁场频率无法读取！主程式控制失灵！";
    [TextArea]
    public string DL5_05 = "又是这个噩梦吗？马上就是这个噩梦终结的时候了！";

    //终章NORMAL
    [Header("第8关剧情")]
    [TextArea]
    public string DL8_01 = "真看不出来那头肥猪居然被你这么个小家伙给打败了，不过你的复仇之旅也到此为止了。";
    [TextArea]
    public string DL8_02 = "我可你们这些量产的半成品不一样，我是独一无二的终极完美型机械改造人，马上你就会见识到我的强大了，受死吧！！！";
    [TextArea]
    public string DL8_03 = "来吧！";

    //终章EXPERT
    [Header("第10关剧情")]
    [TextArea]
    public string DL10_01 = "你怎么在这里！就是你当年出卖了我父亲的行踪吧！";
    [TextArea]
    public string DL10_02 = "没错，你的父亲根本不知道他发现的能源结晶有多么巨大的价值，他本来可以改变世界，成为新世界的主宰者。";
    [TextArea]
    public string DL10_03 = "是他的愚蠢让他送了命，而神之手给了我想要一切，可以让我的发明更有价值！！！！";
    [TextArea]
    public string DL10_04 = "你这个混蛋！你知道你现在的发明让世界充满了残杀和破坏吗？";
    [TextArea]
    public string DL10_05 = "我可不管这个世界会变成什么样子，我只在乎我的发明，它们才是我的宝贝，哈哈哈！！！！";
    [TextArea]
    public string DL10_06 = "看来你已经的疯了......";
    [TextArea]
    public string DL10_07 = "这个本来就是个疯狂的世界，哈哈，不过让我没想到的是，当年为了提高实验成功率的机械臂性能这么好，能让你用到现在。";
    [TextArea]
    public string DL10_08 = "现在就让你见识见识完全由这种机械工艺开发的机械人-TX3000，的威力吧，它可是我最完美的作品，哈哈哈！！";
    [TextArea]
    public string DL10_09 = "看来叙旧到此为止了，TX3000，听我的命令，攻击！！！！";
    [TextArea]
    public string DL10_10 = "啊，不！！！！为什么这样...... 我... 最... 完美... 的... 啊......";
    [TextArea]
    public string DL10_11 = "看样子似乎还不够完美呢......";

    [Header("第11关剧情")]
    [TextArea]
    public string DL11_01 = "时间过得真快啊，从我把你在海边救起已经过了2年了。";
    [TextArea]
    public string DL11_02 = "是啊，师傅，要不是你，我可能已经死了......";
    [TextArea]
    public string DL11_03 = "当时你浑身是伤，奄奄一息，我差点都以为已经救不过来了呢，不过你的意志和生命力真的事出奇的顽强......";
    [TextArea]
    public string DL11_04 = "不到一个月你就完全恢复了，而且只用了2年时间，你就学会了我全部的格斗技能，已经大大超出了普通人的范畴。";
    /// <summary>
    /// The organization name is colored inline with a rich text tag, the same way as in DL0_03,
    /// DL11_07, DL11_11 and DL15_01. Keeping the tag in each translation keeps that name
    /// highlighted consistently.
    /// </summary>
    [TextArea]
    public string DL11_05 = "在你去向 <color=green>神之手</color> 复仇之前，让我先来测试一下你这2年修炼的成果吧。";
    [TextArea]
    public string DL11_06 = "恩，师傅，我不会让你失望的！";
    [TextArea]
    public string DL11_07 = "你现在的实力真是让我惊讶，看来我完全不用担心你向 <color=green>神之手</color> 复仇的举动了。";
    [TextArea]
    public string DL11_08 = "希望你能在这乱世里用我教你的格斗术锄强扶弱，给黑暗中饱受摧残的人们带去光明。";
    [TextArea]
    public string DL11_09 = "恩，师傅，我一定不会辜负你的期望的，也谢谢你这几年来对我的教导...... 我一定会用全力拯救更多受到苦难的人！";
    [TextArea]
    public string DL11_10 = "呵呵！小鬼，一路顺风！";
    [TextArea]
    public string DL11_11 = "师傅... 现在离 <color=green>神之手</color> 的总部已经很近了，我会阻止他们继续破坏整个世界的！";

    [Header("第15关剧情")]
    [TextArea]
    public string DL15_01 = "没想到我居然会败给你这种小鬼......不过，你真觉得消灭了<color=green>神之手</color>，这个世界就会太平吗？";
    [TextArea]
    public string DL15_02 = "只要人类还有贪欲和邪念，这个世界永远不会宁静，呵呵......";
    [TextArea]
    public string DL15_03 = "就算世界被破坏殆尽，但只要人类还怀有希望，美好的世界总有一天会到来的......";
    [TextArea]
    public string DL15_04 = "在这之前，我的任务就去肃清你们这些只知道杀戮和破坏的独裁者......";
    [TextArea]
    public string DL15_05 = "真是有意思的想法啊，呵呵，不过就是不知道你到底能坚持自己的想法多久呢？";
    [TextArea]
    public string DL15_06 = "至死不变......";
    [TextArea]
    public string DL15_07 = "呵呵......呵...呵...真是有趣的小鬼，那你就去死吧！！！！";
    [TextArea]
    public string DL15_08 = "父亲，母亲，你们的仇我终于报了......";
    /// <summary>
    /// The whole epilogue is one field. Each \n\n pair leaves an empty line between phrases, and
    /// the closing title is colored yellow by rich text.
    /// </summary>
    [TextArea]
    public string DL15_09 = "神之手由于主要首脑死亡终于被瓦解\n\n我们的英雄又踏上了新的征途\n\n从那以后，只要有破坏和杀戮的地方就会有一位钢铁手臂\n\n的英雄挺身而出保护弱者\n\n人们都称呼他为\n\n<color=yellow>钢铁男孩</color>......";

    /// <summary>
    /// These difficulty words have the same defaults as the map_ fields further down but are
    /// separate fields, so changing one leaves the other as it was.
    /// </summary>
    public string lang_stage = "关卡";
    public string lang_get = "获得";
    public string lang_easy = "简单";
    public string lang_normal = "普通";
    public string lang_hard = "困难";
    public string lang_expert = "专家";

    public string lang_unlockCondition = "解锁条件";
    public string lang_score = "得分";
    public string lang_exp = "经验";

    //战斗结算界面
    public string lang_exit = "离开";
    public string lang_end = "完";
    public string lang_thanks = "感谢您体验《复仇之臂》";

    //成就界面
    public float viewAchiveFontSize = 20;                   //需求说明文字大小
    public string unlockSurvive = "在【简单】或【普通】难度打通8关";       // 解锁生存战
    public string beatEasyMode  = "通关【简单】难度";       //记录是否通关简单
    public string beatNormalMode = "通关【普通】难度";       //记录是否通关普通
    public string beatHardMode   = "通关【困难】难度";       //记录是否通关困难


    /// <summary>
    /// lang_shutdownGame asks about leaving the whole game. pause_confirmQuit, below, asks about
    /// leaving the current battle.
    /// </summary>
    public string lang_shutdownGame = "确定要退出游戏吗？";
    public string lang_skip = "跳过";

    public string lang_nohp = "生命值不足";
    public string lang_nosp = "技能值不足";
    public string lang_noenergy = "能量不足";

    //高分榜
    public string lang_uploading = "上传中...";
    public string lang_loading = "载入中...";
    public string lang_uploadCompleted = "上传成功";
    public string lang_yourRank = "你的排名：";

    /// <summary>
    /// lang_globalRank and hiscore_globalRank start with identical text in separate fields.
    /// lang_aroundRank and hiscore_aroundYourRank start with different text.
    /// </summary>
    public string lang_globalRank = "全球排名";
    public string lang_aroundRank = "我的排名";
    public string lang_friendRank = "好友排名";

    public string lang_noChange = "未刷新记录";
    public string lang_noData = "此页没有任何数据";
    public string lang_rankid = "排名";
    public string lang_nickName = "昵称";

    //关卡名
    [Header("关卡名称")]
    public string[] StageName = 
    { 
        "火车站",               //S0
        "黑市",                 //S1
        "码头",                 //S2
        "潜水艇",               //S3
        "重工厂A",              //S4
        "重工厂B",              //S5
        "重工厂C",              //S6
        "机器人车间",           //SX7
        "工厂通道",             //S8
        "废铁回收站",           //S9
        "研究所A",              //S10
        "研究所B",              //S11
        "升降梯",               //S12
        "蒸汽艇"                //S13
    };

    //游戏帮助界面
    [Header("游戏帮助")]
    public string[] howtoplay = {"游戏帮助","生命值","技能值","能量槽","能量珠","枪冷却槽","刀耐久槽"};

    //教程行动提醒文字
    public string[] actionTipsArray = 
    {
        "待机",                 //stat      使用Loop
        "左移",                 //walk      使用Loop
        "右移",                 //walk      使用Loop
        "下蹲",                 //crouch    使用Loop
        "跳跃",                 //jump/up/down使用I        
        "二段跳",               //diffrent  
        "防御",                 //defense
        "空中防御",             //defense
        "轻攻击",               //attack
        "重攻击",               //heavy
        "下蹲轻攻击",           //hit
        "下蹲重攻击",           //crouchDarkTraceStart
        "空中轻攻击",           //inattack
        "空中重攻击",           //inheavy
        "闪避",                 //sideStep
        "空中闪避",             //soardodge
        "起身闪避",             //getupdodge
        "冲刺",                 //speedAttack
        "爆气",                 //大动作
        "枪拳互切",            
        "刀拳互切",
        "连击",                 //蒸汽锤
        "保护技",               //大动作，消耗生命
    };

    //教程弹窗文字提醒(按键的操作说明)
    public string airJumpTip = "跳跃中再次按";
    /// <summary>
    /// These are short phrase pieces, such as a bare word for hold, rather than full sentences. A
    /// translation has to stay readable when shown next to other tutorial text.
    /// </summary>
    public string holdTip = "按住";
    public string inairTip = "空中按";
    public string crouchTip = "蹲下后按";
    public string falldownTip = "倒地时按住";
    public string useskillTip = "使用技能不消耗技能值";
    public string useEnergyTip = "（消耗一颗能量珠）";
    public string activeBladeTip = "（开启刀武器）";
    public string specialTip = "以消耗生命值为代价弹开敌人";

    //制作组
    [Header("制作组")]
    public string credits_title = "制作组";
    /// <summary>
    /// Both arrays are serialized lists, so a language asset can store a different number of
    /// entries than these defaults. Nothing in this class ties the two lengths together.
    /// </summary>
    public string[] credits_jobs = { "策划","美术","程序","3D艺术","音乐","概念"};
    public string[] credits_names = { "李明","王芳","陈刚" ,"Sam Rivers","刘洋"};

    //游戏设置
    [Header("游戏设置")]
    public string[] optionStr = { "游戏设置", "主音量", "背景音乐", "音效音量", "静音", "全屏", "按键一", "按键二" };
    /// <summary>
    /// Thirteen action labels separated by \n, one per line, so the whole key list can fill a
    /// single text block.
    /// </summary>
    [TextArea]
    public string op_keyDescribe = "跳跃\n下蹲\n左移\n右移\n轻攻击\n重攻击\n冲刺\n防御\n切换枪\n爆气\n翻滚躲避\n保护技（损血）\n暂停/菜单";
    
    //高分榜入口
    [Header("高分榜")]
    public string hiscore_title = "高分榜";
    public string hiscore_globalRank = "全球排名";
    public string hiscore_aroundYourRank = "你的排名";

    //玩家存档界面文字
    [Header("存档管理")]
    public string playerData_title = "选择存档";
    public string playerData_typeName ="输入你的名字";
    /// <summary>
    /// {0} is a composite-format placeholder. If the string goes through string.Format, it needs at
    /// least one argument, and any literal brace added in a translation must be doubled. The color
    /// tag uses a hex value, which TextMeshPro accepts as well as named colors.
    /// </summary>
    [TextArea]
    public string playerData_delData = "确定要删除 <color=#ffcc00>{0}</color> 的存档吗？\n<size=18>清除后无法恢复</size>";
    /// <summary>
    /// The size tag enlarges only the first line, leaving the second line at the component's own
    /// size.
    /// </summary>
    [TextArea]
    public string playerData_newProfile = "<size=25>新存档</size>\n-点击创建-";
    /// <summary>
    /// Each label ends in a colon and a space, so a value can be appended directly without an extra
    /// separator.
    /// </summary>
    public string playerData_playerName = "玩家名称: ";
    public string playerData_currentExp = "当前经验: ";
    public string playerData_highestCombo = "最大连击: ";
    public string playerData_highestScore = "最高得分: ";
    public string playerData_playedTime = "游戏时间: ";

    //游戏成就界面文字
    [Header("游戏成就")]
    public float achive_itemFrontSize = 20;
    public string achive_title = "游戏成就";
    public string achive_addExp = "奖励经验";
    public string achive_lock = "未解锁";
    public string achive_unlock = "成就解锁";
    public string achive_defense = "完美防御";
    public string achive_killEnemies = "累计杀敌";
    /// <summary>
    /// 32 names in total. The blank line inside the initializer adds no entry, and every position
    /// is filled by a comma-separated literal.
    /// </summary>
    public string[] achiveNames =
    {
        "战斗专家","战斗大师","战斗之神",
        "钢铁暗杀者","钢铁打击者","钢铁惩罚者","钢铁毁灭者"
        ,"星星","战车","太阳","法皇",
        "钢铁战士","防御专家","防御大师","防御之神",
        "初级复仇者","高级复仇者","传奇复仇者",

        "无比强壮","活力无限","大罐头","所向披靡","枪王","终极战士","技能之王",
        "战斗到底","不屈不挠","坚持不懈","一星连击","三星连击","五星连击","不屈斗志"
    };


    /// <summary>
    /// Also 32 entries, the same count as achiveNames, so an index valid in one is valid in the
    /// other. Inserting or removing in just one array shifts every later name away from the tip
    /// that sits at the same index.
    /// </summary>
    public string[] achiveTips =
    {
        "战斗后得到 S 评价",
        "战斗后得到 SS 评价",
        "战斗后得到 SSS 评价",
        "简单难度通关",
        "普通难度通关",
        "困难难度通关",
        "专家难度通关",
        "简单难度下全S通关",
        "普通难度下全S通关",
        "困难难度下全S通关",
        "专家难度下全S通关",
        "全部难度通关",
        "累计10次完美防御",
        "累计100次完美防御",
        "累计1000次完美防御",
        "累计杀敌500个",
        "累计杀敌5000个",
        "累计杀敌50000个",

        "绿晶石等级达到最高",
        "蓝晶石等级达到最高",
        "能量储存器等级达到最高",
        "钢手改造等级达到最高",
        "机枪改造等级达到最高",
        "全改造顶级（绿晶石、蓝晶石、紫晶石、能量、钢手、机枪）",
        "全技能习得",
        "生存模式坚持10轮",
        "生存模式坚持100轮",
        "生存模式坚持300轮",
        "打出60连击",
        "打出150连击",
        "打出350连击",
        "游戏时间达到6小时"
    };

    //游戏图鉴界面文字
    [Header("游戏图鉴")]
    public string cg_title = "游戏图鉴";
    public string cg_clickCG = "点击查看大图";
    public string cg_nulock = "图鉴解锁";
    public string cg_close ="点击任意位置关闭";
    /// <summary>
    /// Thirteen entries, C0 to C12 by their trailing comments. Repeated texts still occupy their
    /// own slots, so deleting a duplicate would renumber every entry after it.
    /// </summary>
    public string[] collectionTips =
    {
        "不受伤害过关",//C0
        "满血过关",//C1
        "破坏所有的桶和箱子",//C2
        "打出20以上连击",//C3
        "破坏所有的桶和箱子",//C4
        "满血通关",//C5
        "完美防御5次",//C6
        "打出50以上连击",//C7
        "破坏所有的桶和箱子",//C8
        "A级以上评价过关",//C9
        "完美防御10次",//C10
        "破坏所有的桶和箱子",//C11
        "打出100以上连击",//C12
    };

    //能力强化界面文字(获得SKILL、获得物品)
    [Header("能力强化")]
    public string upgrade_title = "能力强化";
    public string upgrade_getSkill = "习得";
    public string upgrade_needExp = "需要经验值";
    public string upgrade_lv = "等级";
    public string upgrade_learned ="你已经学会了此技能";
    public string upgrade_alreadyPurchase = "你已经拥有此道具";
    public string upgrade_needPrepose = "请先学习前置技能";
    /// <summary>
    /// The red color is carried inside the string itself. A translation that drops the tags shows
    /// this warning in the component's default color.
    /// </summary>
    public string upgrade_notEnoughExp = "<color=red>当前经验值不足</color>";
    public string upgrade_canLearn = "当前可以学习此技能";
    public string upgrade_exceedLimitLv = "物品等级以达上限";
    public string upgrade_canPurchase = "当前可以购买此物品";
    /// <summary>
    /// The brackets and hex color tag surround only the difficulty name, so the surrounding
    /// condition text keeps its normal color.
    /// </summary>
    public string upgrade_passEasy = "条件: 通关 <color=#ffcc00>[简单]</color> 难度";//物品的前置条件文字
    public string upgrade_passNormal = "条件: 通关 <color=#ffcc00>[普通]</color> 难度";//物品的前置条件文字
    public string upgrade_greenUp = "绿晶石升级";
    public string upgrade_blueUp = "蓝晶石升级";
    public string upgrade_purpleUp = "紫晶石升级";
    public string upgrade_energyUp = "能量储存器升级";
    public string upgrade_armUp = "铁拳升级";
    public string upgrade_gunUp = "机枪升级";
    public string upgrade_die = "角色已经死亡";
    public string upgrade_hpmax = "生命值已满";
    public string upgrade_mpmax = "技能值已满";

    //关卡地图
    [Header("关卡地图")]
    public string map_title = "选择关卡";
    public string map_easy = "简单模式";
    public string map_normal = "普通模式";
    public string map_hard = "困难模式";
    public string map_expert = "专家模式";
    public string map_upgrade = "能力强化";
    public string map_entryStage = "进入关卡";
    public string map_back = "返回";
    /// <summary>
    /// The red node mentioned here refers to the map's visual nodes. The text and the node color
    /// are kept in step only by hand.
    /// </summary>
    public string map_entryTip = "点击红色节点进入关卡";
    //tip
    public string[] tipContant =
    {
        "游戏过程中，点击右下角的【菜单】按钮可以暂停游戏并打开选项菜单","点击选项菜单中的【能力强化】可随时学习新技能、购买补给、升级能力，以此让角色更加强大。",
        "角色可以学到超过【20种技能】，技能之间都可形成连续技，通过技能之间的配合会让你掌握更多的攻击技巧。",
        "在被攻击的一瞬间按下【防御键】,可实现完美防御，可使对手僵直。",
        "遭受攻击无法脱身时，释放【保护技】可以弹飞周围的敌人，但需要消耗部分生命值。"
    };

    //暂停菜单界面文字
    [Header("暂停菜单")]
    public string pause_menuBtn = "菜单";
    public string pause_menuTitle = "游戏暂停";
    public string pause_continue = "返回游戏";
    public string pause_upgrade = "能力强化";
    public string pause_howtoplay = "操作说明";
    public string pause_option = "游戏设置";
    public string pause_quit ="退出游戏";

    public string pause_try = "再战一次";
    public string pause_submit ="上传得分";
    public string pause_continue2 ="继续游戏";
    public string pause_confirmQuit = "确定要退出本次战斗吗？";

    /// <summary>
    /// The survival-mode header groups only survival_round. The survival sprites near the top stay
    /// under the language theme header.
    /// </summary>
    [Header("生存模式")]
    public string survival_round = "生存回合";

    //战斗结算报告界面
    public string report_perfect = "（完美）";
    public string report_slow = "（略慢）";
    /// <summary>
    /// Another {0} placeholder, here standing for a death count. Formatting it with string.Format
    /// and an argument of 3 would produce the parentheses around a count of 3.
    /// </summary>
    public string report_dieTime = "（死亡{0}次）";

    //报告的特别用中文大小差异设定
    public Vector2 stage_stagePos = new Vector2(-57f,70.64f);
    /// <summary>
    /// Each Vector2 is serialized per asset, so a language whose text renders at a different size
    /// can shift the report elements. Zero vectors mean no offset in these defaults. stage_stagePos
    /// and stage_numberPos start non-zero, for example (-57, 70.64) and (131, -2).
    /// </summary>
    public Vector2 stage_numberPos = new Vector2(131f, -2f);
    public Vector2 stage_letsPos = new Vector2(0f, 0f);
    public Vector2 stage_revengePos = new Vector2(0f, 0f);
    public Vector2 report_itemPos = new Vector2(0f, 0f);
    public Vector2 reprot_valuePos = new Vector2(0f, 0f);
}
