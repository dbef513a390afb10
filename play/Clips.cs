using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays the clips' part on a fighter: the Animator has no clips here, so what a clip's keyframes and
/// events would do happens at the moment the clip would do it. An attack state (a state named after
/// an entry of the fighter's skill table) opens the fighter's HitBox from 30 % to 60 % of the clip.
/// </summary>
public partial class Clips : MonoBehaviour
{
    public const float Open = 0.3f, Close = 0.6f;
    CharacterBase fighter;
    Animator anim;
    GameObject hitBox;
    HashSet<string> attacks;
    string state;
    float last;

    void Start()
    {
        fighter = GetComponent<CharacterBase>();
        anim = GetComponent<Animator>();
        hitBox = transform.Find("HitBox").gameObject;
        var table = fighter?.GetType().GetField("mySkList", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.FieldType;
        attacks = new HashSet<string>(table == null ? new string[0] : table.GetFields().Where(f => f.FieldType == typeof(SkillInfo)).Select(f => f.Name));
        EnemyClips();
    }

    void LateUpdate()
    {
        var info = anim.GetCurrentAnimatorStateInfo(0);
        float t = info.normalizedTime;
        string now = anim.CurrentState;
        bool entered = now != state || t < last;
        if (entered)
        {
            if (hitBox.activeSelf) hitBox.SetActive(false);
            state = now;
            last = 0;
        }
        if (attacks.Contains(state ?? ""))
        {
            if (last < Open && t >= Open) { Reach(state); hitBox.SetActive(true); }
            if (last < Close && t >= Close) hitBox.SetActive(false);
        }
        Events(entered ? -1 : last, t);
        last = t;
    }
}
