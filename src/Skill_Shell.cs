/*
 * Holds the single thrown-sword preset, passed along with every sword the shell ally throws.
 */
using UnityEngine;
using UnityEngine.Events;

public class Skill_Shell
{
	public SkillInfo Attack_0 = new SkillInfo()
	{
		skillName = "手里剑",
		otherParam = new object[] { "superAtk" },
		atkDamage = -15,
		addScore = 10,
		shakeTime = 3f,
		effectList = new string[] { "GunHurt", "CutEff" },
		soundList = new string[] { "s_cutin" },
	};
}
