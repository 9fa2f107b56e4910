/*
 * Describes one gift as a SmartFoxServer-serializable object: its id, an item and amount, a
 * sender, gold, gem, energy and medal values, a chest id and an expiry date string. Data comes in
 * through the ten-argument constructor or the setters and goes out through the getters and the log
 * string. Nothing is derived or checked.
 */
namespace com.pelroFen.chaosSphere.common.networkObject {
    using Sfs2X.Protocol.Serialization;

    public class Gift : SerializableSFSType {

        /// <summary>
        /// This is the only long field, while the other numeric fields are int.
        /// </summary>
        private long giftId;
        private int itemId;
        private string sender;
        private int amount;
        private int gold;
        private int gem;
        private int energy;
        private int medal;
        private int chestId;
        private string expiryDate;


        /// <summary>
        /// Leaves the numbers at 0 and the strings sender and expiryDate null, since these fields
        /// have no initializers.
        /// </summary>
        public Gift() {
            
        }

        /// <summary>
        /// The parameter order differs from the field order: expiryDate comes ninth and chestId
        /// last. Positional callers must pass them in that order.
        /// </summary>
        public Gift(long giftId, int itemId, string sender, int amount, int gold, int gem, int energy, int medal,string expiryDate,int chestId) {
            this.giftId = giftId;
            this.itemId = itemId;
            this.sender = sender;
            this.amount = amount;
            this.gold = gold;
            this.gem = gem;
            this.energy = energy;
            this.medal = medal;
            this.expiryDate = expiryDate;
            this.chestId = chestId;
        }
        
        public long getGiftId() {
            return this.giftId;
        }
        public void setGiftId(long giftId) {
            this.giftId = giftId;
        }
        public int getItemId() {
            return this.itemId;
        }
        public void setItemId(int itemId) {
            this.itemId = itemId;
        }
        public string getSender() {
            return this.sender;
        }
        public void setSender(string sender) {
            this.sender = sender;
        }
        public int getAmount() {
            return this.amount;
        }
        public void setAmount(int amount) {
            this.amount = amount;
        }
        public int getGold() {
            return this.gold;
        }
        public void setGold(int gold) {
            this.gold = gold;
        }
        public int getGem() {
            return this.gem;
        }
        public void setGem(int gem) {
            this.gem = gem;
        }
        public int getEnergy() {
            return this.energy;
        }
        public void setEnergy(int energy) {
            this.energy = energy;
        }
        public int getMedal() {
            return this.medal;
        }
        public void setMedal(int medal) {
            this.medal = medal;
        }
        public string getExpiryDate() {
            return this.expiryDate;
        }
        public void setExpiryDate(string expiryDate) {
            this.expiryDate = expiryDate;
        }
        public int getChestId() {
            return this.chestId;
        }
        public void setChestId(int chestId) {
            this.chestId = chestId;
        }
        
        /// <summary>
        /// The text covers giftId, itemId, sender, gold, gem, energy, medal, chestId and
        /// expiryDate. amount is not part of it.
        /// </summary>
        public string toString() {
            return "Gift [giftId=" + this.giftId + ", itemId=" + this.itemId + ", sender=" + this.sender + ", gold = "
                + this.gold + ", gem=" + this.gem + ", energy=" + this.energy + ", medal=" + this.medal +", chestId="+this.chestId + ", expiryDate=" + this.expiryDate + "]";
        }
        public override string ToString() {
            return toString();
        }
    }
}
