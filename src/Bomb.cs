/*
 * Throws a bomb from its spawn point onto targetObj along a parabola it integrates by hand, then
 * ends it by explosion or by landing. Start turns off physics gravity and solves for a launch
 * velocity that reaches the target after a flight time based on distance. Update then adds gravity
 * built up over elapsed time each frame. isHitTarget and FixedUpdate both check and set isDead, so
 * only the first of a hit or a ground contact takes effect.
 */
using UnityEngine;

public class Bomb : CacheBase
{
    /// <summary>
    /// 移动方向朝向
    /// </summary>
    [HideInInspector]
    public float facing = 0;
    /// <summary>
    /// 瞄准目标
    /// </summary>
    [HideInInspector]
    public GameObject targetObj;
    /// <summary>
    /// 动画组件，自己获取
    /// </summary>
    [HideInInspector]
    public Animator anim;
    /// <summary>
    /// 投掷速度,时间系数
    /// </summary>
    private float shotSpeed = 0.15f;
    /// <summary>
    /// 重力加速度
    /// </summary>
    private float g = -18;

    //以下为默认参数
    /// <summary>
    /// 自身刚体组件
    /// </summary>
    private Rigidbody2D rb;
    /// <summary>
    /// 初始重力值
    /// </summary>
    private float defaultGravity;
    /// <summary>
    /// 死亡状态
    /// </summary>
    private bool isDead = false;
    /// <summary>
    /// 抛物线投掷速度,固定时间飞行到目标
    /// </summary>
    private Vector2 hurlPow=Vector2.zero;
    /// <summary>
    /// 战车旋转角度
    /// </summary>
    private Vector3 rotateState=Vector3.zero;

    private float time = 0;
    /// <summary>
    /// 开始坐标
    /// </summary>
    private Vector3 pointA;
    /// <summary>
    /// 目标坐标
    /// </summary>
    private Vector3 pointB;
    /// <summary>
    /// 每次移动速度
    /// </summary>
    private Vector3 speed;
    /// <summary>
    /// 抛物线重力速度
    /// </summary>
    private Vector3 myGravity;
    /// <summary>
    /// 当前角速度
    /// </summary>
    private Vector3 currentAngle;

    private float dTime;
    private void OnEnable()
    {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
    }
    protected override void Start()
    {
        base.Start();
        //初始化参数
        if (hurlPow == Vector2.zero)
        {
            hurlPow = new Vector2(Random.Range(8f, 10f) * facing, //x不能为0
            Random.Range(12f, 13f));//y不能为 0
        }
        if (rotateState == Vector3.zero)
        {
            // Integer Random.Range excludes its max, so the spin magnitude is 5 to 9. Mathf.Sign
            // maps -2 and -1 to -1, and 0 and 1 to 1, so each direction is equally likely.
            rotateState = new Vector3(0, 0, Random.Range(5, 10) * Mathf.Sign(Random.Range(-2,2)));
        }
        //投掷轨迹变为自由落体，便于计算轨迹
        defaultGravity = rb.gravityScale;
        rb.gravityScale = 0;
        pointA = transform.position;//获取初始坐标
        pointB = targetObj.transform.position;//获取目标坐标
        float distance = Vector3.Distance(pointA, pointB);//计算两个坐标之间的距离
        // Flight time grows with distance: points 10 units apart give 10 × 0.15 = 1.5 seconds.
        time = distance * shotSpeed;
        float speedX = (pointB.x - pointA.x) / time;
        // Solves pointB.y = pointA.y + vy·t + ½·g·t² for vy. At equal heights with t = 1.5, vy =
        // -0.5 × (-18) × 1.5 = 13.5 upward, while x and z cover their gaps evenly over t.
        float speedY = (pointB.y - pointA.y) / time - 0.5f * g * time;
        float speedZ = (pointB.z - pointA.z) / time;
        speed = new Vector3(speedX, speedY, speedZ);
        myGravity = Vector3.zero;
    }
    private void Update()
    {
        if (isDead) return;
        transform.Rotate(rotateState * (Time.deltaTime * Application.targetFrameRate));//战车一样转
        // dTime counts seconds since launch, so the gravity term grows linearly (-9 after 0.5 s)
        // and bends the fixed launch velocity into the parabola solved in Start.
        myGravity.y = g * (dTime += Time.deltaTime);
        transform.position += (speed + myGravity) * Time.deltaTime;
    }
    /// <summary>
    /// 当被其他碰撞体碰撞时调用
    /// hitTargets:碰撞到的目标
    /// </summary>
    public override void isHitTarget(Collider2D[] hitTargets, AttackInfo atkInfo)
    {
       
        // An empty hit array or a repeat hit is ignored, so the bomb explodes at most once.
        if (hitTargets.Length > 0 && !isDead)//已经为死亡状态了就不要再继续执行 
        {
            showExplode();
            destroyMe();
            isDead = true;
        }
    }
    private void FixedUpdate()
    {
        //击中地面
        if (Physics2D.OverlapCircle(transform.position - new Vector3(0, 0.1f, 0), 0.25f,
            LayerMask.GetMask("Building") | LayerMask.GetMask("Ground")))
        {
            if (!isDead)
            {
                // On the first ground contact, physics gravity comes back and the sprite is
                // levelled. The bomb then plays Dead instead of exploding, and it is not destroyed
                // here.
                rb.gravityScale = defaultGravity;
                transform.rotation = Quaternion.identity;//角度修正为初始值
                //打到地面消失——动画直接播放
                anim.Play("Dead");
                isDead = true;
            }
           
        }
    }
    /// <summary>
    /// 显示爆炸效果
    /// typStr:爆炸类型
    /// </summary>
    /// <param name="typStr"></param>
    private void showExplode(string typStr = "normal")
    {
        GameManager.Instance.shakeCamera(5, 3, 0.005f);
        if (typStr == "normal")
        {
            Instantiate(EffectManager.Instance.Bomb_0, transform.position, Quaternion.identity);
        }
        else
        {
            Instantiate(EffectManager.Instance.Bomb_3, transform.position, Quaternion.identity);
        }
        AudioManager.Instance.PlaySE2(AudioManager.Instance.s_bomb2, thisAudio, true);
    }
    /// <summary>
    /// 销毁炸弹
    /// </summary>
    void destroyMe()
    {
        Destroy(gameObject);
    }
}
