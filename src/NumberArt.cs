/*
 * Draws an integer as sprites on child Images named n_0, n_1 and so on, zero-padded to at least
 * carry digits. Digits are spaced by each image's width plus padding, and then this object is
 * shifted to align the row left, centred or right. The starting local position is stored in Awake
 * and restored at the start of every showNumber, so repeated calls don't add up alignment shifts.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberArt : MonoBehaviour
{
    [Header("数值")]
    public int number=12;
    [Header("字符间距")]
    public float padding=0.06f;
    [Header("进位")]
    public int carry=1;
    [Header("对其模式")]
    public alignType align;
    [Header("字符资源")]
    public Sprite[] numArr;

    private Vector2 originalPos;
    private void Awake()
    { 
        originalPos = transform.localPosition;
        showNumber();
    }

    public void showNumber()
    {
        reSetAll();
        transform.localPosition=originalPos;
        // With carry = 3 and number = 7 this gives "007"; a number with more digits than carry
        // keeps all of its digits.
        string str_number = string.Format("{0:D" + carry + "}", number);
        int length = str_number.Length;
        float offset=0,offset1=0,allspace=0;

        for (int i = 0; i < length; i++)
        {
            // A child named n_i must exist for every digit position.
            Image img = transform.Find("n_" + i).GetComponent<Image>();
            int n = (int)float.Parse(str_number.Substring(i, 1));
            img.sprite = numArr[n];
            img.gameObject.SetActive(true);

            float imgOffset = img.rectTransform.sizeDelta.x;

            if (length > 1 && i == 0)
            {
                offset = imgOffset * 0.5f;
            }

            if (length > 1 && i == (length - 1))
            {
                offset1 = imgOffset;
            }
            
            imgOffset = imgOffset + padding;

            allspace += imgOffset;
            img.transform.localPosition = new Vector2(imgOffset * i, img.transform.localPosition.y);          
        }

        // A single digit gets no alignment shift.
        if (length <= 1) return;

        switch (align)
        {
            case alignType.LEFT:

                break;
            case alignType.CENTER:
                // Example: three digits 20 wide with padding 0 give allspace 60 and offset 10, so
                // the row moves left by 20.
                transform.localPosition = new Vector2(transform.localPosition.x-allspace*0.5f+offset, transform.localPosition.y);
                break;
            case alignType.RIGHT:
                transform.localPosition = new Vector2(transform.localPosition.x - allspace+offset1, transform.localPosition.y);
                break;
        }
    }

    public void reSetAll()
    {
        Image[] imgArr = GetComponentsInChildren<Image>();
        foreach(Image img in imgArr)
        {
            img.gameObject.SetActive(false);
        }
    }
}
