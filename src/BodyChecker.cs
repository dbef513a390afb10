using UnityEngine;

/// <summary>
/// 身体脚链检测器
/// On the fighter's child "Body", a trigger box at the feet. canChase is true
/// while a downed opponent (FallDown) lies inside the box, which lets the hero stomp it
/// (ChaseAttack).
/// </summary>
public class BodyChecker : MonoBehaviour
{
    [HideInInspector]
    public bool canChase;

    private Collider2D col;
    private ICharacter owner;

    void Start()
    {
        col = GetComponent<Collider2D>();
        owner = transform.parent.GetComponent<ICharacter>();
    }

    void FixedUpdate()
    {
        canChase = false;
        if (!col.enabled) return;

        // Fighters are found by their hurt boxes, whose parent carries the ICharacter.
        Collider2D[] hits = Physics2D.OverlapBoxAll(col.bounds.center, col.bounds.size, 0, LayerMask.GetMask("HurtBox"));
        foreach (Collider2D hit in hits)
        {
            ICharacter icc = hit.transform.parent.GetComponent<ICharacter>();
            if (icc == owner) continue;
            if (icc.MyCamp != owner.MyCamp && icc.MyAction == Action.FallDown && !icc.IsDead)
            {
                canChase = true;
                return;
            }
        }
    }
}
