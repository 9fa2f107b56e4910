/*
 * Holds one file entry from the version XML: its name, hash, crc and size. Defaults are empty
 * strings and 0, so an entry whose attributes are missing still returns non-null strings.
 * FileContentSystemListener fills it through the setters, one attribute at a time. ToString
 * delegates to toString for logging.
 */
namespace com.pelroFen.chaosSphere.client.messageHandler.fileContentSystem {
	public class FileContent {
		private string name = string.Empty;
		private string hash = string.Empty;
		private string crc = string.Empty;
		private long size = 0;
		
		public FileContent () {}
		
		public FileContent (string name, string hash, string crc, long size) {
			this.name = name;
			this.hash = hash;
			this.crc  = crc;
			this.size = size;
		}

		public string getName () {
			return name;
		}
		
		public void setName (string name) {
			this.name = name;
		}

		public string getHash () {
			return hash;
		}
		
		public void setHash (string hash) {
			this.hash = hash;
		}

		public string getCrc () {
			return crc;
		}
		
		public void setCrc (string crc) {
			this.crc = crc;
		}

		public long getSize () {
			return size;
		}
		
		public void setSize (long size) {
			this.size = size;
		}
		
		public string toString () {
			return "FileConten [name=" + name + ", hash=" + hash + ", crc=" + crc + ", size=" + size + "]";
		}

		public override string ToString ()
		{
			return toString ();
		}
	}

}
