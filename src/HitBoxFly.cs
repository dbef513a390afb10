/*
 * Resolves hits for a projectile. Its trigger re-queries overlapping hurt boxes, drops ignored
 * camps, then hits the nearest target or, for area skills, every one. Skill data comes from the
 * parent CacheBase's thisSK, and a null thisSK means the projectile deals no damage.
 * goCheckEnemyHit copies that skill into an AttackInfo with no attacker ICharacter and passes it
 * to the target, then back to the projectile script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HitBoxFly : MonoBehaviour {
    [Header("忽略的阵营")]
    public Camp[] ignoreCamp;
    
    private CacheBase bodyC;   // 子弹的脚本
    private Collider2D hitCol;
    
    private LayerMask enemyHurtBox;  // 敌人的受击盒子图层
    
    private bool lockHit;
    
    private Collider2D[] enemyList;

	// Use this for initialization
	void Start ()
	{
	    init();
	}

    public void init()
    {
        // The parent object carries the projectile script, and its thisSK supplies the skill.
        bodyC = transform.parent.gameObject.GetComponent<CacheBase>();
        hitCol = gameObject.GetComponent<Collider2D>();
        enemyHurtBox = LayerMask.GetMask("HurtBox");  // 敌人的受击盒子图层
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // True only for objects on exactly the HurtBox layer, since the single-bit mask must equal
        // enemyHurtBox.
        if (1 << other.gameObject.layer== enemyHurtBox)
        {
            float axisX = hitCol.bounds.center.x;
            float axisY = hitCol.bounds.center.y;
            float sizeX = hitCol.bounds.size.x;
            float sizeY = hitCol.bounds.size.y;
            // Uses this collider's axis-aligned bounds, so all hurt boxes overlapping now are
            // collected, not just other.
            Collider2D[] results =
                Physics2D.OverlapBoxAll(new Vector2(axisX, axisY), new Vector2(sizeX, sizeY), 0, enemyHurtBox);
            
            // 过滤掉不想检测的阵营，放入list
            List<Collider2D> foundList = new List<Collider2D>();
            for (int i = 0; i < results.Length; i++)
            {
                // Hurt boxes sit under their character, so the parent's collider and ICharacter
                // become the target.
                Collider2D col = results[i].transform.parent.GetComponent<Collider2D>();
                ICharacter icc = results[i].transform.parent.GetComponent<ICharacter>();
                if (!ignoreCamp.Contains(icc.MyCamp))
                {
                    foundList.Add(col);
                }
            }
            
            // Replaced before the lock check, so the list always holds the latest overlap even
            // when no hit follows.
            enemyList = foundList.ToArray();
            
            if (lockHit) {  
                 return;
            }

             if (enemyList.Length != 0) {
                 // The lock is set before the thisSK check, so a projectile with no skill still
                 // blocks further entries until an exit.
                 lockHit = true;
             }

             if (bodyC.thisSK == null) {          // 子弹技能在发射时会检测是否要传入技能信息，如果没有则代表不需要伤害判定
                 return;
             }
            
            if (!bodyC.thisSK.isAreaAtk) {
                //如果不是群体技能
                if (enemyList.Length==0) {       // 没有可生效的目标
                        return;
                    }
                    // 按照自己和目标的X轴距离排序
                    Array.Sort(enemyList, delegate (Collider2D a, Collider2D b)
                        {
                            float t1 = Mathf.Abs(a.transform.position.x - transform.position.x);
                            float t2 = Mathf.Abs(b.transform.position.x - transform.position.x);
                            return t1.CompareTo(t2);
                        });
                    goCheckEnemyHit(enemyList[0],0);
            }
            else
            {
                for (int i = 0; i < enemyList.Length; i++)
                {
                    goCheckEnemyHit(enemyList[i],i);    // 实际进行伤害计算
                }
            }
        }
    }

    public void goCheckEnemyHit(Collider2D _col, int _targetIndex)
    {
        ICharacter icc = _col.gameObject.GetComponent<ICharacter>();
        AttackInfo ATI = new AttackInfo();
        ATI.defCol = _col;
        ATI.defObj = _col.gameObject;
        ATI.atkObj = bodyC.gameObject;
        // A projectile has no attacking character, so atkIC is null for whatever reads this
        // AttackInfo.
        ATI.atkIC = null;
        ATI.defIC = icc;
        ATI.hitCol = hitCol;
        
        SkillInfo ski = bodyC.thisSK;
        ATI.animName = ski.reactAnimName;
        ATI.decreaseDef = ski.decreaseDef;
        ATI.weaponType = ski.weaponType;
        ATI.switchName = ski.switchName;
        ATI.isAreaAtk = ski.isAreaAtk;
        ATI.animStartTime = ski.animStartTime;
        ATI.afterHurtAnim = ski.afterHurtAnim;
        ATI.afterHurtAnimV = ski.afterHurtAnimV;
        
        ATI.atkName = ski.skillName;  //技能的状态名
        // Integer Random.Range omits its maximum, giving atkDamage-2 up to atkDamage+1.
        ATI.damageNumer = ski.atkDamage + UnityEngine.Random.Range(-2, 2);  //技能伤害
        ATI.effName = ski.effectList;   // 特效的名字
        ATI.effPos = ski.effectPos;     // 特效的位置
        ATI.atkSound = ski.soundList;   // 音效
        ATI.isAirSlowAtk = ski.isAirSlowAtk;       // 是否是浮空技能
        ATI.atkRepulse = ski.addRepulse;        // 推力
        ATI.atkRepulse2 = ski.addRepulse2;
        ATI.shakeTime = ski.shakeTime;          // 震动时间
        ATI.shakeLevel = ski.shakeLevel;        // 震动幅度
        ATI.freezeTime = ski.freezeTime;        // 顿帧时间
        ATI.stiffTime = ski.stiffTime;          // 僵直时间
        ATI.addScore = ski.addScore;            // 加分数
        ATI.isStrikeStuff = ski.isStrikeStuff;  // 是否击中小球
        ATI.otherParam = ski.otherParam;        // 额外参数
        
        if (_targetIndex > 0)      // 如果是非第一个攻击的对象，则去掉攻击特效和声音
        {
            ATI.effName = null;
            ATI.atkSound = null;
            ATI.shakeTime = 0;
            ATI.shakeLevel = 0;
        }
        
        // There is no fall-down check here, so a grounded target is still handed the hit.
        icc.checkEnemyHit(ATI);               // 自身检查敌人的命中，并产生伤害
        bodyC.isHitTarget(enemyList, ATI);    // 脚本自身能检查允许目标中的敌人已受伤变化等，做出处理
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Any exit re-arms the projectile for its next hit.
        lockHit = false;
    }
    
    private void OnDrawGizmos()
    {
        if (!hitCol)
        {
            return;
        }
        // Shows the overlap query box in the scene view.
        Gizmos.color = Color.magenta;
        float axisX = hitCol.bounds.center.x;
        float axisY = hitCol.bounds.center.y;
        Gizmos.DrawWireCube(new Vector2(axisX,axisY) , new Vector2(hitCol.bounds.size.x,hitCol.bounds.size.y));
    }
}
