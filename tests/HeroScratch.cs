using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class HeroScratch
{
    readonly ITestOutputHelper o;
    public HeroScratch(ITestOutputHelper o) { this.o = o; }
    PlayerControl hero; CharacterBase enemy;
    void P(string s) { o.WriteLine($"{s}: {hero.ThisAction} anim={hero.anim.CurrentState} t={hero.clipTime:F2} hp={hero.hp} mp={hero.mp} pow={hero.pow} x={hero.transform.position.x:F2} y={hero.transform.position.y:F2} v={hero.rb.velocity} air={hero.inAir} wpn={hero.ThisWeapon} gun={hero.gunCoolNow} sw={hero.swordDurableNow}");
        if (enemy) o.WriteLine($"   enemy {enemy.ThisAction} hp={enemy.hp} x={enemy.transform.position.x:F2} v={enemy.rb.velocity} frz={enemy.isHitFreeze}"); }

    void Arena(System.Action before = null)
    {
        Host.Boot(Fresh.Folder());
        UnityEngine.Random.InitState(1);
        before?.Invoke();
        HeroState.State.initVal();
        GameManager.Instance.selectGameMode = gameMode.Easy;
        GameManager.Instance.GoLevel("Level_2");
        Assert.True(Host.WaitScene("Level_2"));
        Host.Seconds(1);
        hero = Host.Get<PlayerControl>();
        hero.transform.position = new Vector3(8, -4);
        Host.Frames(2);
        enemy = UnityEngine.Object.Instantiate(EffectManager.Instance.Enemy_01, new Vector2(10, -4), Quaternion.identity).GetComponent<CharacterBase>();
        enemy.noAI = true;
        Host.Frames(5);
    }
    void Errs() { foreach (var e in Engine.Errors.Distinct().Take(20)) o.WriteLine(e); }

    [Fact]
    public void Defence()
    {
        Arena();
        enemy.hp = enemy.maxHp = 999;
        P("start");
        // plain block
        Host.Hold(KeyCode.I); Host.Frames(20); P("holding I");
        enemy.setAnim("Attack_0"); Host.Frames(12); P("after enemy attack (blocked)");
        Host.Release(KeyCode.I); Host.Frames(20); P("released");
        // perfect
        enemy.setAnim("Attack_0"); Host.Frames(2); Host.Hold(KeyCode.I); Host.Frames(8); P("perfect?");
        o.WriteLine($"   PDefenceAmount={HeroState.State.PDefenceAmount} score={HeroState.State.score} captures={GameManager.CaptureBox.Count}");
        Host.Release(KeyCode.I); Host.Frames(30); P("after");
        // unguarded hit then counter
        enemy.setAnim("Idle"); Host.Frames(20);
        enemy.setAnim("Attack_0"); Host.Frames(8); P("hit?");
        Host.Hold(KeyCode.I); Host.Tap(KeyCode.J); Host.Release(KeyCode.I); P("counter");
        Host.Frames(8); P("counter+8");
        Host.Frames(30); P("after counter");
        // dash and roll
        Host.Tap(KeyCode.L); P("dash"); Host.Frames(10); P("dash+10");
        Host.Hold(KeyCode.I); Host.Tap(KeyCode.L); Host.Release(KeyCode.I); P("roll"); Host.Frames(20); P("roll+20");
        Errs();
    }

    [Fact]
    public void Weapons()
    {
        Arena(() => { HeroState.State.swordLevel = 0; });
        enemy.hp = enemy.maxHp = 999;
        Host.Tap(KeyCode.E); P("sword without sword");
        Host.Tap(KeyCode.Q); P("gun"); Host.Frames(20); P("gun idle");
        Host.Tap(KeyCode.J); Host.Frames(10); P("shot");
        Host.Hold(KeyCode.J); Host.Frames(60); Host.Release(KeyCode.J); P("auto fire"); o.WriteLine($"   canShoot={HeroState.State.canShoot} bar={hero.myGunBar.bar.fillAmount}");
        Host.Frames(60); P("cool");
        Host.Tap(KeyCode.Q); Host.Frames(20); P("back to fist");
        HeroState.State.swordLevel = 1; HeroState.State.refreshHeroValue("sword");
        Host.Tap(KeyCode.E); Host.Frames(20); P("sword");
        for (int i = 0; i < 3; i++) { Host.Tap(KeyCode.J); Host.Frames(12); P("slash"); }
        Errs();
    }

    [Fact]
    public void Powers()
    {
        Arena(() => { HeroState.State.SK14 = HeroState.State.SK15 = true; });
        enemy.hp = enemy.maxHp = 999;
        Host.Tap(KeyCode.Space); P("berserk without pow");
        Host.Tap(KeyCode.O); P("aid without pow");
        hero.setValue("pow", 2); P("pow 2");
        Host.Tap(KeyCode.Space); P("berserk"); Host.Frames(20); P("berserk+20"); o.WriteLine($"   isBerserk={hero.isBerserk} solid={hero.isSolidBody}");
        Host.Tap(KeyCode.O); Host.Frames(5); P("aid"); o.WriteLine($"   aids={GameManager.AidBox.Count} {string.Join(",", GameManager.AidBox.Select(a => a.name))}");
        Host.Frames(60); P("aid+60"); o.WriteLine($"   aids={GameManager.AidBox.Count}");
        Errs();
    }

    void Learn() { foreach (var f in typeof(HeroState).GetFields().Where(f => f.Name.StartsWith("SK"))) f.SetValue(HeroState.State, true); }
    void Reset(float ex = 10) { enemy.hp = 999; enemy.setAnim("Idle", true); enemy.transform.position = new Vector3(ex, -4); hero.transform.position = new Vector3(8, -4); hero.transform.localScale = Vector3.one; hero.setAnim("Idle", true); hero.mp = 150; Host.Frames(20); }

    [Fact]
    public void Skills()
    {
        Arena(Learn);
        Reset(); Host.Tap(KeyCode.K); Host.Frames(6); P("heavy"); Host.Frames(20); P("heavy+");
        Reset(); Host.Tap(KeyCode.K); Host.Frames(3); Host.Tap(KeyCode.K); Host.Frames(8); P("blast?"); Host.Frames(20); P("blast+");
        Reset(); Host.Hold(KeyCode.S); Host.Frames(2); Host.Tap(KeyCode.J); Host.Frames(6); P("crouch J"); Host.Frames(10); Host.Tap(KeyCode.K); Host.Frames(6); P("crouch K"); Host.Release(KeyCode.S); Host.Frames(20);
        Reset(); Host.Tap(KeyCode.W); Host.Frames(4); Host.Tap(KeyCode.J); Host.Frames(8); P("air J"); Host.Tap(KeyCode.K); Host.Frames(8); P("air K"); Host.Tap(KeyCode.J); Host.Frames(8); P("air J2"); Host.Frames(30); P("landed");
        Reset(); Host.Hold(KeyCode.D); Host.Tap(KeyCode.K); Host.Release(KeyCode.D); P("risedragon"); Host.Frames(10); P("rd+10"); Host.Frames(10); P("rd+20"); Host.Frames(10); P("rd+30"); Host.Frames(30); P("rd+60");
        Reset(); Host.Tap(KeyCode.L); Host.Tap(KeyCode.J); P("unque"); Host.Frames(10); P("u+10"); Host.Frames(10); P("u+20"); Host.Frames(10); P("u+30"); Host.Frames(30); P("u+60");
        Reset(); Host.Tap(KeyCode.L); Host.Tap(KeyCode.K); P("dashkick"); Host.Frames(10); P("dk+10"); Host.Frames(30); P("dk+40");
        Reset(); Host.Tap(KeyCode.J); Host.Frames(8); Host.Tap(KeyCode.J); Host.Frames(3); Host.Hold(KeyCode.A); Host.Tap(KeyCode.J); Host.Release(KeyCode.A); P("backkick"); Host.Frames(20); P("bk+20");
        Reset(); Host.Tap(KeyCode.J); Host.Frames(8); Host.Tap(KeyCode.J); Host.Frames(3); Host.Hold(KeyCode.D); Host.Tap(KeyCode.J); Host.Release(KeyCode.D); P("uphook"); Host.Frames(20); P("uh+20");
        Reset(); Host.Hold(KeyCode.W); Host.Frames(12); Host.Release(KeyCode.W); Host.Tap(KeyCode.W); Host.Frames(8); P("high"); o.WriteLine($"   floorDis={hero.floorDis}"); Host.Hold(KeyCode.S); Host.Tap(KeyCode.J); Host.Release(KeyCode.S); P("dive"); Host.Frames(20); P("dive+20");
        Reset(); Host.Hold(KeyCode.W); Host.Frames(12); Host.Release(KeyCode.W); Host.Tap(KeyCode.W); Host.Frames(8); Host.Hold(KeyCode.S); Host.Tap(KeyCode.K); Host.Release(KeyCode.S); P("meteor"); Host.Frames(30); P("meteor+30");
        Reset(); Host.Hold(KeyCode.W); Host.Hold(KeyCode.J); Host.Hold(KeyCode.K); Host.Frames(1); Host.Release(KeyCode.W); Host.Release(KeyCode.J); Host.Release(KeyCode.K); P("rdsuper"); for (int i=0;i<5;i++){ Host.Frames(8); P("rds"); }
        Errs();
    }

    void Hud()
    {
        var ui = Host.Find("HEROUI/HeroStateUI").GetComponent<HeroStateUI>();
        string sel(Transform t) => t == null ? "null" : string.Join("", new[]{"Selected","unSelected","inActivated"}.Select(n => t.Find(n).gameObject.activeSelf ? n[0] : '-')) + (t.gameObject.activeSelf ? "" : "(hidden)");
        o.WriteLine($"   HUD score='{ui.myScoreText.text}' exp='{ui.myExpText.text}' hp={ui.hpBar.bar.fillAmount:F2}/{ui.hpBar.midBar.fillAmount:F2} mp={ui.mpBar.bar.fillAmount:F2} gun={ui.gunBar.bar.fillAmount:F2} sword={ui.swordBar.bar.fillAmount:F2} fist={sel(ui.weaponPanel.fist)} gunI={sel(ui.weaponPanel.gun)} swordI={sel(ui.weaponPanel.sword)} neck={sel(ui.weaponPanel.neckLace)} balls={string.Join("", ui.powBar.transform.Cast<Transform>().Where(c => c.name.StartsWith(ui.powBar.powBox.name)).Select(c => c.Find("PowBall").gameObject.activeSelf ? 'o' : '.'))} berserkBar={ui.powBar.berserkBarT.gameObject.activeSelf}/{ui.powBar.berserkBarI.fillAmount:F2}");
        o.WriteLine("   texts: " + string.Join(" | ", Host.Texts()));
    }

    [Fact]
    public void HudScratch()
    {
        Arena(() => { HeroState.State.swordLevel = 1; HeroState.State.powSlotLevel = 2; });
        GameManager.Instance.isShowDmg = true;
        Hud();
        Host.Tap(KeyCode.J); Host.Frames(10); P("hit"); Hud();
        Host.Frames(60); Hud();
        enemy.setAnim("Attack_0"); Host.Frames(12); P("hurt"); Hud();
        Host.Tap(KeyCode.Q); Host.Frames(15); Host.Tap(KeyCode.J); Host.Frames(10); P("gun"); Hud();
        Host.Tap(KeyCode.E); Host.Frames(15); P("sword"); Hud();
        hero.setValue("pow", 3); Host.Tap(KeyCode.Space); Host.Frames(5); P("berserk"); Hud();
        HeroState.State.hitCombo = 49; enemy.hp = 100; enemy.setAnim("Idle", true); enemy.transform.position = new Vector3(10, -4); Host.Frames(30);
        Host.Tap(KeyCode.J); Host.Frames(10); P("combo 50"); Hud();
        o.WriteLine("   objects: " + string.Join(", ", Host.AllLive().Where(g => g.name.Contains("omboTag") || g.name.Contains("HitCombo") || g.name.Contains("Damage") || g.name.Contains("PDef")).Select(g => g.name + (g.activeInHierarchy ? "" : "(off)"))));
        o.WriteLine($"   maxCombo={HeroState.State.maxCombo} hitCombo={HeroState.State.hitCombo} lv={(GameManager.Instance.getLevelData().comboLv)}");
        Errs();
    }

    [Fact]
    public void More()
    {
        Arena(() => { Learn(); HeroState.State.swordLevel = 1; HeroState.State.powSlotLevel = 5; });
        // doom
        hero.setValue("pow", 6); Reset();
        Host.Tap(KeyCode.Space); Host.Frames(20); P("berserk"); Host.Tap(KeyCode.Space); P("doom?"); Host.Frames(20); P("doom+20"); o.WriteLine($"   balls={Host.AllLive().Count(g => g.name.StartsWith("LightBall"))}"); Host.Frames(40); P("doom+60");
        // shell
        Reset(); Host.Hold(KeyCode.S); Host.Frames(2); Host.Tap(KeyCode.O); Host.Release(KeyCode.S); Host.Frames(5); P("shell"); o.WriteLine($"   aids={string.Join(",", GameManager.AidBox.Select(a => a.name))}");
        Host.Frames(90); P("shell+90"); o.WriteLine($"   aids={string.Join(",", GameManager.AidBox.Select(a => a.name))}");
        // getupsuper: knocked into FallFly then berserk
        Reset(); enemy.setAnim("Idle"); hero.checkEnemyHit(new AttackInfo { atkObj = enemy.gameObject, atkIC = enemy, animName = "FallFly", atkRepulse = new Vector2(3, 8), damageNumer = -5 }); Host.Frames(3); P("fallfly"); Host.Tap(KeyCode.Space); Host.Frames(3); P("getupsuper?"); Host.Frames(30); P("gus+30");
        // sword durability
        Reset(); Host.Tap(KeyCode.E); Host.Frames(20); hero.swordDurableNow = 6; P("sword low");
        Host.Tap(KeyCode.J); Host.Frames(12); P("slash"); o.WriteLine($"   swordLevel={HeroState.State.swordLevel}");
        Host.Frames(20); P("after");
        // gun lock
        Reset(); Host.Tap(KeyCode.Q); Host.Frames(20); hero.setValue("gunCool", 200); P("locked"); o.WriteLine($"   canShoot={HeroState.State.canShoot}");
        Host.Tap(KeyCode.J); Host.Frames(3); P("empty shot");
        Errs();
    }

    [Fact]
    public void Fall()
    {
        Arena(() => { Learn(); });
        hero.setValue("pow", 1); Reset();
        hero.checkEnemyHit(new AttackInfo { atkObj = enemy.gameObject, atkIC = enemy, animName = "FallFly", atkRepulse = new Vector2(3, 8), damageNumer = -5 });
        P("hit");
        for (int i = 0; i < 12; i++) { Host.Frames(1); P("f" + i); }
        Host.Tap(KeyCode.Space); P("space");
        for (int i = 0; i < 12; i++) { Host.Frames(3); P("f" + i); }
        Errs();
    }

    [Theory]
    [InlineData(1)] [InlineData(2)] [InlineData(3)]
    public void Monkey(int seed)
    {
        Arena(() => { Learn(); HeroState.State.swordLevel = 2; HeroState.State.powSlotLevel = 3; HeroState.State.isActiveNecklace = true; });
        GameManager.Instance.isShowDmg = true;
        enemy.noAI = false;
        var rnd = new System.Random(seed);
        var keys = new[] { KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.J, KeyCode.K, KeyCode.L, KeyCode.I, KeyCode.Q, KeyCode.E, KeyCode.O, KeyCode.Space };
        var states = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 3000; i++)
        {
            foreach (var k in keys) if (rnd.NextDouble() < 0.08) { if (Input.GetKey(k)) Host.Release(k); else Host.Hold(k); }
            Host.Frames(1);
            states.Add(hero.ThisAction.ToString());
            if (i % 300 == 0 && !enemy) { enemy = UnityEngine.Object.Instantiate(EffectManager.Instance.Enemy_01, new Vector2(hero.transform.position.x + 2, -4), Quaternion.identity).GetComponent<CharacterBase>(); }
            if (i % 200 == 0) hero.setValue("pow", 1);
        }
        P("end");
        o.WriteLine("states: " + string.Join(",", states));
        o.WriteLine($"maxCombo={HeroState.State.maxCombo} score={HeroState.State.score} kills={HeroState.State.killEnemyAmount}");
        Errs();
    }

    [Fact]
    public void Thrust()
    {
        Arena();
        float Peak(int hold) { Reset(20); Host.Hold(KeyCode.W); Host.Frames(hold); Host.Release(KeyCode.W); float top = hero.transform.position.y; for (int i = 0; i < 40; i++) { Host.Frames(1); top = Mathf.Max(top, hero.transform.position.y); } return top; }
        o.WriteLine($"tap {Peak(1)} hold {Peak(8)} long {Peak(20)}");
        Reset(20); Host.Hold(KeyCode.W); for (int i = 0; i < 25; i++) { Host.Frames(1); P("h" + i); }
        Errs();
    }

    [Theory]
    [InlineData(false)] [InlineData(true)]
    public void Aids(bool shell)
    {
        Arena(() => { Learn(); });
        Reset(shell ? 11 : 10);
        hero.setValue("pow", 1);
        if (shell) Host.Hold(KeyCode.S); Host.Frames(2); Host.Tap(KeyCode.O); Host.Release(KeyCode.S);
        var aid = GameManager.AidBox.FirstOrDefault()?.GetComponent<CharacterBase>();
        o.WriteLine($"aid {aid?.name} pow={hero.pow} pos={aid?.transform.position} layer={LayerMask.LayerToName(aid.gameObject.layer)}");
        for (int i = 0; i < 40 && aid; i++) { Host.Frames(3); if (aid) o.WriteLine($"  {aid.ThisAction} {aid.anim.CurrentState} t={aid.clipTime:F2} pos={aid.transform.position} v={aid.rb.velocity} air={aid.inAir}  enemy {enemy.ThisAction} hp={enemy.hp} combo={HeroState.State.hitCombo}"); }
        Errs();
    }
}
