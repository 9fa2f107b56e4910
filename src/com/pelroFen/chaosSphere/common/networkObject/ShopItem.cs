/*
 * Carries one shop entry as a SmartFox serializable type: the item id, two remaining-amount
 * counts, the currency type, the sale price and a list of exchange items. The data sits in private
 * fields reached only through Java-style get/set pairs. ToString delegates to toString, so both
 * give the same one-line log text.
 */
using Sfs2X.Protocol.Serialization;
using System.Collections;

namespace com.pelroFen.chaosSphere.common.networkObject
{
	public class ShopItem : SerializableSFSType
		{
		// Field
		private int itemId;
		private int remainingAmountInServer;
		private int remainingAmount;
		private string currencyType;
		private int salePrice;
		ArrayList exchangeItemList;

		// Constructor
		public ShopItem()
		{
			// The default constructor gives zero counts, an empty currency string and an empty
			// list, so a fresh item never hands out a null list.
			itemId = 0;
			remainingAmountInServer = 0;
			remainingAmount = 0;
			currencyType = string.Empty;
			salePrice = 0;
			exchangeItemList = new ArrayList();
		}
		/// <summary>
		/// The list reference is stored as passed, not copied, so later changes by the caller show
		/// up here. A null list is stored as it is.
		/// </summary>
		public ShopItem(int itemId, int remainingAmountInServer, int remainingAmount, string currencyType, int salePrice, ArrayList exchangeItemList)
		{
			this.itemId = itemId;
			this.remainingAmountInServer = remainingAmountInServer;
			this.remainingAmount = remainingAmount;
			this.currencyType = currencyType;
			this.salePrice = salePrice;
			this.exchangeItemList = exchangeItemList;
		}

		// ===============================
		// == Setter / Getter            
		// ===============================
		public int getItemId()
		{
			return itemId;
		}
		public void setItemId(int itemId)
		{
			this.itemId = itemId;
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
		public ArrayList getExchangeItemList()
		{
			return exchangeItemList;
		}
		public void setExchangeItemList(ArrayList exchangeItemList)
		{
			this.exchangeItemList = exchangeItemList;
		}

		public string toString()
		{
			// The list is concatenated directly, so the text holds what ArrayList.ToString
			// returns, which is the type name rather than the elements. A null list or currency
			// adds nothing.
			return "ShopItem [itemId=" + itemId + ", remainingAmountInServer=" + remainingAmountInServer + ", remainingAmount=" + remainingAmount + ", currencyType=" + currencyType + ", salePrice=" + salePrice + ", exchangeItemList=" + exchangeItemList + "]";
		}
		public override string ToString()
		{
			return this.toString();
		}
	}
}
