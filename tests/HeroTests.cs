using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 9 and 25: the hero fights a Worker in stage 2, by the keys of scheme 0 and frames.</summary>
public class HeroTests
{
    PlayerControl hero;
    CharacterBase enemy;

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
        GameManager.Instance.selectGameMode = gameMode.Easy;
        GameManager.Instance.GoLevel("Level_2");
        Assert.True(Host.WaitScene("Level_2"));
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
        Assert.True(held > tapped + 0.5f, $"{tapped} {held} {hero.ThisAction}");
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
    [InlineData("K K", "SK3", "BlastStraightPunch", 22)]
    [InlineData("J J A+J", "SK9", "BackKick", 0)]
    public void CrouchAirAndLearntMovesPlayAndPayTheirCost(string keys, string skill, string move, int cost)
    {
        Fight(h => { if (skill != "") typeof(HeroState).GetField(skill).SetValue(h, true); }, enemyX: 20);
        foreach (var k in keys.Split(' ')) Keys(k, 6);
        Frames(30);
        Assert.Contains(move, seen);
        Assert.Equal(150 - cost, hero.mp);
    }
}
