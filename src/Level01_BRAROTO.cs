/*
 * Runs a scripted training level. Start switches to the opening music and pauses the game, so
 * Update does nothing until the pause flag is cleared. Once running, Update sometimes spawns
 * lightning under the "Mid" object and drives checkTutorial. checkTutorial is a step machine keyed
 * by tutorialIndex: each step waits for a condition (story closed, player near the dummy, the
 * current E_Worker destroyed, a timer), shows that step's tip and advances the index. langChange
 * redraws the latest tip in the new language, and both the last step and the tutorial's exit
 * action leave through nextScene.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 訓練關卡
/// </summary>
public class Level01_BRAROTO : LevelBase
{
    public GameObject thunder;
    public GameObject story;
    Transform thunderBG;
    /// <summary>
    /// Index of the next tutorial step; every path that shows a tip increments it right after, so
    /// it is one past the last tip id shown and ends at 7.
    /// </summary>
    int tutorialIndex=0;
    float tutorialTime=0;
    //--關卡提示--
    public Tutorial tutorial;
    /// <summary>
    /// The one training dummy currently in play; later steps use Unity's destroyed-object check
    /// (!enemy) to detect its defeat.
    /// </summary>
    E_Worker enemy;
    //--鍵盤事件--
    KType myKey;

    //教學區域左右邊緣
    public Transform leftLimit;
    public Transform rightLimit;
    protected override void langChange()
    {
        base.langChange();
        // The index is already past the tip on screen, so the tip to redraw is one less; at index
        // 0 nothing has been shown (i is -1) and at index 7 tip 6 is redrawn.
        int i = tutorialIndex - 1;
        if (i > -1 && i < 7)//僅文件字面內容
        {
            showTips(i);
        }

    }

    /// <summary>
    /// Builds the rich-text tip for one step and hands it to tutorial.showText. Key names are read
    /// from the current key map and wrapped in a yellow color tag, labels come from the localized
    /// lang arrays, and runs of spaces split a line into two columns. Ids outside 0 to 6 show
    /// nothing.
    /// </summary>
    void showTips(int id)
    {
        string text="";
        string keyJump;
        string keyCrouch;
        string keyLeft;
        string keyRight;
        string keyLight;
        string keyHeavy;
        switch (id)
        {
            case 0:
                myKey = GameManager.Instance.myKeymap;

                // Only the direction keys go through parseKeyArrow; attack and skill keys in later
                // cases are inserted in their default string form.
                keyJump = "<color=#ffcc00>" + GameManager.Instance.parseKeyArrow(myKey.Jump.ToString()) + "</color>";
                keyCrouch = "<color=#ffcc00>" + GameManager.Instance.parseKeyArrow(myKey.Crouch.ToString()) + "</color>";
                keyLeft = "<color=#ffcc00>" + GameManager.Instance.parseKeyArrow(myKey.Left.ToString()) + "</color>";
                keyRight = "<color=#ffcc00>" + GameManager.Instance.parseKeyArrow(myKey.Right.ToString()) + "</color>";
                text = keyJump + ": " + lang.actionTipsArray[4] + "          ";
                text += keyLeft + ": " + lang.actionTipsArray[1] + "\n";
                text += keyCrouch + ": " + lang.actionTipsArray[3] + "          ";
                text += keyRight + ": " + lang.actionTipsArray[2];
                tutorial.showText(text);
                break;
            case 1:
                myKey = GameManager.Instance.myKeymap;
                keyLight = "<color=#ffcc00>" + myKey.LightAtk + "</color>";
                keyHeavy = "<color=#ffcc00>" + myKey.HeavyAtk + "</color>";
                text = keyLight + ": " + lang.actionTipsArray[8] + "          " + keyHeavy + ": " + lang.actionTipsArray[9]+"\n";
                // Combo lines join key names with dots in press order: light, light, light, heavy
                // is combo 1 and the six-key line below is combo 2, both labelled with
                // actionTipsArray[21] plus a suffix.
                text += keyLight + "." + keyLight + "." + keyLight + "." + keyHeavy + ": " + lang.actionTipsArray[21]+"-1\n";
                text += keyLight + "." + keyLight + "." + keyHeavy + "." + keyLight + "." + keyHeavy + "." + keyLight + ": " + lang.actionTipsArray[21]+"-2";
                tutorial.showText(text);
                break;
            case 2:
                myKey = GameManager.Instance.myKeymap;
                string keyGunswitch = "<color=#ffcc00>" + myKey.GunSwitch + "</color>";
                string keyDefence = "<color=#ffcc00>" + myKey.Defence + "</color>";
                string keyDash = "<color=#ffcc00>" + myKey.Dash + "</color>";
                keyLight = "<color=#ffcc00>" + myKey.LightAtk + "</color>";
                text = keyGunswitch + ": " + lang.actionTipsArray[19] + "          " + keyDefence + ": " + lang.actionTipsArray[6] + " (" + lang.DL_fistStat + ")\n";
                text += keyDash + ": " + lang.actionTipsArray[17] + " (" + lang.DL_consumeSP + ")\n";
                text += keyDefence + "+" + keyDash + ": " + lang.actionTipsArray[14] + " (" + lang.DL_consumeSP + ")\n";
                text += keyDefence + "+" + keyLight + ": " + lang.actionTipsArray[22] + " (" + lang.DL_consumeHP + ") ";

                tutorial.showText(text);
                break;
            case 3:
                myKey = GameManager.Instance.myKeymap;

                string berserkKey = "<color=#ffcc00>" + myKey.Berserk + "</color>";
                text = berserkKey + ": " + lang.actionTipsArray[18] + " (" + lang.DL_berserkMode + ")\n" + lang.DL_berserkTip;
                tutorial.showText(text);
                break;
            case 4:
                myKey = GameManager.Instance.myKeymap;

                string defKey = "<color=#ffcc00>[ " + myKey.Defence + " ]</color>";
                // The localized template receives the bracketed defence key as its single format
                // argument.
                text = string.Format(lang.tipContant[3], defKey);
                tutorial.showText(text);
                break;
            case 5:
                string upgradeTitle = "<color=#ffff00> " + lang.upgrade_title + " </color>";
                text = string.Format(lang.tipContant[1], upgradeTitle);
                tutorial.showText(text);
                break;
            case 6:
                text = "<size=30>" + lang.DL_goRevenge + "</size>";
                // This alignment is set on the tutorial instance's "Text" child and is not reset,
                // so text shown after this tip stays centered.
                tutorial.transform.Find("Text").GetComponent<TMPro.TextMeshProUGUI>().alignment = TMPro.TextAlignmentOptions.Center;
                tutorial.showText(text);
                break;
        }
    }

    protected override void Start()
    {
        base.Start();

        AudioManager.Instance.StopBGM();
        AudioManager.Instance.PlayBGM("bgm_start", true);
        thunderBG = GameObject.Find("Mid").transform;
        GameManager.Instance.closeAllPanel();
        // Pausing holds Update, and with it the tutorial and the lightning, until the pause is
        // released; the pause menu is hidden for the whole level.
        GameManager.Instance.setGamePause(true);
        //不顯示菜單,關閉菜單按鈕
        topCanvas.transform.Find("PauseMenu").gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.isGamePause)
        {
            return;
        }
        #region 雷光閃現
        // A 0.005 chance per unpaused frame, about one flash every 200 frames (roughly 3.3 seconds
        // at 60 fps), placed at a random local x from -3 to 15 and y from 0 to 7.5.
        if (Random.value <= 0.005f)
        {
            Instantiate(thunder, thunderBG).transform.localPosition = new Vector2(Random.Range(-3f, 15f), Random.Range(0f, 7.5f));
        }
        #endregion
        #region 教學流程
        checkTutorial();
        #endregion
    }
    /// <summary>
    /// 教學部分邏輯
    /// </summary>
    public void checkTutorial()
    {
        switch(tutorialIndex)
        {
            case 0:
                // Step 0 begins once the story object is inactive: the player's HP is locked and a
                // 100 HP dummy that never attacks, moves or jumps is placed at (15, -4).
                if (!story.activeSelf)
                {
                    player.isLockHP = true;
                    GameObject p = Instantiate(EffectManager.Instance.Enemy_01);
                    p.transform.position = new Vector2(15f, -4f);
                    enemy = p.GetComponent<E_Worker>();
                    enemy.attackChance = 0f;
                    enemy.moveChance = 0f;
                    enemy.jumpPrecent = 0f;
                    enemy.maxHp = enemy.hp = 100;
                    AudioManager.Instance.PlayEA("s_raining",true);
                    // Until here the field holds the prefab; from now on it refers to the spawned
                    // copy under AnyCanvas, which later showText calls update.
                    tutorial = Instantiate(tutorial, GameObject.Find("AnyCanvas").transform);
                    tutorial.exitAct = () => { nextScene(); };
                    showTips(tutorialIndex);
                    tutorialIndex++;
                }
                break;
            case 1:
                // Step 1 advances when the player comes within 5 units of the dummy. If the dummy
                // is already destroyed, the step advances without showing tip 1, and step 2 fires
                // on a later frame.
                if (!enemy)
                {
                    tutorialIndex++;
                }
                else
                {
                    if (Vector2.Distance(player.transform.position, enemy.transform.position) <= 5f)
                    {
                        showTips(tutorialIndex);
                        tutorialIndex++;
                    }
                }
                break;
            case 2:
                if (!enemy)
                {
                    // Steps 2 and 3 wait for the dummy to be destroyed, show the next tip and
                    // spawn a new passive dummy 5 units left of the player. If that point is past
                    // leftLimit, the dummy goes 5 units right instead: player x 2 with leftLimit x
                    // 0 gives -3, too far left, so X becomes 7.
                    showTips(tutorialIndex);
                    GameObject p = Instantiate(EffectManager.Instance.Enemy_01);
                    float X = player.transform.position.x - 5f;
                    if (X < leftLimit.position.x)
                    {
                        X = player.transform.position.x + 5f;
                    }
                    p.transform.position = new Vector2(X, 1f);
                    enemy = p.GetComponent<E_Worker>();
                    enemy.attackChance = 0f;
                    enemy.moveChance = 0f;
                    enemy.maxHp = enemy.hp = 100;
                    tutorialIndex++;
                }
                break;
            case 3:
                if (!enemy)
                {
                    showTips(tutorialIndex);
                    GameObject p = Instantiate(EffectManager.Instance.Enemy_01);
                    float X = player.transform.position.x - 5f;
                    if (X<leftLimit.position.x)
                    {
                            X = player.transform.position.x + 5f;
                    }
                    p.transform.position = new Vector2(X, 1f);
                    enemy = p.GetComponent<E_Worker>();
                    enemy.attackChance = 0f;
                    enemy.moveChance = 0f;
                    enemy.maxHp = enemy.hp = 100;
                    tutorialIndex++;
                }
                break;
            case 4:
                if (!enemy)
                {
                    showTips(tutorialIndex);
                    GameObject p = Instantiate(EffectManager.Instance.Enemy_01);
                    float X = player.transform.position.x - 5f;
                    if (X < leftLimit.position.x)
                    {
                        X = player.transform.position.x + 5f;
                    }
                    p.transform.position = new Vector2(X, 1f);
                    enemy = p.GetComponent<E_Worker>();
                    // Step 4 stages a guard demonstration: this dummy may attack and move and
                    // BaseSkill is called on it. The player's controls are locked, the player is
                    // turned toward it, and any gun is switched away before the attack.
                    enemy.attackChance = 1f;
                    enemy.moveChance = 1f;
                    enemy.BaseSkill();
                    enemy.maxHp = enemy.hp = 100;
                    //發動防禦條件
                    enemy.roundX = Vector2.zero;
                    player.setAnim("Idle", true);
                    GameManager.Instance.setControlLock(true);
                    player.lookAtTarget(enemy.gameObject);
                    if (player.ThisWeapon == WeaponState.Gun)
                    {
                        player.switchGun();
                    }
                    // On "Attack_0" the callback forces the player's defence on. On "Stiff" it
                    // clears that forced defence and unlocks controls. It also unhooks itself so
                    // this runs once, and leaves the dummy attacking at a 0.04 chance.
                    enemy.OnAnim = (str) =>
                    {
                        if(str== "Attack_0")
                        {
                            player.isAlwaysPDEF = 1;
                            player.defence = true;
                            player.defencePressed = false;
                        }
                        if (str == "Stiff")
                        {
                            player.isAlwaysPDEF = 0;
                            player.defence = false;
                            enemy.OnAnim = null;
                            GameManager.Instance.setControlLock(false);
                            enemy.attackChance = 0.04f;
                            enemy.roundX = new Vector2(3f,0f);
                        }
                    };
                    tutorialIndex++;
                }
                break;
            case 5:
                if (!enemy)
                {
                    showTips(tutorialIndex);
                    // Step 5 waits for the attacking dummy to fall, shows the upgrade tip and
                    // zeroes the timer that step 6 accumulates.
                    tutorialTime = 0;
                    tutorialIndex++;
                }
                break;
            case 6:
                // Only unpaused frames add deltaTime, so the final tip appears three seconds of
                // play after the upgrade tip.
                if ((tutorialTime += Time.deltaTime) > 3f)
                {
                    showTips(tutorialIndex);
                    tutorialTime = 0f;
                    tutorialIndex++;
                }
                break;
            case 7:
                // The last step waits until the player is within 1.6 units horizontally of
                // rightLimit, then loads the story scene.
                if (Mathf.Abs(player.transform.position.x - rightLimit.position.x)>1.6f)
                {
                    return;
                }
                nextScene() ;
                break;
        }
    }

    void nextScene()
    {
        //存取分數
        HeroState.State.lastScore = HeroState.State.score;
        // Copying score into lastScore sets the baseline; the wave stage reports its stage score
        // as score minus lastScore.
        GameManager.Instance.GoLevel("Story_1", true, LoadMode.Smart, false);
    }
    void creatStaticStuff(GameObject _gameobject)
    {
        GameObject atk = Instantiate(_gameobject, new Vector3(Random.Range(GameManager.Instance.getCamLRUB().x, GameManager.Instance.getCamLRUB().y), 5f), Quaternion.identity);
        atk.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }
}
