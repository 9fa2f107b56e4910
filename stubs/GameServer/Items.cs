// Stand-in for the game server (not the real one): inventory, storage, equipment, offering,
// voucher and craft systems. Items, their prices, slot sizes and conditions come from
// Resource_Item, recipes from Resource_Craft, offering results from Resource_Treasure, item packs from Resource_ItemPack.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class GameServer
    {
        private static readonly string[] EQUIPMENT = { "weapon", "armor", "accessory", "costume" };
        private long nextStorageId = 1;

        private static List<InventoryAmount> Amounts(ISFSObject p, string key)
        {
            List<InventoryAmount> list = new List<InventoryAmount>();
            ISFSArray a = p.GetSFSArray(key);
            for (int i = 0; a != null && i < a.Size(); i++) list.Add((InventoryAmount)a.GetClass(i));
            return list;
        }

        internal static List<ItemAmount> ItemAmounts(ISFSObject p, string key)
        {
            List<ItemAmount> list = new List<ItemAmount>();
            ISFSArray a = p.GetSFSArray(key);
            for (int i = 0; a != null && i < a.Size(); i++) list.Add((ItemAmount)a.GetClass(i));
            return list;
        }

        private SFSObject StatusChange(Hero h, BaseStatus before, IEnumerable<Inventory> changed)
        {
            BaseStatus after = Status(h);
            ArrayList pairs = new ArrayList();
            if (after.getAtk() != before.getAtk()) pairs.Add(new ChangedPair("atk", true, after.getAtk(), 0f));
            if (after.getDef() != before.getDef()) pairs.Add(new ChangedPair("def", true, after.getDef(), 0f));
            if (after.getMaxHp() != before.getMaxHp()) pairs.Add(new ChangedPair("maxHp", true, after.getMaxHp(), 0f));
            SFSObject r = Ok();
            r.PutSFSArray("changedInventoryList", Array(changed.Distinct()));
            r.PutSFSArray("changedBaseStatusList", Array(pairs));
            r.PutSFSArray("changedStatusEffectList", new SFSArray());
            r.PutInt("power", Power(h));
            return r;
        }

        private SFSObject ExpiredList(Hero h, Inventory inv)
        {
            SFSObject r = Expired(h, inv);
            if (r != null) r.PutSFSArray("changedInventoryList", Array(new[] { inv }));
            return r;
        }

        private void RegisterItems()
        {
            On("getInventoryItemList", (s, p) =>
            {
                Hero h = Me(s, p);
                SFSObject r = Ok();
                r.PutSFSArray("inventoryList", Array(h.Inventory));
                r.PutSFSArray("changedBaseStatusList", new SFSArray());
                r.PutSFSArray("changedStatusEffectList", new SFSArray());
                return r;
            });
            On("getStorageItemList", (s, p) =>
            {
                SFSObject r = Ok();
                r.PutSFSArray("storageList", Array(Acc(s).Storage));
                return r;
            });
            On("buyInventorySlot", (s, p) =>
            {
                Hero h = Me(s, p);
                SpendGem(h.Account, SLOT_GEM);
                h.MaxInventorySlot += SLOT_STEP;
                SFSObject r = Ok();
                r.PutInt("currentGem", h.Account.Gem);
                r.PutInt("maxInventorySlot", h.MaxInventorySlot);
                return r;
            });
            On("buyStorageSlot", (s, p) =>
            {
                Account a = Acc(s);
                SpendGem(a, SLOT_GEM);
                a.MaxStorageSlot += SLOT_STEP;
                SFSObject r = Ok();
                r.PutInt("currentGem", a.Gem);
                r.PutInt("maxStorageSlot", a.MaxStorageSlot);
                return r;
            });
            On("buyBagSlot", (s, p) =>
            {
                Hero h = Me(s, p);
                SpendGem(h.Account, SLOT_GEM);
                h.MaxBagSlot++;
                SFSObject r = Ok();
                r.PutInt("currentGem", h.Account.Gem);
                r.PutInt("maxBagSlot", h.MaxBagSlot);
                return r;
            });
            On("moveItemToStr", (s, p) =>
            {
                Hero h = Me(s, p);
                Account a = h.Account;
                List<Inventory> changedInv = new List<Inventory>();
                List<Storage> changedStr = new List<Storage>();
                foreach (InventoryAmount m in Amounts(p, "moveItemList"))
                {
                    Inventory inv = InvById(h, m.getInventoryId());
                    SFSObject expired = ExpiredList(h, inv);
                    if (expired != null) return expired;
                    if (inv.isEquipStatus()) throw new Refusal("equipItem");
                    Storage str = a.Storage.FirstOrDefault(x => x.getItemId() == inv.getItemId() && x.getAmount() + m.getAmount() <= Content.MaxStack(inv.getItemId()));
                    if (str == null)
                    {
                        if (a.Storage.Count >= a.MaxStorageSlot) throw new Refusal("slotFull");
                        str = new Storage(nextStorageId++, inv.getItemId(), inv.getExpiryDate(), 0, new ArrayList());
                        a.Storage.Add(str);
                    }
                    changedInv.Add(Take(h, inv, m.getAmount()));
                    str.setAmount(str.getAmount() + m.getAmount());
                    changedStr.Add(str);
                }
                SFSObject r = Ok();
                r.PutSFSArray("changedStorageList", Array(changedStr.Distinct()));
                r.PutSFSArray("changedInventoryList", Array(changedInv.Distinct()));
                return r;
            });
            On("moveItemToInv", (s, p) =>
            {
                Hero h = Me(s, p);
                Account a = h.Account;
                List<Inventory> changedInv = new List<Inventory>();
                List<Storage> changedStr = new List<Storage>();
                foreach (InventoryAmount m in Amounts(p, "moveItemList"))
                {
                    Storage str = a.Storage.FirstOrDefault(x => x.getStorageId() == m.getInventoryId());
                    if (str == null) throw new Refusal("notOwnItem");
                    DateTime expiry;
                    if (!string.IsNullOrEmpty(str.getExpiryDate()) && DateTime.TryParse(str.getExpiryDate(), out expiry) && expiry <= Now)
                    {
                        a.Storage.Remove(str);
                        str.setAmount(0);
                        SFSObject f = Fail("itemExpired");
                        f.PutSFSArray("changedStorageList", Array(new[] { str }));
                        return f;
                    }
                    if (m.getAmount() <= 0 || m.getAmount() > str.getAmount()) throw new Refusal("sellItemNotEnough");
                    changedInv.AddRange(AddItem(h, str.getItemId(), m.getAmount()));
                    str.setAmount(str.getAmount() - m.getAmount());
                    if (str.getAmount() == 0) a.Storage.Remove(str);
                    changedStr.Add(str);
                }
                SFSObject r = Ok();
                r.PutSFSArray("changedStorageList", Array(changedStr.Distinct()));
                r.PutSFSArray("changedInventoryList", Array(changedInv.Distinct()));
                return r;
            });
            On("dropItem", (s, p) =>
            {
                Hero h = Me(s, p);
                List<Inventory> changed = new List<Inventory>();
                foreach (InventoryAmount m in Amounts(p, "dropItemList"))
                {
                    Inventory inv = InvById(h, m.getInventoryId());
                    SFSObject expired = ExpiredList(h, inv);
                    if (expired != null) return expired;
                    if (inv.isEquipStatus()) throw new Refusal("equipItem");
                    changed.Add(Take(h, inv, m.getAmount()));
                }
                SFSObject r = Ok();
                r.PutSFSArray("changedInventoryList", Array(changed.Distinct()));
                return r;
            });

            On("equipItem", (s, p) =>
            {
                Hero h = Me(s, p);
                BaseStatus before = Status(h);
                List<Inventory> changed = new List<Inventory>();
                long unequipId = p.GetLong("unequipInvId"), equipId = p.GetLong("equipInvId");
                if (unequipId != 0)
                {
                    Inventory off = InvById(h, unequipId);
                    off.setEquipStatus(false);
                    changed.Add(off);
                }
                if (equipId != 0)
                {
                    Inventory on = InvById(h, equipId);
                    SFSObject expired = ExpiredList(h, on);
                    if (expired != null) return expired;
                    Row item = Content.Item(on.getItemId());
                    string type = item == null ? "" : item.Str("TYPE");
                    if (!EQUIPMENT.Contains(type)) throw new Refusal("conditionNotMet:equip_item_type");
                    Require(h, item.Ints("CONDITION_LIST"));
                    foreach (Inventory same in h.Inventory.Where(i => i.isEquipStatus() && i != on && Content.ItemType(i.getItemId()) == type))
                    {
                        same.setEquipStatus(false);
                        changed.Add(same);
                    }
                    on.setEquipStatus(true);
                    changed.Add(on);
                }
                return StatusChange(h, before, changed);
            });
            On("equipSphere", (s, p) =>
            {
                Hero h = Me(s, p);
                BaseStatus before = Status(h);
                Inventory equipment = InvById(h, p.GetLong("equipmentInvId"));
                List<Inventory> changed = new List<Inventory> { equipment };
                long unequipId = p.GetLong("unequipSphereInvId"), sphereId = p.GetLong("equipSphereInvId");
                if (unequipId != 0)
                {
                    Inventory off = InvById(h, unequipId);
                    if (!equipment.getEquippedSphereList().Contains(unequipId)) throw new Refusal("notOwnItem");
                    equipment.getEquippedSphereList().Remove(unequipId);
                    off.setEquipStatus(false);
                    changed.Add(off);
                }
                if (sphereId != 0)
                {
                    Inventory sphere = InvById(h, sphereId);
                    SFSObject expired = ExpiredList(h, sphere);
                    if (expired != null) return expired;
                    if (Content.ItemType(sphere.getItemId()) != "sphere" || sphere.isEquipStatus()) throw new Refusal("conditionNotMet:equip_item_type");
                    Require(h, Content.Item(sphere.getItemId()).Ints("CONDITION_LIST"), Content.ItemType(equipment.getItemId()));
                    Row item = Content.Item(equipment.getItemId());
                    if (equipment.getEquippedSphereList().Count >= (item == null ? 0 : item.Int("SPHERE_FLAG"))) throw new Refusal("slotFull");
                    if (sphere.getAmount() > 1)
                    {
                        sphere.setAmount(sphere.getAmount() - 1);
                        changed.Add(sphere);
                        sphere = new Inventory(NewInventoryId(), sphere.getItemId(), sphere.getExpiryDate(), 1, false, new ArrayList());
                        h.Inventory.Add(sphere);
                    }
                    sphere.setEquipStatus(true);
                    equipment.getEquippedSphereList().Add(sphere.getInventoryId());
                    changed.Add(sphere);
                }
                return StatusChange(h, before, changed);
            });

            On("offerSphere", (s, p) =>
            {
                Hero h = Me(s, p);
                int stone = p.GetInt("offeringStoneItemId");
                List<Inventory> changed = TakeItem(h, stone, 1);
                changed.AddRange(Offer(h, stone));
                SFSObject r = Ok();
                r.PutSFSArray("changedInventoryList", Array(changed.Distinct()));
                return r;
            });
            On("offerSphereBySeeingAd", (s, p) =>
            {
                Hero h = Me(s, p);
                SFSObject r = Ok();
                r.PutSFSArray("changedInventoryList", Array(Offer(h, 0)));
                return r;
            });
            On("buyOfferingStone", (s, p) =>
            {
                Hero h = Me(s, p);
                Row pack = Content.Find("ItemPack", "ITEM_PACK", p.GetInt("itemPackId"));
                if (pack == null) throw new Refusal("invalidItemId");
                SpendGem(h.Account, pack.Int("GEM_PRICE"));
                List<Inventory> changed = new List<Inventory>();
                foreach (Row it in pack.Children("ITEM_IN_PACK"))
                {
                    int id = it.Int("ITEM_ID"), amount = Math.Max(1, it.Int("ITEM_AMOUNT", 1));
                    // the pack's offering stones are offered at once, one sphere each
                    if (Content.ItemType(id) == "offering_stone") for (int i = 0; i < amount; i++) changed.AddRange(Offer(h, id));
                    else if (id != 0) changed.AddRange(AddItem(h, id, amount));
                }
                SFSObject r = Ok();
                r.PutInt("currentGem", h.Account.Gem);
                r.PutSFSArray("changedInventoryList", Array(changed.Distinct()));
                return r;
            });

            On("useItemVoucher", (s, p) =>
            {
                Hero h = Me(s, p);
                Inventory inv = InvById(h, p.GetInt("invId"));
                SFSObject r = Expired(h, inv);
                if (r != null)
                {
                    r.PutClass("changedInventory", inv);
                    return r;
                }
                if (Content.ItemType(inv.getItemId()) != "voucher") throw new Refusal("invalidItemId");
                Take(h, inv, 1);
                r = Ok();
                r.PutClass("changedInventory", inv);
                r.PutUtfString("voucherCode", "V" + inv.getItemId() + "-" + h.Id + "-" + Roll(100000, 1000000));
                return r;
            });

            On("craftItem", (s, p) =>
            {
                Hero h = Me(s, p);
                Row recipe = Recipe(p);
                if (recipe.Str("TYPE") == "refine") throw new Refusal("invalidItemId");
                List<Inventory> changed = PayRecipe(h, recipe, p.GetInt("craftToolId"), 0, out bool success);
                if (success) changed.AddRange(AddItem(h, recipe.Int("RESULT_ITEM_ID"), Roll(Math.Max(1, recipe.Int("MIN_AMOUNT", 1)), Math.Max(1, recipe.Int("MAX_AMOUNT", 1)) + 1)));
                SFSObject r = Ok();
                r.PutInt("currentGold", h.Gold);
                r.PutInt("currentGem", h.Account.Gem);
                r.PutBool("craftSuccess", success);
                r.PutSFSArray("changedInventoryList", Array(changed.Distinct()));
                return r;
            });
            On("refineItem", (s, p) =>
            {
                Hero h = Me(s, p);
                Row recipe = Recipe(p);
                Inventory target = InvById(h, p.GetLong("refineInventoryId"));
                if (recipe.Str("TYPE") != "refine" || !Materials(recipe.Ints("CRAFT_CONDITION_LIST")).Any(m => m.getItemId() == target.getItemId())) throw new Refusal("invalidItemId");
                BaseStatus before = Status(h);
                List<Inventory> changed = PayRecipe(h, recipe, p.GetInt("craftToolId"), target.getItemId(), out bool success);
                if (success)
                {
                    target.setItemId(recipe.Int("RESULT_ITEM_ID"));
                    changed.Add(target);
                    SFSObject bc = SFSObject.NewInstance();
                    bc.PutUtfString("characterName", h.Name);
                    bc.PutInt("itemId", target.getItemId());
                    s.Later(() => Broadcast("refineItemBc", bc, null));
                }
                SFSObject r = StatusChange(h, before, changed);
                r.PutBool("refineSuccess", success);
                r.PutInt("currentGold", h.Gold);
                r.PutInt("currentGem", h.Account.Gem);
                return r;
            });
        }

        private List<Inventory> Offer(Hero h, int stone)
        {
            Row t = Roll(Content.Rows("Treasure", "TREASURE").Where(x => x.Str("TYPE") == "offering" && (stone == 0 || x.Int("VALUE") == stone || x.Int("VALUE") == 0)));
            Row item = t == null ? null : Roll(t.Children("ITEM"));
            if (item == null) throw new Refusal("invalidItemId");
            return AddItem(h, item.Id, Math.Max(1, item.Int("AMOUNT", 1)));
        }

        private Row Recipe(ISFSObject p)
        {
            Row recipe = Content.Find("Craft", "CRAFT", (int)p.GetLong("craftItemId"));
            if (recipe == null) throw new Refusal("invalidItemId");
            return recipe;
        }

        /// <summary>Takes a recipe's price (gold), materials (its own_item conditions; the refined item
        /// itself stays) and tool, and rolls its chance.</summary>
        private List<Inventory> PayRecipe(Hero h, Row recipe, int toolId, int refined, out bool success)
        {
            Require(h, recipe.Ints("UNLOCK_CONDITION_LIST"));
            Require(h, recipe.Ints("CRAFT_CONDITION_LIST"));
            int chance = recipe.Int("CHANCE", 100);
            if (toolId != 0)
            {
                if (Count(h, toolId) < 1) throw new Refusal("blacksmithToolNotEnought");
                Row tool = Content.Item(toolId);
                chance += tool == null ? 0 : tool.Int("CRAFT_CHANCE_UP");
            }
            SpendGold(h, recipe.Int("PRICE"));
            List<Inventory> changed = new List<Inventory>();
            foreach (ItemAmount m in Materials(recipe.Ints("CRAFT_CONDITION_LIST")))
            {
                int amount = m.getItemId() == refined ? m.getAmount() - 1 : m.getAmount();
                if (amount > 0) changed.AddRange(TakeItem(h, m.getItemId(), amount));
            }
            if (toolId != 0) changed.AddRange(TakeItem(h, toolId, 1));
            success = Roll(0, 100) < chance;
            return changed;
        }
    }
}
