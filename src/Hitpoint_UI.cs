/*
 * Drives one NGUI sprite that shows either a coloured HP bar or a single digit of a hit-point
 * number. The number can belong to the player in dungeon or menu scenes, the player in battle, or
 * the battle monster. The scene name held in LevelName picks the data source. Dungeon and
 * Character_Menu read string fields from the walking player's character manager, while Battle
 * reads integers from Character_Action. Callers either bind the character through SetComponent, or
 * call UpdateHPUI directly and let it find the player by object name on that first call. Each
 * digit sprite holds its own place index, so several instances side by side can spell out a number
 * of up to five digits.
 */
using UnityEngine;

public class Hitpoint_UI : MonoBehaviour
{
    
    /// <summary>
    /// Place within a five-place number: 0 is the ten-thousands place and 4 is the units place. In
    /// digit mode, values outside 0..4 leave the sprite untouched.
    /// </summary>
    public int digit;
    /// <summary>
    /// In digit mode, true shows current hit points and false shows the maximum taken from the
    /// status.
    /// </summary>
    public bool isCurrent;
    /// <summary>
    /// When true the sprite is a filled bar, and digit and isCurrent are ignored.
    /// </summary>
    public bool isHP_Bar;
    /// <summary>
    /// Reads the monster referenced by the battle Character_Action instead of the player.
    /// </summary>
    public bool isMonsterHP;

    private bool isGetPlayer;
    private UISprite sprite;
    private Character_Action Player;
    private Player_Moving PlayerDungeon;

    private TweenAlpha currentHpAlpha;
    private TweenColor currentHpColor;

    /// <summary>
    /// The number is kept as text so each place can be picked by its offset from the right end.
    /// </summary>
    private string CurrentHPString;
    private string StatHPString;
    /// <summary>
    /// Compared against "Dungeon", "Character_Menu" and "Battle". Any other value makes the player
    /// paths of UpdateHPUI do nothing.
    /// </summary>
    private string LevelName;

    // Use this for initialization
    void Start()
    {
        LevelName = GameSceneUtility.GetCurrentSceneName();
    }

    /// <summary>
    /// Binds the battle character and sets Battle mode whatever the actual scene is. The sprite is
    /// cached here because UpdateHPUI uses it directly.
    /// </summary>
    public void SetComponent(Character_Action newCharacter)
    {
        LevelName = "Battle";
        Player = newCharacter;
        sprite = GetComponent<UISprite>();
    }
    /// <summary>
    /// Dungeon counterpart: binds the walking player and selects the Dungeon data path, which
    /// Character_Menu shares.
    /// </summary>
    public void SetComponent(Player_Moving newCharacter)
    {
        LevelName = "Dungeon";
        PlayerDungeon = newCharacter;
        sprite = GetComponent<UISprite>();
    }

