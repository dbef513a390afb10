using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The hero's part of the prefabs: what PlayerControl and its HUD need beyond the fighter's body.</summary>
public static partial class Host
{
    static partial void SetupHero()
    {
        // The gun's muzzle, ahead of the hero's hurt box: goShootRay casts from one unit behind it,
        // and a ray that starts on the hero's own hurt box stops there.
        Preset<PlayerControl>(p => Engine.Blank("GunPoint", p.transform).transform.localPosition = new Vector3(1.6f, 0.3f));
        // The pow gauge: its bead prefab holds a hidden ball (initPowBar only lights the full ones),
        // and the berserk timer is hidden until a berserk starts it.
        Preset<PowAction>(p =>
        {
            p.powBox = Engine.Prefab("PowBox");
            Engine.Blank("PowBall", p.powBox.transform).SetActive(false);
            p.berserkBarT = Engine.Blank("BerserkBar", p.transform).transform;
            p.berserkBarT.gameObject.SetActive(false);
        });
        // A damage number: the pooled prefab carries DamageNumber, with its digit sprites and one
        // image per digit it can show.
        Preset<DamageNumber>(d =>
        {
            d.numberList = Art<Sprite>(10);
            d.numberCanvas = Engine.Blank("NumberCanvas", d.transform).transform;
            d.numberImgList = Enumerable.Range(0, 4).Select(i => Engine.Blank("Num_" + i, d.numberCanvas, typeof(Image)).GetComponent<Image>()).ToArray();
        });
        Engine.AddBlank(Resources.Load<GameObject>("DamageNumber"), typeof(DamageNumber));
        // The helpers the aid call brings (EffectManager.AddEff loads them by name): fighters on the
        // hero's side, not tagged Player, whose body passes through the enemies.
        foreach (var (name, cls) in new[] { ("Aid_Alean", typeof(Aid_Arcuz)), ("Aid_Shell", typeof(Aid_Shell)) })
        {
            var aid = Fighter(name, cls, true, into: Resources.Load<GameObject>(name));
            aid.tag = "Untagged";
            aid.layer = LayerMask.NameToLayer("OutPlace");
        }
        // What the supers and the helpers throw (Doom's light balls, Shell's hand swords): pooled
        // projectiles that hit through their HitBoxFly with the skill they carry.
        foreach (var name in new[] { "LightBall", "HandSword" })
        {
            var shot = Resources.Load<GameObject>(name);
            Engine.AddBlank(shot, typeof(CacheBase));
            Child(shot, "HitBoxFly", "HitBox", new Vector2(0.8f, 0.8f), Vector2.zero).AddComponent<HitBoxFly>().ignoreCamp = new[] { Camp.Player, Camp.Npc };
        }
        // The combo banner prefab carries its script (it picks its sprite by its name, then leaves).
        Preset<EffectManager>(e => e.ComboTag = Engine.Prefab("ComboTag", typeof(ComboTag)));
    }
}
