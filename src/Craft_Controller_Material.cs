/*
 * Fills a three-slot crafting plate with one icon, name and have/need count per ingredient, a buy
 * button where a missing ingredient is sold in the material shop, and the result icon once all
 * shown ingredients are available. SetupMaterial, SetupSphere, SetupAlchemyMaterial and ClearPlate
 * first call GetAllComponent, which finds the scene references once. All of them drive the
 * Craft_Controller_Effect on the same GameObject for ingredient and success effects. The shortfall
 * list and material item list built by SetupMaterial are kept for Get_NotHaveMaterialList and
 * Get_MaterialIdByIndex.
 */
using UnityEngine;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

public class Craft_Controller_Material : MonoBehaviour
{
    private ConditionManager conditionManager;
    private CharacterManager characterManager;
    private InventoryManager inventoryManager;
    private ShopManager shopManager;
    private Atlas_ItemIcon_Controller atlas_controller;
    private Craft_Controller_Effect materialEffect;

    /// <summary>
    /// Three slots each; slot i uses children named with i + 1.
    /// </summary>
    private UISprite[] materialSprite;
    private UILabel[] materialName;
    private UILabel[] materialAmount;
    private UIButton[] buyMaterialButton;
    private UISprite craftResult;

    /// <summary>
    /// Item id and missing count for each short ingredient from the last SetupMaterial call.
    /// </summary>
    private List<ItemAmount> notHaveMaterialList;
    /// <summary>
    /// Material items in slot order from the last SetupMaterial call.
    /// </summary>
    private List<Item> materialItemList;

    private bool isGetComponent;

    void Start()
    {

    }

    private void GetAllComponent()
    {
        // The flag makes every lookup run once; later calls return at once.
        if (!isGetComponent)
        {
            materialEffect = GetComponent<Craft_Controller_Effect>();

            Transform temp = GameObject.Find("CirclePlatePanel").transform;
            craftResult = temp.Find("ItemIcon").GetComponent<UISprite>();

            materialSprite = new UISprite[3];
            // Child names are numbered from 1, so i runs 1 to 3 and writes index i - 1.
            for (int i = 1; i <= materialSprite.Length; i++)
            {
                materialSprite[i - 1] = temp.Find("Recipe" + i).GetComponent<UISprite>();
            }
            materialAmount = new UILabel[3];
            for (int i = 1; i <= materialAmount.Length; i++)
            {
                materialAmount[i - 1] = temp.Find("Frame_Label_Recipe" + i + "/Label_Recipe").GetComponent<UILabel>();
            }
            materialName = new UILabel[3];
            for (int i = 1; i <= materialName.Length; i++)
            {
                materialName[i - 1] = temp.Find("Recipe" + i + "/Detail_Panel" + i + "/Text").GetComponent<UILabel>();
            }

            buyMaterialButton = new UIButton[3];
            for (int i = 1; i <= buyMaterialButton.Length; i++)
            {
                buyMaterialButton[i - 1] = temp.Find("Recipe" + i + "_add_button").GetComponent<UIButton>();
            }

            conditionManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ConditionManager>();
            characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
            inventoryManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<InventoryManager>();
            shopManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ShopManager>();
            atlas_controller = GameObject.Find("UI Root/Camera").GetComponent<Atlas_ItemIcon_Controller>();

            notHaveMaterialList = new List<ItemAmount>();
            isGetComponent = true;
        }
    }

