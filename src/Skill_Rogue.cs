/*
 * Data holder for a rogue's skills: each public SkillInfo field is one attack, giving a name,
 * negative damage, a reach, a chance and optional reactions.
 */
using UnityEngine;

public class Skill_Rogue
{
	public SkillInfo Attack_0 = new SkillInfo
	{
		skillName = "摆拳",
		atkDamage = -10,
		atkRangeX = 1.3f,
		atkChance = 1f
	};

	/// <summary>
	/// Attack_1 is the heavy blow: it knocks the target into FallFly, shakes the screen, freezes
	/// the hit for 0.2 and can strike objects.
	/// </summary>
	public SkillInfo Attack_1 = new SkillInfo
	{
		skillName = "直拳",
		atkDamage = -12,
		shakeTime = 3f,
		isStrikeStuff = true,
		reactAnimName = "FallFly",
		addRepulse = new Vector2(8f, 5f),
		effectList = new string[1] { "HitEff_1" },
		freezeTime = 0.2f,
		atkRangeX = 3f,
		atkChance = 0.2f
	};

	public SkillInfo Attack_2 = new SkillInfo
	{
		skillName = "刺杀",
		atkDamage = -15,
		addRepulse = new Vector2(5f, 0f),
		effectList = new string[2] { "GunHurt", "CutEff" },
		soundList = new string[1] { "s_cutin" },
		atkRangeX = 2.1f,
		atkChance = 0.5f
	};

	/// <summary>
	/// Hurl reaches farthest: its range starts 3.3 out and is 7 wide at half height, with a 0.05
	/// chance.
	/// </summary>
	public SkillInfo Hurl = new SkillInfo
	{
		skillName = "匕首攻击",
		atkRangeXStart = 3.3f,
		atkRangeX = 7f,
		atkRangeYScale = 0.5f,
		atkChance = 0.05f,
		atkDamage = -15,
		addRepulse = new Vector2(5f, 0f),
		effectList = new string[2] { "GunHurt", "CutEff" },
		soundList = new string[1] { "s_cutin" }
	};
}
