/*
 * Holds the same int item-id-and-amount pair as Item, but under its own type name, with getters,
 * setters and a toString whose output starts with ItemAmount [.
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using Sfs2X.Protocol.Serialization;

    public class ItemAmount : SerializableSFSType
    {
        private int itemId;
        private int amount;

        /// <summary>
        /// Leaves both values at 0, so an unset instance prints itemId=0, amount=0.
        /// </summary>
        public ItemAmount()
        {
        }

        public ItemAmount(int itemId, int amount)
        {
            this.itemId = itemId;
            this.amount = amount;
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

        public string toString()
        {
            return "ItemAmount [itemId=" + itemId + ", amount=" + amount + "]";
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
