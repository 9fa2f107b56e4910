/*
 * Holds one reward as an item id and an amount plus separate gold and gem values, all int, with
 * getters, setters and a bracketed toString.
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using Sfs2X.Protocol.Serialization;

    public class RewardItem : SerializableSFSType
    {
        private int itemId;
        private int amount;
        private int gold;
        private int gem;

        /// <summary>
        /// All four values start at 0, so an unset reward prints itemId=0, amount=0, gold=0, gem=0.
        /// </summary>
        public RewardItem()
        {
        }

        /// <summary>
        /// Takes arguments in field order; because all four are int, a call with the values in the
        /// wrong order still compiles.
        /// </summary>
        public RewardItem(int itemId, int amount, int gold, int gem)
        {
            this.itemId = itemId;
            this.amount = amount;
            this.gold = gold;
            this.gem = gem;
        }

        public int getItemId()
        {
            return itemId;
        }

        public void setItemId(int itemId)
        {
            this.itemId = itemId;
        }

        public int getAmount()
        {
            return amount;
        }

        public void setAmount(int amount)
        {
            this.amount = amount;
        }

        public int getGold()
        {
            return gold;
        }

        public void setGold(int gold)
        {
            this.gold = gold;
        }

        public int getGem()
        {
            return gem;
        }

        public void setGem(int gem)
        {
            this.gem = gem;
        }

        public string toString()
        {
            return "RewardItem [itemId=" + itemId + ", amount=" + amount + ", gold=" + gold + ", gem=" + gem + "]";
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
