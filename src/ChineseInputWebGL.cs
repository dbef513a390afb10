/*
 * Declares a static InputShow entry point whose body does nothing.
 */
using UnityEngine;


public static class ChineseInputWebGL  {

    public static void InputShow(string GameObjectName, string InputID, string text, string fontsize, string indexStr, string inputRectStr)
    {
    }
}
