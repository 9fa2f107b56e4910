// Stand-in for the game server (not the real one): shop, cash shop, gift and item code systems.
// Shop lists and prices come from Resource_Shop (one ITEM / ITEM_PACK child per entry; a currency
// item_<id> trades EXCHANGE_AMOUNT of that item), packs from Resource_ItemPack, codes from
// Resource_Reward rows of type item_code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class GameServer
    {
        /// <summary>
        /// Serves shop lists and purchases from Shop rows, hiding shops outside their START_DATE
        /// and END_DATE and, except event shops, below their LEVEL. The bought dictionary counts
        /// purchases per hero, shop, kind letter and entry id, and only pack entries with an AMOUNT
        /// set are limited by it. Gold buys and gem-priced ingredient buys go straight to the
        /// inventory, while medal, gem, exchange and pack buys go to the gift box. A pack with
        /// items past day 1 starts the account's Plutus day tracking. Taken later moves gifts into
        /// the inventory and currencies once the slot check passes.
        /// </summary>
        private readonly Dictionary<string, int> bought = new Dictionary<string, int>();

        private bool ShopOpen(Row shop)
        {
            DateTime start, end;
            if (DateTime.TryParse(shop.Str("START_DATE"), CultureInfo.InvariantCulture, DateTimeStyles.None, out start) && Now < start) return false;
            if (DateTime.TryParse(shop.Str("END_DATE"), CultureInfo.InvariantCulture, DateTimeStyles.None, out end) && Now > end) return false;
            return true;
        }

        /// <summary>An event shop's LEVEL is the kind of its banner (Event_Controller, Special_Dungeon_TradeItem), not a level to reach.</summary>
        private Row Shop(Hero h, int shopId)
        {
            Row shop = Content.Find("Shop", "SHOP", shopId);
            if (shop == null || !ShopOpen(shop)) throw new Refusal("shopNotFound");
            if (shop.Str("TYPE") != "event" && h.Level < shop.Int("LEVEL", 0)) throw new Refusal("conditionNotMet:min_level");
            return shop;
        }

        /// <summary>How many more of a limited pack a character may buy (-1: no limit; items have none).</summary>
        private int Remaining(Hero h, int shopId, Row entry, string kind)
        {
            int limit = kind == "p" ? entry.Int("AMOUNT", -1) : -1;
            if (limit < 0) return -1;
            int done;
            bought.TryGetValue(h.Id + "/" + shopId + "/" + kind + entry.Id, out done);
            return Math.Max(0, limit - done);
        }

        private void Count(Hero h, int shopId, Row entry, string kind, int amount)
        {
            int left = Remaining(h, shopId, entry, kind);
            if (left >= 0 && amount > left) throw new Refusal("buyItemNotEnough");
            string key = h.Id + "/" + shopId + "/" + kind + entry.Id;
            int done;
            bought.TryGetValue(key, out done);
            bought[key] = done + amount;
        }

        private Row Entry(Row shop, int itemId, string currency)
        {
            Row entry = shop.Children("ITEM").FirstOrDefault(x => x.Id == itemId);
            if (entry == null) throw new Refusal("invalidItemId");
            if (currency != null && entry.Str("CURRENCY_TYPE") != currency) throw new Refusal("invalidItemId");
            return entry;
        }

        private Row Pack(Row shop, int packId)
        {
            Row entry = shop.Children("ITEM_PACK").FirstOrDefault(x => x.Id == packId);
            Row pack = Content.Find("ItemPack", "ITEM_PACK", packId);
            if (entry == null || pack == null) throw new Refusal("invalidItemId");
            return entry;
        }

        /// <summary>Gifts for every item of a pack given on the first day (later days: daily login).</summary>
        private List<Gift> PackGifts(Account a, int packId)
        {
            List<Gift> gifts = new List<Gift>();
            Row pack = Content.Find("ItemPack", "ITEM_PACK", packId);
            foreach (Row it in pack.Children("ITEM_IN_PACK").Where(x => x.Int("DAY", 0) <= 1))
            {
                gifts.Add(GiveGift(a, it.Int("ITEM_ID"), it.Int("ITEM_AMOUNT"), it.Int("GOLD_RECEIVE"), it.Int("GEM_RECEIVE"), "shop"));
            }
            if (pack.Children("ITEM_IN_PACK").Any(x => x.Int("DAY", 0) > 1))
            {
                a.PlutusPackId = packId;
                a.PlutusDayCount = 0;
                a.PlutusClaimedDay = Now;
            }
            return gifts;
        }

        /// <summary>Buys a list of shop entries in one currency, paying the sum of their sale prices.</summary>
        private int Buy(Hero h, ISFSObject p, string currency, string listKey)
        {
            Row shop = Shop(h, p.GetInt("shopId"));
            int total = 0;
            List<ItemAmount> list = ItemAmounts(p, listKey);
            if (list.Count == 0 || list.Any(x => x.getAmount() <= 0)) throw new Refusal("buyItemNotEnough");
            foreach (ItemAmount it in list)
            {
                Row entry = Entry(shop, it.getItemId(), currency);
                int left = Remaining(h, shop.Id, entry, "i");
                if (left >= 0 && it.getAmount() > left) throw new Refusal("buyItemNotEnough");
                total += entry.Int("SALE_PRICE") * it.getAmount();
            }
            return total;
        }

        private void RegisterShop()
        {
            On("getAvailableShopList", (s, p) =>
            {
                Hero h = Me(s, p);
                string type = p.GetUtfString("shopType");
                SFSObject r = Ok();
                r.PutSFSArray("shopIdList", Array(Content.Rows("Shop", "SHOP").Where(x => x.Str("TYPE") == type && ShopOpen(x) && (type == "event" || h.Level >= x.Int("LEVEL", 0))).Select(x => (object)x.Id)));
                return r;
            });
            On("getShopItemList", (s, p) =>
            {
                Hero h = Me(s, p);
                Row shop = Shop(h, p.GetInt("shopId"));
                List<ShopItem> items = new List<ShopItem>();
                foreach (Row e in shop.Children("ITEM"))
                {
                    int left = Remaining(h, shop.Id, e, "i");
                    items.Add(new ShopItem(e.Id, left, left, e.Str("CURRENCY_TYPE"), e.Int("SALE_PRICE"), new ArrayList(ExchangeCost(e))));
                }
                List<ShopItemPack> packs = new List<ShopItemPack>();
                foreach (Row e in shop.Children("ITEM_PACK"))
                {
                    int left = Remaining(h, shop.Id, e, "p");
                    packs.Add(new ShopItemPack(e.Id, left, left, e.Str("CURRENCY_TYPE"), e.Int("SALE_PRICE")));
                }
                DateTime end;
                int remaining = DateTime.TryParse(shop.Str("END_DATE"), CultureInfo.InvariantCulture, DateTimeStyles.None, out end) ? (int)(end - Now).TotalSeconds : 0;
                SFSObject r = Ok();
                r.PutInt("remainingTime", Math.Max(0, remaining));
                r.PutSFSArray("shopItemList", Array(items));
                r.PutSFSArray("shopItemPackList", Array(packs));
                return r;
            });
            On("buyItemWithGold", (s, p) =>
            {
                Hero h = Me(s, p);
                int price = Buy(h, p, "gold", "buyItemList");
                if (price > h.Gold) throw new Refusal("notEnoughGold");
                int newSlots = ItemAmounts(p, "buyItemList").Sum(x => (x.getAmount() + Content.MaxStack(x.getItemId()) - 1) / Content.MaxStack(x.getItemId()));
                if (h.Inventory.Count + newSlots > h.MaxInventorySlot) throw new Refusal("inventoryFull");
                List<Inventory> changed = new List<Inventory>();
                Row shop = Shop(h, p.GetInt("shopId"));
                foreach (ItemAmount it in ItemAmounts(p, "buyItemList"))
                {
                    Count(h, shop.Id, Entry(shop, it.getItemId(), "gold"), "i", it.getAmount());
                    changed.AddRange(AddItem(h, it.getItemId(), it.getAmount()));
                }
                SpendGold(h, price);
                SFSObject r = Ok();
                r.PutInt("currentGold", h.Gold);
                r.PutSFSArray("changedInventoryList", Array(changed.Distinct()));
                return r;
            });
            On("buyItemWithMedal", (s, p) =>
            {
                Hero h = Me(s, p);
                int price = Buy(h, p, "medal", "buyItemList");
                if (price > h.Medal) throw new Refusal("notEnoughMedal");
                h.Medal -= price;
                SFSObject r = Ok();
                r.PutInt("currentMedal", h.Medal);
                r.PutSFSArray("changedGiftList", Array(BuyToGifts(h, p, "buyItemList", "medal")));
                return r;
            });
            On("buyItemWithGem", (s, p) =>
            {
                Hero h = Me(s, p);
                int price = Buy(h, p, "gem", "buyItemList");
                SpendGem(h.Account, price);
                SFSObject r = Ok();
                r.PutInt("currentGem", h.Account.Gem);
                r.PutSFSArray("changedGiftList", Array(BuyToGifts(h, p, "buyItemList", "gem")));
                return r;
            });
            On("buyLackIngredientWithGem", (s, p) =>
            {
                Hero h = Me(s, p);
                int price = 0;
                List<ItemAmount> list = ItemAmounts(p, "buyItemList");
                foreach (ItemAmount it in list)
                {
                    Row item = Content.Item(it.getItemId());
                    if (item == null || item.Int("GEM_PRICE") <= 0 || it.getAmount() <= 0) throw new Refusal("invalidItemId");
                    price += item.Int("GEM_PRICE") * it.getAmount();
                }
                if (price > h.Account.Gem) throw new Refusal("notEnoughGem");
                List<Inventory> changed = new List<Inventory>();
                foreach (ItemAmount it in list) changed.AddRange(AddItem(h, it.getItemId(), it.getAmount()));
                SpendGem(h.Account, price);
                SFSObject r = Ok();
                r.PutInt("currentGem", h.Account.Gem);
                r.PutSFSArray("changedInventoryList", Array(changed.Distinct()));
                return r;
            });
            On("exchangeItem", (s, p) => Exchange(s, p, false));
            On("exchangeRandomItem", (s, p) => Exchange(s, p, true));
            On("sellItem", (s, p) =>
            {
                Hero h = Me(s, p);
                List<Inventory> changed = new List<Inventory>();
                foreach (InventoryAmount m in Amounts(p, "sellItemList"))
                {
                    Inventory inv = InvById(h, m.getInventoryId());
                    SFSObject expired = ExpiredList(h, inv);
                    if (expired != null) return expired;
                    if (inv.isEquipStatus()) throw new Refusal(Content.ItemType(inv.getItemId()) == "sphere" ? "equipSphere" : "equipItem");
                    Row item = Content.Item(inv.getItemId());
                    // what the sell popups show: a quarter of the gold price, rounded away from zero
                    int price = item == null ? 0 : (int)Math.Round(item.Int("GOLD_PRICE") * 0.25, MidpointRounding.AwayFromZero);
                    changed.Add(Take(h, inv, m.getAmount()));
                    h.Gold += price * m.getAmount();
                }
                SFSObject r = Ok();
                r.PutInt("currentGold", h.Gold);
                r.PutSFSArray("changedInventoryList", Array(changed.Distinct()));
                return r;
            });

            On("buyItemPackWithGem", (s, p) =>
            {
                Hero h = Me(s, p);
                Row shop = Shop(h, p.GetInt("shopId"));
                Row entry = Pack(shop, p.GetInt("itemPackId"));
                if (entry.Str("CURRENCY_TYPE") != "gem") throw new Refusal("invalidItemId");
                if (entry.Int("SALE_PRICE") > h.Account.Gem) throw new Refusal("notEnoughGem");
                Count(h, shop.Id, entry, "p", 1);
                SpendGem(h.Account, entry.Int("SALE_PRICE"));
                SFSObject r = Ok();
                r.PutInt("currentGem", h.Account.Gem);
                r.PutSFSArray("changedGiftList", Array(PackGifts(h.Account, entry.Id)));
                return r;
            });
            On("reserveCashItemPack", (s, p) =>
            {
                Hero h = Me(s, p);
                Row entry = Pack(Shop(h, p.GetInt("shopId")), p.GetInt("itemPackId"));
                if (entry.Str("CURRENCY_TYPE") != "cash") throw new Refusal("invalidItemId");
                int packId = entry.Id;
                if (h.Account.Reserved.ContainsKey(packId)) throw new Refusal("alreadyReserve");
                h.Account.Reserved[packId] = p.GetInt("shopId");
                SFSObject r = Ok();
                r.PutInt("reserveAmount", h.Account.Reserved.Count);
                return r;
            });
            On("cancelBuyCashItem", (s, p) =>
            {
                Account a = Acc(s);
                if (!a.Reserved.Remove(p.GetInt("itemPackId"))) throw new Refusal("noRequestData");
                return Ok();
            });
            On("buyItemPackWithCash", (s, p) =>
            {
                Hero h = Me(s, p);
                int packId = p.GetInt("itemPackId");
                if (!h.Account.Reserved.ContainsKey(packId)) throw new Refusal("noRequestData");
                if (!AcceptReceipts || string.IsNullOrEmpty(p.GetUtfString("receiptId"))) throw new Refusal("invalidReceiptId");
                Row shop = Shop(h, p.GetInt("shopId"));
                Count(h, shop.Id, Pack(shop, packId), "p", 1);
                h.Account.Reserved.Remove(packId);
                SFSObject r = Ok();
                r.PutSFSArray("changedGiftList", Array(PackGifts(h.Account, packId)));
                return r;
            });

            On("getGiftList", (s, p) =>
            {
                Account a = Acc(s);
                a.Gifts.RemoveAll(g => DateTime.Parse(g.getExpiryDate()) <= Now);
                SFSObject r = Ok();
                r.PutSFSArray("giftList", Array(a.Gifts));
                return r;
            });
            On("takeGift", (s, p) =>
            {
                Hero h = Me(s, p);
                Gift g = h.Account.Gifts.FirstOrDefault(x => x.getGiftId() == p.GetLong("giftId"));
                if (g == null) throw new Refusal("noItem");
                return Taken(h, new List<Gift> { g });
            });
            On("takeAllGift", (s, p) =>
            {
                Hero h = Me(s, p);
                if (h.Account.Gifts.Count == 0) throw new Refusal("noItem");
                return Taken(h, h.Account.Gifts.ToList());
            });
            On("takeFreeGemBySeeingAd", (s, p) =>
            {
                Account a = Acc(s);
                a.Gem += 1;
                SFSObject r = Ok();
                r.PutInt("currentGem", a.Gem);
                return r;
            });

            On("claimItemCode", (s, p) =>
            {
                Account a = Acc(s);
                string code = (p.GetUtfString("itemCode") ?? "").Trim();
                Row reward = Content.Rows("Reward", "REWARD").FirstOrDefault(x => x.Str("TYPE") == "item_code" && x.Str("VALUE") == code && code != "");
                if (reward == null) throw new Refusal("invalidCode");
                if (!a.UsedCodes.Add(code)) throw new Refusal("alreadyClaimed");
                SFSObject r = Ok();
                r.PutSFSArray("changedGiftList", Array(Gifts(a, Open(reward, false), "code")));
                return r;
            });
            On("getItemCodeSysStatus", (s, p) =>
            {
                SFSObject r = Ok();
                r.PutUtfString("status", Content.Rows("Reward", "REWARD").Any(x => x.Str("TYPE") == "item_code") ? "open" : "close");
                return r;
            });
        }

        /// <summary>What one unit of an entry sold for an item (currency item_<id>) costs.</summary>
        private static List<ItemAmount> ExchangeCost(Row entry)
        {
            List<ItemAmount> cost = new List<ItemAmount>();
            string currency = entry.Str("CURRENCY_TYPE");
            int itemId;
            if (currency.StartsWith("item_", StringComparison.Ordinal) && int.TryParse(currency.Substring(5), out itemId))
            {
                cost.Add(new ItemAmount(itemId, Math.Max(1, entry.Int("EXCHANGE_AMOUNT", 1))));
            }
            return cost;
        }

        private List<Gift> BuyToGifts(Hero h, ISFSObject p, string listKey, string currency)
        {
            Row shop = Shop(h, p.GetInt("shopId"));
            List<Gift> gifts = new List<Gift>();
            foreach (ItemAmount it in ItemAmounts(p, listKey))
            {
                Count(h, shop.Id, Entry(shop, it.getItemId(), currency), "i", it.getAmount());
                gifts.Add(GiveGift(h.Account, it.getItemId(), it.getAmount(), 0, 0, "shop"));
            }
            return gifts;
        }

        /// <summary>Trades the exchange items an entry asks for; a random exchange is sent the tokens it pays (a currency of the
        /// shop's entries) and draws one prize from the shop's exchange_random treasure. What is got goes to the gift box
        /// (the client shows buySuccess_giftbox and reads a draw's prize from changedGiftList).</summary>
        private SFSObject Exchange(Session s, ISFSObject p, bool random)
        {
            Hero h = Me(s, p);
            Row shop = Shop(h, p.GetInt("shopId"));
            List<Inventory> changed = new List<Inventory>();
            List<Gift> gifts = new List<Gift>();
            List<ItemAmount> sent = ItemAmounts(p, "exchangeItemList");
            if (sent.Count == 0 || sent.Any(it => it.getAmount() <= 0)) throw new Refusal("invalidItemId");
            if (random)
            {
                Row t = Content.Rows("Treasure", "TREASURE").FirstOrDefault(x => x.Str("TYPE") == "exchange_random" && x.Int("VALUE") == shop.Id);
                if (t == null || sent.Any(it => !shop.Children("ITEM").Any(e => ExchangeCost(e).Any(c => c.getItemId() == it.getItemId())))) throw new Refusal("invalidItemId");
                if (sent.Any(it => Count(h, it.getItemId()) < it.getAmount())) throw new Refusal("conditionNotMet:own_item");
                foreach (ItemAmount it in sent) changed.AddRange(TakeItem(h, it.getItemId(), it.getAmount()));
                ItemAmount prize = Open(t, true).Items.FirstOrDefault();
                if (prize != null)
                {
                    gifts.Add(GiveGift(h.Account, prize.getItemId(), prize.getAmount(), 0, 0, "shop"));
                    SFSObject bc = SFSObject.NewInstance();
                    bc.PutUtfString("characterName", h.Name);
                    bc.PutInt("itemId", prize.getItemId());
                    s.Later(() => Broadcast("exchangeRandomItemBc", bc, null));
                }
            }
            foreach (ItemAmount it in random ? new List<ItemAmount>() : sent)
            {
                Row entry = Entry(shop, it.getItemId(), null);
                List<ItemAmount> cost = ExchangeCost(entry);
                if (cost.Count == 0) throw new Refusal("invalidItemId");
                foreach (ItemAmount c in cost)
                {
                    if (Count(h, c.getItemId()) < c.getAmount() * it.getAmount()) throw new Refusal("conditionNotMet:own_item");
                }
                Count(h, shop.Id, entry, "i", it.getAmount());
                foreach (ItemAmount c in cost) changed.AddRange(TakeItem(h, c.getItemId(), c.getAmount() * it.getAmount()));
                gifts.Add(GiveGift(h.Account, it.getItemId(), it.getAmount(), 0, 0, "shop"));
            }
            SFSObject r = Ok();
            r.PutSFSArray("changedInventoryList", Array(changed.Distinct()));
            r.PutSFSArray("changedGiftList", Array(gifts));
            return r;
        }

        private SFSObject Taken(Hero h, List<Gift> gifts)
        {
            int slots = gifts.Where(g => g.getItemId() != 0).Sum(g => (g.getAmount() + Content.MaxStack(g.getItemId()) - 1) / Content.MaxStack(g.getItemId()));
            if (h.Inventory.Count + slots > h.MaxInventorySlot) throw new Refusal("inventoryFull");
            UpdateEnergy(h);
            List<Inventory> changed = new List<Inventory>();
            foreach (Gift g in gifts)
            {
                if (g.getItemId() != 0 && g.getAmount() > 0) changed.AddRange(AddItem(h, g.getItemId(), g.getAmount()));
                h.Gold += g.getGold();
                h.Account.Gem += g.getGem();
                h.Medal += g.getMedal();
                h.Energy += g.getEnergy();
                h.Account.Gifts.Remove(g);
            }
            SFSObject r = Ok();
            r.PutInt("currentGold", h.Gold);
            r.PutInt("currentGem", h.Account.Gem);
            r.PutInt("currentMedal", h.Medal);
            r.PutInt("currentEnergy", h.Energy);
            r.PutUtfString("lastUpdateEnergy", Time(h.LastEnergy));
            r.PutSFSArray("changedGiftList", Array(gifts));
            r.PutSFSArray("changedInventoryList", Array(changed.Distinct()));
            return r;
        }
    }
}
