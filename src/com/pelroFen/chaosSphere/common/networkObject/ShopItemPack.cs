/*
 * Carries one item-pack shop entry over SmartFox serialization: the pack id, two remaining-amount
 * counts, the currency type and the sale price. These are exposed through get/set pairs, and
 * ToString delegates to toString for logging. It has the same fields as ShopItem except the
 * exchange item list.
 */
using Sfs2X.Protocol.Serialization;

namespace com.pelroFen.chaosSphere.common.networkObject
{
	public class ShopItemPack : SerializableSFSType
	{
		// Field
		private int itemPackId;
		private int remainingAmountInServer;
		private int remainingAmount;
		private string currencyType;
		private int salePrice;

		// Constructor
		public ShopItemPack()
		{
			// The defaults are zero and an empty currency string, so a fresh pack never returns a
			// null currency.
			itemPackId = 0;
			remainingAmountInServer = 0;
			remainingAmount = 0;
			currencyType = string.Empty;
			salePrice = 0;
		}
		/// <summary>
		/// Arguments are stored without checks, so negative amounts or a null currency pass through
		/// unchanged.
		/// </summary>
		public ShopItemPack(int itemPackId, int remainingAmountInServer, int remainingAmount, string currencyType, int salePrice)
		{
			this.itemPackId = itemPackId;
			this.remainingAmountInServer = remainingAmountInServer;
			this.remainingAmount = remainingAmount;
			this.currencyType = currencyType;
			this.salePrice = salePrice;
		}

		// ===============================
		// == Setter / Getter            
		// ===============================
		public int getItemPackId()
		{
			return itemPackId;
		}
		public void setItemPackId(int itemPackId)
		{
			this.itemPackId = itemPackId;
		}
		public int getRemainingAmountInServer()
		{
			return remainingAmountInServer;
		}
		public int getRemainingAmount()
		{
			return remainingAmount;
		}
		public void setRemainingAmountInServer(int remainingAmountInServer)
		{
			this.remainingAmountInServer = remainingAmountInServer;
		}
		public void setRemainingAmount(int remainingAmount)
		{
			this.remainingAmount = remainingAmount;
		}
		public string getCurrencyType()
		{
			return currencyType;
		}
		public void setCurrencyType(string currencyType)
		{
			this.currencyType = currencyType;
		}
		public int getSalePrice()
		{
			return salePrice;
		}
		public void setSalePrice(int salePrice)
		{
			this.salePrice = salePrice;
		}

		public string toString()
		{
			// A null currencyType prints as nothing after "currencyType=".
			return "ShopItemPack [itemPackId=" + itemPackId + ", remainingAmountInServer=" + remainingAmountInServer + ", remainingAmount=" + remainingAmount + ", currencyType=" + currencyType + ", salePrice=" + salePrice + "]";
		}
		public override string ToString()
		{
			return this.toString();
		}
	}
}
