/*
 * Chooses atlases and sprite names for item packs. The pack's icon string can carry
 * BUNDLENAME[...], ATLASNAME[...] and SPRITENAME[...] tags. Each extractor returns the text
 * between the tag and the next "]", and the banner lookup falls back to fixed names when a tag is
 * absent. A tag without a later "]" gives a negative length, and Substring throws. The
 * ItemPackManager reference is found lazily and cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Atlas_ItemPackIcon_Controller : Atlas_Controller {

    private ItemPackManager itemPack_manager;

    /// <summary>
    /// Coroutine. With no tags, the banner is loaded from "bannershoppanel_atlas_bundle" with atlas
    /// "Pack_" plus tabName, e.g. "Pack_Daily" for tab "Daily". newAction is called once at the end
    /// with whatever atlas was reported.
    /// </summary>
    public IEnumerator SelectBannerItemPackAtlasFromAssetBundle(ItemPack itemPack, string tabName, Action<UIAtlas> newAction) {
              
        if (atlasList == null) {
            atlasList = new List<UIAtlas>();
        }

        UIAtlas newAtlas = null;
                
        string assetBundleName = SelectItemPackBundleName(itemPack);
        if(assetBundleName == string.Empty){
            assetBundleName = "bannershoppanel_atlas_bundle";
        }

        string atlasName = SelectItemPackAtlasName(itemPack);
        if(atlasName == string.Empty){
            atlasName = "Pack_" + tabName;
        }

        yield return StartCoroutine(FindAtlasFromAssetBundle(assetBundleName, atlasName, (x) => {
            newAtlas = x;
        }));

        newAction(newAtlas);
    }

    public UIAtlas SelectItemPackIconAtlas(ItemPack itemPack) {

        if (atlasList == null) {
            atlasList = new List<UIAtlas>();
        }
        UIAtlas selectedAtlas;

        string atlasName;
        int iconNumber;
        int numberAtlas;
        // The last three characters of the icon are read as a number: "...026" gives (26 - 1) / 25
        // = 1, so "itempack_1". A non-numeric ending uses sheet 0, and an icon shorter than three
        // characters makes Substring throw.
        if (int.TryParse(itemPack._icon.Substring(itemPack._icon.Length - 3, 3), out iconNumber)) {
            numberAtlas = Mathf.FloorToInt((iconNumber - 1) / 25);
        } else {
            numberAtlas = 0;
        }

        atlasName = "itempack_" + numberAtlas;
        string path = "ItemPack/ItemPack_Icon/" + atlasName;
        selectedAtlas = FindAtlas(path, atlasName);

        return selectedAtlas;
    }

    /// <summary>
    /// Without a SPRITENAME tag the whole icon string is the sprite name. For
    /// "ATLASNAME[a]SPRITENAME[b]" it returns "b".
    /// </summary>
    public string SelectItemPackSpriteName(ItemPack itemPack) {
        string spriteName = itemPack._icon;

        if(itemPack._icon.Contains("SPRITENAME[")){
            int startIndex = itemPack._icon.IndexOf("SPRITENAME[") + "SPRITENAME[".Length;
            int count = itemPack._icon.IndexOf("]", startIndex) - startIndex;
            spriteName = itemPack._icon.Substring(startIndex,count);
        }
        return spriteName;
    }

    public string SelectItemPackAtlasName(ItemPack itemPack) {
        string atlasName = string.Empty;

        if(itemPack._icon.Contains("ATLASNAME[")){
            int startIndex = itemPack._icon.IndexOf("ATLASNAME[") + "ATLASNAME[".Length;
            int count = itemPack._icon.IndexOf("]", startIndex) - startIndex;
            atlasName = itemPack._icon.Substring(startIndex,count);
        }
        return atlasName;
    }

    public string SelectItemPackBundleName(ItemPack itemPack) {
        string bundleName = string.Empty;

        if(itemPack._icon.Contains("BUNDLENAME[")){
            int startIndex = itemPack._icon.IndexOf("BUNDLENAME[") + "BUNDLENAME[".Length;
            int count = itemPack._icon.IndexOf("]", startIndex) - startIndex;
            bundleName = itemPack._icon.Substring(startIndex,count);
        }
        return bundleName;
    }

    /// <summary>
    /// Same rarity-to-frame mapping as for items; unknown rarity keeps item_frame_00.
    /// </summary>
    public string Get_ItemSlotSpriteName(ItemPack itemPack) {
        string spriteName = "item_frame_00";
        string itemRarity = itemPack._rarity.ToLower();

        if (itemRarity == "uncommon") {
            spriteName = "item_frame_01";
        } else if (itemRarity == "rare") {
            spriteName = "item_frame_02";
        } else if (itemRarity == "legendary") {
            spriteName = "item_frame_03";
        } else if (itemRarity == "special") {
            spriteName = "item_frame_04";
        }

        return spriteName;
    }

    public ItemPack Get_ItemPackWithId(string id) {
        if (itemPack_manager == null) {
            itemPack_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ItemPackManager>();
        }

        // Null when no pack has the given id.
        return itemPack_manager._list.Find(x => x._id.Equals(id));
    }
}
