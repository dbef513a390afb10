/*
 * Resolves a character's attacks. When its trigger touches a HurtBox object, it re-queries every
 * hurt box inside its own bounds and keeps those whose owning character is not in an ignored camp.
 * It then applies the parent CharacterBase's current skill to the nearest target, or to all of
 * them for area skills. goCheckEnemyHit turns that skill into an AttackInfo for the target and
 * then the attacker. A lock flag limits repeated hits, and enable and disable report the action
 * and target count back to the attacker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HitBox : MonoBehaviour {
    [Header("进攻者脚本")]
    public CharacterBase hiterC;
    [Header("忽略的阵营")]
    public Camp[] ignoreCamp;

    private ICharacter atkIC;
    
    private Collider2D hitCol;
    
    private LayerMask enemyHurtBox;  // 敌人的受击盒子图层
    
    private bool lockHit;

    private Collider2D[] enemyList;

	// Use this for initialization
	void Start ()
	{
	    init();
	}

    // 外部调用，主要用于初始化资源，因为可能需要在游戏开始前就把资源加载起来
    public void init()
    {
        hitCol = gameObject.GetComponent<Collider2D>();
        // Overwrites any inspector value: the attacker becomes the parent object's CharacterBase,
        // even if that is null.
        hiterC = transform.parent.GetComponent<CharacterBase>();
        if (hiterC != null)
        {
            atkIC = hiterC.GetComponent<ICharacter>();
        }
        enemyHurtBox = LayerMask.GetMask("HurtBox");  // 敌人的受击盒子图层
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Passes only when the other object's layer is exactly the HurtBox layer, because its
        // single-bit mask must equal enemyHurtBox.
        if (1 << other.gameObject.layer== enemyHurtBox)
        {
            float axisX = hitCol.bounds.center.x;
            float axisY = hitCol.bounds.center.y;
            float sizeX = hitCol.bounds.size.x;
            float sizeY = hitCol.bounds.size.y;
            // Queries with this collider's axis-aligned bounds at zero angle, so every hurt box
            // overlapping now is found, not just other.
            Collider2D[] results =
                Physics2D.OverlapBoxAll(new Vector2(axisX, axisY), new Vector2(sizeX, sizeY), 0, enemyHurtBox);
            
            // 过滤掉不想检测的阵营，放入list
            List<Collider2D> foundList = new List<Collider2D>();
            for (int i = 0; i < results.Length; i++)
            {
                // A hurt box is a child of its character, so the parent's collider and ICharacter
                // become the target.
                Collider2D col = results[i].transform.parent.GetComponent<Collider2D>();
                ICharacter icc = results[i].transform.parent.GetComponent<ICharacter>();
                if (!ignoreCamp.Contains(icc.MyCamp))
                {
                    foundList.Add(col);
                }
            }
            
            // enemyList is replaced even when lockHit returns below, so OnDisable still reports
            // the latest overlap count.
            enemyList = foundList.ToArray();

            // 因为可能会出现在一个敌人身上产生两次碰撞(可能是受击盒在脚下，加上攻击盒碰撞)，所以设置一个标志位做简单的判断，制造一次伤害的概念
            if (lockHit) {  
                 return;
             }
            if (enemyList.Length != 0) {
                lockHit = true;
             }
            if (!hiterC.MySK.isAreaAtk)
            {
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
                goCheckEnemyHit(enemyList[0],0);    // 实际进行伤害计算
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

    public void goCheckEnemyHit(Collider2D _col,int _targetIndex)
    {
        // 检查是否是空值
        if (enemyList == null) { enemyList = new Collider2D[] { _col }; }
        ICharacter icc = _col.gameObject.GetComponent<ICharacter>();
        AttackInfo ATI = new AttackInfo();
        ATI.defCol = _col;
        ATI.defObj = _col.gameObject;
        ATI.atkObj = hiterC.gameObject;
        ATI.atkIC = atkIC;
        ATI.defIC = icc;
        ATI.hitCol = hitCol;
        
        SkillInfo ski = hiterC.MySK;
        ATI.animName = ski.reactAnimName;       // 被击的动作的状态名称
        ATI.decreaseDef = ski.decreaseDef;      // 虚防值
        ATI.weaponType = ski.weaponType;        // 武器类型
        ATI.switchName = ski.switchName;        // 随机切换的动作名表
        ATI.isAreaAtk = ski.isAreaAtk;          // 是否是群体技能
        ATI.animStartTime = ski.animStartTime;  // 从这个时间开始播
        ATI.afterHurtAnim = ski.afterHurtAnim;  // 如果是hit动作，hit动作播放完之后播哪个动作（不填表示使用默认的hit动作后的切换动作）
        ATI.afterHurtAnimV = ski.afterHurtAnimV;  // 如果是hit动作，值得是被击飞后的速度
                
        ATI.atkName = ski.skillName;  //技能的状态名
        // Integer Random.Range excludes its upper bound, so damage ranges from atkDamage-2 to
        // atkDamage+1.
        ATI.damageNumer = ski.atkDamage + UnityEngine.Random.Range(-2, 2);  //技能伤害
        ATI.effName = ski.effectList;   // 特效的名字
        ATI.effPos = ski.effectPos;     // 特效的位置
        ATI.atkSound = ski.soundList;   // 音效
        ATI.isAirSlowAtk = ski.isAirSlowAtk;    // 是否是浮空技能
        ATI.atkRepulse = ski.addRepulse;        // 推力
        ATI.atkRepulse2 = ski.addRepulse2;      // 第二推力（浮空子弹用）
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

        // 如果是正在倒地动作的敌人，这种情况下任何效果都失效（浮空技能之外）
        if (icc.MyAction == Action.FallDown && atkIC.MyAction != Action.ChaseAttack && atkIC.MyAction != Action.Meteorolite&& atkIC.MyAction != Action.MeteoroliteLand) { 
            if(!icc.IsFallDownBeat)
                return;
        }
        // The target handles the hit first, then the attacker gets the whole filtered list with
        // the same AttackInfo.
        icc.checkEnemyHit(ATI);         // 自身检查敌人的命中，并对自身产生伤害
        hiterC.isHitTarget(enemyList, ATI);    // 脚本自身能检查允许目标中的敌人已受伤变化等，做出处理
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // An exit by any collider re-arms the box for the next hit.
        lockHit = false;
    }

    private void OnEnable()
    {
        // Clears the previous swing's targets. hiterC must already be set here, because on first
        // activation OnEnable runs before Start calls init.
        enemyList = null;
        hiterC.hitBoxOnEnable(hiterC.ThisAction);
    }

    private void OnDisable()
    {
        // Reports zero when no trigger has filled the list since enabling.
        int targetLength = enemyList != null ? enemyList.Length : 0;
        hiterC.hitBoxOnDisable(hiterC.ThisAction,targetLength);
    }

    private void OnDrawGizmos()
    {
        if (!hitCol)
        {
            return;
        }
        // Draws the same box that OverlapBoxAll uses, in the scene view.
        Gizmos.color = Color.magenta;
        float axisX = hitCol.bounds.center.x;
        float axisY = hitCol.bounds.center.y;
        Gizmos.DrawWireCube(new Vector2(axisX,axisY) , new Vector2(hitCol.bounds.size.x,hitCol.bounds.size.y));
    }
}
