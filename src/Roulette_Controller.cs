/*
 * Runs a six-slot roulette that picks a status effect for the coming wave. Start caches the
 * managers and slot sprites and waits in the background for the main character. Setting_Effect
 * picks the list and winning slot, Setting_Sprite paints each slot and Start_Clock spins the wheel
 * so the winner stops at the reference angle. When the spin ends, Check_StatusEffect fades the
 * wheel, starts the wave and applies the effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Roulette_Controller : MonoBehaviour {

    private StatusEffectManager statusEffectManager;
    private AddBuff_Manual addBuffManager;
    private Character_Action player;
    private TowerOfChampion_Controller TOC;

    private UISprite[] slot_sprite;

    private int slot_index = 0;
    private int statusEffectId = 0;

	// Use this for initialization
	void Start () 
    {
        statusEffectManager = GameObject.Find("Game_System_Manager/StatusEffectManager").GetComponent<StatusEffectManager>();
        addBuffManager = GameObject.Find("Game_System_Manager").GetComponent<AddBuff_Manual>();
        TOC = GameObject.Find("UI/Camera").GetComponent<TowerOfChampion_Controller>();

        slot_sprite = new UISprite[6];

        for (int i = 1; i <= 6; i++)
        {
            // Slots are found by name under the parent, SlotEffect1/Slot1 to SlotEffect6/Slot6,
            // stored at indexes 0 to 5.
            slot_sprite[i - 1] = this.transform.parent.Find("SlotEffect" + i + "/Slot" + i).GetComponent<UISprite>();
        }       

        StartCoroutine(GetPlayerComponent());
	}

    IEnumerator GetPlayerComponent()
    {
        // The character may appear after this object, so the reference is taken only once it
        // exists; Check_StatusEffect depends on it.
        yield return new WaitUntil(() => GameObject.Find("MainCharacter") != null);

        player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
    }

    public void Setting_Effect(List<int> effectIdList, int selectedEffectId)
    {
        // In CLIENT mode, or with no saved mode, the passed list and selection are ignored: three
        // fixed ids each placed twice are used and the slot is drawn from 0 to 5.
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            effectIdList = new List<int>();
            effectIdList.Add(591123060);
            effectIdList.Add(151126010);
            effectIdList.Add(392123020);
            effectIdList.Add(591123060);
            effectIdList.Add(151126010);
            effectIdList.Add(392123020);

            slot_index = UnityEngine.Random.Range(0, 6);
            statusEffectId = effectIdList[slot_index];
        }
        else
        {            statusEffectId = selectedEffectId;            slot_index = effectIdList.FindIndex(x => x == statusEffectId);
        }

        Setting_Sprite(effectIdList);
    }

    private void Setting_Sprite (List<int> effectIdList)
    {
        // The list may hold at most six ids, one per slot sprite.
        for (int i = 0; i < effectIdList.Count; i++)
        {
            StatusEffect status = statusEffectManager._list.Find(x => x._id.Equals(effectIdList[i].ToString()));

            // The sign of the attribute value picks the icon suffix: "-10" gives _down, "10" gives
            // _up, "0" no suffix.
            if (int.Parse(status._atr_value) > 0)
            {
                slot_sprite[i].spriteName = "battle_status_" + status._type + "_up";
            }
            else if (int.Parse(status._atr_value) < 0)
            {
                slot_sprite[i].spriteName = "battle_status_" + status._type + "_down";
            }
            else
            {
                slot_sprite[i].spriteName = "battle_status_" + status._type;
            }
        }

        Start_Clock();
    }

    public void Start_Clock()
    {
        TweenAlpha.Begin(this.transform.parent.gameObject, 0.2f, 1f);
        TweenScale.Begin(this.transform.parent.gameObject, 0.2f, new Vector3(1,1,1));
        
        // Integer Random.Range excludes the upper bound, so the wheel makes 3, 4 or 5 full turns.
        int spin_round = UnityEngine.Random.Range(3, 6);

        float slot_move = (float)slot_index * 60;
        // Slots sit 60 degrees apart. E.g. slot 2, 4 turns, current z 30: 1440 - 120 - 30 = 1290,
        // ending at 1320, i.e. 240 or -120, so slot 2 lines up whatever the starting angle.
        float spin_degree = (spin_round * 360 - slot_move) - this.transform.localEulerAngles.z;

        // The factor is about 1/360 because iTween RotateBy measures whole turns;
        // Check_StatusEffect is called by name when the rotation completes.
        iTween.RotateBy(this.gameObject, iTween.Hash("z", spin_degree * 0.002778f, "speed", 1000, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "Check_StatusEffect"));
    }

    IEnumerator Check_StatusEffect()
    {
        TweenAlpha.Begin(this.transform.parent.gameObject, 0.2f, 0f);
        TweenScale.Begin(this.transform.parent.gameObject, 0.2f, new Vector3(1.1f, 1.1f, 1f));
        
        yield return new WaitForSeconds(0.2f);

        TOC.StartWave();

        yield return new WaitForSeconds(3.5f);
        // The effect is found again by its id, kept as a string in the manager's list.
        StatusEffect status = statusEffectManager._list.Find(x => x._id.Equals(statusEffectId.ToString()));

        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            if (status._duration_type == "once")
            {
                Instantiate(Resources.Load("Prefabs/Effect/Battle/Battle_HP_Restore", typeof(GameObject)), player.transform.position, Quaternion.identity);

                if (status._type == "hp")
                {
                    int restore_hp = 0;

                    if (status._atr_affect_type == "percent")
                    {
                        // Percent values scale the hitpoint stat: 20 with 500 hitpoints gives 100,
                        // passed to RegenHP as -100.
                        restore_hp = (int)(int.Parse(status._atr_value) * player.Stat_Hitpoint / 100f);
                    }
                    else
                    {
                        restore_hp = int.Parse(status._atr_value);
                    }

                    player.RegenHP((restore_hp * -1));
                }
            }
            else
            {
                addBuffManager.Add_BuffToPlayer(status._id, "normal", string.Empty, true, true);
            }
        }
        else
        {
            // Outside client mode a one-shot effect only shows the restore particle, and other
            // effects go through Add_BuffEffectToPlayer with the status object.
            if (status._duration_type == "once")
            {
                GameInstantiateUtility.CreateParticleEffectInBattle("Battle_HP_Restore", player.transform.position, Vector3.zero);
            }
            else
            {
                addBuffManager.Add_BuffEffectToPlayer(status);
            }
        }


    }
}
