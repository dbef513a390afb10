/*
 * Mirrors the hero's weapon state on the weapon panel: level numbers for arm, gun and sword, and
 * for each icon one of three child states. refreshIconDisplay derives the sword and necklace
 * states from HeroState, and switchState marks the chosen weapon as selected and moves the frame
 * onto it, refusing the sword while its level is zero.
 */
using UnityEngine;
using TMPro;

public class WeaponPanel : MonoBehaviour {
    public Transform fist, gun, sword, neckLace;
    public Transform selectFrame;
    public TextMeshProUGUI armLvTxt, gunLvTxt, swordLvTxt;
    void Awake() {
        refreshIconDisplay();
    }

    public void refreshIconDisplay(){ //用于更新武器面板主界面物品显示
        // A level of zero or less shows no number.
        if (HeroState.State.armLevel > 0){
            armLvTxt.text = HeroState.State.armLevel.ToString();
        }
        else{
            armLvTxt.text = "";
        }

        if (HeroState.State.gunLevel > 0){
            gunLvTxt.text = HeroState.State.gunLevel.ToString();
        }
        else{
            gunLvTxt.text = "";
        }

        if (HeroState.State.swordLevel > 0){
            setDisplay("sword",2);
            swordLvTxt.text = HeroState.State.swordLevel.ToString();
        }
        else{
            setDisplay("sword",0);
            swordLvTxt.text = "";
        }

        // Revival takes priority and hides the necklace entirely; otherwise an active necklace
        // shows as unselected and an inactive one as inactivated.
        if (HeroState.State.isRevived){
            setDisplay("neckLace",3);
        }
        else if (HeroState.State.isActiveNecklace){
            setDisplay("neckLace",2);
        }
        else{
            setDisplay("neckLace",0);
        }
    }

    /// <summary>
    /// Looks up the public field named disPlayName by reflection, so the string must match a
    /// Transform field exactly. typeID 3 hides the whole icon; 0, 1 and 2 show the inActivated,
    /// Selected or unSelected child after all three are hidden; any other value leaves all three
    /// hidden.
    /// </summary>
    private void setDisplay(string disPlayName, int typeID)
    {
        Transform targetTransform = this.GetType().GetField(disPlayName).GetValue(this) as Transform;
        if (typeID == 3)
        {
            targetTransform.gameObject.SetActive(false);
            return;
        }
        targetTransform.gameObject.SetActive(true);
        GameObject Selected = targetTransform.Find("Selected").gameObject;
        GameObject unSelected = targetTransform.Find("unSelected").gameObject;
        GameObject inActivated = targetTransform.Find("inActivated").gameObject;
        Selected.SetActive(false);
        unSelected.SetActive(false);
        inActivated.SetActive(false);
        switch(typeID){
            case 0:
                inActivated.SetActive(true);
                break;
            case 1:
                Selected.SetActive(true);
                break;
            case 2:
                unSelected.SetActive(true);
                break;
            default: return;
        }
    }

    /// <summary>
    /// Resets fist and gun to unselected and the sword to unselected or inactivated by its level,
    /// then marks the chosen one; asking for the sword without a level returns before anything,
    /// including the sound, changes.
    /// </summary>
    public void switchState(WeaponState state, bool isSound = true){
        if (state == WeaponState.Sword && HeroState.State.swordLevel <= 0)
        {
            return;
        }

        setDisplay("fist",2);
        setDisplay("gun",2);
        if (HeroState.State.swordLevel <= 0)
        {
            setDisplay("sword",0);
        }
        else
        {
            setDisplay("sword",2);
        }

        if (isSound)
        {
            AudioManager.Instance.PlaySE("s_switchWeapon");
        }

        switch (state)
        {
            case WeaponState.Fist:
                selectFrame.localPosition = fist.localPosition;
                setDisplay("fist",1);
                break;
            case WeaponState.Gun:
                selectFrame.localPosition = gun.localPosition;
                setDisplay("gun",1);
                break;
            case WeaponState.Sword:
                if (HeroState.State.swordLevel <= 0)
                {
                    return;
                }
                selectFrame.localPosition = sword.localPosition;
                setDisplay("sword",1);
                break;
            default: break;
        }
    }
}
