/// <summary>
/// Holds the SkillInfo presets for this character's attacks as public fields with initializers, so
/// every new instance builds its own copies. Damage is stored as a negative number. Attack_1 hits
/// hardest and knocks the target into FallFly. Attack_k0 and Attack_heavy set atkRangeX and
/// atkChance to zero.
/// </summary>
public class Skill_GlassPurple
{
	public SkillInfo Attack_0 = new SkillInfo()
	{
		skillName = "刺拳",
		soundList = new string[] { "hit_1" },
		atkDamage = -8,
		atkRangeX = 1.5f,
		atkChance = 1,
	};
	public SkillInfo Attack_1 = new SkillInfo()
	{
		skillName = "斧头重击",
		atkDamage = -16,

		reactAnimName = "FallFly",
		addRepulse = new UnityEngine.Vector2(3, 5),
		effectList = new string[] { "GunHurt", "CutEff" },
		soundList = new string[] { "s_cutin" },

		freezeTime = 0.1f,
		shakeTime = 5,
		atkRangeX = 2.6f,
		atkChance = 1,
	};

	public SkillInfo Attack_k0 = new SkillInfo()
	{
		skillName = "踹击",
		atkDamage = -8,
		freezeTime = 0.1f,
		shakeTime = 3,
		isStrikeStuff = true,
		reactAnimName = "FallFly",
		addRepulse = new UnityEngine.Vector2(5, 5),
		effectList = new string[] { "HitEff_3" },
		atkRangeX = 0,
		atkChance = 0,
	};
	public SkillInfo Attack_heavy = new SkillInfo()
	{
		skillName = "重击",
		atkDamage = -12,
		shakeTime = 3,
		isStrikeStuff = true,
		reactAnimName = "FallFly",
		addRepulse = new UnityEngine.Vector2(3, 5),
		effectList = new string[] { "HitEff_1" },
		freezeTime = 0.1f,
		atkRangeX = 0,
		atkChance = 0,
	};
}
