/*
 * Picks the icon atlas and sprite name for a monster. Atlases are grouped 25 per sheet by the
 * number in characters 1–4 of the monster id. The bundle name is the monster type with underscores
 * removed, and a few listed ids share one sprite.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Atlas_MonsterIcon_Controller : Atlas_Controller {

    private List<string> MONSTER_CHECKLIST1 = new List<string>{"30001","30002","30003","30004"}; 

    public IEnumerator SelectMonsterIconAtlas(MonsterCharacter monster, Action<UIAtlas> newAction) {

        if (atlasList == null) {
            atlasList = new List<UIAtlas>();
        }

        UIAtlas newAtlas = null;

        // Id characters 1–4 "0030" give (30 - 1) / 25 = 1; a non-numeric slice makes int.Parse
        // throw.
        int numberAtlas = Mathf.FloorToInt((int.Parse(monster._id.Substring(1, 4)) - 1) / 25);

        string monsterTypeString = monster._type.Replace("_", string.Empty);

        string assetBundleName = monsterTypeString + "icon_atlas_bundle";

        // The atlas name keeps the underscores that the bundle name drops.
        string atlasName = monster._type + "_" + numberAtlas;

        yield return StartCoroutine(FindAtlasFromAssetBundle(assetBundleName, atlasName, (x) => {
            newAtlas = x;
        }));

        newAction(newAtlas);
    }

    public string SelectMonsterSpriteName(MonsterCharacter monster) {
        // Drops the last two id characters, e.g. "3000201" gives "30002", which is in the check
        // list and becomes "30001".
        string spritename = monster._id.Substring(0, monster._id.Length - 2);

        if (CheckSpecialMonsterSpriteName(spritename)) {
            spritename = "30001";
        }
        return spritename;
    }

    private bool CheckSpecialMonsterSpriteName(string monsterId) {
        return MONSTER_CHECKLIST1.Contains(monsterId);
    }
}
