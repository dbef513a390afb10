using UnityEngine;

/// <summary>
/// 镜头跟随
/// On the main camera: eases toward follow and keeps the view inside the move area
/// min..max (world edges of what may be seen). The level sets min.x/max.x to the current wave's
/// area (LevelBase.setMoveArea); the hero is kept inside the same edges. When the area is
/// narrower (or lower) than the view, the view is centred on it.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraMove : MonoBehaviour
{
    [Header("跟随目标")]
    public Transform follow;
    [Header("活动范围（左下、右上）")]
    public Vector2 min;
    public Vector2 max;
    [Header("跟随速度")]
    public float smooth = 5f;

    private Camera cam;

    void Awake()
    {
        cam = GetComponent<Camera>();
    }

    void LateUpdate()
    {
        if (follow == null) return;

        float halfH = cam.orthographicSize;
        float halfW = halfH * cam.aspect;
        float x = clampCenter(follow.position.x, min.x, max.x, halfW);
        float y = clampCenter(follow.position.y, min.y, max.y, halfH);

        float t = Mathf.Clamp01(smooth * Time.deltaTime);
        Vector3 pos = transform.position;
        transform.position = new Vector3(Mathf.Lerp(pos.x, x, t), Mathf.Lerp(pos.y, y, t), pos.z);
    }

    /// <summary>
    /// The centre nearest to want that keeps [centre-half, centre+half] inside [low, high].
    /// </summary>
    float clampCenter(float want, float low, float high, float half)
    {
        if (high - low <= half * 2f)
        {
            return (low + high) * 0.5f;
        }
        return Mathf.Clamp(want, low + half, high - half);
    }
}