    public void SetupMaterial(CraftItem craftItem, string selectedItemId)
    {
        GetAllComponent();
        bool refine = false;
        // Any recipe whose type contains "refine", in any case, asks the condition manager for
        // refine materials.
        if (craftItem._type.ToLower().Contains("refine"))
        {
            refine = true;
        }
        List<Condition> craftMaterialList = conditionManager.Get_CraftMaterialByConditionGroupList(craftItem.craft_condition_list, refine);
        if (selectedItemId != string.Empty)
        {
            // Only the first condition matching the selected item id is removed, so the item being
            // worked on is not also listed as an ingredient.
            int index = craftMaterialList.FindIndex(x => x._value == selectedItemId);
            if (index != -1)
            {
                craftMaterialList.RemoveAt(index);
            }
        }
        // New lists on each call, so shortfalls from an earlier recipe never carry over.
        notHaveMaterialList = new List<ItemAmount>();
        materialItemList = new List<Item>();
        
        bool canCraft = true;
        for (int i = 0; i < materialSprite.Length; i++)
        {
            // Slots past the material count are blanked; materials past the third get no slot and
            // no count check.
            if (i < craftMaterialList.Count)
            {
                Item tempItem = atlas_controller.Get_ItemWithItemId(craftMaterialList[i]._value);
                materialItemList.Add(tempItem);

                // The sprite is copied to a local so each atlas callback, which fires later, sets
                // its own slot rather than reading the shared loop index.
                UISprite tempMaterialSprite = materialSprite[i];
                StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(tempItem, delegate(UIAtlas atlas) { tempMaterialSprite.atlas = atlas; }));

                materialSprite[i].spriteName = atlas_controller.SelectItemIconSpriteName(tempItem);
                materialSprite[i].alpha = 1;
                materialName[i].text = GameWordingUtility.Get_ItemLocalize(tempItem._name, tempItem._lv);

                // Owned count is the sum over the current character's inventory, equipment and bag
                // lists.
                int haveAmount = inventoryManager.FindAllItemAmount(tempItem._id, characterManager._playerList[characterManager.characterIndex]._inventoryItemList)
                                + inventoryManager.FindAllItemAmount(tempItem._id, characterManager._playerList[characterManager.characterIndex]._equipmentItemList)
                                + inventoryManager.FindAllItemAmount(tempItem._id, characterManager._playerList[characterManager.characterIndex]._bagItemList);
                
                // With 2 owned and 5 needed the slot shows red "2 / 5" in NGUI colour tags,
                // records a shortfall of 3 and clears canCraft.
                if (haveAmount >= int.Parse(craftMaterialList[i]._amount))
                {
                    materialAmount[i].text = "[00FF00]" + haveAmount + " / " + craftMaterialList[i]._amount + "[-]";
                    materialEffect.SetIngredientEffect(true, i);
                    if (buyMaterialButton[i].gameObject.activeSelf)
                    {
                        buyMaterialButton[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    canCraft = false;
                    materialAmount[i].text = "[FF0000]" + haveAmount + " / " + craftMaterialList[i]._amount + "[-]";
                    materialEffect.SetIngredientEffect(false, i);
                    ItemAmount miss = new ItemAmount(int.Parse(tempItem._id),int.Parse(craftMaterialList[i]._amount) - haveAmount);
                    
                    // The buy button is toggled only when its state must change: shown when the
                    // material shop stocks the missing amount, hidden when it no longer does.
                    if (!buyMaterialButton[i].gameObject.activeSelf)
                    {
                        if (shopManager.CheckHaveItemListInMaterialShop(new List<ItemAmount>{miss}))
                        {
                            buyMaterialButton[i].gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        if (!shopManager.CheckHaveItemListInMaterialShop(new List<ItemAmount> { miss }))
                        {
                            buyMaterialButton[i].gameObject.SetActive(false);
                        }
                    }
                    notHaveMaterialList.Add(miss);
                }
            }
            else
            {
                materialSprite[i].alpha = 0;
                materialName[i].text = string.Empty;
                materialAmount[i].text = string.Empty;
                materialEffect.SetIngredientEffect(false, i);
                if (buyMaterialButton[i].gameObject.activeSelf)
                {
                    buyMaterialButton[i].gameObject.SetActive(false);
                }
            }
        }
        // Success effect and result icon appear only when every shown material is met; with no
        // materials canCraft stays true.
        materialEffect.SetSuccessEffect(canCraft);
        if (canCraft)
        {
            Item tempItem = atlas_controller.Get_ItemWithItemId(craftItem._result_item_id);
            StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(tempItem, delegate(UIAtlas atlas) { craftResult.atlas = atlas; }));
            craftResult.spriteName = atlas_controller.SelectItemIconSpriteName(tempItem);
            craftResult.alpha = 1;
        }
        else
        {
            craftResult.alpha = 0;
        }
        // A zero-duration tween sets the plate's alpha to 1 immediately.
        TweenAlpha.Begin(gameObject, 0, 1f);
    }

    /// <summary>
    /// Only the first condition's item is used, repeated in all three slots; the owned count of the
    /// selected item comes from the inventory list alone, and slot i lights when owned is at least
    /// i + 1, so owning 2 lights slots 0 and 1 and leaves slot 2 red. Buy buttons and shortfall
    /// lists are not touched.
    /// </summary>
    public void SetupSphere(CraftItem craftItem, InventoryItem selectItem)
    {
        GetAllComponent();
        List<Condition> craftMaterialList = conditionManager.Get_CraftMaterialByConditionGroupList(craftItem.craft_condition_list, false);
        Item tempItem = atlas_controller.Get_ItemWithItemId(craftMaterialList[0]._value);

        bool canCraft = true;
        for (int i = 0; i < materialSprite.Length; i++)
        {
            UISprite tempMaterialSprite = materialSprite[i];
            StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(tempItem, delegate(UIAtlas atlas) { tempMaterialSprite.atlas = atlas; }));

            materialSprite[i].spriteName = atlas_controller.SelectItemIconSpriteName(tempItem);
            materialSprite[i].alpha = 1;
            materialName[i].text = GameWordingUtility.Get_ItemLocalize(tempItem._name, tempItem._lv);

            int haveAmount = inventoryManager.FindAllItemAmount(selectItem._item_id, characterManager._playerList[characterManager.characterIndex]._inventoryItemList);
            
            if (haveAmount >= i + 1)
            {
                materialAmount[i].text = "[00FF00]" + haveAmount + " / 1[-]";
                materialEffect.SetIngredientEffect(true, i);
            }
            else
            {
                canCraft = false;
                materialAmount[i].text = "[FF0000]" + haveAmount + " / 1[-]";
                materialEffect.SetIngredientEffect(false, i);
            }
        }
        materialEffect.SetSuccessEffect(canCraft);
        if (canCraft)
        {
            Item itemTemp = atlas_controller.Get_ItemWithItemId(craftItem._result_item_id);
            StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(itemTemp, delegate(UIAtlas atlas) { craftResult.atlas = atlas; }));
            craftResult.spriteName = atlas_controller.SelectItemIconSpriteName(itemTemp);
            craftResult.alpha = 1;
        }
        else
        {
            craftResult.alpha = 0;
        }
        TweenAlpha.Begin(gameObject, 0, 1f);
    }

    /// <summary>
    /// Fills only slot index, always green with its effect on whatever the owned count; the success
    /// effect and result icon are left as they were.
    /// </summary>
    public void SetupAlchemyMaterial(InventoryItem selectItem, int index)
    {
        GetAllComponent();
        Item tempItem = atlas_controller.Get_ItemWithItemId(selectItem._item_id);

        UISprite tempMaterialSprite = materialSprite[index];
        StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(tempItem, delegate(UIAtlas atlas) { tempMaterialSprite.atlas = atlas; }));

        materialSprite[index].spriteName = atlas_controller.SelectItemIconSpriteName(tempItem);
        materialSprite[index].alpha = 1;
        materialName[index].text = GameWordingUtility.Get_ItemLocalize(tempItem._name, tempItem._lv);

        int haveAmount = inventoryManager.FindAllItemAmount(selectItem._item_id, characterManager._playerList[characterManager.characterIndex]._inventoryItemList);

        materialAmount[index].text = "[00FF00]" + haveAmount + " / 1[-]";
        materialEffect.SetIngredientEffect(true, index);

        TweenAlpha.Begin(gameObject, 0, 1f);
    }

    public void ClearPlate()
    {
        GetAllComponent();
        // Empties all three slots, hides the buy buttons and result icon and turns every effect
        // off.
        for (int i = 0; i < materialSprite.Length; i++)
        {
            materialSprite[i].alpha = 0;
            materialName[i].text = string.Empty;
            materialAmount[i].text = string.Empty;
            if (buyMaterialButton[i].gameObject.activeSelf)
            {
                buyMaterialButton[i].gameObject.SetActive(false);
            }
        }
        craftResult.alpha = 0;
        materialEffect.SetAllEffect(false);
    }

    /// <summary>
    /// Fades the plate to alpha 0 at once but keeps slot contents; it relies on an earlier
    /// GetAllComponent call having set materialEffect.
    /// </summary>
    public void HidePlate()
    {
        TweenAlpha.Begin(gameObject, 0, 0);
        materialEffect.SetAllEffect(false);
    }

    /// <summary>
    /// Non-weapon, non-armor conditions are always kept; among weapons and armor only the first one
    /// the player owns enough of is kept. The last level "0" weapon or armor seen is inserted at
    /// the front when fewer than three entries remain, e.g. [lv0 sword not owned, owned armor, ore]
    /// gives [sword, armor, ore].
    /// </summary>
    private List<Condition> SelectOrCase_MaterialInList(List<Condition> materialList)
    {
        List<Condition> tempList = new List<Condition>();
        Condition tempSaveItem = null;
        bool haveEquiment = false;
        for (int i = 0; i < materialList.Count; i++)
        {
            Item tempItem = atlas_controller.Get_ItemWithItemId(materialList[i]._value);
            if (tempItem._type == "weapon" || tempItem._type == "armor")
            {
                if (tempItem._lv == "0")
                {
                    tempSaveItem = materialList[i];
                }

                int haveAmount = inventoryManager.FindAllItemAmount(tempItem._id, characterManager._playerList[characterManager.characterIndex]._inventoryItemList)
                                + inventoryManager.FindAllItemAmount(tempItem._id, characterManager._playerList[characterManager.characterIndex]._equipmentItemList)
                                + inventoryManager.FindAllItemAmount(tempItem._id, characterManager._playerList[characterManager.characterIndex]._bagItemList);
                if (haveAmount >= int.Parse(materialList[i]._amount) && !haveEquiment)
                {
                    tempList.Add(materialList[i]);
                    haveEquiment = true;
                }
            }
            else
            {
                tempList.Add(materialList[i]);
            }
        }
        if (tempList.Count < 3 && tempSaveItem != null)
        {
            tempList.Insert(0, tempSaveItem);
        }
        return tempList;
    }

    public List<ItemAmount> Get_NotHaveMaterialList(string materialId)
    {
        List<ItemAmount> notHaveItem = null;
        // A null id returns the stored list itself; otherwise only entries whose item id equals
        // the parsed id are returned.
        if (materialId == null)
        {
            notHaveItem = notHaveMaterialList;
        }
        else
        {
            notHaveItem = notHaveMaterialList.FindAll(x => x.getItemId() == int.Parse(materialId));
        }
        return notHaveItem;
    }

    /// <summary>
    /// index must be below the number of materials placed by the last SetupMaterial call.
    /// </summary>
    public string Get_MaterialIdByIndex(int index)
    {
        return materialItemList[index]._id;
    }
}
