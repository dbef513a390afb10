using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The hero fights a Worker in stage 2, by the keys of scheme 0 and frames.</summary>
public class HeroTests : IDisposable
{
    PlayerControl hero;
    CharacterBase enemy;

    /// <summary>No script threw along the way.</summary>
    public void Dispose() => Assert.Empty(Engine.Errors);

    /// <summary>
    /// A profile (its HeroState values, then initVal as loading it does), stage 2 on Easy, the hero
    /// at x 8 and a Worker at enemyX that only acts when the host makes it.
    /// </summary>
    void Fight(Action<HeroState> profile = null, float enemyX = 10)
    {
        Host.Boot(Fresh.Folder());
        UnityEngine.Random.InitState(7);
        profile?.Invoke(HeroState.State);
        HeroState.State.initVal();
        Assert.True(Host.Enter("Level_2", gameMode.Easy));
        hero = Host.Get<PlayerControl>();
        hero.transform.position = new Vector3(8, -4);
        enemy = UnityEngine.Object.Instantiate(EffectManager.Instance.Enemy_01, new Vector2(enemyX, -4), Quaternion.identity).GetComponent<CharacterBase>();
        enemy.noAI = true;
        Host.Frames(10);
    }

    readonly HashSet<string> seen = new HashSet<string>();

    /// <summary>
    /// Taps the keys in turn, each followed by some frames; "S+J" holds S two frames before J is
    /// tapped. Records the states the hero passes through.
    /// </summary>
    void Keys(string keys, int frames = 8)
    {
        foreach (var k in keys.Split(' '))
        {
            var held = k.Split('+').Select(n => (KeyCode)Enum.Parse(typeof(KeyCode), n)).ToArray();
            foreach (var h in held.Take(held.Length - 1)) Host.Hold(h);
            Frames(held.Length > 1 ? 2 : 0);
            Host.Hold(held.Last()); Frames(1); Host.Release(held.Last());
            foreach (var h in held.Take(held.Length - 1)) Host.Release(h);
            Frames(frames);
        }
    }

    void Frames(int n)
    {
        for (int i = 0; i < n; i++) { Host.Frames(1); seen.Add(hero.ThisAction.ToString()); }
    }

    float Peak(int frames)
    {
        float top = hero.transform.position.y;
        for (int i = 0; i < frames; i++) { Host.Frames(1); top = Mathf.Max(top, hero.transform.position.y); }
        return top;
    }

    [Fact]
    public void WalksCrouchesJumpsThrustsDashesAndRolls()
    {
        Fight(enemyX: 20);
        Host.Hold(KeyCode.D); Host.Frames(10);
        Assert.Equal(Action.Move, hero.ThisAction);
        Assert.True(hero.transform.position.x > 9.5f);
        Host.Release(KeyCode.D); Host.Hold(KeyCode.S); Host.Frames(3);
        Assert.Equal(Action.Crouch, hero.ThisAction);
        Host.Release(KeyCode.S); Host.Frames(3);

        Host.Tap(KeyCode.W);
        float tapped = Peak(45);
        Host.Hold(KeyCode.W);
        float held = Peak(12);                                  // the held thrust goes higher
        Assert.True(held > tapped + 0.5f);
        Host.Release(KeyCode.W); Host.Frames(2);
        Host.Tap(KeyCode.W, 3);
        Assert.Equal(Action.JumpRoll, hero.ThisAction);         // the air jump
        Host.Frames(60);
        Assert.Equal(Action.Idle, hero.ThisAction);
        Assert.False(hero.inAir);

        float x = hero.transform.position.x;
        Keys("L", 10);                                          // dash: 9 mp, a burst forward
        Assert.Equal(141, hero.mp);
        Assert.True(hero.transform.position.x > x + 4);
        Host.Hold(KeyCode.I); Host.Tap(KeyCode.L);              // defence + dash: the roll, 7 mp
        Host.Release(KeyCode.I);
        Assert.Equal(Action.GetUpRoll, hero.ThisAction);
        Assert.Equal(134, hero.mp);
        Assert.Equal(LayerMask.NameToLayer("OutPlace"), hero.gameObject.layer);
        Host.Frames(50);
        hero.setValue("mp", -130);
        Host.Hold(KeyCode.I); Host.Tap(KeyCode.L);              // too little mp: no roll, a guard
        Assert.Equal(Action.DefenceBefore, hero.ThisAction);
        Assert.Equal(4, hero.mp);
    }

