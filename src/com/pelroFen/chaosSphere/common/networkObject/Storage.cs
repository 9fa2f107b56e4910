/*
 * Describes one stored entry sent over SmartFox: a long storage id, an item id, an expiry date
 * kept as a string, an amount and a list of equipped spheres. Fields are reached through get/set
 * pairs, and toString formats the list through LogUtility.arrayListToString.
 */
using com.pelroFen.chaosSphere.client.utility;
using Sfs2X.Protocol.Serialization;
using System.Collections;

namespace com.pelroFen.chaosSphere.common.networkObject
{
	public class Storage : SerializableSFSType
	{
		// Field
		private long storageId;
		private int itemId;
		private string expiryDate;
		private int amount;
		private ArrayList equippedSphereList;

		// Constructor
		public Storage()
		{
			// Only the list is initialised here, so expiryDate stays null and the numbers stay 0
			// until they are set.
			equippedSphereList = new ArrayList();
		}
		/// <summary>
		/// The equippedSphere parameter of both this constructor and the setter fills
		/// equippedSphereList, and the list is kept by reference.
		/// </summary>
		public Storage(long storageId, int itemId, string expiryDate, int amount, ArrayList equippedSphere)
		{
			this.storageId = storageId;
			this.itemId = itemId;
			this.expiryDate = expiryDate;
			this.amount = amount;
			this.equippedSphereList = equippedSphere;
		}

		// ===============================
		// == Setter / Getter            
		// ===============================
		public long getStorageId()
		{
			return storageId;
		}
		public void setStorageId(long storageId)
		{
			this.storageId = storageId;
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
		public ArrayList getEquippedSphereList()
		{
			return equippedSphereList;
		}
		public void setEquippedSphereList(ArrayList equippedSphere)
		{
			this.equippedSphereList = equippedSphere;
		}

		public string toString()
		{
			// A null expiryDate prints as nothing.
			return "Storage [storageId=" + storageId + ", itemId=" + itemId + ", expiryDate=" + expiryDate + ", amount=" + amount + ", equippedSphereList=" + LogUtility.arrayListToString(equippedSphereList) + "]";
		}
		public override string ToString()
		{
			return this.toString();
		}
	}
}
