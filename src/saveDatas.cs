/*
 * Plain data holder for the persistent part of HeroState: name, experience, best score, counters,
 * upgrade levels, skill flags, per-difficulty reports and unlock arrays, using the same field
 * names.
 */
using System.Collections.Generic;
using UnityEngine;

public class saveDatas  {

    public string playerName;

    public int exp;
    public int topScore;

    public int maxCombo;
    public float playedTime;


    //能力相关//
    public int hpGemLevel;
    public int mpGemLevel;
    public int mpConsumeGemLevel;
    public int powSlotLevel;

    public int armLevel;
    public int gunLevel;
    public int swordLevel;

    /// <summary>
    /// A new save starts both purchase costs at 100.
    /// </summary>
    public int buyHpExp = 100;
    public int buyMpExp = 100;

    //技能解锁
    public bool isActiveNecklace;
    /// <summary>
    /// Mirrors HeroState's 19 skill flags, SK0 to SK18, by name.
    /// </summary>
    public bool SK0, SK1, SK2, SK3, SK4, SK5, SK6, SK7, SK8, SK9, SK10;
    public bool SK11, SK12, SK13, SK14, SK15, SK16, SK17, SK18;

    //四种难度的通关评价
    public List<string> easyReport;
    public List<string> normalReport;
    public List<string> hardReport;
    public List<string> expertReport;

    public int PDefenceAmount;
    public int killEnemyAmount;

    //成就
    public bool[] achiveMent = new bool[32];
    //图鉴
    public bool[] illustrate = new bool[13];
}