    [Fact]
    public void LightAndHeavyChainsFinishByTheCombo()
    {
        Fight(h => h.SK0 = h.SK4 = true);
        enemy.maxHp = enemy.hp = 500;
        var chain = new List<string>();
        foreach (var k in "J J K J K J K J K".Split(' '))
        {
            enemy.transform.position = new Vector3(10, -4);     // the Worker stays in reach
            Keys(k, 7);
            chain.Add(hero.ThisAction + ":" + hero.getCombo());
        }
        Assert.Equal(new[] { "Attack_0:1", "Attack_1:11", "Attack_k0:112", "Attack_2:1121", "Attack_k1:11212", "Attack_3:112121",
            "Attack_4:1121212", "Attack_5:11212121", "Attack_6:112121212" }, chain);
        Assert.True(enemy.hp < 500 - 80);
        Host.Frames(30);
        Assert.Equal(Action.Idle, hero.ThisAction);
        Assert.Equal("", hero.getCombo());
    }

    [Theory]
    [InlineData("S+J", "", "CrouchAtk_0", 0)]
    [InlineData("W J K J", "", "AirAttack_2", 0)]
    [InlineData("D+K", "", "Attack_heavy", 0)]
    [InlineData("D+K", "SK2", "RiseDragon_2", 16)]
    [InlineData("L J", "SK7", "UnquePunch_2", 9 + 25)]
    public void CrouchAirAndLearntMovesPlayAndPayTheirCost(string keys, string skill, string move, int cost)
    {
        Fight(h => { if (skill != "") typeof(HeroState).GetField(skill).SetValue(h, true); }, enemyX: 20);
        foreach (var k in keys.Split(' ')) Keys(k, 6);
        Frames(30);
        Assert.Contains(move, seen);
        Assert.Equal(150 - cost, hero.mp);
    }

    [Fact]
    public void GuardsParriesAndCountersAtTheCostOfHp()
    {
        Fight();
        Host.Hold(KeyCode.I); Host.Frames(20);                  // a guard held up blocks
        enemy.setAnim("Attack_0"); Host.Frames(12);
        Assert.Equal(Action.Defence, hero.ThisAction);
        Assert.Equal(100, hero.hp);
        Assert.Contains("hit_defence", AudioSource.Played);
        Host.Release(KeyCode.I); Host.Frames(20);

        int score = HeroState.State.score;
        enemy.setAnim("Attack_0"); Host.Frames(2);              // raised as the blow comes: perfect
        Host.Hold(KeyCode.I); Host.Frames(8); Host.Release(KeyCode.I);
        Assert.Equal(1, HeroState.State.PDefenceAmount);
        Assert.Equal(score + 10, HeroState.State.score);
        Assert.Equal(Action.Stiff, enemy.ThisAction);
        Assert.Equal(100, hero.hp);
        Host.Frames(40);                                        // its lights fly in, 2 x 5 % of 150 mp:
        Assert.Equal(1, hero.pow);                              // the first tops the full bar into a
        Assert.Equal(7, hero.mp);                               // pow bead, the second refills 7

        enemy.setAnim("Idle"); Host.Frames(5);
        enemy.setAnim("Attack_0"); Host.Frames(8);              // unguarded: 8 +-2 against def 5
        Assert.Equal(Action.Hurt0, hero.ThisAction);
        Assert.InRange(hero.hp, 95, 98);
        Assert.Equal(hero.hp / 100f, Host.Get<HeroStateUI>().hpBar.bar.fillAmount, 3);
        int hp = hero.hp, enemyHp = enemy.hp;
        Host.Hold(KeyCode.I); Host.Tap(KeyCode.J); Host.Release(KeyCode.I);
        Assert.Equal(Action.ReviveBreak, hero.ThisAction);      // the counter costs 15 hp
        Assert.Equal(hp - 15, hero.hp);
        Host.Frames(10);
        Assert.True(enemy.hp < enemyHp);
    }

    static bool Shown(Transform icon, string state) => icon.Find(state).gameObject.activeSelf;

    [Fact]
    public void GunHeatsAndLocksSwordWearsOut()
    {
        Fight(h => h.swordLevel = 1);
        enemy.maxHp = enemy.hp = 500;
        var panel = Host.Get<HeroStateUI>().weaponPanel;
        Keys("Q", 20);
        Assert.Equal(WeaponState.Gun, hero.ThisWeapon);
        Assert.True(Shown(panel.gun, "Selected"));
        Keys("J", 8);                                           // the clip's goShootRay hits the Worker
        Assert.Contains("StandForward", seen);
        Assert.InRange(enemy.hp, 494, 498);
        Assert.True(HeroState.State.gunCoolNow > 0);
        Host.Hold(KeyCode.J);                                   // held fire heats it to the lock,
        Assert.True(Host.Until(() => !HeroState.State.canShoot, 600));
        Frames(20); Host.Release(KeyCode.J); Frames(20);        // then only clicks empty
        Assert.Contains("StandForward_NON", seen);
        Assert.False(HeroState.State.canShoot);                 // its bar shows the heat, still >= 80 %
        Assert.Equal(HeroState.State.gunCoolNow / 100f, Host.Get<HeroStateUI>().gunBar.bar.fillAmount, 3);

        Keys("Q", 20);                                          // back to the fists, then the sword
        Keys("E", 20);
        Assert.Equal(WeaponState.Sword, hero.ThisWeapon);
        Assert.True(Shown(panel.sword, "Selected"));
        enemy.transform.position = new Vector3(10, -4);
        Keys("J", 10);
        Assert.Equal(100 - 6, hero.swordDurableNow);
        hero.swordDurableNow = 6;                               // its last hit puts it away for good
        Host.Frames(20);
        enemy.transform.position = new Vector3(10, -4);
        Keys("J", 10);
        Assert.Equal(WeaponState.Fist, hero.ThisWeapon);
        Assert.Equal(0, HeroState.State.swordLevel);
        Assert.True(Shown(panel.sword, "inActivated"));
    }

