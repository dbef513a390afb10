using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class HeroTests
{
    readonly ITestOutputHelper o;
    public HeroTests(ITestOutputHelper o) { this.o = o; }
    PlayerControl hero;
    void P(string s) => o.WriteLine($"{s}: {hero.ThisAction} anim={hero.anim.CurrentState} t={hero.clipTime:F2} hp={hero.hp} mp={hero.mp} pow={hero.pow} pos={hero.transform.position} v={hero.rb.velocity} air={hero.inAir} combo={hero.getCombo()}");

    [Fact]
    public void Scratch()
    {
        Host.Boot(Fresh.Folder());
        GameManager.Instance.selectGameMode = gameMode.Easy;
        GameManager.Instance.GoLevel("Level_2");
        Assert.True(Host.WaitScene("Level_2"));
        Host.Seconds(1);
        hero = Host.Get<PlayerControl>();
        hero.transform.position = new Vector3(8, -4);
        Host.Frames(2);
        var enemy = UnityEngine.Object.Instantiate(EffectManager.Instance.Enemy_01, new Vector2(10, -4), Quaternion.identity).GetComponent<CharacterBase>();
        enemy.noAI = true;
        Host.Frames(5);
        o.WriteLine($"enemy {enemy.ThisAction} hp={enemy.hp} def={enemy.def} pos={enemy.transform.position}");
        foreach (var f in typeof(HeroState).GetFields().Where(f => f.Name.StartsWith("SK"))) f.SetValue(HeroState.State, true);
        hero.loadSkill();
        enemy.hp = enemy.maxHp = 999;
        Host.Frames(20);
        var keys = new[] { KeyCode.J, KeyCode.J, KeyCode.K, KeyCode.J, KeyCode.K, KeyCode.J, KeyCode.K, KeyCode.J, KeyCode.K };
        foreach (var k in keys) { Host.Tap(k); Host.Frames(7); P(k.ToString()); o.WriteLine($"  enemy {enemy.ThisAction} hp={enemy.hp} x={enemy.transform.position.x:F2}"); }
        Host.Frames(30); P("end"); o.WriteLine($"  enemy {enemy.ThisAction} hp={enemy.hp} combo={HeroState.State.hitCombo} max={HeroState.State.maxCombo} score={HeroState.State.score}");
        foreach (var e in Engine.Errors.Distinct().Take(20)) o.WriteLine(e);
    }
}
