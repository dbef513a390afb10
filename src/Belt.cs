/*
 * Pushes any collider tagged Player, AidHero, Enemy or OilDrum sideways at 2 units per second
 * while it stays in this trigger. When rollRight is false, Start plays both animators' left clips
 * and the push runs leftward.
 */
using UnityEngine;

public class Belt : MonoBehaviour
{
    public Animator gear;
    public Animator belt;
    public bool rollRight = true;//是否右转
    private void Start()
    {
        if (!rollRight)
        {
            gear.Play("gearL");
            belt.Play("beltL");
        }
    }
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag == "Player"||other.tag=="AidHero"||other.tag=="Enemy"||other.tag=="OilDrum")
        {
            Vector3 p = other.transform.position;
            float x;
            float speed=2;
            if (rollRight)
            {
                x = p.x += Time.deltaTime * speed;
            }
            else
            {
                x = p.x -= Time.deltaTime * speed;
            }
            other.transform.position = new Vector3(x,p.y,p.z);
        }
    }
}
