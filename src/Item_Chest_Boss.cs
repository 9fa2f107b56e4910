/*
 * Fills one boss chest reward slot from an item ID, treating "gold" and "gem" as currencies rather
 * than catalogue items.
 */
using UnityEngine;

public class Item_Chest_Boss : MonoBehaviour
{

    public UISprite Frame;
    public UISprite itemSprite;
    public UILabel Amount;
    public UILabel Name;

    public void SetupItem(string itemID, int itemAmount)
    {
        Atlas_ItemIcon_Controller controller = GameObject.Find("Character").GetComponent<Atlas_ItemIcon_Controller>();

		// The atlas loads in a coroutine, while the sprite and frame names are set straight away.
		StartCoroutine(controller.SelectChoiceIconAtlas(itemID,(UIAtlas x)=>{ 
			itemSprite.atlas = x;
			return;
		}));
        itemSprite.spriteName = controller.SelectChoiceIconSpriteName(itemID);
        Frame.spriteName = controller.Get_ChoiceItemSlotSpritemName(itemID);
        // Only real items are looked up, and their name is localised using their level. Currencies
        // show the uppercased ID instead.
        if (itemID != "gold" && itemID != "gem")
        {
            Item item = controller.Get_ItemWithItemId(itemID);
            Name.text = GameWordingUtility.Get_ItemLocalize(item._name, item._lv);
        }
        else
        {
            Name.text = itemID.ToUpper();
        }


        // An amount of one or less shows no count.
        if (itemAmount <= 1)
        {
            Amount.text = string.Empty;
        }
        else
        {
            Amount.text = itemAmount.ToString();
        }
    }
}
