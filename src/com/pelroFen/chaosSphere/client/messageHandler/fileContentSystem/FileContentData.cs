/*
 * Holds the parsed version XML: the root attributes (fileVersion, platform, baseUrl, storeUrl,
 * crc) and the list of per-file FileContent entries. Fields start as empty strings and an empty
 * list, and parseGetVersionInfoRs replaces only those whose attributes are present. toString
 * flattens the whole structure into one line for debug logs, joining each entry's own toString
 * with commas.
 */
using System.Collections.Generic;

namespace com.pelroFen.chaosSphere.client.messageHandler.fileContentSystem {
	public class FileContentData {
		private string fileVersion = string.Empty;
		private string platform = string.Empty;
		private string baseUrl = string.Empty;
		private string storeUrl = string.Empty;
		private string crc = string.Empty;
		private List<FileContent> fileContentList = new List<FileContent>();

		public FileContentData () {}
		
		public FileContentData (string fileVersion, string platform, string baseUrl, string storeUrl, string crc, List<FileContent> fileContentList) {
			this.fileVersion = fileVersion;
			this.platform = platform;
			this.baseUrl = baseUrl;
			this.storeUrl = storeUrl;
			this.crc = crc;
			// Stores the caller's list reference, not a copy, so later changes to that list show
			// here. Passing a null list makes toString throw NullReferenceException.
			this.fileContentList = fileContentList;
		}

		public void setFileVersion (string fileVersion) {
			this.fileVersion = fileVersion;
		}

		public string getFileVersion () {
			return fileVersion;
		}
		
		public void setPlatform (string platform) {
			this.platform = platform;
		}
		
		public string getPlatform () {
			return platform;
		}
		
		public void setBaseUrl (string baseUrl) {
			this.baseUrl = baseUrl;
		}
		
		public string getBaseUrl () {
			return baseUrl;
		}
		
		public void setStoreUrl (string storeUrl) {
			this.storeUrl = storeUrl;
		}
		
		public string getStoreUrl () {
			return storeUrl;
		}

		public void setCrc (string crc) {
			this.crc = crc;
		}

		public string getCrc () {
			return crc;
		}
		
		/// <summary>
		/// Same reference rule as the constructor: the given list is kept as is.
		/// </summary>
		public void setfileContentList (List<FileContent> fileContentList) {
			this.fileContentList = fileContentList;
		}
		
		/// <summary>
		/// Returns the stored list itself, so callers that modify it change this object's contents.
		/// </summary>
		public List<FileContent> getFileContentList () {
			return fileContentList;
		}

		public string toString () {
			///////////////
			// make fileContentList.toString
			string str = "FileContentList [";
			// The first flag puts separators only between entries: two entries give
			// "FileContentList [A, B]" and none give "FileContentList []".
			bool first = true;
			foreach (FileContent fc in fileContentList)
			{
				if (first) {
					first = false;
					str += fc.toString();
				} else {
					str += ", " + fc.toString();
				}
			}
			str +=  "]";
			
			///////////////
			// make FileContentData.toString
			return "FileContentData [fileVersion=" + fileVersion + ", platform=" + platform + ", baseUrl=" + baseUrl + ", storeUrl=" + storeUrl + ", crc=" + crc + ", fileConttentList= " + str + "]";
		}

		public override string ToString ()
		{
			return toString ();
		}
	}
}
