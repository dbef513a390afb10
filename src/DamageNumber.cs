/*
 * Pooled damage popup built from digit sprites. Enabling it runs showMe, which places it above
 * targetT's renderer, lays out the digits and starts holdMe. holdMe floats the popup to a random
 * point above the target, then drifts and fades it. removeMe then clears it and returns it to
 * PoolManager under cacheID. targetT and number must be set before the object is activated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DamageNumber : CacheBase
{
    public int number;
    [Header("数字图片集合")]
    public Sprite[] numberList;
    [Header("最多显示几位数")]
    public Image[] numberImgList;
    public Transform numberCanvas;
    public CanvasGroup canvasGroup;
    [HideInInspector]
    public Transform targetT;
    private float befTime;
    private void OnEnable()
    {
        showMe();
    }
    private void OnDisable()
    {
        StopAllCoroutines();
    }
    public void showMe()
    {
        // With no target nothing runs, including the return to the pool.
        if (targetT == null) return;
        var _renderer = targetT.gameObject.GetComponent<Renderer>();
        if (_renderer != null)
        {
            var posX = targetT.position.x;
            // bounds.extents.y is half the renderer's height, so the popup starts at the target's
            // top edge.
            var posY = targetT.position.y + _renderer.bounds.extents.y;
            transform.position = new Vector2(posX, posY);
        }
        else
        {
            transform.position = targetT.position;
        }
        setNumber(number);
        StartCoroutine(holdMe());
    }
    public void removeMe()
    {
        resetDisplay();
        PoolManager.Instance.ReturnPool(gameObject, cacheID);
    }
    private void setNumber(int _number)
    {
        // The sign is dropped. Each character of the decimal string picks a sprite from
        // numberList, so numberImgList needs at least as many images as the number has digits.
        _number = Mathf.Abs(_number);
        string _str = _number.ToString();
        int _length = _str.Length;
        float halfDigitWidth = 0;
        float digitGap = -0.02f;
        float _allLength = 0;
        for (int i = 0; i < _length; i++)
        {
            Image _img = numberImgList[i];
            int _index = (int)float.Parse(_str.Substring(i, 1));
            _img.gameObject.SetActive(true);
            _img.sprite = numberList[_index];
            
            float digitWidth = _img.rectTransform.sizeDelta.x;
            if (_length > 1) halfDigitWidth = digitWidth*0.5f; //width*0.5得到偏移量
            digitWidth += digitGap;
            _allLength += digitWidth;
            _img.transform.localPosition = new Vector2(digitWidth * i, _img.transform.localPosition.y);
        }
        // Example for 123 with 40-wide digits: each step is 39.98, so the digits sit at 0, 39.98
        // and 79.96 and _allLength is 119.94. halfDigitWidth is 20, so the canvas moves to -59.98
        // + 20 = -39.98 and the middle digit lands at 0. A single digit leaves the canvas where it
        // is.
        if(_length>1)
            numberCanvas.localPosition = new Vector2(-((_allLength - digitGap) * 0.5f) + halfDigitWidth, numberCanvas.localPosition.y);
    }
    IEnumerator holdMe()
    {
        // The end point is fixed once, 2 to 3 units above the target and up to 0.5 to either side,
        // and is approached at 5 units per second.
        Vector2 endV = new Vector2(targetT.position.x+Random.Range(-0.5f,0.5f), targetT.position.y+Random.Range(2f,3f));
        while (Vector2.Distance(transform.position, endV) > 0.01f)
        {
            transform.position = Vector2.MoveTowards(transform.position, endV, 5f*Time.deltaTime);
            yield return null;
        }

        befTime = Time.time;
        while(Time.time - befTime < 2)
        {
            // Fading starts after one second at 0.05 per frame, so at 60 fps alpha reaches 0 after
            // about 20 frames, well before the two seconds end.
            if(Time.time - befTime > 1)
                canvasGroup.alpha -= 0.05f;
            var _newY = transform.position.y + 0.5f * Time.deltaTime;
            transform.position = new Vector2(transform.position.x, _newY);
            yield return null;
        }
        removeMe();
    }
    void resetDisplay()
    {
        // Restoring full alpha and hiding every digit means the next use from the pool starts
        // blank and shows only its own digits.
        canvasGroup.alpha = 1;
        foreach (Image g in numberImgList)
        {
            g.gameObject.SetActive(false);
        }
    }
}
