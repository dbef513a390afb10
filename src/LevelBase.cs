using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 关卡基类
/// Base of every level script; it sits on the scene object named "CurrentManager"
/// (GameManager.getLevelData finds it there). It holds the scene references, the wave and move
/// area state, the stage statistics that the fighters count up, and the helpers the levels share:
/// move area, stage banner, grade, stage achievements, time scale.
/// Awake, Update, OnGUI and OnDestroy are left to the subclasses, which declare their own.
/// </summary>
public class LevelBase : MonoBehaviour
{
    #region 场景元件
    protected PlayerControl player;
    protected Transform topCanvas;      //常驻顶层画布（结算界面、暂停菜单）
    protected Transform anyCanvas;      //对话、旁白的画布
    protected Transform heroCanvas;     //英雄状态UI "HEROUI"
    protected GameObject pauseMenu;     //TopCanvas/PauseMenu
    protected CameraMove cameraMove;
    protected LangPack lang;

    [Header("关卡开场标题")]
    // The banner prefab (with StageStart) that showStageTxt puts under anyCanvas.
    public GameObject stageStart;
    #endregion

    #region 剧情
    protected Dialoge dialoge;          //当前的对话框
    protected bool isSkiped;            //剧情是否已跳过
    #endregion

    #region 波数与活动范围
    // Each area is (left x, width): the right edge is x + y. Entry i is the move area of wave i.
    protected Vector2[] area;
    // The whole stage in the same (left x, width) form.
    protected Vector2 defaultArea;
    protected int enemyWave;
    protected int enemyMaxWave;
    // 启用镜头追踪锁: while true the camera bounds follow area[wave]; while false setMoveArea
    // opens the whole stage (defaultArea).
    protected bool isWatchClear;
    #endregion

    #region 关卡统计
    [Header("关卡编号 1~14，生存模式为 -1")]
    public int _stageNumber;

    protected float _stageTimer;        //开始计时的时间点
    protected float _clearTime;         //通关用时（秒）
    protected float _leftHP;            //剩余生命比例 0~1
    protected int _score;
    protected int _totalItems;          //开场时的物件数
    protected float _destroyItemPer;    //物件摧毁率

    [HideInInspector] public int _destroyItems;     //摧毁物件数
    [HideInInspector] public int _useItemTime;      //关卡内购买道具次数
    [HideInInspector] public int _hurtTime;         //受击次数
    [HideInInspector] public int _dieTime;          //死亡次数
    [HideInInspector] public int _PDefenceTime;     //完美防御次数
    [HideInInspector] public int _totalCombo;       //最高连击数
    [HideInInspector] public int comboLv;           //连击勋章等级 0~4
    [HideInInspector] public int _killEnemys;       //击败敌人数
    #endregion

    #region 生命周期
    protected virtual void OnEnable()
    {
        // The language pack is taken at once, before Start, so langChange overrides can use it.
        langChange();
        GameManager.LANGSWITCH += langChange;
    }

    protected virtual void OnDisable()
    {
        GameManager.LANGSWITCH -= langChange;
    }

    protected virtual void langChange()
    {
        lang = GameManager.Instance.myLangPack;
    }

    protected virtual void Start()
    {
        player = GameObject.FindWithTag("Player").GetComponent<PlayerControl>();
        topCanvas = GameObject.FindWithTag("TopCanvas").transform;
        anyCanvas = GameObject.FindWithTag("AnyCanvas").transform;
        heroCanvas = GameObject.Find("HEROUI").transform;
        pauseMenu = topCanvas.Find("PauseMenu").gameObject;
        cameraMove = Camera.main.GetComponent<CameraMove>();
    }

    /// <summary>
    /// 生存模式结算
    /// Only the survival level has a report on death; PlayerControl calls this when
    /// _stageNumber is -1.
    /// </summary>
    public virtual void SurviveReport()
    {
    }
    #endregion

    #region 活动范围
    /// <summary>
    /// 设置角色活动范围
    /// Applies area[wave] (left x, width) to the camera bounds, which also keep
    /// the hero inside, and to the "CameraBlock" object that bosses read (position.x = left,
    /// localScale.x = width).
    /// </summary>
    protected void setMoveArea(int wave)
    {
        Vector2 a = isWatchClear ? area[wave] : defaultArea;

        cameraMove.min = new Vector2(a.x, cameraMove.min.y);
        cameraMove.max = new Vector2(a.x + a.y, cameraMove.max.y);

        GameObject camBlock = GameObject.FindWithTag("CameraBlock");
        if (camBlock != null)
        {
            Transform t = camBlock.transform;
            t.position = new Vector3(a.x, t.position.y, t.position.z);
            t.localScale = new Vector3(a.y, t.localScale.y, t.localScale.z);
        }
    }
    #endregion

