/*
 * Pairs a long inventory id, the same id type Inventory uses, with an int amount, and offers
 * getters, setters and a bracketed toString.
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using Sfs2X.Protocol.Serialization;

    public class InventoryAmount : SerializableSFSType
    {
        private long inventoryId;
        /// <summary>
        /// amount is an int while the id is a long, and neither value gets a bound or sign check.
        /// </summary>
        private int amount;

        /// <summary>
        /// Leaves both values at 0.
        /// </summary>
        public InventoryAmount()
        {
        }

        public InventoryAmount(long inventoryId, int amount)
        {
            this.inventoryId = inventoryId;
            this.amount = amount;
        }

        public long getInventoryId()
        {
            return inventoryId;
        }

        public void setInventoryId(long inventoryId)
        {
            this.inventoryId = inventoryId;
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
            return "InventoryAmount [inventoryId=" + inventoryId + ", amount=" + amount + "]";
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
