using UnityEngine;
using UnityEngine.UI;
using TMPro;


/// <summary>
/// Chinese inputfield for webGL
/// </summary>

[RequireComponent(typeof(TMP_InputField))] 
public class InputField_WebGL : MonoBehaviour
{
    [HideInInspector]
    public TMP_InputField inputField;

     /// <summary>
     /// Selection indices are kept as strings, matching the string parameters of
     /// ChineseInputWebGL.InputShow.
     /// </summary>
     [HideInInspector]
    public string _selectStartIndexStr;//start index

    [HideInInspector]
    public string _selectEndIndexStr;//end index

    [HideInInspector]
    public RectTransform RectT;

    [HideInInspector]
    public string isOPIME = "false";
}
