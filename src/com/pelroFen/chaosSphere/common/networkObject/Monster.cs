/*
 * Describes a monster entry by id, an int position and an untyped ArrayList of dropped items. It
 * has getters, setters and a toString that formats the list through LogUtility.arrayListToString.
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using System.Collections;

    using com.pelroFen.chaosSphere.client.utility;

    using Sfs2X.Protocol.Serialization;

    public class Monster : SerializableSFSType
    {
        private int monsterId;
        private int position;
        private ArrayList droppedItemList;

        /// <summary>
        /// The drop list starts empty rather than null, so the drops of a default monster can be
        /// iterated without a check.
        /// </summary>
        public Monster()
        {
            droppedItemList = new ArrayList();
        }

        /// <summary>
        /// Keeps the list argument by reference, and that argument may be null.
        /// </summary>
        public Monster(int monsterId, int position, ArrayList droppedItemList)
        {
            this.monsterId = monsterId;
            this.position = position;
            this.droppedItemList = droppedItemList;
        }

        public int getMonsterId()
        {
            return monsterId;
        }

        public void setMonsterId(int monsterId)
        {
            this.monsterId = monsterId;
        }

        public int getPosition()
        {
            return position;
        }

        public void setPosition(int position)
        {
            this.position = position;
        }

        public ArrayList getDroppedItemList()
        {
            return droppedItemList;
        }

        public void setDroppedItemList(ArrayList droppedItemList)
        {
            this.droppedItemList = droppedItemList;
        }

        public string toString()
        {
            return "Monster [monsterId=" + monsterId + ", position=" + position + ", droppedItemList=" + LogUtility.arrayListToString(droppedItemList) + "]";
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