    [Fact]
    public void BerserkAndAidCallsSpendPowBeads()
    {
        Fight(h => { h.SK14 = h.SK15 = true; h.powSlotLevel = 2; });
        Keys("Space O E", 10);                                  // no bead, no sword: nothing happens
        Assert.Equal(new[] { "Idle" }, seen);
        Assert.Empty(GameManager.AidBox);
        for (int i = 0; i < 3; i++) hero.setValue("mp", hero.maxMp);   // three full bars: three beads
        Assert.Equal(3, hero.pow);

        Keys("Space", 20);
        Assert.Contains("Berserk", seen);
        Assert.Equal(2, hero.pow);
        Assert.True(hero.isBerserk);
        Assert.True(Host.Get<PowAction>().berserkBarT.gameObject.activeSelf);
        Assert.True(enemy.hp < enemy.maxHp);

        Keys("O", 5);
        Keys("S+O", 5);
        Assert.Equal(new[] { "Aid_Alean(Clone)", "Aid_Shell(Clone)" }, GameManager.AidBox.Select(a => a.name));
        Assert.NotNull(GameManager.AidBox[0].GetComponent<Aid_Arcuz>());
        Assert.Equal(0, hero.pow);
        int combo = HeroState.State.hitCombo;
        Host.Frames(60);                                        // the helpers' hits count for the hero
        Assert.True(HeroState.State.hitCombo > combo);
    }

    [Fact]
    public void HitsFreezeKnockBackAndFeedTheHud()
    {
        Fight(h => h.swordLevel = 1);
        var ui = Host.Get<HeroStateUI>();
        Assert.Equal(new[] { "0", "0" }, new[] { ui.myScoreText.text, ui.myExpText.text });
        Assert.True(Shown(ui.weaponPanel.fist, "Selected") && Shown(ui.weaponPanel.sword, "unSelected") && Shown(ui.weaponPanel.neckLace, "inActivated"));

        Host.Tap(KeyCode.K);                                    // the heavy blow: 26 +-2 against def 0
        Assert.True(Host.Until(() => enemy.hp < 100, 20));
        Assert.InRange(100 - enemy.hp, 25, 28);
        Assert.Equal(Action.FallFly, enemy.ThisAction);
        Assert.True(enemy.isHitFreeze && hero.isHitFreeze && hero.anim.speed == 0);   // hit-stop, both
        var number = UnityEngine.Object.FindObjectsOfType<DamageNumber>().Single();
        Assert.Equal(enemy.hp - 100, number.number);
        Assert.Equal("260", ui.myScoreText.text);
        Host.Frames(8);
        Assert.False(hero.isHitFreeze);
        Assert.True(enemy.rb.velocity.x > 0 && enemy.transform.position.x > 10);      // knocked away
        var beads = ui.powBar.transform.Cast<Transform>().Where(b => b.name == "PowBox(Clone)");
        Assert.Equal(new[] { true }, beads.Select(b => b.Find("PowBall").gameObject.activeSelf));   // the full mp bar became a bead

        Assert.True(Host.Until(() => enemy.ThisAction == Action.Idle, 200));   // it gets up
        HeroState.State.hitCombo = 49;                          // deep in a long fight
        enemy.hp = 5;
        enemy.transform.position = new Vector3(10, -4);
        Keys("J", 10);
        Assert.Equal(50, HeroState.State.maxCombo);
        Assert.Equal(1, GameManager.Instance.getLevelData().comboLv);
        Assert.NotNull(Host.Find("HEROUI/HeroStateUI/comboTag_1"));     // the 50-hit banner
        Assert.Equal(50, ui.GetComponentInChildren<HitCombo>().numberArt.number);
        Host.Frames(90);                                        // the Worker's drops fly in
        Assert.Equal("10", ui.myExpText.text);
        Assert.Null(Host.Find("HEROUI/HeroStateUI/comboTag_1"));        // it has slid through
        Assert.Equal(HeroState.State.score.ToString(), ui.myScoreText.text);
    }
}
