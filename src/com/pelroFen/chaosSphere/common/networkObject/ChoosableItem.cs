/*
 * Describes one selectable item for Sfs2X serialization as four ints: item id, amount, gold and
 * gem. The fields are reached through plain getters and setters, with a one-line log string.
 */
using Sfs2X.Entities;
using Sfs2X.Protocol.Serialization;

namespace com.pelroFen.chaosSphere.common.networkObject
{
	public class ChoosableItem : SerializableSFSType
	{
		private int itemId;
		private int amount;
		private int gold;
		private int gem;

		/// <summary>
		/// Leaves every field at 0 until the setters or the four-argument constructor fill them in.
		/// </summary>
		public ChoosableItem()
		{
		}

		public ChoosableItem(int itemId, int amount, int gold, int gem)
		{
			this.itemId = itemId;
			this.amount = amount;
			this.gold = gold;
			this.gem = gem;
		}

		public int getItemId()
		{
			return this.itemId;
		}
		
		public void setItemId (int itemId)
		{
			this.itemId = itemId;
		}
		
		public int getAmount()
		{
			return this.amount;
		}
		
		public void setAmount (int amount)
		{
			this.amount = amount;
		}

		public int getGold()
		{
			return this.gold;
		}
		
		public void setGold (int gold)
		{
			this.gold = gold;
		}
		
		public int getGem()
		{
			return this.gem;
		}
		
		public void setGem (int gem)
		{
			this.gem = gem;
		}
		
		public string toString()
		{
			// Produces "ChoosableItem [itemId=..., amount=..., gold=..., gem=...]" from the four
			// stored values.
			return "ChoosableItem [" +"itemId="+ itemId +", amount=" + amount +", gold=" + gold +", "+ "gem="+gem+"]";
		}

		public override string ToString()
		{
			return toString();
		}
	}
	
}
