using UnityEngine;

public class TestScript : MonoBehaviour
{
    public Transform target;
    Vector3 dir;
    // Start is called before the first frame update
    void Start()
    {
        // The direction is taken once, so the object keeps moving along it even if the target
        // moves.
        dir = target.position - transform.position;
        // Turns the local right axis toward the target.
        transform.rotation = Quaternion.FromToRotation(Vector2.right, dir);
    }
    private void Update()
    {
        // Speed scales with the starting distance, covering it in 0.1 seconds.
        transform.position += dir * Time.deltaTime * 10; //移动
    }
}
