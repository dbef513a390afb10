/*
 * Holds the three attack presets the sword ally swaps into its hitbox, each with a negative
 * atkDamage.
 */
using UnityEngine;
using UnityEngine.Events;

public class Skill_Arcuz
{
	public SkillInfo Attack_0 = new SkillInfo()
	{
		skillName = "横斩",
		otherParam = new object[] { "superAtk" },
		atkDamage = -30,
		addScore = 20,
		shakeTime = 4f,
		freezeTime = 0.05f,
		effectList = new string[] { "GunHurt", "CutEff" },
		soundList = new string[] { "s_cutin" },
	};

	public SkillInfo Attack_1 = new SkillInfo()
	{
		skillName = "竖斩",
		otherParam = new object[] { "superAtk" },
		atkDamage = -35,
		addScore = 30,
		shakeTime = 4f,
		freezeTime = 0.05f,
		effectList = new string[] { "GunHurt", "CutEff" },
		soundList = new string[] { "s_cutin" },
	};

	/// <summary>
	/// Only the heavy spin adds knockback, a shakeLevel and a FallFly reaction, and it freezes
	/// longer.
	/// </summary>
	public SkillInfo Attack_heavy = new SkillInfo()
	{
		skillName = "旋风斩",
		otherParam = new object[] { "superAtk" },
		atkDamage = -25,
		addScore = 28,
		shakeTime = 4f, shakeLevel = 5,
		reactAnimName = "FallFly",
		freezeTime = 0.1f,
		addRepulse = new Vector2(2, 12),
		effectList = new string[] { "GunHurt", "HitEff_4", "CutEff" },
		soundList = new string[] { "s_cutin" },
	};
}
