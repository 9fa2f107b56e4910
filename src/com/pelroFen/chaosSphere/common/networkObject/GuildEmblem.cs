/*
 * Describes a guild emblem as seven integers: ids for a symbol, an ornament and a frame, a color
 * for each of those three, and a background color. The parts are independent, each has a get/set
 * method with no range checks, and toString lists all seven. Guild and GuildCharacter embed this
 * type and print it through that text.
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using Sfs2X.Protocol.Serialization;

    public class GuildEmblem : SerializableSFSType
    {
        private int symbolId;
        private int symbolColor;
        private int ornamentId;
        private int ornamentColor;
        private int frameId;
        private int frameColor;
        private int backgroundColor;

        /// <summary>
        /// Leaves all seven values at 0; Guild's default constructor depends on this to produce its
        /// blank emblem.
        /// </summary>
        public GuildEmblem()
        {
        }

        /// <summary>
        /// Arguments run id then color for the symbol, the ornament and the frame, and end with
        /// backgroundColor; because all seven are int, swapping two adjacent arguments still
        /// compiles.
        /// </summary>
        public GuildEmblem(int symbolId, int symbolColor, int ornamentId,
        			int ornamentColor, int frameId, int frameColor, int backgroundColor)
        {
            this.symbolId = symbolId;
            this.symbolColor = symbolColor;
            this.ornamentId = ornamentId;
            this.ornamentColor = ornamentColor;
            this.frameId = frameId;
            this.frameColor = frameColor;
            this.backgroundColor = backgroundColor;
        }

        public int getSymbolId()
        {
            return symbolId;
        }

        public void setSymbolId(int symbolId)
        {
            this.symbolId = symbolId;
        }

        public int getSymbolColor()
        {
            return symbolColor;
        }

        public void setSymbolColor(int symbolColor)
        {
            this.symbolColor = symbolColor;
        }

        public int getOrnamentId()
        {
            return ornamentId;
        }

        public void setOrnamentId(int ornamentId)
        {
            this.ornamentId = ornamentId;
        }

        public int getOrnamentColor()
        {
            return ornamentColor;
        }

        public void setOrnamentColor(int ornamentColor)
        {
            this.ornamentColor = ornamentColor;
        }

        public int getFrameId()
        {
            return frameId;
        }

        public void setFrameId(int frameId)
        {
            this.frameId = frameId;
        }

        public int getFrameColor()
        {
            return frameColor;
        }

        public void setFrameColor(int frameColor)
        {
            this.frameColor = frameColor;
        }

        /// <summary>
        /// The background has a color but no id, unlike the other three parts.
        /// </summary>
        public int getBackgroundColor()
        {
            return backgroundColor;
        }

        public void setBackgroundColor(int backgroundColor)
        {
            this.backgroundColor = backgroundColor;
        }

        public string toString()
        {
            return "GuildEmblem [symbolId=" + symbolId + ", symbolColor=" + symbolColor + ", ornamentId=" + ornamentId
               		+ ", ornamentColor=" + ornamentColor + ", frameId=" + frameId + ", frameColor=" + frameColor
               		+ ", backgroundColor=" + backgroundColor + "]";
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
