/*
 * Represents one inventory entry: a long inventory id, an int item id, expiry text, an amount, an
 * equip flag and an untyped ArrayList of equipped spheres. Both constructors and all setters store
 * values without checks. toString prints every field and passes the list through
 * LogUtility.arrayListToString.
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using System.Collections;

    using com.pelroFen.chaosSphere.client.utility;

    using Sfs2X.Protocol.Serialization;

    public class Inventory : SerializableSFSType
    {
        private long inventoryId;
        private int itemId;
        /// <summary>
        /// The field initializer runs before either constructor body, so a default Inventory has
        /// empty expiry text, while the full constructor overwrites it with whatever is passed,
        /// including null.
        /// </summary>
        private string expiryDate= string.Empty;
        private int amount;
        private bool equipStatus;
        private ArrayList equippedSphereList;

        /// <summary>
        /// Starts equippedSphereList as an empty ArrayList, so the list from getEquippedSphereList
        /// on a default instance can be iterated without a null check.
        /// </summary>
        public Inventory()
        {
            equippedSphereList = new ArrayList();
        }

        public Inventory(long inventoryId, int itemId, string expiryDate,
        			int amount, bool equipStatus, ArrayList equippedSphereList)
        {
            this.inventoryId = inventoryId;
            this.itemId = itemId;
            this.expiryDate = expiryDate;
            this.amount = amount;
            this.equipStatus = equipStatus;
            this.equippedSphereList = equippedSphereList;
        }

        public long getInventoryId()
        {
            return inventoryId;
        }

        public void setInventoryId(long inventoryId)
        {
            this.inventoryId = inventoryId;
        }

        public int getItemId()
        {
            return itemId;
        }

        public void setItemId(int itemId)
        {
            this.itemId = itemId;
        }

        public string getExpiryDate()
        {
            return expiryDate;
        }

        public void setExpiryDate(string expiryDate)
        {
            this.expiryDate = expiryDate;
        }

        public int getAmount()
        {
            return amount;
        }

        public void setAmount(int amount)
        {
            this.amount = amount;
        }

        /// <summary>
        /// The bool getter uses the is prefix instead of get; in toString the flag prints as True
        /// or False.
        /// </summary>
        public bool isEquipStatus()
        {
            return equipStatus;
        }

        public void setEquipStatus(bool equipStatus)
        {
            this.equipStatus = equipStatus;
        }

        public ArrayList getEquippedSphereList()
        {
            return equippedSphereList;
        }

        public void setEquippedSphereList(ArrayList equippedSphereList)
        {
            this.equippedSphereList = equippedSphereList;
        }

        public string toString()
        {
            return "Inventory [inventoryId=" + inventoryId + ", itemId=" + itemId + ", expiryDate=" + expiryDate + ", amount=" + amount
            		+ ", equipStatus=" + equipStatus + ", equippedSphereList=" + LogUtility.arrayListToString(equippedSphereList) + "]";
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
