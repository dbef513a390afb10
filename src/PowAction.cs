/*
 * Drives the power HUD. initPowBar rebuilds one box per maximum power point and lights the first
 * _pow of them, and setPowBar relights them later. A timed berserk bar drains its fill while the
 * whole HUD slides 7 units down, then slides back up; the sword bar slides 8 units on its own.
 * Each slide is a coroutine that moves local y a fifth of the remaining distance per frame.
 * Starting a new slide stops any running slide of the same kind.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowAction : MonoBehaviour
{
    public GameObject powBox;
    public Transform berserkBarT;
    public Transform swordBarT;
    public Image berserkBarI;
    public Image powBG;
    public Sprite[] powBGArr;

    private GameObject[] powList;
    private int maxPow;
    private int pow;

    private float upY; 
    private float downY;

    private float upYSword;
    private float downYSword;

    protected Coroutine barCoroutine;
    protected Coroutine slipCoroutine;
    protected Coroutine slipCoroutine2;

    private void Awake()
    {
        // Resting positions are captured here; the lowered positions are fixed offsets below them.
        upY = transform.localPosition.y;
        downY = upY - 7;

        upYSword = swordBarT.localPosition.y;
        downYSword = upYSword - 8;
    }

    public void initPowBar(int _pow,int _maxPow)
    {
        int i = 0;

        // The background index is 0 for up to three points, otherwise _maxPow - 3. For example, 5
        // points use powBGArr[2], so the array needs an entry for every size in use.
        i = (_maxPow <= 3) ? 0 : _maxPow-3;
        powBG.sprite = powBGArr[i];
        powBG.SetNativeSize();

        if (powList != null && powList.Length != 0)
        {
            for(int n = 0; n < powList.Length; n++)
            {
                Destroy(powList[n]);
            }
        }
        
        powList = new GameObject[_maxPow];

        for (int n = 0; n < _maxPow; n++)
        {
            GameObject newBox = Instantiate(powBox);
            newBox.transform.SetParent(this.transform);
            // Boxes start at x = 76 and sit 21 apart, so box 3 is at 76 + 63 = 139.
            newBox.transform.localPosition = new Vector2(76 + (n) * 21, 3);
            newBox.transform.localScale = Vector3.one;
            powList[n] = newBox;
        }

        // _pow must not exceed _maxPow, since it indexes the new list.
        for(int n = 0; n < _pow; n++)
        {
            powList[n].transform.Find("PowBall").gameObject.SetActive(true);
        }
    }

    public void setPowBar(int _pow)
    {
        if(powList == null || powList.Length == 0)
        {
            Debug.LogError("[powList] is not defined or it's Length <=0");
            return;
        }

        for (int n = 0; n < powList.Length; n++)
        {
            GameObject powObj = powList[n].transform.Find("PowBall").gameObject;
            if (n<_pow)
            {
                powObj.SetActive(true);
            }
            else
            {
                powObj.SetActive(false);
            }
        }

    }

    public void startBarMove(float time)
    {
        if(barCoroutine != null)
        {
            StopCoroutine(barCoroutine);
        }

        // A time of 0 only stops a running drain and doesn't start a new one.
        if (time != 0)
            barCoroutine = StartCoroutine(barMove(time));
    }

    IEnumerator barMove(float time)
    {
        berserkBarT.gameObject.SetActive(true);
        startSlipFrame(1);
        berserkBarI.fillAmount = 1;

        float _totalTime = time;
        while (berserkBarI.fillAmount > 0)
        {
            time -= Time.deltaTime;
            // Fill is remaining time over total time, so 1.5 s left of 3 s gives 0.5. Once time
            // drops below zero the fill clamps at 0 and the loop ends.
            berserkBarI.fillAmount = time / _totalTime;
            yield return null;
        }

        startSlipFrame(2);
        berserkBarT.gameObject.SetActive(false);
    }

    public void stopBarMove()
    {
        if (barCoroutine != null)
        {
            StopCoroutine(barCoroutine);
        }
        startSlipFrame(2);
        berserkBarT.gameObject.SetActive(false);
    }

    public void startSlipFrame(int typeID)
    {
        if(slipCoroutine!=null)
        {
            StopCoroutine(slipCoroutine);
        }

        // typeID 1 slides the HUD down, any other nonzero value slides it up, and 0 only stops the
        // current slide.
        if (typeID != 0)
            slipCoroutine = StartCoroutine(slipFrame(typeID));
    }


    IEnumerator slipFrame(int typeID)
    {
        float targetY = (typeID==1)? downY:upY;

        while(Mathf.Abs(transform.localPosition.y-targetY)>0.01f)
        {
            // A factor of 0.2 covers a fifth of the gap each frame, so a gap of 7 becomes 5.6. The
            // loop stops once the gap is within 0.01.
            float t = Mathf.Lerp(this.transform.localPosition.y, targetY, 0.2f);
            this.transform.localPosition = new Vector2(this.transform.localPosition.x, t);
            yield return null;
        }
    }

    public void activeSwordBar(int type)
    {
        if(slipCoroutine2 != null)
        {
            StopCoroutine(slipCoroutine2);
        }

        slipCoroutine2 = StartCoroutine(swordBarMove(type));
    }
    IEnumerator swordBarMove(int typeID)
    {
        float targetY = (typeID == 1) ? downYSword : upYSword;

        while (Mathf.Abs(swordBarT.transform.localPosition.y - targetY) > 0.01f)
        {
            float t = Mathf.Lerp(swordBarT.transform.localPosition.y, targetY, 0.2f);
            swordBarT.transform.localPosition = new Vector2(swordBarT.transform.localPosition.x, t);
            yield return null;
        }

        // The sword slide snaps exactly to its target at the end, while slipFrame can stop up to
        // 0.01 away.
        swordBarT.transform.localPosition = new Vector2(swordBarT.transform.localPosition.x, targetY);
    }
}
