/*
 * Fills one battle drop slot with its frame, icon, name, amount and, for recipes, a class icon.
 * Each of these is resolved through the item icon controller on the Character object.
 */
using UnityEngine;
using System;

public class ItemDrop_Battle : MonoBehaviour
{

    public UISprite ItemSprite;
    public UISprite ClassIcon;
    public UILabel ItemAmount;
    public UILabel ItemName;

    private UISprite ItemFrame;
  
    private string rarity;

    private Atlas_ItemIcon_Controller atlas_controller;

    public void SetItemAndFrame(string ID , int amount , string name, string spriteName)
    {

        // The controller and the frame sprite are looked up once and cached for later calls.
        if (atlas_controller == null)
        {
            atlas_controller = GameObject.Find("Character").GetComponent<Atlas_ItemIcon_Controller>();
        }

        if (ItemFrame == null)
        {
            ItemFrame = (UISprite)gameObject.GetComponent("UISprite");
        }
            
        Item item = atlas_controller.Get_ItemWithItemId(ID);      

        ItemFrame.spriteName = atlas_controller.Get_ItemSlotSpriteName(item);
        ItemFrame.MakePixelPerfect();

		// The atlas arrives asynchronously. The sprite name is set right away and shows once the
		// callback assigns the atlas.
		StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(item,(UIAtlas x)=>{ 
			ItemSprite.atlas = x;
			return;
		}));

        ItemSprite.spriteName = atlas_controller.SelectItemIconSpriteName(item);

        ItemName.text = name;
        ItemAmount.text = "" + amount;
        // The type check ignores case. For non-recipe items ClassIcon is left as it was.
        if (item._type.ToLower() == "recipe")
        {
            ClassIcon.alpha = 1.0f;
            ClassIcon.spriteName = atlas_controller.Get_ItemTypeIconSpriteName(item);

        }
    }

}