    #region 关卡标题
    /// <summary>
    /// 显示关卡开场标题: stage number and the stage name in the current language.
    /// </summary>
    protected void showStageTxt()
    {
        StageStart banner = Instantiate(stageStart, anyCanvas).GetComponent<StageStart>();
        banner.stageNumber = _stageNumber;
        banner.lvName = GameManager.StageName[_stageNumber - 1];
    }
    #endregion

    #region 评价
    /// <summary>
    /// 关卡评价
    /// parTime is the target clear time in seconds for the difficulty. Points:
    /// clear time within par 2, within 1.5 x par 1; hp left at least half 1; a combo medal 1;
    /// a perfect defence or at least half the objects destroyed 1; each death takes 2 away.
    /// 0 points is C, 5 or more is SSS. Also fills the clear time suffix of the report.
    /// </summary>
    protected string reportScore(float parTime, StageClear sc)
    {
        int point = 0;

        //通关时间
        if (_clearTime <= parTime)
        {
            point += 2;
            sc._greatClearTime = lang.report_perfect;
        }
        else
        {
            if (_clearTime <= parTime * 1.5f)
            {
                point += 1;
            }
            sc._greatClearTime = lang.report_slow;
        }

        //剩余生命
        if (_leftHP >= 0.5f) point++;
        //连击勋章
        if (comboLv >= 1) point++;
        //技巧：完美防御或摧毁过半物件（没有物件时比例为 NaN，不计分）
        if (_PDefenceTime > 0 || _destroyItemPer >= 0.5f) point++;
        //死亡扣分
        point -= _dieTime * 2;

        point = Mathf.Clamp(point, 0, GameManager.evaluateStr.Count - 1);
        return GameManager.evaluateStr[point];
    }
    #endregion

    #region 成就
    /// <summary>
    /// 整关统计成就
    /// Reads the grade lists once this clear has been written: all stages cleared on
    /// a difficulty unlocks 3..6 (Easy..Expert), all of them S or better unlocks 7..10, every
    /// difficulty cleared unlocks 11. The caller saves afterwards.
    /// </summary>
    protected void checkPassLevelAchive()
    {
        HeroState hs = HeroState.State;
        List<string>[] reports = { hs.easyReport, hs.normalReport, hs.hardReport, hs.expertReport };
        int sIndex = GameManager.evaluateStr.IndexOf("S");

        // gameMode runs Easy, Normal, Hard, Expert, NULL; a NULL difficulty has no list.
        int mode = (int)GameManager.Instance.selectGameMode;
        if (mode < reports.Length)
        {
            List<string> rep = reports[mode];
            if (rep.Count >= GameManager.LevelMount)
            {
                int clearId = 3 + mode;
                if (!hs.achiveMent[clearId]) hs.unlockAchive(clearId);

                int allSId = 7 + mode;
                if (!hs.achiveMent[allSId] && rep.TrueForAll(r => GameManager.evaluateStr.IndexOf(r) >= sIndex))
                {
                    hs.unlockAchive(allSId);
                }
            }
        }

        int allModeId = 11;
        if (!hs.achiveMent[allModeId])
        {
            foreach (List<string> rep in reports)
            {
                if (rep.Count < GameManager.LevelMount) return;
            }
            hs.unlockAchive(allModeId);
        }
    }
    #endregion

    #region 工具
    protected GameObject CreateEnemy10(Vector2 pos)
    {
        return Instantiate(EffectManager.Instance.Enemy_10, pos, Quaternion.identity);
    }

    /// <summary>
    /// 短暂定格/慢放
    /// Freezes the game at scale now and lifts the freeze after dur real seconds.
    /// The wait runs on GameManager, so a scene change during it still ends the freeze.
    /// </summary>
    public void setTimeScale(float scale, float dur)
    {
        GameManager.Instance.setGameFreeze(true, scale);
        GameManager.Instance.StartCoroutine(endTimeScale(dur));
    }

    IEnumerator endTimeScale(float dur)
    {
        yield return new WaitForSecondsRealtime(dur);
        GameManager.Instance.setGameFreeze(false);
    }
    #endregion
}
