/*
 * Defines two asset types that can be created from the GameData asset menu: KType stores the key
 * bound to each hero action, and DescribeThing stores an item's sprites, its title and description
 * in three language variants, and its levelling data.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "New KeyType", menuName = "GameData/Creat KeyType")]
public class KType : ScriptableObject
{
    /// <summary>
    /// These defaults only seed a newly created asset; the values saved in the asset override them.
    /// </summary>
    public KeyCode Jump = KeyCode.W;
    public KeyCode Crouch = KeyCode.S;
    public KeyCode Left = KeyCode.A;
    public KeyCode Right = KeyCode.D;
    public KeyCode LightAtk = KeyCode.J;
    public KeyCode HeavyAtk = KeyCode.K;
    public KeyCode Dash = KeyCode.L;
    public KeyCode Defence = KeyCode.I;
    public KeyCode GunSwitch = KeyCode.Q;
    public KeyCode SwordSwitch = KeyCode.E;
    public KeyCode Call = KeyCode.O;
    public KeyCode Berserk = KeyCode.Space;
    public KeyCode Pause = KeyCode.P;

}

[CreateAssetMenu(fileName = "New Describe", menuName = "GameData/Creat Describe")]
public class DescribeThing : ScriptableObject
{
    public Sprite sprite;
    /// <summary>
    /// Left empty, the Image showing it has no sprite.
    /// </summary>
    public Sprite inableImg;//武器未解锁默认图
    [Space]
    public string title;
    [TextArea]
    public string des;
    [Space]
    public string title_EN;
    [TextArea]
    public string des_EN;
    [Space]
    public string title_CN_T;
    [TextArea]
    public string des_CN_T;
    //升级所需经验
    [Space]
    public int needExp;
    public int maxLv;
}
