/*
 * Keeps two separate pools of battle effect objects, one for normal battles and one for PvP, and
 * hands them out and takes them back by lower-cased effect name. Each public method except the two
 * count checks first writes the chosen EffectType into the shared effectType field. The private
 * Select helpers read that field to pick one pool's list, name index, state list, hand-out records
 * and parent transform, so effectType must be set before any helper runs. CreateEffectPool fills a
 * pool up front from Resources, either instantiating hidden copies under the pool parent or
 * loading prefab assets as they are, depending on the job and the learned skills.
 * GetEffectFromPool and ReturnEffectToPool then move instances between handed out and free by
 * updating the state list and the hand-out records. ClearEffectPool destroys the parented entries
 * and empties all four collections of one pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Game_ResourcePool_Manager : MonoBehaviour
{
    /// <summary>
    /// Picks which of the two pool sets and parent transforms the Select helpers return.
    /// </summary>
    public enum EffectType
    {
        characterBattleEffect = 0,
        pvpCharacterBattleEffect = 1,
    }

    /// <summary>
    /// Shared selector read by every Select helper. The public methods overwrite it on each call,
    /// so after a call it holds the type of the last pool touched.
    /// </summary>
    public EffectType effectType;
    /// <summary>
    /// Parent that pooled instances are placed under when they are created or returned.
    /// </summary>
    public Transform characterBattleEffectParent;
    public Transform pvpCharacterBattleEffectParent;

    /// <summary>
    /// Pool contents in creation order. A position in this list is the key shared by the state
    /// list, the name index and the hand-out records, so entries are only appended here and are
    /// removed only all at once by ClearEffectPool.
    /// </summary>
    public List<GameObject> _characterBattleEffectPool;
    public List<GameObject> _pvpCharacterBattleEffectPool;

    /// <summary>
    /// Each entry is a one-pair dictionary of lower-cased name to pool position, added once per
    /// hand-out. A return removes the entry whose name matches and whose position holds the
    /// returned object.
    /// </summary>
    List<Dictionary<string, int>> _characterBattleEffectPoolUsedIndex;
    List<Dictionary<string, int>> _pvpCharacterBattleEffectPoolUsedIndex;

    /// <summary>
    /// Maps a lower-cased effect name to every position in the matching pool list that holds that
    /// effect. A name has several positions when it was instantiated more than once.
    /// </summary>
    Dictionary<string, List<int>> _characterBattleEffectPoolIndex;
    Dictionary<string, List<int>> _pvpCharacterBattleEffectPoolIndex;

    /// <summary>
    /// One state per pool position: -1 for a loaded prefab asset, 0 for a free hidden instance and
    /// 1 for an instance handed out by GetEffectFromPool. It is appended and cleared in step with
    /// the pool list, so both have the same count.
    /// </summary>
    public List<int> _characterBattleEffectPoolActive;
    public List<int> _pvpCharacterBattleEffectPoolActive;

    /// <summary>
    /// Builds empty collections for both pools. The private index dictionaries and hand-out records
    /// are only assigned here, so a call that reaches them before Start finds null.
    /// </summary>
    void Start()
    {
        // Keeps the pools alive across scene loads until ClearEffectPool empties them.
        DontDestroyOnLoad(gameObject);

        _characterBattleEffectPool = new List<GameObject>();
        _characterBattleEffectPoolIndex = new Dictionary<string, List<int>>();
        _characterBattleEffectPoolActive = new List<int>();
        _characterBattleEffectPoolUsedIndex = new List<Dictionary<string, int>>();

        _pvpCharacterBattleEffectPool = new List<GameObject>();
        _pvpCharacterBattleEffectPoolIndex = new Dictionary<string, List<int>>();
        _pvpCharacterBattleEffectPoolActive = new List<int>();
        _pvpCharacterBattleEffectPoolUsedIndex = new List<Dictionary<string, int>>();
    }


    /// <summary>
    /// Gives true when the PvP pool list is null or holds no entries, and false once anything,
    /// asset or instance, has been added.
    /// </summary>
    public bool CheckPvpCharacterEffectPoolIsEmpty()
    {
        bool isEmpty = true;
        if (_pvpCharacterBattleEffectPool != null)
        {
            if (_pvpCharacterBattleEffectPool.Count > 0)
            {
                isEmpty = false;
            }
        }
        return isEmpty;
    }

    /// <summary>
    /// Counts all entries of the chosen pool, loaded assets and instances alike, free or handed
    /// out; any other type gives 0. It reads the lists directly and leaves effectType unchanged.
    /// </summary>
    public int GetEffectListCountByType(EffectType chooseType)
    {
        int effectCount = 0;
        if (chooseType == EffectType.characterBattleEffect)
        {
            effectCount = _characterBattleEffectPool.Count;
        }
        else if (chooseType == EffectType.pvpCharacterBattleEffect)
        {
            effectCount = _pvpCharacterBattleEffectPool.Count;
        }

        return effectCount;
    }

    /// <summary>
    /// Each object goes through ReturnEffectToPool on its own, so null entries are skipped and each
    /// one needs its own hand-out record to be marked free.
    /// </summary>
    public void ReturnEffectListToPool(List<GameObject> returnEffectList, EffectType chooseType)
    {
        foreach (GameObject effect in returnEffectList)
        {
            ReturnEffectToPool(effect, chooseType);
        }
    }

    /// <summary>
    /// Moves an object under the pool parent at the local origin and hides it. Its state goes back
    /// to free only when a hand-out record for this exact object is found; with no record the
    /// object is still moved and hidden, but no state changes. A destroyed object compares equal to
    /// null in Unity and is skipped.
    /// </summary>
    public void ReturnEffectToPool(GameObject returnEffect, EffectType chooseType)
    {
        if (returnEffect != null)
        {
            effectType = chooseType;

            Transform parent = SelectEffectPoolParent();
            List<GameObject> effectList = SelectEffectPoolList();
            Dictionary<string, List<int>> effectIndexList = SelectEffectPoolIndexList();
            List<int> effectActiveList = SelectEffectPoolActiveList();
            List<Dictionary<string, int>> usedEffectIndex = SelectEffectPoolUsedIndex();

            // Looks the record up by the object's name and position. This only works because pooled
            // instances were renamed to their lower-cased effect name when created.
            int usedEffectIndexResult = GetUsedEffectIndexByUsedIndexList(usedEffectIndex, effectList, returnEffect);
            if (usedEffectIndexResult != -1)
            {
                // State 0 makes the position eligible for the selector again on the next
                // GetEffectFromPool for this name.
                effectActiveList[usedEffectIndexResult] = 0;
            }

            returnEffect.transform.parent = parent;
            returnEffect.transform.localPosition = Vector3.zero;
            returnEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the pool entry for a name without marking it or recording a hand-out. The selector
    /// accepts entries in state -1 or 0, so for a name created by LoadEffectAsset the loaded prefab
    /// asset itself comes back, not a scene instance. When the name is absent, the asset is loaded
    /// from Prefabs/Effect plus path and name and added in state -1.
    /// </summary>
    public GameObject GetEffectAssetFromPool(string path, string effectName, EffectType chooseType)
    {
        effectType = chooseType;

        GameObject returnGameObject = null;
        List<GameObject> effectList = SelectEffectPoolList();
        Dictionary<string, List<int>> effectIndexList = SelectEffectPoolIndexList();
        List<int> effectActiveList = SelectEffectPoolActiveList();

        if (effectIndexList.ContainsKey(effectName.ToLower()))
        {

            int effectIndex = GetEffectIndexByIndexList(effectIndexList[effectName.ToLower()], effectActiveList, 0);
            if (effectIndex != -1)
            {
                returnGameObject = effectList[effectIndex];
            }
        }

        if (returnGameObject == null)
        {
            Debug.Log(effectName + " not in pool " + chooseType.ToString());
            effectType = chooseType;
            // The asset is added with Dictionary.Add, so this path only works for a name that is
            // not yet in the index.
            returnGameObject = LoadEffectAsset(path, effectName);
        }

        return returnGameObject;
    }

    /// <summary>
    /// Hands out an instance, marks it in use and records the hand-out. If no free entry exists for
    /// the name, one is instantiated and appended.
    /// </summary>
    public GameObject GetEffectFromPool(string path, string effectName, EffectType chooseType)
    {
        effectType = chooseType;

        GameObject returnGameObject = null;
        List<GameObject> effectList = SelectEffectPoolList();
        Dictionary<string, List<int>> effectIndexList = SelectEffectPoolIndexList();
        List<int> effectActiveList = SelectEffectPoolActiveList();
        List<Dictionary<string, int>> usedEffectIndex = SelectEffectPoolUsedIndex();

        int effectIndex = 0;
        if (effectIndexList.ContainsKey(effectName.ToLower()))
        {
            // With a single entry, the selector returns that entry even when it is already handed
            // out. A handed-out entry is skipped here so a new instance is made instead.
            effectIndex = GetEffectIndexByIndexList(effectIndexList[effectName.ToLower()], effectActiveList, 0);
            // The same check covers several positions that are all handed out: the selector then
            // falls back to the first position, whose state is 1, and a new instance is made.
            if (effectIndex != -1 && effectActiveList[effectIndex] != 1)
            {
                returnGameObject = effectList[effectIndex];
            }
        }

        if (returnGameObject == null)
        {
            Debug.Log(effectName + " not in pool " + chooseType.ToString());
            effectType = chooseType;
            returnGameObject = InstantiateEffect(path, effectName);
            // InstantiateEffect appends the new object, so it sits at the last position; with 12
            // entries before the call it lands at 11 + 1 = 12. The state 0 it was given is
            // overwritten to 1 just below.
            effectIndex = effectList.Count - 1;
        }

        effectActiveList[effectIndex] = 1;
        // One record per hand-out, so a return needs a matching record. The name is lower-cased to
        // match the instance name that ReturnEffectToPool searches by.
        usedEffectIndex.Add(new Dictionary<string, int>() { { effectName.ToLower(), effectIndex } });

        // Children are switched on before the root, so the instance shows with its whole hierarchy
        // once the root is activated.
        SetActiveAllChildren(returnGameObject.transform, true);

        returnGameObject.SetActive(true);
        return returnGameObject;
    }

    /// <summary>
    /// Walks every descendant depth first and sets each one's own active flag, calling SetActive
    /// only where the flag differs from the value.
    /// </summary>
    void SetActiveAllChildren(Transform transform, bool value)
    {
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf != value)
            {
                child.gameObject.SetActive(value);
            }

            SetActiveAllChildren(child, value);
        }
    }

    /// <summary>
    /// Destroys the chosen pool's entries that have a parent, then empties its list, name index,
    /// state list and hand-out records, so positions start again at 0. A loaded prefab asset is a
    /// root with no parent, so it is only dropped from the lists, after which
    /// Resources.UnloadUnusedAssets can release assets nothing references any more.
    /// </summary>
    public void ClearEffectPool(EffectType chooseType)
    {
        Debug.Log("Clear Effect Pool");
        effectType = chooseType;

        List<GameObject> effectList = SelectEffectPoolList();
        Dictionary<string, List<int>> effectIndexList = SelectEffectPoolIndexList();
        List<int> effectActiveList = SelectEffectPoolActiveList();
        List<Dictionary<string, int>> usedEffectIndex = SelectEffectPoolUsedIndex();

        foreach (GameObject effect in effectList)
        {
            if (effect != null && effect.transform.parent != null)
            {
                Destroy(effect);
            }
        }

        // All four collections are cleared together to keep positions in step. Because the
        // hand-out records go too, a later return of an object from before the clear finds no
        // record.
        effectList.Clear();
        effectIndexList.Clear();
        effectActiveList.Clear();
        usedEffectIndex.Clear();

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Fills the chosen pool for one character: the effects every job uses first, then the set for
    /// the lower-cased job name; a job outside the four names gets only the shared effects. Loaded
    /// names go in through Dictionary.Add, so calling this twice on a pool without ClearEffectPool
    /// in between throws at the first repeated loaded name.
    /// </summary>
    public void CreateEffectPool(PlayerCharacter characterData, EffectType chooseType)
    {
        Debug.Log("Create Effect Pool");
        effectType = chooseType;

        string job = characterData._job.ToLower();

        CreateAllJobEffect(characterData);

        if (job == "warrior")
        {
            CreateWarriorEffect(characterData);
        }
        else if (job == "mage")
        {
            CreateMageEffect(characterData);
        }
        else if (job == "thief")
        {
            CreateThiefEffect(characterData);
        }
        else if (job == "ranger")
        {
            CreateRangerEffect(characterData);
        }
    }

    /// <summary>
    /// Resources.Load looks the path up relative to a Resources folder and gives null when no
    /// GameObject is found there.
    /// </summary>
    GameObject LoadObject(string path)
    {
        GameObject obj = (GameObject)Resources.Load(path, typeof(GameObject));

        return obj;
    }

    /// <summary>
    /// Adds the prefab asset itself, not an instance, to the pool in state -1 and gives its name a
    /// one-position entry in the index. Since the index uses Dictionary.Add, a name already
    /// present, whether loaded or instantiated, makes this throw. The asset is renamed to the
    /// lower-cased name to match its index key.
    /// </summary>
    GameObject LoadEffectAssetObject(string path, string effectName)
    {
        List<GameObject> effectList = SelectEffectPoolList();
        Dictionary<string, List<int>> effectIndexList = SelectEffectPoolIndexList();
        Transform parent = SelectEffectPoolParent();
        List<int> effectActiveList = SelectEffectPoolActiveList();

        GameObject effect = LoadObject(path);
        // The state and the object are appended together so both lists keep the same positions.
        effectActiveList.Add(-1);
        effectList.Add(effect);

        effectIndexList.Add(effectName.ToLower(), new List<int>() { effectList.Count - 1 });
        effect.name = effectName.ToLower();

        return effect;
    }

    /// <summary>
    /// Builds the Resources path under Prefabs/Effect: path Mage/Skill and name Mage_SkillA give
    /// Prefabs/Effect/Mage/Skill/Mage_SkillA, indexed as mage_skilla.
    /// </summary>
    GameObject LoadEffectAsset(string path, string effectName)
    {
        return LoadEffectAssetObject("Prefabs/Effect/" + path + "/" + effectName, effectName);
    }

    /// <summary>
    /// Same as LoadEffectAsset but rooted at Prefabs, so path Battle and name HealthSphere give
    /// Prefabs/Battle/HealthSphere.
    /// </summary>
    GameObject LoadEffectAssetWithExtraPath(string path, string effectName)
    {
        return LoadEffectAssetObject("Prefabs/" + path + "/" + effectName, effectName);
    }

    /// <summary>
    /// Creates a hidden copy of the prefab at Prefabs/Effect plus path and name, appends it in
    /// state 0 and adds its position to the name's index entry, creating the entry for the first
    /// copy. Unlike the load path, repeated names are allowed and grow the entry.
    /// </summary>
    GameObject InstantiateEffect(string path, string effectName)
    {
        List<GameObject> effectList = SelectEffectPoolList();
        Dictionary<string, List<int>> effectIndexList = SelectEffectPoolIndexList();
        Transform parent = SelectEffectPoolParent();
        List<int> effectActiveList = SelectEffectPoolActiveList();

        GameObject effect = Instantiate(LoadObject("Prefabs/Effect/" + path + "/" + effectName));


        effectActiveList.Add(0);
        effectList.Add(effect);

        if (!effectIndexList.ContainsKey(effectName.ToLower()))
        {
            effectIndexList.Add(effectName.ToLower(), new List<int>() { effectList.Count - 1 });
        }
        else
        {
            List<int> checkList = effectIndexList[effectName.ToLower()];
            checkList.Add(effectList.Count - 1);
        }

        // Instantiate names the copy after the prefab with (Clone) appended. Renaming it to the
        // lower-cased effect name lets ReturnEffectToPool find its hand-out record by name.
        effect.name = effectName.ToLower();
        effect.transform.parent = parent;
        effect.transform.localPosition = Vector3.zero;

        effect.SetActive(false);

        return effect;
    }

    /// <summary>
    /// Picks a position from a name's index entry. With one position it returns that position
    /// without checking its state. With more, it scans all of them and keeps the last whose state
    /// equals checkValue or is -1, falling back to the first position when none matches. Example:
    /// positions 3, 7, 9 with states 1, 0, 0 and checkValue 0 give 9; states 1, 1, 1 give 3.
    /// </summary>
    int GetEffectIndexByIndexList(List<int> checkList, List<int> activeList, int checkValue)
    {
        int index = checkList[0];

        if (checkList.Count > 1)
        {
            foreach (int value in checkList)
            {
                if (activeList[value] == checkValue || activeList[value] == -1)
                {
                    index = value;
                }
            }
        }

        return index;
    }

    /// <summary>
    /// Removes the matched record so that each hand-out can be returned only once. It returns -1
    /// when no record has the name and the object.
    /// </summary>
    int GetUsedEffectIndexByUsedIndexList(List<Dictionary<string, int>> usedIndexList, List<GameObject> effectList, GameObject usedEffect)
    {
        string effectName = usedEffect.name;
        // The name alone is not enough because copies share a name; the position check ties the
        // record to this exact object. Example: records manaimpact at 4 and manaimpact at 5,
        // returning the object at position 5 skips the first record because position 4 holds
        // another copy. FindIndex takes the first match.
        int dicIndex = usedIndexList.FindIndex(x => x.ContainsKey(effectName) && effectList[x[effectName]] == usedEffect);
        int effectIndex = -1;
        if (dicIndex != -1)
        {
            effectIndex = usedIndexList[dicIndex][effectName];
            usedIndexList.RemoveAt(dicIndex);
        }
        else
        {
            Debug.Log("Cannot find used index");
        }
        return effectIndex;
    }

    /// <summary>
    /// These five helpers branch on effectType the same way. For a value outside the enum they
    /// return new empty collections that are not stored, so anything written to them is lost, and
    /// the parent helper returns null.
    /// </summary>
    List<GameObject> SelectEffectPoolList()
    {
        if (effectType == EffectType.characterBattleEffect)
        {
            return _characterBattleEffectPool;
        }
        else if (effectType == EffectType.pvpCharacterBattleEffect)
        {
            return _pvpCharacterBattleEffectPool;
        }

        return new List<GameObject>();
    }

    Dictionary<string, List<int>> SelectEffectPoolIndexList()
    {
        if (effectType == EffectType.characterBattleEffect)
        {
            return _characterBattleEffectPoolIndex;
        }
        else if (effectType == EffectType.pvpCharacterBattleEffect)
        {
            return _pvpCharacterBattleEffectPoolIndex;
        }

        return new Dictionary<string, List<int>>();
    }

    Transform SelectEffectPoolParent()
    {
        if (effectType == EffectType.characterBattleEffect)
        {
            return characterBattleEffectParent;
        }
        else if (effectType == EffectType.pvpCharacterBattleEffect)
        {
            return pvpCharacterBattleEffectParent;
        }

        return null;
    }

    List<int> SelectEffectPoolActiveList()
    {
        if (effectType == EffectType.characterBattleEffect)
        {
            return _characterBattleEffectPoolActive;
        }
        else if (effectType == EffectType.pvpCharacterBattleEffect)
        {
            return _pvpCharacterBattleEffectPoolActive;
        }

        return new List<int>();
    }

    List<Dictionary<string, int>> SelectEffectPoolUsedIndex()
    {
        if (effectType == EffectType.characterBattleEffect)
        {
            return _characterBattleEffectPoolUsedIndex;
        }
        else if (effectType == EffectType.pvpCharacterBattleEffect)
        {
            return _pvpCharacterBattleEffectPoolUsedIndex;
        }

        return new List<Dictionary<string, int>>();
    }

    /// <summary>
    /// Loads one asset per element by replacing the [E] placeholder, in the order water, earth,
    /// wind, fire, dark, light. Replace is case-sensitive, so a name without exactly [E] loads the
    /// same name six times, and the second load throws on the duplicate key.
    /// </summary>
    void LoadEffectAssetWithAllElement(string path, string effectName)
    {
        LoadEffectAsset(path, effectName.Replace("[E]", "water"));
        LoadEffectAsset(path, effectName.Replace("[E]", "earth"));
        LoadEffectAsset(path, effectName.Replace("[E]", "wind"));
        LoadEffectAsset(path, effectName.Replace("[E]", "fire"));
        LoadEffectAsset(path, effectName.Replace("[E]", "dark"));
        LoadEffectAsset(path, effectName.Replace("[E]", "light"));
    }

    /// <summary>
    /// Makes one hidden copy per element name; a name without the placeholder yields six copies of
    /// one effect instead.
    /// </summary>
    void InstantiateEffectWithAllElement(string path, string effectName)
    {
        InstantiateEffect(path, effectName.Replace("[E]", "water"));
        InstantiateEffect(path, effectName.Replace("[E]", "earth"));
        InstantiateEffect(path, effectName.Replace("[E]", "wind"));
        InstantiateEffect(path, effectName.Replace("[E]", "fire"));
        InstantiateEffect(path, effectName.Replace("[E]", "dark"));
        InstantiateEffect(path, effectName.Replace("[E]", "light"));
    }

    /// <summary>
    /// Makes amount copies for each of the six element names, so amount 2 gives 12 new pool
    /// entries.
    /// </summary>
    void InstantiateEffectWithAllElementAndAmount(string path, string effectName, int amount)
    {
        InstantiateEffectWithAmount(path, effectName.Replace("[E]", "water"), amount);
        InstantiateEffectWithAmount(path, effectName.Replace("[E]", "earth"), amount);
        InstantiateEffectWithAmount(path, effectName.Replace("[E]", "wind"), amount);
        InstantiateEffectWithAmount(path, effectName.Replace("[E]", "fire"), amount);
        InstantiateEffectWithAmount(path, effectName.Replace("[E]", "dark"), amount);
        InstantiateEffectWithAmount(path, effectName.Replace("[E]", "light"), amount);
    }

    /// <summary>
    /// Counts from 1 to amount inclusive, so amount 0 or less makes no copies.
    /// </summary>
    void InstantiateEffectWithAmount(string path, string effectName, int amount)
    {
        for(int i=1;i<=amount;i++)
        {
            InstantiateEffect(path, effectName);
        }
    }

    /// <summary>
    /// Shared effects: one hidden copy from Prefabs/Effect/Battle, the rest loaded as assets from
    /// Prefabs/Battle or Prefabs/Effect through the extra-path loader.
    /// </summary>
    void CreateAllJobEffect(PlayerCharacter characterData)
    {
        InstantiateEffect("Battle", "Critical_Flash");
        LoadEffectAssetWithExtraPath("Battle", "HealthSphere");
        LoadEffectAssetWithExtraPath("Battle", "ManaSphere");
        LoadEffectAssetWithExtraPath("Effect", "Gethit_Claw");
        LoadEffectAssetWithExtraPath("Effect", "Gethit_Slash");
        LoadEffectAssetWithExtraPath("Effect", "Gethit_Blunt");
        LoadEffectAssetWithExtraPath("Battle", "ComboName");
        LoadEffectAssetWithExtraPath("Battle", "Attack_Notification");
    }

    /// <summary>
    /// Each check asks whether the character has learned a skill with that group id, since
    /// List.Find returns null when none matches. In this method the 31xx groups get hidden
    /// instances and the 21xx groups get loaded assets.
    /// </summary>
    void CreateWarriorEffect(PlayerCharacter characterData)
    {
        // One copy per element for both the attack and the hit effect, twelve instances in all.
        InstantiateEffectWithAllElement("Warrior/Attack", "warrior_atk_[E]");
        InstantiateEffectWithAllElement("Warrior/Attack", "warrior_atk_hit_[E]");

        if (characterData._learnSkillList.Find(x => x._group_id == "3101") != null)
        {
            InstantiateEffect("Warrior/Combo", "DashingAttack");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "3102") != null)
        {
            InstantiateEffect("Warrior/Combo", "ImpenetrableWall_combobuff");
            InstantiateEffect("Warrior/Combo", "ImpenetrableWall_Block");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "3103") != null)
        {
            InstantiateEffectWithAllElement("Warrior/Combo", "Titan_Slash_[E]_Charge");
            InstantiateEffectWithAllElement("Warrior/Combo", "Titan_Slash_[E]_Wave");
            InstantiateEffectWithAllElement("Warrior/Combo", "Titan_Slash_[E]_Impact");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "3104") != null)
        {
            InstantiateEffect("Warrior/Combo", "BraveSacrifice");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "3105") != null)
        {
            InstantiateEffect("Warrior/Combo", "RagingBull_combobuff");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "2101") != null)
        {
            LoadEffectAsset("Warrior/Skill", "Warrior_SkillA_Shield");
            LoadEffectAsset("Warrior/Skill", "Warrior_SkillA_Environ");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "2102") != null)
        {
            LoadEffectAsset("Warrior/Skill", "Warrior_SkillB_Environ");
            LoadEffectAsset("Warrior/Skill", "Warrior_SkillB_Shot");
            LoadEffectAsset("Warrior/Skill", "Warrior_SkillB_Sword");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "2103") != null)
        {
            LoadEffectAsset("Warrior/Skill", "Warrior_SkillC");
            LoadEffectAsset("Warrior/Skill", "Warrior_SkillC_Sword");
        }
    }

    /// <summary>
    /// Copies add up per name: water_explosive gets one here and two from the element loop, three
    /// in all, and earth_explosive_Critical likewise ends with three, while the other element names
    /// get two each.
    /// </summary>
    void CreateMageEffect(PlayerCharacter characterData)
    {
        InstantiateEffect("Mage", "Mage_Block");
        InstantiateEffect("Mage/Attack", "water_explosive");
        InstantiateEffectWithAllElementAndAmount("Mage/Attack", "[E]_explosive",2);
        InstantiateEffectWithAllElementAndAmount("Mage/Attack", "[E]_explosive_Critical", 2);
        InstantiateEffect("Mage/Attack", "earth_explosive_Critical");

        if (characterData._learnSkillList.Find(x => x._group_id == "3201") != null)
        {
            InstantiateEffectWithAmount("Mage/Combo", "ManaImpact", 2);
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "3202") != null)
        {
            InstantiateEffect("Mage/Combo", "ManaShield_Weapon");
            InstantiateEffect("Mage/Combo", "ManaShield_combobuff");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "3203") != null)
        {
            InstantiateEffectWithAllElement("Mage/Combo", "ElementalBlast_[E]");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "3204") != null)
        {
            InstantiateEffect("Mage/Combo", "DarkRitual_Cast");
            InstantiateEffectWithAmount("Mage/Combo", "DarkRitual_Target", 2);
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "3205") != null)
        {
            // Six copies of one buff name, so six can be handed out at the same time before
            // GetEffectFromPool has to instantiate a seventh.
            InstantiateEffectWithAmount("Mage/Combo", "AmplifyDamage_combobuff", 6);
            InstantiateEffect("Mage/Combo", "AmplifyDamage_Weapon");
        }

        if (characterData._learnSkillList.Find(x => x._group_id == "2201") != null)
        {
            LoadEffectAsset("Mage/Skill", "Mage_SkillA");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "2202") != null)
        {
            LoadEffectAsset("Mage/Skill", "Mage_SkillB");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "2203") != null)
        {
            LoadEffectAsset("Mage/Skill", "Mage_SkillC");
            LoadEffectAsset("Mage/Skill", "Meteor_Camera");
        }
    }

    /// <summary>
    /// Several names here are built from the lower-cased _gender value, so the Resources path
    /// depends on it.
    /// </summary>
    void CreateThiefEffect(PlayerCharacter characterData)
    {
        // Two copies per element of the base attack. Group 3301 adds four more per element under
        // the name with _1 appended, which is a separate index entry.
        InstantiateEffectWithAllElementAndAmount("Thief/Attack", "Thief_atk_[E]",2);

        if (characterData._learnSkillList.Find(x => x._group_id == "3301") != null)
        {
            InstantiateEffectWithAllElementAndAmount("Thief/Attack", "Thief_atk_[E]_1", 4);
            InstantiateEffectWithAllElement("Thief/Combo", "BladeDance_Start_[E]");
            InstantiateEffectWithAllElement("Thief/Combo", "BladeDance_End_[E]");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "3302") != null)
        {
            InstantiateEffect("Thief/Combo", "Concentration_combobuff");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "3303") != null)
        {
            InstantiateEffect("Thief/Combo", "Venom_Dart_Smoke");
            InstantiateEffect("Thief/Combo", "Venom_Dart_Throw");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "3304") != null)
        {
            InstantiateEffectWithAmount("Thief/Combo", "ArmorPierce_"+ characterData._gender.ToLower() +"_Cast",2);
            InstantiateEffectWithAmount("Thief/Combo", "ArmorPierce_Target", 2);
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "3305") != null)
        {
            // Any gender value other than male, after lower-casing, loads the female variant.
            if (characterData._gender.ToLower() == "male")
            {
                LoadEffectAsset("Thief/Combo", "ShadowStep_Male");
            }
            else
            {
                LoadEffectAsset("Thief/Combo", "ShadowStep_Female");
            }
            LoadEffectAsset("Thief/Combo", "ShadowStep_Attack");
        }
        
        if (characterData._learnSkillList.Find(x => x._group_id == "2301") != null)
        {
            LoadEffectAsset("Thief/Skill", "Thief_" + characterData._gender.ToLower() + "_SkillA_ShadeA");
            LoadEffectAsset("Thief/Skill", "Thief_" + characterData._gender.ToLower() + "_SkillA_ShadeB");
            LoadEffectAsset("Thief/Skill", "Thief_SkillA_Environ");
            LoadEffectAsset("Thief/Skill", "Thief_SkillA_Shadow");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "2302") != null)
        {
            LoadEffectAsset("Thief/Skill", "BladeBluster");
            LoadEffectAsset("Thief/Skill", "BladeBluster_Blade");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "2303") != null)
        {
            LoadEffectAsset("Thief/Skill", "Thief_" + characterData._gender.ToLower() + "_SkillC_ShadeA");
            LoadEffectAsset("Thief/Skill", "Thief_" + characterData._gender.ToLower() + "_SkillC_ShadeB");
            LoadEffectAsset("Thief/Skill", "Thief_" + characterData._gender.ToLower() + "_SkillC_ShadeC");
            LoadEffectAsset("Thief/Skill", "Thief_" + characterData._gender.ToLower() + "_SkillC_ShadeD");
            LoadEffectAsset("Thief/Skill", "Thief_SkillC_Environ");
            LoadEffectAsset("Thief/Skill", "Thief_SkillC_Shadow");
        }
    }

    /// <summary>
    /// Group 3401 and the 24xx groups load assets; the other 34xx groups make hidden copies.
    /// </summary>
    void CreateRangerEffect(PlayerCharacter characterData)
    {
        InstantiateEffectWithAllElement("Ranger/Attack", "Ranger_arrow_[E]");
        InstantiateEffectWithAllElement("Ranger/Attack", "Ranger_hit_[E]");

        if (characterData._learnSkillList.Find(x => x._group_id == "3401") != null)
        {
            LoadEffectAsset("Ranger/Combo", "DeadlyCrop_All");
            LoadEffectAsset("Ranger/Combo", "DeadlyCrop_Target");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "3402") != null)
        {
            // Two wind copies but one point buff, so a second point buff handed out while the
            // first is still out is instantiated on demand.
            InstantiateEffectWithAmount("Ranger/Combo", "HealingWind_Wind",2);
            InstantiateEffect("Ranger/Combo", "HealingWind_Point_combobuff");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "3403") != null)
        {
            InstantiateEffect("Ranger/Combo", "SkyShooter_UP");
            InstantiateEffect("Ranger/Combo", "SkyShooter_DOWN");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "3404") != null)
        {
            InstantiateEffectWithAllElement("Ranger/Combo", "ElementFury_[E]_combobuff");
            InstantiateEffectWithAllElement("Ranger/Combo", "ElementOath_[E]_combobuff");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "3405") != null)
        {
            InstantiateEffect("Ranger/Combo", "Empower_Arrow_Charging");
            InstantiateEffect("Ranger/Combo", "Empower_Arrow_Explode");
            InstantiateEffect("Ranger/Combo", "Empower_Arrow_Shot");
        }

        if (characterData._learnSkillList.Find(x => x._group_id == "2401") != null)
        {
            LoadEffectAsset("Ranger/Skill", "Ranger_Arrow");
            LoadEffectAsset("Ranger/Skill", "Ranger_Skill_A_Bomb_1");
            LoadEffectAsset("Ranger/Skill", "Ranger_Skill_A_Bomb_2");
            LoadEffectAsset("Ranger/Skill", "Ranger_Skill_A_Bomb_Bag");
            LoadEffectAsset("Ranger/Skill", "Ranger_Skill_A_Environ_1");
            LoadEffectAsset("Ranger/Skill", "Ranger_Skill_A_Environ_2");
            LoadEffectAsset("Ranger/Skill", "Ranger_Skill_A_Hoowk");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "2402") != null)
        {
            LoadEffectAsset("Ranger/Skill", "Ranger_SkillB_B_explode");
            LoadEffectAsset("Ranger/Skill", "Ranger_SkillB_B_poison");
            LoadEffectAsset("Ranger/Skill", "Ranger_SkillB_A_explode1");
            LoadEffectAsset("Ranger/Skill", "Ranger_SkillB_A_explode2");
            LoadEffectAsset("Ranger/Skill", "Ranger_SkillB_A_potion");
        }
        if (characterData._learnSkillList.Find(x => x._group_id == "2403") != null)
        {
            LoadEffectAsset("Ranger/Skill", "Ranger_SkillC");
        }
    }
}
