/*
 * Pairs an int item id with an int amount; both default to 0, the setters accept any value, and
 * toString prints them as Item [itemId=..., amount=...].
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using Sfs2X.Protocol.Serialization;

    public class Item : SerializableSFSType
    {
        private int itemId;
        private int amount;

        public Item()
        {
        }

        /// <summary>
        /// Stores both values exactly as passed, without validation.
        /// </summary>
        public Item(int itemId, int amount)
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
            return "Item [itemId=" + itemId + ", amount=" + amount + "]";
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
