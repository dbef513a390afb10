using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Every enemy, the bosses, and the projectiles and props fight the hero.</summary>
public class EnemyTests
{
    /// <summary>Stage 2 (Normal), the hero standing inside its first area; randomness seeded.</summary>
    static PlayerControl Arena()
    {
        Host.Boot(Fresh.Folder());
        Host.Enter("Level_2", gameMode.Normal);
        var hero = Host.Get<PlayerControl>();
        hero.transform.position = new Vector3(10, -4);
        Host.Frames(2);
        Random.InitState(1);
        return hero;
    }

    /// <summary>
    /// One frame of the player: walk up to the enemy and strike (heavy) when it is near, jumping
    /// at one in the air, waiting while it guards.
    /// </summary>
    static void Fight(PlayerControl hero, CharacterBase enemy, int frame)
    {
        float d = enemy.transform.position.x - hero.transform.position.x;
        bool near = Mathf.Abs(d) <= 1.8f && enemy.ThisAction != Action.Defence, high = enemy.transform.position.y - hero.transform.position.y > 1.2f;
        Input.SetKey(Host.Keys.Right, d > 1.6f);
        Input.SetKey(Host.Keys.Left, d < -1.6f);
        Input.SetKey(Host.Keys.Jump, near && high && frame % 20 == 0);
        Input.SetKey(Host.Keys.HeavyAtk, near && frame % 10 == (high ? 5 : 0));
        Host.Frames(1);
    }

    /// <summary>Fights until the enemy is gone; the states it entered.</summary>
    static List<string> FightToTheEnd(PlayerControl hero, CharacterBase enemy, int maxFrames = 2000)
    {
        var seen = new List<string>();
        enemy.OnAnim = seen.Add;
        for (int i = 0; i < maxFrames && enemy != null; i++) Fight(hero, enemy, i);
        return seen;
    }

