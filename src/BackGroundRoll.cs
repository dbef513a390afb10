/*
 * Scrolls one or more layers of paired background tiles so they look endless. Each frame, every
 * pair moves at its layer's speed, along X or along Y when isYmove is set, in the direction chosen
 * by isPositive. Start records the camera's world edges and each layer's half size once. A tile
 * whose far edge has passed the camera edge it moves toward is placed just beyond its partner on
 * the other side. Camera moves or size changes after Start are not picked up.
 */
using UnityEngine;

/// <summary>
/// Settings for one layer; BGW and BGH are filled in by Start, not the Inspector.
/// </summary>
[System.Serializable]
public class BackGroundBox
{
    public float moveSpeed;
    public Transform BG_01;
    public Transform BG_02;
    [HideInInspector]
    public float BGW;
    [HideInInspector]
    public float BGH;
}

public class BackGroundRoll : MonoBehaviour
{
    private Camera mCam;
    private float CLX;
    private float CRX;
    private float CUY;
    private float CDY;
    [Tooltip("Size- 背景层数\nMoveSpeed - 背景移动速度\nBG_01 / BG_02 - 两个衔接滚动的背景对象，注意尺寸一致，初始时请摆好衔接的位置。")]
    [Header("滚动背景设置")]
    public BackGroundBox[] backGroundBox = new BackGroundBox[1];
    [Header("是否Y方向移动")]
    public bool isYmove;
    [Header("正向移动")]
    public bool isPositive = true;


    void Start()
    {
        mCam = Camera.main;
        // This is half the visible height; times aspect gives half the width. For example, size 5
        // at 16:9 gives about 8.89, so a camera at x = 0 has CLX ≈ -8.89 and CRX ≈ 8.89.
        float height = mCam.orthographicSize;
        float width = height * mCam.aspect;

        CLX = mCam.transform.position.x - width;
        CRX = mCam.transform.position.x + width;
        CUY = mCam.transform.position.y + height;
        CDY = mCam.transform.position.y - height;

        for (int n = 0; n < backGroundBox.Length; n++)
        {
            // Only BG_01 is measured, and its half size is used for both tiles, so BG_02 has to
            // match it.
            Vector3 size = (backGroundBox[n].BG_01.GetComponent<Renderer>().bounds.size);

            float bgW = size.x * 0.5f;
            float bgH = size.y * 0.5f;

            backGroundBox[n].BGW = bgW;
            backGroundBox[n].BGH = bgH;

        }
    }

    void Update()
    {
        if(isYmove)
        {
            for (int n = 0; n < backGroundBox.Length; n++)
            {
                RollingBackY(backGroundBox[n].BG_01, backGroundBox[n].BG_02, backGroundBox[n].moveSpeed, backGroundBox[n].BGH);
            }
        }
        else
        {
            for (int n = 0; n < backGroundBox.Length; n++)
            {
                RollingBack(backGroundBox[n].BG_01, backGroundBox[n].BG_02, backGroundBox[n].moveSpeed, backGroundBox[n].BGW);
            }
        }
        
    }

    void RollingBack(Transform b1, Transform b2, float speed, float bgw)
    {
        if (isPositive)
        {
            //positive
            b1.Translate(Vector3.left * speed * Time.deltaTime);
            b2.Translate(Vector3.left * speed * Time.deltaTime);

            // Once the tile's right edge passes left of the camera's left edge, it jumps to b2's x
            // plus one width less 0.05, so the tiles overlap slightly. For example, with bgw = 10
            // and b1 at x = -19, the right edge is -9 < -8.89, so b1 moves to b2.x + 19.95.
            if (b1.position.x + bgw < CLX)
            {
                b1.position = new Vector3(b2.position.x + (bgw * 2-0.05f), b2.position.y, b2.position.z);
            }

            // Checked after b1 may already have moved, so b2 is placed against b1's updated
            // position.
            if (b2.position.x + bgw < CLX)
            {
                b2.position = new Vector3(b1.position.x + (bgw * 2-0.05f), b1.position.y, b1.position.z);
            }
        }
        else
        {
            //reverse
            b1.Translate(Vector3.right * speed * Time.deltaTime);
            b2.Translate(Vector3.right * speed * Time.deltaTime);

            // Mirror of the positive case: a tile wholly past the right camera edge is placed to
            // the left of its partner.
            if (b1.position.x - bgw > CRX)
            {
                b1.position = new Vector3(b2.position.x - (bgw * 2-0.05f), b2.position.y, b2.position.z);
            }

            if (b2.position.x - bgw > CRX)
            {
                b2.position = new Vector3(b1.position.x - (bgw * 2-0.05f), b1.position.y, b1.position.z);
            }
        }
    }

    void RollingBackY(Transform b1, Transform b2, float speed, float bgh)
    {
        if (isPositive)
        {
            //positive
            b1.Translate(Vector3.up * speed * Time.deltaTime);
            b2.Translate(Vector3.up * speed * Time.deltaTime);

            // Moving up, a tile whose bottom edge rises above the camera's top edge is placed
            // below its partner.
            if (b1.position.y - bgh > CUY)
            {
                b1.position = new Vector3(b2.position.x, b2.position.y - (bgh * 2-0.05f), b2.position.z);
            }

            if (b2.position.y - bgh > CUY)
            {
                b2.position = new Vector3(b1.position.x, b1.position.y - (bgh * 2-0.05f), b1.position.z);
            }
        }
        else
        {
            //reverse
            b1.Translate(Vector3.down * speed * Time.deltaTime);
            b2.Translate(Vector3.down * speed * Time.deltaTime);

            // Moving down, a tile whose top edge drops below the camera's bottom edge is placed
            // above its partner.
            if (b1.position.y + bgh < CDY)
            {
                b1.position = new Vector3(b2.position.x, b2.position.y + (bgh * 2-0.05f), b2.position.z);
            }

            if (b2.position.y + bgh < CDY)
            {
                b2.position = new Vector3(b1.position.x, b1.position.y + (bgh * 2-0.05f), b1.position.z);
            }
        }
    }


}