    /// <summary>
    /// Refreshes the sprite from current data, and nothing in this class calls it on its own, so it
    /// must be called whenever HP changes. If neither player reference is set yet, the final else
    /// branch resolves one and calls this method again.
    /// </summary>
    public void UpdateHPUI()
    {
        if (PlayerDungeon != null|| Player != null)
        {
            if (isHP_Bar)
            {
                if (!isMonsterHP)
                {
                    if (LevelName == "Dungeon" || LevelName == "Character_Menu")
                    {
                        // Dungeon data keeps HP as strings, so both values are parsed before
                        // dividing; for example "120" of "300" gives 0.4. The character read is
                        // the one at characterIndex in _playerList.
                        sprite.fillAmount = (float)int.Parse(PlayerDungeon.characterManager._playerList[PlayerDungeon.characterManager.characterIndex]._currentHitpoint) / (float)int.Parse(PlayerDungeon.characterManager._playerList[PlayerDungeon.characterManager.characterIndex]._status._hp);
                    }
                    else if (LevelName == "Battle")
                    {
                        // The float casts keep this from being integer division, which would give
                        // 0 for any HP below the maximum.
                        sprite.fillAmount = (float)Player.currentHitPoint / (float)Player.Stat_Hitpoint;
                    }
                }
                else
                {
                    // Monster bars always read through the battle Character_Action, whatever
                    // LevelName holds.
                    sprite.fillAmount = (float)Player.Monster.current_hitpoint / (float)Player.Monster.Hit_point;
                }


                // Stops any looping tween left by an earlier call, so a bar that has risen out of
                // the low bands no longer blinks or pulses. Only the looping tweens are stored, so
                // only they need stopping.
                if (currentHpAlpha != null)
                {
                    currentHpAlpha.enabled = false;
                    currentHpAlpha = null;
                }
                if(currentHpColor != null)
                {
                    currentHpColor.enabled = false;
                    currentHpColor = null;
                }

                // Colour bands by fill ratio. For example, 45 of 300 gives 0.15 and lands in the
                // blinking red band, while 60 of 300 gives 0.2 and pulses between yellow and
                // orange.
                if (sprite.fillAmount == 1)
                {
                    // A near-instant alpha tween back to 1 restores full opacity in case the blink
                    // left the sprite faded.
                    TweenAlpha.Begin(gameObject, 0.001f, 1).style = UITweener.Style.Once;
                    sprite.color = new Color(0f, 1f, 0.835f, 1f);
                }
                else if(sprite.fillAmount <= 0.99f && sprite.fillAmount >= 0.51f)
                {
                    TweenAlpha.Begin(gameObject, 0.001f, 1).style = UITweener.Style.Once;
                    sprite.color = new Color(0f, 1f, 0.5f, 1f);
                }
                else if (sprite.fillAmount <= 0.50f && sprite.fillAmount >= 0.31f)
                {
                    TweenAlpha.Begin(gameObject, 0.001f, 1).style = UITweener.Style.Once;
                    sprite.color = new Color(.858f, 1f, 0f, 1f);

                }
                else if (sprite.fillAmount <= 0.30f && sprite.fillAmount >= 0.16f)
                {
                    sprite.color = new Color(1f,0.831f,0, 1f);
                    // Kept in currentHpColor so the next update can stop this endless pulse.
                    currentHpColor = TweenColor.Begin(gameObject, 0.6f, new Color(1f, 0.5f, 0f, 1f));
                    currentHpColor.style = UITweener.Style.PingPong;
                }
                else if (sprite.fillAmount <= 0.15f)
                {
                    // Sets red directly and also retargets the object's colour tween to the same
                    // red, so any colour tween on the object ends on red.
                    sprite.color = new Color(1f, 0f,0f, 1f);
                    TweenColor.Begin(gameObject, 0.1f, new Color(1f, 0f, 0f, 1f)).style = UITweener.Style.Once;
                    // Alpha ping-pongs toward 0 every 0.1 s, which makes the bar blink. It is
                    // stored so the next update can stop it.
                    currentHpAlpha = TweenAlpha.Begin(gameObject, 0.1f, 0f);
                    currentHpAlpha.style = UITweener.Style.PingPong;

                }
            }
            else
            {
                if (!isCurrent)
                {
                    if (!isMonsterHP)
                    {
                        if (LevelName == "Dungeon" || LevelName == "Character_Menu")
                        {
                            // Dungeon data already holds this as a string, so it is used as is.
                            StatHPString = PlayerDungeon.characterManager._playerList[PlayerDungeon.characterManager.characterIndex]._status._hp;
                        }
                        else if (LevelName == "Battle")
                        {
                            StatHPString = Player.Stat_Hitpoint.ToString();
                        }
                    }
                    else
                    {
                        StatHPString = Player.Monster.Hit_point.ToString();
                    }

                    // Places are read by offset from the right. With "1250" (length 4), digit 1
                    // reads index 0 ('1'), digit 2 reads '2', digit 3 reads '5' and digit 4 reads
                    // '0', while digit 0 shows a dimmed zero.
                    int hp_length = StatHPString.Length;

                    if (digit == 0)
                    {
                        // The leading place lights only when the string has exactly five
                        // characters. A missing place shows "num_0" at 0.45 alpha as a faded
                        // leading zero.
                        if (StatHPString.Length == 5)
                        {
                            int s = hp_length - 5;
                            sprite.spriteName = "num_" + StatHPString[s];
                            sprite.alpha = 1f;
                        }
                        else
                        {
                            sprite.spriteName = "num_0";
                            sprite.alpha = 0.45f;
                        }
                    }
                    else if (digit == 1)
                    {
                        if (StatHPString.Length >= 4)
                        {
                            int s = hp_length - 4;
                            sprite.spriteName = "num_" + StatHPString[s];
                            sprite.alpha = 1f;
                        }
                        else
                        {
                            sprite.spriteName = "num_0";
                            sprite.alpha = 0.45f;
                        }
                    }
                    else if (digit == 2)
                    {
                        if (StatHPString.Length >= 3)
                        {
                            int s = hp_length - 3;
                            sprite.spriteName = "num_" + StatHPString[s];
                            sprite.alpha = 1f;
                        }
                        else
                        {
                            sprite.spriteName = "num_0";
                            sprite.alpha = 0.45f;
                        }
                    }
                    else if (digit == 3)
                    {
                        if (StatHPString.Length >= 2)
                        {
                            int s = hp_length - 2;
                            sprite.spriteName = "num_" + StatHPString[s];
                            sprite.alpha = 1f;
                        }
                        else
                        {
                            sprite.spriteName = "num_0";
                            sprite.alpha = 0.45f;
                        }
                    }
                    else if (digit == 4)
                    {
                        // Units place: any non-empty string lights it, so only an empty string
                        // falls through to the dimmed zero.
                        if (StatHPString.Length >= 1)
                        {
                            int s = hp_length - 1;
                            sprite.spriteName = "num_" + StatHPString[s];

                            sprite.alpha = 1f;
                        }
                        else
                        {
                            sprite.spriteName = "num_0";
                            sprite.alpha = 0.45f;
                        }
                    }
                }
                else
                {

                    // Same per-place logic as the maximum branch, applied to current hit points.
                    if (!isMonsterHP)
                    {
                        if (LevelName == "Dungeon" || LevelName == "Character_Menu")
                        {
                            CurrentHPString = PlayerDungeon.characterManager._playerList[PlayerDungeon.characterManager.characterIndex]._currentHitpoint.ToString();
                        }
                        else if (LevelName == "Battle")
                        {
                            CurrentHPString = Player.currentHitPoint.ToString();
                        }
                    }
                    else
                    {
                        CurrentHPString = Player.Monster.current_hitpoint.ToString();
                    }

                    int hp_length = CurrentHPString.Length;

                    if (digit == 0)
                    {
                        if (CurrentHPString.Length == 5)
                        {
                            int s = hp_length - 5;
                            sprite.spriteName = "num_" + CurrentHPString[s];
                            sprite.alpha = 1f;
                        }
                        else
                        {
                            sprite.spriteName = "num_0";
                            sprite.alpha = 0.45f;
                        }
                    }
                    else if (digit == 1)
                    {
                        if (CurrentHPString.Length >= 4)
                        {
                            int s = hp_length - 4;
                            sprite.spriteName = "num_" + CurrentHPString[s];
                            sprite.alpha = 1f;

                        }
                        else
                        {
                            sprite.spriteName = "num_0";
                            sprite.alpha = 0.45f;
                        }
                    }
                    else if (digit == 2)
                    {
                        if (CurrentHPString.Length >= 3)
                        {
                            int s = hp_length - 3;
                            sprite.spriteName = "num_" + CurrentHPString[s];
                            sprite.alpha = 1f;

                        }
                        else
                        {
                            sprite.spriteName = "num_0";
                            sprite.alpha = 0.45f;
                        }
                    }
                    else if (digit == 3)
                    {
                        if (CurrentHPString.Length >= 2)
                        {
                            int s = hp_length - 2;
                            sprite.spriteName = "num_" + CurrentHPString[s];
                            sprite.alpha = 1f;

                        }
                        else
                        {
                            sprite.spriteName = "num_0";
                            sprite.alpha = 0.45f;
                        }
                    }
                    else if (digit == 4)
                    {
                        if (CurrentHPString.Length >= 1)
                        {

                            int s = hp_length - 1;
                            sprite.spriteName = "num_" + CurrentHPString[s];
                            sprite.alpha = 1f;

                        }
                        else
                        {
                            sprite.spriteName = "num_0";
                            sprite.alpha = 0.45f;
                        }
                    }
                }
            }
        }
        else
        {
            // No character is bound yet, so the method re-reads the scene name, finds the player
            // by its object name and calls itself again. With the reference now set, that call
            // takes the drawing branch, so the recursion goes only one level deep.
            LevelName = GameSceneUtility.GetCurrentSceneName();
            if (LevelName == "Dungeon" || LevelName == "Character_Menu")
            {
                if (PlayerDungeon == null)
                {
                    PlayerDungeon = GameObject.Find("Player_Panel/Player").GetComponent<Player_Moving>();
                    sprite = GetComponent<UISprite>();
                    UpdateHPUI();
                }
            }
            else if (LevelName == "Battle")
            {
                if (Player == null)
                {
                    // MainCharacter is the name LoadCharacter gives the spawned battle player.
                    Player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
                    sprite = GetComponent<UISprite>();
                    UpdateHPUI();
                }
            }
        }
    }
}