    [Theory]
    [InlineData("Enemy_01", typeof(E_Worker))]
    [InlineData("Enemy_02", typeof(E_Worker2))]
    [InlineData("Enemy_03", typeof(E_Soldier))]
    [InlineData("Enemy_04", typeof(E_Rogue))]
    [InlineData("Enemy_05", typeof(E_StrongMan))]
    [InlineData("Enemy_06", typeof(E_StrongMan2))]
    [InlineData("Enemy_08", typeof(E_GlassRed))]
    [InlineData("Enemy_09", typeof(E_RobotSoldier))]
    [InlineData("Enemy_10", typeof(E_Cannon))]
    [InlineData("Enemy_11", typeof(E_StrongMan3))]
    [InlineData("Enemy_12", typeof(E_GlassBlue))]
    [InlineData("Enemy_13", typeof(E_GlassPurple))]
    [InlineData("Enemy_14", typeof(E_FlyMechani))]
    [InlineData("Enemy_15_1", typeof(E_Lion))]
    public void EnemyHitsTheHeroIsKnockedDownDiesDropsAndLeaves(string prefab, System.Type cls)
    {
        var hero = Arena();
        var enemy = Host.PlaceEnemy(prefab, 4, cls == typeof(E_FlyMechani) ? 2.5f : 0);
        enemy.hp = 60;
        var hs = HeroState.State;
        int exp = hs.exp, score = hs.score, kills = hs.killEnemyAmount;
        Assert.IsType(cls, enemy);
        Assert.Contains(enemy, GameManager.EnemyBox);

        Assert.True(Host.Until(() => hero.hp < 100, 900), "the enemy never hit the hero");
        Assert.Equal(Mathf.Sign(hero.transform.position.x - enemy.transform.position.x), enemy.facing);
        var table = cls.GetField("mySkList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(enemy);
        Assert.Contains(hero.hitMeAtkInfo.atkName, table.GetType().GetFields().Select(f => ((SkillInfo)f.GetValue(table)).skillName));

        enemy.attackChance = 0;   // from now on a training dummy, as the tutorial makes its worker
        var seen = FightToTheEnd(hero, enemy);
        Assert.True(enemy == null, "still standing after " + string.Join(",", seen));
        Assert.Contains("FallDown", seen);
        Assert.Contains(seen.Skip(seen.IndexOf("FallDown")), s => s == "GetUp" || s == "Idle");   // up again (the lion leaps up at once)
        Assert.Equal("Dead", seen.Last());
        Assert.DoesNotContain(enemy, GameManager.EnemyBox);
        Host.Seconds(2);   // the exp lights fly to the hero
        Assert.Equal(kills + 1, hs.killEnemyAmount);
        Assert.Equal(exp + 10, hs.exp);
        Assert.True(hs.score >= score + 100);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData("Enemy_07", typeof(E_FatBob))]
    [InlineData("Enemy_15", typeof(E_Cyborg))]
    [InlineData("Enemy_17", typeof(BOSS_SteelFortress))]
    [InlineData("Enemy_19", typeof(E_BossBloodFox))]
    public void BossFightsWithTheLevelsHpBar(string prefab, System.Type cls)
    {
        var hero = Arena();
        var boss = Host.PlaceEnemy(prefab, 4, 0, true);
        boss.hp = 60;
        var bar = GameObject.Find("BossHpbar").GetComponent<BarSet>();
        Assert.IsType(cls, boss);
        Assert.Equal(enemyType.BOSS, boss.ThisEnemyType);
        Assert.True(Host.Until(() => hero.hp < 100, 900), "the boss never hit the hero");

        boss.attackChance = 0;   // a training dummy, the bar shows its end
        var seen = FightToTheEnd(hero, boss, 3000);
        Assert.True(boss == null, "still standing after " + string.Join(",", seen));
        Assert.Equal(0, bar.bar.fillAmount);
        Assert.Empty(GameManager.EnemyBox);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SteelFortressFollowsItsSlamWithEitherSwing()
    {
        var hero = Arena();
        var boss = Host.PlaceEnemy("Enemy_17", 3, 0, true);
        hero.isLockHP = true;   // the hero stands and takes it
        boss.attackChance = 1;
        var after = new HashSet<string>();
        string last = null;
        boss.OnAnim = s => { if (last == "Attack_1") after.Add(s); last = s; };
        Host.Until(() => after.Contains("Attack_2") && after.Contains("Attack_0"), 1500);
        Assert.Contains("Attack_0", after);
        Assert.Contains("Attack_2", after);
    }

    [Fact]
    public void EnemyStartingAnAttackWhileWalkingKeepsIt()
    {
        var hero = Arena();
        var worker = Host.PlaceEnemy("Enemy_01", 1.2f);
        Host.Frames(2);
        worker.moveChance = worker.jumpPrecent = 0;
        worker.attackChance = 1;
        worker.setAnim("Move");
        worker.targetPos = worker.transform.position + new Vector3(5, 0);   // walking off, so nothing else stops it
        worker.moveTime = 0;   // the walk is over: without the attack it would stop in this frame
        Host.Frames(1);
        Assert.StartsWith("Attack", worker.ThisAction.ToString());
    }

    [Theory]
    [InlineData("Enemy_01", "BombBar")]       // the worker's bottle lands, burns and explodes
    [InlineData("Enemy_04", "Dangger")]       // the rogue's dagger
    [InlineData("Enemy_03", "BombGrenade")]   // the soldier's grenade
    [InlineData("Enemy_10", "Bomb")]          // the cannon's shell
    [InlineData("Enemy_12", "nail")]          // the nail gun
    [InlineData("Enemy_09", "Bullet2")]       // the robot's gun
    [InlineData("Enemy_17", "Bullet")]        // the fortress's machine guns
    public void ThrownAndFiredThingsHitTheHero(string prefab, string thing)
    {
        var hero = Arena();
        var enemy = Host.PlaceEnemy(prefab, 7);
        enemy.moveChance = 0;     // it stands where it was placed, out of its fists' reach
        hero.isLockHP = true;
        var hitBy = new HashSet<string>();
        bool hit() { if (!ReferenceEquals(hero.hitMeAtkInfo?.atkObj, null)) hitBy.Add(hero.hitMeAtkInfo.atkObj.name); return hitBy.Contains(thing + "(Clone)"); }
        Assert.True(Host.Until(hit, 900), "hit by " + string.Join(",", hitBy));
        Assert.Empty(Engine.Errors);
    }

    static LevelBase Stats => Host.Get<LevelBase>();

    [Theory]
    [InlineData("OilDrum")]
    [InlineData("GasTank")]
    public void PropKickedByTheHeroRollsIntoAnEnemyAndCountsAsDestroyed(string kind)
    {
        var hero = Arena();
        // The stage's own prop with nothing beyond it (the second drum, the gas tank), the hero just before it.
        var prop = GameManager.ItemBox.Last(g => g.name == kind).GetComponent<CharacterBase>();
        hero.transform.position = prop.transform.position + new Vector3(-1.5f, 1);
        var enemy = Host.PlaceEnemy("Enemy_01", 15);
        enemy.moveChance = enemy.attackChance = 0;   // a standing target
        Host.Frames(2);

        Host.Tap(Host.Keys.HeavyAtk);   // the heavy blow strikes stuff: it rolls away from the hero
        Assert.True(Host.Until(() => prop == null, 300), kind + " still " + prop?.ThisAction);
        Assert.True(enemy.hp < 100);
        Assert.Equal(1, Stats._destroyItems);
        Assert.Equal(2, GameManager.ItemBox.Count);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GasTankKickedOntoOpenFloorBlowsUpWhenItsFuseBurnsOut()
    {
        var hero = Arena();
        var tank = GameManager.ItemBox.Single(g => g.name == "GasTank");
        hero.transform.position = tank.transform.position + new Vector3(-1.5f, 1);
        Host.Frames(2);
        Host.Tap(Host.Keys.HeavyAtk);
        Assert.True(Host.Until(() => tank == null, 300), "the tank rolled on to " + tank?.transform.position.x);
        Assert.Equal(1, Stats._destroyItems);
    }

    [Fact]
    public void DrumBeatenByAnEnemyRollsIntoTheHeroAndIsNotCounted()
    {
        var hero = Arena();
        var drum = GameManager.ItemBox.First(g => g.name == "OilDrum");
        hero.transform.position = drum.transform.position + new Vector3(-8, 1);
        var worker = Host.PlaceEnemy("Enemy_01", 9.5f);   // the drum stands between it and the hero
        worker.moveChance = worker.jumpPrecent = 0;
        Assert.True(Host.Until(() => drum == null, 600), "the worker never beat the drum");
        Assert.True(hero.hp < 100);
        Assert.Equal("油桶撞击", hero.hitMeAtkInfo.atkName);
        Assert.Equal(0, Stats._destroyItems);
    }

    [Fact]
    public void WorkerJumpsOverAPropAndGoesOnTowardTheHero()
    {
        var hero = Arena();
        var tank = GameManager.ItemBox.First(g => g.name == "GasTank").transform.position;
        hero.transform.position = tank + new Vector3(8, 1);
        var worker = Host.PlaceEnemy("Enemy_01", -10.5f);   // the tank stands between it and the hero
        worker.jumpPrecent = 1;
        Assert.True(Host.Until(() => worker.transform.position.x > tank.x + 1 && !worker.inAir, 600), "the worker stayed at " + worker.transform.position.x);
        Assert.True(Host.Until(() => hero.transform.position.x - worker.transform.position.x < 2, 600));
    }

    [Fact]
    public void BeltCarriesWhoStandsOnIt()
    {
        var hero = Arena();
        Host.Belt(new Vector2(10, -5), 6);
        Host.Seconds(1);
        Assert.InRange(hero.transform.position.x, 11.8f, 12.2f);   // 2 units a second to the right
    }
}
