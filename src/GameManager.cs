/*
 * Acts as the game's single persistent manager: it holds global settings, save slots, UI stacks
 * and screen effects, and every other script reaches them through the static Instance. Awake keeps
 * one copy alive across scenes, then restores full-screen, key map and language from PlayerPrefs,
 * or from the Steam UI language when no preference exists. Saving copies HeroState.State field by
 * field through reflection into a saveDatas object, serialises it to JSON, encrypts it and writes
 * it under the data folder. Loading runs the same path in reverse. Pause and freeze share
 * Time.timeScale, so they must be changed only through their setters. Panels register in UIList,
 * which works as a stack so that a key press closes only the top panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;//引入这一行，才能调用WebGL的函数
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.IO;
using TMPro;
using Steamworks;

/// <summary>
/// A MonoBehaviour singleton. Duplicate objects tagged GameManager are destroyed in Awake, so the
/// first one survives scene loads and owns all the state below.
/// </summary>
public class GameManager : MonoBehaviour
{
    [Header("帧频设置")]
    public int framRate = 30;

    /// <summary>
    /// Matches the 14 entries in StageName and StageSceneIndex.
    /// </summary>
    public const int LevelMount = 14;

    private string cKey2 = "CHANGEME";
    /// <summary>
    /// Holds default stage labels. Awake and setLangType replace them with the current language
    /// pack's array before anything else reads them.
    /// </summary>
    public static string[] StageName = { "火车站", "黑市", "码头", "潜水艇", "重工厂A", "重工厂B", "重工厂C", "机器人车间", "工厂通道", "废铁回收站", "研究所A", "研究所B", "升降梯", "蒸汽艇" };
    /// <summary>
    /// Scene names to load for each stage. Index i lines up with StageName[i].
    /// </summary>
    public static string[] StageSceneIndex = { "Level_1", "Level_2", "Level_3", "Level_4", "Level_5", "Level_6","Level_7","Level_8","Level_9","Level_10","Level_11","Level_12","Level_13","Level_14" };
    /// <summary>
    /// Grades ordered from lowest to highest. writeEvlauate compares list positions, so inserting a
    /// grade anywhere but its rank position changes which results count as improvements.
    /// </summary>
    public static List<string> evaluateStr = new List<string> { "C","B","A","S","SS","SSS"};
    /// <summary>
    /// Experience value for each achievement, 32 entries. The trailing comments give each entry's
    /// label.
    /// </summary>
    public static int[] achiveExp = { 
        100, //R链暴击率
        200, //R链伤害加成
        500, //完美击破
        500, //痛快无比
        1000, //来复枪 
        3000, //PERFECT
        5000, //机械朋克账本
        1000, //进门就死
        2000, //潜水艇 
        3000, //长枪霸主 
        5000, //工厂霸王
        8000, //怪盗绅士 
        100, //返厂钥匙 
        500, //初来乍到
        1000, //马浆船长 
        200, //灰鸮黑猫 
        1000, //共同的朋友
        5000, //无人机杀手 
        300, //危情扭蛋一 
        300, //危情扭蛋二 
        300, //危情扭蛋三 
        300, //危情扭蛋四 
        300, //危情扭蛋五 
        1000, //铁皮大师 
        1000, //一线工人
        200, //据点活动 
        1000, //盘点大王 
        5000, //钢铁血子
        100, //欢迎光临
        1000, //打工人 
        2500, //罗姆遗迹
        500, //锂矿梦境
        
        };
    /// <summary>
    /// Thirteen experience values, one per entry in the order listed.
    /// </summary>
    public static int[] cgExp = { 50, 50, 50,100,100,100,100,150,150,150,200,200,200 };

    /// <summary>
    /// Set in Awake by the first manager only. Later duplicates do not overwrite it.
    /// </summary>
    public static GameManager Instance; //给自己创建静态引用为了不销毁的。

    [Header("游戏尺寸宽高")]
    public static Vector2 GameSize = new Vector2(960, 600);

    [Header("键位方案")] public KType[] KTypes;

    [Header("击打是否显示伤害值")]
    public bool isShowDmg;

    [Header("游戏是否暂停")]
    public bool isGamePause;

    [Header("游戏是否定格")]
    public bool isGameFreeze;

    [Header("上次所在的关卡名")] public string lastSceneName;


    /// <summary>
    /// Remembers the scale passed to setGameFreeze, so that lifting a pause during a freeze
    /// restores that scale instead of 1.
    /// </summary>
    private float gameFreezeScale;

    /// <summary>
    /// Both path parts are filled in Awake. Any save-file method called before Awake builds a path
    /// from null pieces.
    /// </summary>
    string saveFolder;

    string fixName; //文件名的后缀

    [Header("是否锁操作")]
    public bool isControlLock;

    [Header("光标设置")]
    public Texture2D ArrorsCursor;

    [Header("按钮光标设置")]
    public Texture2D HandCursor;

    [Header("按钮光标按下")]
    public Texture2D HandCursor2;

    [Header("场景切换界面/Loading")]
    public ScreenMask screenMask;

    [Header("当前选择的游戏难度")]
    public gameMode selectGameMode;//当前游戏模式

    [Header("当前选择的关卡ID")] public int selectStageID;//当前关卡

    [Header("设置面板")]
    public Transform topCanvas; //获取元素位置背景框画布

    public OptionPanel optionPanel;
    public HowToPlayPanel howToPlayPanel;
    public AchiveMentPanel achiveMentPanel;
    public CollectionPanel collectionPanel;
    public PanelBase creditsPanel;
    public PlayerDataPanel playerDataPanel;
    public UpgradePanel upgradePanel;
    public LeaderBoardC leaderBoardPanel;
    public PauseMenu pauseMenuPanel;
    public GameOver gameOverPanel;
    public SelectLevel levelPanel;

    public GameObject tipPanel; //通用提示框

    public Image flashScreen; //全屏变色闪烁图层

    [HideInInspector] public bool isPauseMenu; //是否在暂停菜单中

    /// <summary>
    /// 初始化游戏属性，解除锁、经验等等
    /// </summary>
    public void InitGameValue() {
        // Clears per-run flags, then hides every registered panel and the two end-of-game
        // overlays. It is used when a run starts fresh.
        isControlLock = false;
        HeroState.State.isRevived = false;
        closeAllPanel();
        gameOverPanel.gameObject.SetActive(false);
        pauseMenuPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Time.time at the last save. It starts at 0, so the first save adds all seconds since startup
    /// to playedTime.
    /// </summary>
    float lastSaveTime; //最后保存进度的时间
    private void Awake()
    {
        // The instance is claimed before the duplicate check below. A second manager therefore
        // leaves Instance pointing at the first.
        if (Instance == null) {
            Instance = this; //如果没有实例则 自己为实例
        }


        // Counts every object with the tag, including this one. More than one means another
        // manager already survived a scene load, so this copy is destroyed.
        if (GameObject.FindGameObjectsWithTag("GameManager").Length > 1)
        {
            //如果有GameManager则销毁自己节点
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);//如果不是当前这个Object的话就不让它被销毁
        }

        // Example save path: dataPath + "/ArmData/" + "Slot_1" + ".sav".
        saveFolder = Application.dataPath + "/ArmData/";
        fixName = ".sav"; //文件的后缀 


        // Every language branch below ends in setLangType, which overwrites this array from the
        // loaded language pack.
        StageName = new string[]{"BRAROTO.EXAMPLE" };

        // Caps rendering at the inspector value, 30 by default. Time-based logic still uses
        // Time.deltaTime.
        Application.targetFrameRate = framRate;
        selectGameMode = gameMode.NULL;

        SetFullScreen(true);

        //检查全屏模式
        if (PlayerPrefs.HasKey("FullScreenStat")) {
            //有偏好文件
            if (PlayerPrefs.GetInt("FullScreenStat") == 1)
            {
                //全屏
                SetFullScreen(true);
            }
            else
            {
                //窗口
                SetFullScreen(false);
            }
        }
        else {
            SetFullScreen(true);
        }


        //检查键位方案
        if (PlayerPrefs.HasKey("KeyType"))
        {
            //有偏好文件
            setKeyType(PlayerPrefs.GetInt("KeyType"));
        }
        else {
            setKeyType(0);
        }

        //检查语言
        if (PlayerPrefs.HasKey("LangType"))
        {
            //有偏好文件
            setLangType(PlayerPrefs.GetString("LangType"));
        }
        else {
            //无偏好文件
            checkOnceLanguage();
        }

    }

    /// <summary>
    /// Picks a first-run language from the Steam client. "schinese" maps to CN_S, "tchinese" to
    /// CN_T, and every other value to EN, as does Steam not being initialised. The choice is not
    /// written to PlayerPrefs here.
    /// </summary>
    void checkOnceLanguage()
    {
        
        if (SteamManager.Initialized) {
            string lang = Steamworks.SteamUtils.GetSteamUILanguage();

            Debug.Log("steam language:" + lang);
            switch (lang)
            {
                case "schinese":
                    setLangType("CN_S");
                    break;
                case "tchinese":
                    setLangType("CN_T");
                    break;

                case "english":
                    setLangType("EN");
                    break;
                default:
                    setLangType("EN");
                    break;
            }
        }
        else
        {
            setLangType("EN");
        }
    }


    void Update() {

    }

    /// <summary>
    /// 这个函数是用来预防如果场景里有多个数据管理员存在时直接选定CurrentManager场景为
    /// 这个函数是获取当前选关系统设置的数据源
    /// </summary>
    /// <returns></returns>
    public LevelBase getLevelData() {

        // Looks the object up by name each call. It returns null when no object named
        // CurrentManager is active in the loaded scenes.
        GameObject gd = GameObject.Find("CurrentManager");

        if (gd != null)
        {
            return gd.GetComponent<LevelBase>();
        }
        else {
            return null;
        }
    }

    public int nowKeyType;
    public KType myKeymap;
    /// <summary>
    /// 设定游戏内的键位方案
    /// </summary>
    /// <param name="ID"></param>
    public void setKeyType(int ID) {
        nowKeyType = ID;
        myKeymap = KTypes[ID];
    }

    public string nowLangName;
    public LangPack myLangPack; //语言包变量
    /// <summary>
    /// Raised after a new pack is loaded and StageName is replaced, so subscribers can re-read
    /// myLangPack. With no subscribers the null check skips it.
    /// </summary>
    public static event System.Action LANGSWITCH; //语言通知
    /// <summary>
    /// 设定游戏语言文件
    /// </summary>
    /// <param name="_langName"></param>
    public void setLangType(string _langName)
    {
        nowLangName = _langName;
        // Loads an asset whose name equals the language code, for example "EN". A missing asset
        // yields null, and the next line then throws.
        myLangPack = Resources.Load<LangPack>(_langName);

        StageName = myLangPack.StageName;

        if (LANGSWITCH != null) {
            LANGSWITCH();
        }

    }

    /// <summary>
    /// 转换键位显示
    /// </summary>
    /// <param name="_str"></param>
    /// <returns></returns>
    public string parseKeyArrow(string _str) {
        switch (_str)
        {
            case "UpArrow":
                return "<b>↑</b>";

            case "DownArrow":
                return "<b>↓</b>";

            case "LeftArrow":
                return "<b>←</b>";

            case "RightArrow":
                return "<b>→</b>";

            default:
                return _str;
        }
    }

    /// <summary>
    /// 将HeroState类型的数据进行序列化，赶在游戏存档之前
    /// </summary>
    public string initSaveData(bool isDataBroken = false) {

        saveDatas save = new saveDatas();
        System.Reflection.FieldInfo[] fieldsArr = save.GetType().GetFields();

        foreach (var fieldVar in fieldsArr)
        {
            var heroStatVal = HeroState.State.GetType().GetField(fieldVar.Name).GetValue(HeroState.State);
            save.GetType().GetField(fieldVar.Name).SetValue(save,heroStatVal);
        }
        if (isDataBroken) {
            save.maxCombo = -1;
        }
        return JsonUtility.ToJson(save);
    }


    /// <summary>
    /// 将数据存入各自插槽当中。插槽名已经有了，插槽已经申请好了。就位的环境下直接保存。进度已经由内呗提前保存了进度数值我直接存就行了。
    /// </summary>
    public void saveGameData() {

        // Only the three named slots are written. Any other dataSlot value, such as an empty one
        // outside a started game, makes the call do nothing.
        if (HeroState.State.dataSlot != "Slot_0" && HeroState.State.dataSlot != "Slot_1" && HeroState.State.dataSlot != "Slot_2"){
            return; //非在游戏存档环境内则静音不做处理
        }
        //记录游戏时间

        float deltaTime = Time.time - lastSaveTime;
        // Adds the seconds since the previous save. For example, saves at Time.time 100 and 160
        // add 60 to playedTime.
        HeroState.State.playedTime += deltaTime;
        lastSaveTime = Time.time; //重置时间


        string hs = initSaveData();
        WriteGameFile(HeroState.State.dataSlot,hs);
    }


    /// <summary>
    /// 直接根据插槽名载入存档做插槽。
    /// </summary>
    /// <param name="_slotName"></param>
    public void loadGameData(string _slotName)
    {

        // An empty name is rejected early, because it would otherwise read a file named only
        // ".sav".
        if (_slotName == "")
        {
            Debug.Log("<color=red>存档标记为空</color>");
            return;
        }

        string jsonStr = ReadGameFile(_slotName);
        saveDatas sd = JsonUtility.FromJson<saveDatas>(jsonStr);
        System.Reflection.FieldInfo[] fieldsArr = sd.GetType().GetFields();

        foreach (var fieldVar in fieldsArr)
        {
            HeroState.State.GetType().GetField(fieldVar.Name).SetValue(HeroState.State,fieldVar.GetValue(sd));
        }

        HeroState.State.dataSlot = _slotName;
        HeroState.State.initVal();
    }


    /// <summary>
    /// 判定是否存在指定格式的存档文件
    /// </summary>
    /// <param name="slotName"></param>
    /// <returns></returns>
    public bool HasGameFile(string slotName) //这是插槽的名称
    {
        //判定是否存在指定格式的存档文件
        string fileName = slotName + fixName; 
        string filePath = saveFolder + fileName;

        if (!File.Exists(filePath))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 执行写入动作
    /// </summary>
    /// <param name="slotName"></param>
    /// <param name="jsonData"></param>
    public void WriteGameFile(string slotName, string jsonData)
    {
        string fileName = slotName + fixName; //添加后缀
        string filePath = saveFolder + fileName;//获取文件最终位置

        if (!Directory.Exists(saveFolder))
        {
            //如果存档文件夹不存在创建该文件夹
            Directory.CreateDirectory(saveFolder);
        }

        //创建或替换文件
        FileStream fileStr =
            (File.Exists(filePath)) ?
            File.Open(filePath, FileMode.Create) //如果找到存档，覆盖原有内容
            : File.Create(filePath);//没找到存档（创建新的文件）

        StreamWriter writeStream = new StreamWriter(fileStr);

        //写进去要加密
        string encrypTxt = EncryptStr.EncryptDES(jsonData,cKey2);

        writeStream.Write(encrypTxt);
        writeStream.Close();
        // Close already flushes and releases the FileStream underneath. Dispose after it adds
        // nothing further.
        writeStream.Dispose();//保存进去之后进行销毁资源
    }

    /// <summary>
    /// 读取游戏存档数据
    /// </summary>
    /// <param name="slotName"></param>
    public string ReadGameFile(string slotName)
    {
        string fileName = slotName + fixName; //添加后缀
        string filePath = saveFolder + fileName;//获取文件最终位置
        string gameData = "" ;

        if (!File.Exists(filePath))
        {
            //如果没找到存档文件
            gameData = "";
        }
        else
        {
            //找到存档文件
            StreamReader readStream = new StreamReader(filePath);
            string readFileString = readStream.ReadToEnd();//读到结尾读取出所有字符
            readStream.Close();//结束后释放资源
            //解密走起
            gameData = EncryptStr.DecryptDES(readFileString,cKey2);
        }
        if (gameData == "")
        {
            return initSaveData(true);
        }
        else
        {

            try
            {
                // The parsed object is discarded. This parse only validates the text, since
                // JsonUtility.FromJson throws on malformed JSON.
                saveDatas sd = JsonUtility.FromJson<saveDatas>(gameData);
                return gameData;
            }
            catch (Exception e)
            {
                Debug.Log("<color=red>存盘文件解析失败</color>");
                return initSaveData(true);
            }
        }
    }

    /// <summary>
    /// 删除游戏记录数据
    /// </summary>
    /// <param name="slotName"></param>
    public void DelGameFile(string slotName)
    {
        //读取这个格式的数据文件
        string fileName = slotName + fixName; //"存档名.sav"
        // A missing file is ignored, so deleting an empty slot is harmless.
        string filePath = saveFolder + fileName;//获取文件最终位置
        if (File.Exists(filePath))
        {
            //如果找到存档文件
            File.Delete(filePath);
        }
    }

    /// <summary>
    /// 跳转URL地址。现在的MHHF地址引入为公司主页
    /// </summary>
    [HideInInspector]public string brarotoURL = "http://www.braroto.example/";
    /// <summary>
    /// "__Internal" binds to a function linked into the WebGL build from a JavaScript plugin. On
    /// other platforms, calling it throws at the call site.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "LinkBRAROTO")]
    static extern void LinkBRAROTO(string url);
    public void getURL(string url= "http://www.braroto.example/") {
        LinkBRAROTO(url);
    }


    /// <summary>
    /// Spawns a toast from EffectManager. Any style other than "AlertMsg" uses the mini prefab. It
    /// parents under the object tagged TopCanvas without keeping world position, so x and y are
    /// local offsets from the canvas centre. stayTime is assigned after showMsg, so Alert must read
    /// it later, not inside showMsg.
    /// </summary>
    public void alertMsg(string msg, float stayTime = 1, float x = 0, float y = 0, string style = "AlertMsg") {
        GameObject prefab;
        if (style == "AlertMsg")
        {
            prefab = Instantiate(EffectManager.Instance.AlertMsg);
        }
        else {
            prefab = Instantiate(EffectManager.Instance.AlertMsgMini);
        }


        prefab.transform.SetParent(GameObject.FindWithTag("TopCanvas").transform, false);
        prefab.transform.localPosition = new Vector2(x, y);
        Alert alert = prefab.GetComponent<Alert>();
        alert.showMsg(msg);
        alert.stayTime = stayTime;
    }

    /// <summary>
    /// 制作收集品
    /// </summary>
    /// <param name="_pos"></param>
    /// <param name="_type"></param>
    /// <param name="_n"></param>
    public void makeCapture(Vector2 _pos, string _type, int _n) {

        if (_pos == Vector2.zero) {
            Vector4 lrub = getCamLRUB();
            var RandomX = UnityEngine.Random.Range(lrub.x, lrub.y);
            var RandomY = UnityEngine.Random.Range(lrub.z, lrub.w);
            _pos = new Vector2(RandomX, RandomY);
        }

        switch (_type)
        {
            case "exp":
                PoolManager.Instance.ShowLights("Point_Red", _pos, _n);
                break;
            case "hp":
                PoolManager.Instance.ShowLights("Point_Green", _pos, _n);
                break;
            case "mp":
                PoolManager.Instance.ShowLights("Point_Blue", _pos, _n);
                break;
            case "score":
                //score加分
                HeroState.State.addScore(_n);
                break;
        }
    }



    /// <summary>
    /// 通用提示函数调用
    /// </summary>
    public void showTips(string msg) {

        // Each call overwrites tipPanel, so removeTips destroys only the most recently shown tip.
        tipPanel = Instantiate(EffectManager.Instance.TipPanel, topCanvas);
        tipPanel.GetComponent<TipPanel>().showMsg(msg);
    }


    /// <summary>
    /// 移除提示文本
    /// </summary>
    public void removeTips() {
        if (tipPanel != null) {
            Destroy(tipPanel);
        }
    }

    /// <summary>
    /// 游戏模式转换，根据全局游戏模式参数，转换成文字
    /// </summary>
    public string transGameMode() {
        // Returns the localized label for the selected difficulty. gameMode.NULL and any other
        // value give an empty string.
        string re = "";
        switch (selectGameMode)
        {
            case gameMode.Easy:
                re = myLangPack.lang_easy;
                break;
            case gameMode.Normal:
                re = myLangPack.lang_normal;
                break;
            case gameMode.Hard:
                re = myLangPack.lang_hard;
                break;
            case gameMode.Expert:
                re = myLangPack.lang_expert;
                break;

        }
        return re;
    }

    /// <summary>
    /// 设置HeroState的数据
    /// </summary>
    public void setHeroStat<T>(string _valStr, T _val) {
        HeroState.State.GetType().GetField(_valStr).SetValue(HeroState.State,_val);
    }

    /// <summary>
    /// 获取HeroState里的数据
    /// </summary>
    public object getHeroStat(string _valStr) {
        // The result is boxed. Callers cast it back, for example (int)getHeroStat("score").
        return HeroState.State.GetType().GetField(_valStr).GetValue(HeroState.State);
    }


    /// <summary>
    /// 波动v2值
    /// </summary>
    /// <param name="v2"></param>
    /// <returns></returns>
    public Vector2 RanV2(Vector2 v2) {
        var rvalH = 0.9f+(UnityEngine.Random.value)*0.3f;
        var rvalV = 1f+UnityEngine.Random.value*0.1f;
        return new Vector2(v2.x*rvalH,v2.y*rvalV);
    }


    
    public void SetFullScreen(bool isOn)
    {
        if (isOn)
        {
            // Full screen is borderless FullScreenWindow at the monitor's native size. The
            // windowed branch always uses 1280x800.
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, FullScreenMode.FullScreenWindow, Screen.currentResolution.refreshRate);
        }
        else
        {
            Screen.SetResolution(1280, 800, FullScreenMode.Windowed, Screen.currentResolution.refreshRate);//窗口
        }
    }




    private Coroutine shakeCoroutine;
    /// <summary>
    /// 晃动摄像机，震动的时间_shakeTime
    /// </summary>
    public void shakeCamera(float _shakeTime = 3, float _shakeLevel = 3, float _shakeDelta = 0.005f)
    {
        if (shakeCoroutine != null)
        {
            StopCoroutine(shakeCoroutine);
        }
        shakeCoroutine = StartCoroutine(shakeCam(_shakeTime, _shakeLevel, _shakeDelta));

    }

    /// <summary>
    /// 晃动摄像机
    /// </summary>
    /// <param name="_shakeTime"></param>
    /// <param name="_shakeLevel"></param>
    /// <param name="_shakeDelta"></param>
    /// <returns></returns>
    IEnumerator shakeCam(float _shakeTime, float _shakeLevel, float _shakeDelta)
    {
        //不要直接变position  变子物体的rect就行了

        Camera mcam = Camera.main;
        // _shakeTime counts loop passes, not seconds, and each pass takes about 0.02 seconds plus
        // one frame. The default 3 gives three offsets. Each offset moves the viewport rect by
        // _shakeDelta * (-1 + level * random). With the defaults this is -0.005 to 0.01 of the
        // screen.
        while (_shakeTime > 0)
        {
            if (mcam) {
                mcam.rect = new Rect(
                _shakeDelta * (-1 + _shakeLevel * UnityEngine.Random.value),
                _shakeDelta * (-1 + _shakeLevel * UnityEngine.Random.value),
                1, 1);
            }
            
            // WaitForSeconds uses scaled time, so while Time.timeScale is 0 the shake stays on its
            // current offset.
            yield return new WaitForSeconds(0.02f);
            Camera.main.rect =  new Rect(
                0, 0,
                1, 1);

            _shakeTime--;
            yield return null;
        }
        StopCoroutine(shakeCoroutine);//结束震动
    }


    /// <summary>
    /// 切换游戏场景，下一关的场景ID
    /// </summary>
    public void GoLevel(string _sceneID, bool _pauseGame = true, LoadMode _mode = LoadMode.Smart, bool isAddtive = false)
    {
        // ScreenMask owns the transition: it is spawned on topCanvas and is handed the scene to
        // load.
        Instantiate(screenMask, topCanvas).ShowBackGround(_sceneID, _pauseGame, _mode, isAddtive);
    }

    /// <summary>
    /// Spawns a mask for a colour fade without a scene change. _act and _endact are passed to
    /// ScreenMask to call. The mask is returned so callers can control it further.
    /// </summary>
    public ScreenMask StartMask(UnityAction _act=null, UnityAction _endact=null, float _waitTime =0.5f, string _color = "#000000", bool _startPause = true,bool _endPause = false)
    {
        var mask = Instantiate(screenMask, topCanvas);
        mask.StartMask(_act,_endact, _waitTime, _color, _startPause, _endPause);
        return mask;
    }
    


    /// <summary>
    /// Maps a button name to its panel and slide direction: "v" for play data and level select, "h"
    /// for the rest. Unrecognised names do nothing.
    /// </summary>
    public void OP_Panel(string btnStr, Button _callBackBtn = null)// 不同类型的设置面板调用
    {
        switch (btnStr)
        {
            case "Btn_Play":
                playerDataPanel.showPanel(_callBackBtn,"v");
                break;
            case "Btn_Option":
                optionPanel.showPanel(_callBackBtn,"h");
                break;
            case "Btn_HowToPlay":
                howToPlayPanel.showPanel(_callBackBtn, "h");
                break;
            case "Btn_Story":
                levelPanel.showPanel(_callBackBtn, "v");
                break;
            case "Btn_Achivement":
                achiveMentPanel.showPanel(_callBackBtn,"h");
                break;
            case "Btn_Collection":
                collectionPanel.showPanel(_callBackBtn, "h");
                break;
            case "Btn_Credits":
                creditsPanel.showPanel(_callBackBtn, "h");
                break;
            case "Btn_Upgrade":
                upgradePanel.showPanel(_callBackBtn, "h");
                break;
            case "Btn_LeaderBoard":
                leaderBoardPanel.showPanel(_callBackBtn, "h");
                break;
        }
    }


    //以下是UI面板的重写======================================================================

    public List<GameObject> UIList = new List<GameObject>();//UI使用列表确保唯一性
    /// <summary>
    /// 打开一个ui，压入退出层栈
    /// </summary>
    /// <param name="_obj"></param>
    /// <param name="_act"></param>
    public void openUI(GameObject _obj, UnityAction _act = null) {
        // No duplicate check: opening the same object twice pushes it twice.
        UIList.Add(_obj);
        if (_act != null)
        {
            _act();
        }
    }

    /// <summary>
    /// 如果有UI，按键关闭UI。
    /// 传入自身看看是不是栈顶元素，是就退栈
    /// </summary>
    /// <param name="_obj"></param>
    /// <param name="_act"></param>
    public void keyCloseUI(GameObject _obj, UnityAction _act = null)
    {
        var laseP = UIList.Count - 1;
        if (UIList.Count <= 0) { return; }
        // Prevents an Escape-style key from closing a panel that lies under another one. Only the
        // top entry responds, and only it runs _act.
        if (UIList[laseP] != _obj) { return; }//不是最后一个元素，按键不生效
        UIList.RemoveAt(laseP); //退栈
        if (_act != null) { _act(); }
    }

    /// <summary>
    /// 判断是否是栈顶UI
    /// </summary>
    /// <param name="_obj"></param>
    /// <returns></returns>
    public bool isLastUI(GameObject _obj) {
        var laseP = UIList.Count - 1;
        if (UIList.Count <= 0) { return false; }
        if (UIList[laseP] != _obj) { return false; }//不是最后一个元素
        return true;
    }

    /// <summary>
    /// 立刻关闭一个界面
    /// </summary>
    public void closeUI(GameObject _obj)//通过点击方式关闭一个面板
    {
        // Removes only the first match and leaves the order of the others intact. An object not in
        // the list is ignored.
        for (int i = 0; i < UIList.Count; i++)
        {
            if (UIList[i] == _obj) {
                UIList.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// 关闭所有面板
    /// </summary>
    public void closeAllPanel() {        
        // Hides every panel registered in the static UIBox, whether or not it is in UIList. Then
        // the list is cleared so the stack matches the screen.
        foreach (PanelBase item in UIBox) {
            item.hideMe("h");
        }
        if (alertWin) {
            alertWin.closePanel(); //关闭右侧弹窗
        }
        pauseMenuPanel.hiedMe();
        UIList.Clear(); //关闭全部UI
    }

    //以上是UI面板的重写======================================================================

    /// <summary>
    /// 给游戏物体绑定事件触发器，
    /// example:GameManager.Instance.AddEventTriggerTo(go,EventTriggerType.PointerClick,(BaseEventData) => { GetComponent<SoundButtons>().playBtnSE(); });
    /// </summary>
    /// <param name="_go"></param>
    /// <param name="_eventID"></param>
    /// <param name="_action"></param>
    public void AddEventTriggerTo(GameObject _go, EventTriggerType _eventID, UnityAction<BaseEventData> _action)//设置外部函数调用
    {
        //如果没有，创建一个内部动作
        EventTrigger trigger = _go.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = _go.AddComponent<EventTrigger>();
        }
        List<EventTrigger.Entry> entryList = trigger.triggers;//拿到内部函数动作列表
        EventTrigger.Entry entry = new EventTrigger.Entry();
        bool haveCallBack = false;
        for (int i = 0; i < entryList.Count; i++)
        {//如果有该函数调用，就挂上回调
            if (entryList[i].eventID == _eventID)
            {
                entry = entryList[i];
                haveCallBack = true;
                break;
            }
        }
        if (!haveCallBack)
        {//如果内部没又对应的参数，新建一个
            entry.eventID = _eventID;
            trigger.triggers.Add(entry);
        }
        entry.callback.AddListener(_action);

    }

    /// <summary>
    /// Removes the whole EventTrigger component, so listeners for every event type go, not only
    /// those added here. Destroy takes effect at the end of the frame.
    /// </summary>
    public void DelEventTriggerTo(GameObject _go)//移除事件触发器
    {
        EventTrigger trigger = _go.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            return;
        }
        Destroy(trigger);
    }


    /// <summary>
    /// 设置暂停或者解除暂停
    /// </summary>
    /// <param name="_state"></param>
    public void setGamePause(bool _state)
    {
        isGamePause = _state;
        if (_state)
        {
            Time.timeScale = 0;
        }
        else
        {
            if (isGameFreeze)
            {
                Time.timeScale = gameFreezeScale;
            }
            else
            {
                Time.timeScale = 1;
            }
        }
    }

    /// <summary>
    /// 设置冻结游戏 立刻凝固画面
    /// </summary>
    /// <param name="_state"></param>
    public void setGameFreeze(bool _state,float _scale = 0)
    {
        isGameFreeze = _state;
        if (_state)
        {
            Time.timeScale = _scale;
            // Stored even when _scale is 0, so setGamePause can later restore exactly this value.
            gameFreezeScale = _scale;
        }
        else
        {
            if (isGamePause)
            {
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = 1;
            }
        }
    }

    public void setControlLock(bool _state) {
        // Clears the player's axis and button fields on every call, lock or unlock, so an input
        // held at that moment does not keep driving the character. With no object tagged Player,
        // only the flag changes.
        GameObject pLayer = GameObject.FindWithTag("Player");

        if (pLayer != null)
        {
            var pCtrl = pLayer.GetComponent<PlayerControl>();
            pCtrl.h = 0;
            pCtrl.v = 0;

            pCtrl.fire1 = false;
            pCtrl.fire2 = false;
            pCtrl.fire1P = false;
            pCtrl.fire2P = false;
            pCtrl.defencePressed = false;
        }

        isControlLock = _state;
    }


    /// <summary>
    /// 十六进制转换rgb
    /// </summary>
    public Color setColor_16(string str)//这样好看点
    {
        // Accepts HTML colour strings such as "#ff0000" or "red". The parse result is ignored.
        ColorUtility.TryParseHtmlString(str, out Color color);
        return color;
    }

    /// <summary>
    /// 获取像面大小
    /// </summary>
    public Vector2 getCamWH()
    {
        var cam = Camera.main;
        // orthographicSize is half the view height. A size of 5 at aspect 1.6 gives (16, 10) world
        // units.
        float camY = cam.orthographicSize * 2f;
        return new Vector2(camY * cam.aspect,camY );
    }

    //获取四边边界值
    public Vector4 getCamLRUB()
    {

        Camera cam = Camera.main;
        float ph = cam.orthographicSize;
        float pw = ph * cam.aspect;
        float left = cam.transform.position.x - pw;
        float right = cam.transform.position.x + pw;
        float up = cam.transform.position.y + ph;
        float bottom = cam.transform.position.y - ph;
        // Component order is (left, right, up, bottom). For example, a camera at (0, 0) with size
        // 5 and aspect 1.6 gives (-8, 8, 5, -5).
        return new Vector4(left, right, up, bottom);
    }

    //获取屏幕四边边界值
    public Vector4 getScreenLRUB()
    {
        // Screen-centred pixel bounds. 1920x1080 gives (-960, 960, 540, -540).
        float left = -Screen.width * 0.5f;
        float right = Screen.width * 0.5f;
        float up = Screen.height * 0.5f;
        float bot = -Screen.height * 0.5f;

        return new Vector4(left, right, up, bot);
    }

    /// <summary>
    /// 防止图片超出边界的功能 x 左右边界 y 上下边界
    /// </summary>
    public static Vector2 checkScreenEdge(Transform transform, Image image, float padding = 0)
    {
        var screenMaxP = Instance.getScreenLRUB().y - padding;
        var screenMinP = Instance.getScreenLRUB().x + padding;
        var screenBottomP = Instance.getScreenLRUB().z - padding;
        var screenUpperP = Instance.getScreenLRUB().w + padding;

        float pX = transform.localPosition.x;
        float pY = transform.localPosition.y;
        float sizeX = image.rectTransform.sizeDelta.x * 0.5f;
        float sizeY = image.rectTransform.sizeDelta.y * 0.5f;
        if (pX + sizeX > screenMaxP) pX = screenMaxP - sizeX;
        if (pX - sizeX < screenMinP) pX = screenMinP + sizeX;
        if (pY - sizeY < screenUpperP) pY = screenUpperP + sizeY;
        if (pY + sizeY > screenBottomP) pY = screenBottomP - sizeY;

        return new Vector2(pX,pY);
    }



    /// <summary>
    /// 鼠标坐标转换世界坐标
    /// </summary>
    /// <returns></returns>
    public Vector3 MouseP2W()//需要投射游戏坐标的时候直接调用，游戏相机可以随机设定别的东西可别写死
    {
        Vector3 mouseP = Input.mousePosition;
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(mouseP);
        return mousePosition;
    }

    /// <summary>
    /// 游戏世界向屏幕坐标转换
    /// </summary>
    /// <param name="_pos"></param>
    /// <returns></returns>
    public static Vector3 w2sPos(Vector3 _pos) {
        // Shifts Unity's bottom-left screen origin to the screen centre, to match the
        // centre-anchored UI coordinates used by getScreenLRUB.
        return Camera.main.WorldToScreenPoint(_pos) - new Vector3(Screen.width*0.5f,Screen.height*0.5f,0);
    }

    /// <summary>
    /// ui坐标转化
    /// </summary>
    /// <param name="_pos"></param>
    /// <returns></returns>
    public static Vector3 ScreenPos(Vector3 _pos) { 
        // The same centre shift for a point already in screen space. Screen.width/2 is integer
        // division, so a 1921-wide screen shifts by 960.
        return _pos -new Vector3(Screen.width/2, Screen.height/2,0);
    }

    /// <summary>
    /// 关卡坐标转换
    /// </summary>
    public static Vector2 matchGamePos(Vector2 v2)
    {
        // Rescales a point from the 960x600 design space to the real screen. For example, (480,
        // 300) on a 1920x1200 screen gives (960, 600).
        float x = GameSize.x;
        float y = GameSize.y;
        float vx = v2.x;
        float vy = v2.y;
        float rat_x = vx / x;
        float rat_y = vy / y;
        vx = (Screen.width) * rat_x;
        vy = (Screen.height) * rat_y;
        return new Vector2(vx, vy);
    }

    /// <summary>
    /// 闪屏特效
    /// </summary>
    /// <param name="_colorStr"></param>
    /// <param name="_start"></param>
    /// <param name="_hold"></param>
    /// <param name="_end"></param>
    /// <param name="_maxalpha"></param>
    public void startFlash(string _colorStr = "#ffffff",float _start = 0.1f,float _hold = 0,float _end = 0.05f,float _maxalpha =1)
    {
        // An empty colour cancels any running flash and hides the overlay at once.
        if (_colorStr == "") {
            if (flashCoroutine != null) {
                StopCoroutine(flashCoroutine);
            }
            flashScreen.gameObject.SetActive(false);
            return;
        }
        if (!flashScreen) {
            return;
        }
        if (flashCoroutine != null)
        {
            StopCoroutine(flashCoroutine);
        }
        flashCoroutine = StartCoroutine(Flash(_colorStr,_start,_hold,_end,_maxalpha));
    }
    
    private Coroutine flashCoroutine;
    IEnumerator Flash(string _colorStr,float _start ,float _hold, float _end,float _maxalpha) {
        flashScreen.color = setColor_16(_colorStr);
        var _r = flashScreen.color.r;
        var _g = flashScreen.color.g;
        var _b = flashScreen.color.b;
        var _a = 0f;
        var _fadeSpeedStart = _start;
        var _holdTime = _hold;
        var _fadeSpeedEnd = _end;
        flashScreen.color = new Color(_r, _g, _b, _a); //reset value
        flashScreen.gameObject.SetActive(true);
        // Alpha changes by a fixed step each frame, so timing depends on frame rate. The defaults
        // rise 0.1 per frame, about 10 frames to full. The hold uses scaled time. The fall is 0.05
        // per frame, about 20 frames. The last step can overshoot 1 or go below 0 before the loop
        // exits.
        while (flashScreen.color.a < _maxalpha)
        {
            _a += _fadeSpeedStart;
            flashScreen.color = new Color(_r, _g, _b, _a);
            yield return null;
        }
        if (_holdTime != 0)
        {
            yield return new WaitForSeconds(_holdTime);
        }
        while (flashScreen.color.a > 0)
        {
            _a -= _fadeSpeedEnd;
            flashScreen.color = new Color(_r, _g, _b, _a);
            yield return null;
        }

        flashScreen.gameObject.SetActive(false);
    }

    /// <summary>
    /// 受击时闪烁
    /// </summary>
    public void flashImage(Image img)
    {
        // Only one image flash runs at a time. A second call stops the first one, even if it
        // targets a different image.
        if(imageFlashCoroutinue != null)
            StopCoroutine(imageFlashCoroutinue);
        imageFlashCoroutinue = StartCoroutine(_flashImage(img));
    }

    private Coroutine imageFlashCoroutinue;

    //做个异色闪的效果,在指定颜色流闪烁
    public IEnumerator _flashImage(Image img, string colStr = "#ff0000")
    {
        // Starts from pure red and raises green and blue by 0.05 each frame, which fades to white
        // in about 20 frames. The end sets white exactly, and that also resets alpha to 1.
        img.color = setColor_16(colStr);
        float delta = 0f;
        while (delta < 1)
        {
           delta += 0.05f;
            img.color = new Color(img.color.r , delta, delta, img.color.a);
            yield return null;
        }
        img.color = Color.white;
    }


    /// <summary>
    /// 将秒数转化成 00：00：00格式 显示
    /// </summary>
    public string timeExchange(float _time)
    {
        // Splits seconds into hours, minutes and seconds. For example, 3725 gives h 1, m 2, s 5,
        // formatted "01:02:05". Values of 100 hours or more print more than two digits.
        int h = Mathf.FloorToInt(_time / 3600);
        int m = Mathf.FloorToInt(_time / 60 - h * 60);
        int s = Mathf.FloorToInt(_time - m * 60 - h * 3600);

        return string.Format("{0:d2}:{1:d2}:{2:d2}", h, m, s);
    }






    /// <summary>
    /// 截取摄像机画面
    /// </summary>
    /// <param name="came"></param>
    /// <param name="r"></param>
    /// <returns></returns>
    public Texture2D CaptureScreen(Camera came, Rect r)
    {
        // Renders the camera once into a temporary target and copies rectangle r into a new RGB24
        // texture. The camera and active render target are then reset so normal rendering resumes.
        // The caller owns the returned texture and must destroy it, as zoomIn does.
        RenderTexture renderT = new RenderTexture((int)r.width, (int)r.height, 0);
        came.targetTexture = renderT;

        came.Render();
        RenderTexture.active = renderT;

        Texture2D t2D = new Texture2D((int)r.width, (int)r.height, TextureFormat.RGB24, false);
        t2D.ReadPixels(r, 0, 0);


        t2D.Apply();


        came.targetTexture = null;
        RenderTexture.active = null;
        Destroy(renderT);
        
        t2D.EncodeToPNG();

        return t2D;
    }

    /// <summary>
    /// 截取游戏画面
    /// </summary>
    /// <returns></returns>
    public Texture2D CapruerAllScreen()
    {
        return ScreenCapture.CaptureScreenshotAsTexture();
    }


    /// <summary>
    /// 当前屏幕画面区域截图
    /// </summary>
    public void shotScreenFade(string _color = "#ff0000", float _alphaFade=0.02f, float _scaleFade = 1.003f, bool isAdd = false) {
        // Places a full-stretch RawImage as the first child of the object named HeroStateUI, so it
        // draws behind that UI's other children. With isAdd, an additive material looked up by
        // shader name is used, and zoomIn destroys it afterwards.
        GameObject thisShot = new GameObject("ShotScreen");
        thisShot.transform.SetParent(GameObject.Find("HeroStateUI").transform,false);
        thisShot.transform.SetSiblingIndex(0);
        RawImage RI = thisShot.AddComponent<RawImage>();
        RI.color = setColor_16(_color);
        RI.rectTransform.anchorMin = Vector2.zero;
        RI.rectTransform.anchorMax = Vector2.one;
        RI.rectTransform.sizeDelta = Vector2.one;
        if (isAdd) {
            Material matter = new Material(Shader.Find("BRAROTO/Additive"));
            matter.SetColor("_Color", Color.red);
            RI.material = matter;
        }
        
        Rect _rect = new Rect(0, 0, Screen.width, Screen.height);
        Texture2D _Texture2D = Instance.CaptureScreen(Camera.main,_rect);
        RI.texture = _Texture2D;

        StartCoroutine(zoomIn(RI,_alphaFade,_scaleFade));
    }

    IEnumerator zoomIn(RawImage RI,float _alphaFade,float _scaleFade) {
        var _alpha = RI.color.a;
        // Each frame, alpha drops by _alphaFade and scale grows by _scaleFade. The defaults take
        // 50 frames and end about 1.16 times larger. The snapshot texture, any custom material and
        // the object are destroyed at the end.
        while (RI.color.a > 0 && RI != null)
        {
            _alpha -= _alphaFade;
            RI.color = new Color(RI.color.r, RI.color.g, RI.color.b, _alpha);
            RI.transform.localScale *= _scaleFade;
            yield return null;
        }
        if (RI) {
            Destroy(RI.texture);
            if (RI.material != RI.defaultMaterial) {
                Destroy(RI.material);
            }
            Destroy(RI.gameObject);
        }
    }



    //打开通用弹窗,在游戏中实现对话框效果
    [HideInInspector] public AlertPanel alertWin;
    /// <summary>
    /// The newest window is kept in alertWin so closeAllPanel can close it.
    /// </summary>
    public AlertPanel openAlertWin(Transform _parentTransform,string _msg)
    {
        alertWin = Instantiate(EffectManager.Instance.AlertPanel, _parentTransform).GetComponent<AlertPanel>();
        alertWin.showPanel(_msg);
        return alertWin;
    }
    //通过代码的方式无依赖性时拿到类Type
    public static Type GetTypen(string typeName)
    {
        Type type = null;
        Assembly[] assemblys = AppDomain.CurrentDomain.GetAssemblies();
        int count = assemblys.Length;
        for (int i = 0; i < count; i++)
        {
            type = assemblys[i].GetType(typeName);
            if (type != null) { return type; }
        }
        for (int i = 0; i < count; i++)
        {
            Type[] types = assemblys[i].GetTypes();
            for (int j = 0, length = types.Length; j < length; j++)
            {
                if (types[j].Name.Equals(typeName)) { return types[j]; }
            }
        }
        return type;
    }

    //强行对文本框为可显示的字符计数，注意输入的字符串本身是带为displayText的用于显示内容。只计算上的文字，包含特殊标记文字，把<>标签内的值剔除
    public static List<int> getDisplayChar(string txt)
    {
        List<int> charNum = new List<int>();
        for (int i = 0; i < txt.Length; i++)
        {
            if (txt.Substring(i, 1) == "<")
            {
                int close = txt.IndexOf(">", i, txt.Length - i);
                if (close < 0)
                {
                    charNum.Add(i); //没有闭合标签，按普通字符计数
                }
                else
                {
                    // Jumps to the closing ">". The loop increment then moves past it.
                    i = close; //直接跳过
                }
            }
            else
            {
                charNum.Add(i);
            }
        }
        return charNum;
    }


    /// <summary>
    /// Grades S, SS and SSS unlock achievements 0, 1 and 2 the first time they are reached.
    /// _stageNum is 1-based. If the list is shorter than _stageNum, the grade is appended.
    /// Otherwise it replaces the stored grade only when it ranks higher in evaluateStr. For
    /// example, a stored "A" is replaced by "S" but kept against "B".
    /// </summary>
    public void writeEvlauate(string _eStr, List<string> _strList, int _stageNum) {
        var atr = 0;
        switch (_eStr) {
            case "S":
                atr = 0;
                if (!HeroState.State.achiveMent[atr]) {
                    HeroState.State.unlockAchive(atr);
                }
                break;
            case "SS":
                atr = 1;
                if (!HeroState.State.achiveMent[atr])
                {
                    HeroState.State.unlockAchive(atr);
                }
                break;
            case "SSS":
                atr = 2;
                if (!HeroState.State.achiveMent[atr])
                {
                    HeroState.State.unlockAchive(atr);
                }
                break;
        }
         
        if (_strList.Count < _stageNum)
        {
            _strList.Add(_eStr); //加入评价
            Debug.Log("未有评价，直接写入" + _eStr);
        }
        else {
            var assessNow = _stageNum - 1;
            Debug.Log("已有评价:"+_strList[assessNow] + "要写入:" + _eStr);
            var nowIndex = GameManager.evaluateStr.IndexOf(_strList[assessNow]);
            var nextIndex = GameManager.evaluateStr.IndexOf(_eStr);

            if (nowIndex >= nextIndex)
            {
                
                return;
            }
            else {
                _strList[assessNow] = _eStr; //修改评价
                Debug.Log("写入成功:" + _eStr);
            }

        }
    }


    /// <summary>
    /// 初步判断坐标有无交叉,无视y轴
    /// </summary>
    public bool IsIntersect(Transform A,Transform B)
    {
        // Overlap test on the x/z plane only, using localScale as each object's full size. Scales
        // belonging to parents are not included.
        Vector3 posA = A.position;
        Vector3 sizeA = A.localScale;
        Vector3 posB = B.position;
        Vector3 sizeB = B.localScale;
        float halfSizeAx = sizeA.x * 0.5f + sizeB.x * 0.5f;
        float halfSizeAz = sizeA.z * 0.5f + sizeB.z * 0.5f;
        float deltaX = Mathf.Abs(posA.x - posB.x);
        float deltaZ = Mathf.Abs(posA.z - posB.z);

        if ((deltaX <= halfSizeAx) && (deltaZ <= halfSizeAz))
        {
            Debug.Log("相交");
            return true;

        }
        else
        {
            Debug.Log("不相交");
            return false;
        }
    }



    /// <summary>
    /// 甜甜圈怪物模型的生成数量分布，生成一个随机数组，数组长度等于生成份数，数组中每一项的值等于每份的大小，数组的总和等于原始数量的总和。
    /// </summary>
    ///  <param name="amount">生成的总量</param>
    ///  <param name="unit">等分份数</param>
    /// <returns></returns>
    public int[] divideNumRan(int amount,int unit) {
        int[] result = null;
        if (amount <= 0) //小于零的数量，不执行生成
        {
            Debug.Log("目标为0，不执行任何操作");
            return result;
        }
        if (amount < unit) //当大于0但是小于份数时 
        {
            Debug.Log("目标小于份数，只生成一份");
            result = new int[] { amount };
            return result;
        }
        else { //当生成数量大于1时可以正常切份
            result = new int[unit];
            amount -= unit; //保证最小值为1
            int part;
            for (int i = 0; i < unit; i++) {
                result[i] = 1;
            }
            for (int i = 0; i < unit; i++) {
                if (i < unit - 1)
                {
                    part = UnityEngine.Random.Range(0, amount);
                }
                else
                {
                    part = amount;
                }
                amount -= part;
                result[i] += part;
            }

            return result;
        }
        
    }

    /// <summary>
    /// 封装一份one by one的生成函数
    /// </summary>
    /// <param name="amount"></param>
    /// <param name="per"></param>
    /// <returns></returns>
    public int[] divideNum(int amount,int per = 5) {
        if (amount <= 0) {
            return null; 
        }
        if (per < 0 || per > amount) {
            per = amount;
        }
        var part = amount / per; //切份
        var remain = amount % per; //剩余值
        if (remain > 0) {
            part += 1; //如果有剩余值，那么多加一份
        }
        int[] result = new int[part];
        for (var i = 0; i < part; i++) {
            result[i] = per;
        }

        if (part > 1 && remain > 0)
        {
            result[part - 1] = remain; //如果有剩余的话，那么将剩余放进最后一份里面
        }
        return result;
    }







    /// <summary>
    /// Pending achievement banners. Together with viewAchiveCo they ensure a single coroutine shows
    /// them one at a time.
    /// </summary>
    public Queue<string> viewAchiveBox = new Queue<string>();

    /// <summary>
    /// 将成就加入队列里播放成就通知
    /// </summary>
    /// <param name="_str"></param>
    public void addViewAchive(string _str) {
        viewAchiveBox.Enqueue(_str);
        // A null coroutine means the display loop is idle. If it is already running, the new
        // message is simply picked up by that loop.
        if (viewAchiveCo == null) {
            viewAchiveCo = StartCoroutine(viewAchive());
        }
    }

    public Coroutine viewAchiveCo;
    /// <summary>
    /// 成就播报
    /// </summary>
    /// <returns></returns>
    private IEnumerator viewAchive() {

        while (viewAchiveBox.Count > 0)
        {
            var msgStr = viewAchiveBox.Dequeue();
            var instancePanel = Instantiate(EffectManager.Instance.AchiveViewer, topCanvas).GetComponent<AchiveViewer>();
            instancePanel.transform.localPosition = new Vector2(1000, -215);
            instancePanel.msg = msgStr;
            instancePanel.fontSize = myLangPack.viewAchiveFontSize;
            AudioManager.Instance.PlaySE2(AudioManager.Instance.s_sifi);
            // Spacing between banners uses scaled time, so no new banner appears while the game is
            // paused.
            yield return new WaitForSeconds(2.5f);
        }
        // Cleared on exit so the next addViewAchive starts a new loop.
        viewAchiveCo = null;
    }

    public void UnlockSteamAchievement(string aName)
    {
        // Does nothing without an initialised Steam client. Already unlocked achievements skip the
        // SetAchievement call and the StoreStats upload.
        if (!SteamManager.Initialized)
            return;

        Debug.Log("解锁成就：" + aName);
        SteamUserStats.GetAchievement(aName, out bool isAlreayP);
        if (isAlreayP)
        {
            Debug.Log(aName+":已经解锁了！");
            return;
        }

        SteamUserStats.SetAchievement(aName);
        SteamUserStats.StoreStats();
        Debug.Log("解锁完成！");
    }


    /// <summary>
    /// The reverse of UnlockSteamAchievement. It clears and uploads only when the achievement is
    /// currently unlocked.
    /// </summary>
    public void ClearSteamAchievement(string aName) {
        if (!SteamManager.Initialized)
            return;

        Debug.Log("删除成就：" + aName);
        SteamUserStats.GetAchievement(aName, out bool isAlreayP);
        if (!isAlreayP)
        {
            Debug.Log(aName + ":已经删除");
            return;
        }
        SteamUserStats.ClearAchievement(aName);
        SteamUserStats.StoreStats();
        Debug.Log("删除完毕！");
    }

    public void submitScore(GameObject tUI = null) {

        // Sends the current score, then shows it in yellow above the localized uploading text. The
        // popup removes itself after 20 real seconds.
        LeaderBoardManager.Instance.UpdateScore(HeroState.State.score); //更新积分
        makePopup("<color=yellow>" + HeroState.State.score + "</color>\n" + myLangPack.lang_uploading, 20, AudioManager.Instance.s_Effect01);
    }

    /// <summary>
    /// 创建弹窗
    /// </summary>
    /// <param name="msg"></param>
    public void makePopup(string msg,float lagRemoveTime = -1,AudioClip ac = null) {
        // Only one popup exists at a time: the previous one is found by name and destroyed first.
        // The new instance is renamed "popup" so removePopup can find it. The prefab must contain
        // a TextMeshPro text at BoardBack/Text.
        removePopup(); //如果已经存在显示框，那么覆盖提示
        Transform uploadbox = Instantiate(Resources.Load<Transform>("UploadingUI"), GameObject.FindWithTag("TopCanvas").transform);
        var txtUI = uploadbox.Find("BoardBack/Text").GetComponent<TextMeshProUGUI>();
        uploadbox.name = "popup";
        txtUI.font = myLangPack.lang_Font; //更新语言
        txtUI.text = msg;
        if (ac != null) {
            AudioManager.Instance.PlaySE2(ac);
        }
        if (lagRemoveTime > 0) {
            StartCoroutine(lagRemovePopup(lagRemoveTime));
        }
    }

    /// <summary>
    /// 移除弹窗
    /// </summary>
    /// <returns></returns>
    public bool removePopup() {
        // GameObject.Find sees only active objects, so an inactive popup is not removed.
        GameObject popup = GameObject.Find("popup");
        if (popup != null)
        {
            Destroy(popup);//在排行榜显示成功后移除上传动画
            return true;
        }
        else {
            return false;
        }
    }

    IEnumerator lagRemovePopup(float n)
    {
        // Uses real time so the popup still closes while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(n);
        removePopup(); //移除弹窗
    }

    public List<GameObject> isTouchBtn = new List<GameObject>();


    /// <summary>
    /// Static registries shared across scenes and outside any single manager instance. Only UIBox
    /// is read here, by closeAllPanel.
    /// </summary>
    public static List<GameObject> ItemBox = new List<GameObject>();
    public static List<GameObject> CaptureBox = new List<GameObject>();
    public static List<GameObject> AidBox = new List<GameObject>();
    public static List<GameObject> PlayerBox = new List<GameObject>();
    public static List<CharacterBase> EnemyBox = new List<CharacterBase>();
    public static List<PanelBase> UIBox = new List<PanelBase>();
}
