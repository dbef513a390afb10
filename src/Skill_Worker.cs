/// <summary>
/// Holds one worker enemy's attacks as public SkillInfo fields: two punches, a kick and a thrown
/// bomb. Each sets negative damage, reach and a selection chance. The punch Attack_1 and the bomb
/// knock the target into FallFly. Hurl's range starts 5 units out and is four times as tall.
/// </summary>
internal class Skill_Worker
{
    public SkillInfo Attack_0 = new SkillInfo() { skillName = "勾拳", atkDamage = -8, atkRangeX = 1.3f, atkChance = 1f };
    public SkillInfo Attack_1 = new SkillInfo() { skillName = "直拳", atkDamage = -10, shakeTime = 3, isStrikeStuff = true, reactAnimName = "FallFly", addRepulse = new UnityEngine.Vector2(8, 5), effectList = new string[1] { "HitEff_1" }, freezeTime = 0.2f, atkRangeX = 2f, atkChance = 0.2f };
    public SkillInfo Attack_k0 = new SkillInfo() { skillName = "踹击", atkDamage = -8, isStrikeStuff = true, addRepulse = new UnityEngine.Vector2(3, 0), stiffTime = 0.5f, atkRangeX = 1.5f, atkChance = 0.6f };
    public SkillInfo Hurl = new SkillInfo() { skillName = "雷管", atkRangeXStart = 5, atkRangeX = 5, atkRangeYScale = 4, atkChance = 0.05f, weaponType = "Bomb", atkDamage = -15, reactAnimName = "FallFly", addRepulse = new UnityEngine.Vector2(6, 10), effectList = new string[1] { "HitEff_1" }, soundList = new string[1] { "s_bomb" } };
}
