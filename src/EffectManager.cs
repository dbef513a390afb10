using UnityEngine;

/// <summary>
/// 预制体管理
/// Sits on the persistent GameManager object and holds the prefabs the scripts
/// Instantiate by field (enemies, UI pieces, effects, thrown objects). AddEff spawns an effect
/// by name through PoolManager: the field of that name, or else the Resources prefab of that
/// name (GatherAir, GunFire, SwordLight_0x, Aid_Alean, …).
/// </summary>
public class EffectManager : MonoBehaviour
{
    public static EffectManager Instance;

    [Header("敌人")]
    public GameObject Enemy_01;
    public GameObject Enemy_02;
    public GameObject Enemy_03;
    public GameObject Enemy_04;
    public GameObject Enemy_05;
    public GameObject Enemy_06;
    public GameObject Enemy_07;
    public GameObject Enemy_08;
    public GameObject Enemy_09;
    public GameObject Enemy_10;
    public GameObject Enemy_11;
    public GameObject Enemy_12;
    public GameObject Enemy_13;
    public GameObject Enemy_14;
    public GameObject Enemy_15;
    public GameObject Enemy_15_1;
    public GameObject Enemy_16;
    public GameObject Enemy_17;
    public GameObject Enemy_18;
    public GameObject Enemy_19;

    [Header("界面")]
    public GameObject StageClear;
    public GameObject SurviveStart;
    public GameObject EnemyWave;
    public GameObject BossHpbar;
    public GameObject Dialoge;
    public GameObject Aside;
    public GameObject AlertMsg;
    public GameObject AlertMsgMini;
    public GameObject AlertPanel;
    public GameObject TipPanel;
    public GameObject AchiveViewer;
    public GameObject AchiveItem;
    public GameObject Medal;
    public GameObject ComboTag;
    public GameObject HitCombo;
    public GameObject PDefence;

    [Header("特效")]
    public GameObject HitEff_0;
    public GameObject HitEff_1;
    public GameObject HitEff_2;
    public GameObject HitEff_3;
    public GameObject HitEff_4;
    public GameObject CutEff;
    public GameObject GunHurt;
    public GameObject AirRing;

    [Header("投掷物与爆炸")]
    public GameObject Bomb;
    public GameObject Bomb_0;
    public GameObject Bomb_2;
    public GameObject Bomb_3;
    public GameObject BombBar;
    public GameObject BombGrenade;
    public GameObject Dangger;
    public GameObject nail;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// 生成特效 where its prefab stands.
    /// </summary>
    public GameObject AddEff(string name)
    {
        return PoolManager.Instance.ShowEffect(name);
    }

    /// <summary>
    /// 生成特效 at pos.
    /// </summary>
    public GameObject AddEff(string name, Vector3 pos)
    {
        return PoolManager.Instance.ShowEffect(name, pos, Quaternion.identity);
    }

    /// <summary>
    /// 生成特效 at pos, turned by rot.
    /// </summary>
    public GameObject AddEff(string name, Vector3 pos, Quaternion rot)
    {
        return PoolManager.Instance.ShowEffect(name, pos, rot);
    }
}
