/*
 * On start, immediately asks GameManager to load the "Main" level.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InitScene_BRAROTO : MonoBehaviour
{
    void Start() 
    {
        GameManager.Instance.GoLevel("Main", true, LoadMode.Smart, false);
    }

}
