using System;
using System.Collections.Generic;
using System.Xml;
using com.pelroFen.chaosSphere.client.utility;

using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

using UnityEngine;



namespace com.pelroFen.chaosSphere.client.messageHandler.fileContentSystem {
	public class FileContentSystemListener : BaseSystemListener {
		public delegate void OnGetVersionInfoRs(bool result, string description, FileContentData fileContentData);
		private OnGetVersionInfoRs onGetVersionInfoRs;

		public delegate void OnUpdateFileContentRs(bool result, string description, string data);
		private OnUpdateFileContentRs onUpdateFileContentRs;

		public FileContentSystemListener() {}

		public override void registerEventListener(Sfs2X.SmartFox smartFox) {
			base.registerEventListener(smartFox);
		}
		
		public override void onExtensionResponse(BaseEvent evt) {

		}

		public void setOnGetVersionInfoRs(OnGetVersionInfoRs onGetFileInfoRs) {
			this.onGetVersionInfoRs = onGetFileInfoRs;
		}

		internal void onGetVersionInfo(WWW www) {
			// Any non-empty error string counts as failure, and the body is not read in that case.
			if (!string.IsNullOrEmpty(www.error)) {
				writeDebugLog("FileContentSystemListener.onGetVersionInfo error=" + www.error);
				if(onGetVersionInfoRs != null) {
					onGetVersionInfoRs(false, www.error, null);
				}
				// Returning here keeps the XML parser from running on a failed download.
				return;
			}

			writeDebugLog("FileContentSystemListener.onGetVersionInfo text=" + www.text);
			// Parse errors are not caught here: malformed XML makes LoadXml throw out of this
			// method before the callback runs.
			FileContentData fileContentData = parseGetVersionInfoRs(www.text);

			if(onGetVersionInfoRs != null) {
				onGetVersionInfoRs(true, string.Empty, fileContentData);
			}
		}

		private FileContentData parseGetVersionInfoRs (string text) {
			///////////////////////////
			// exchange XML format to FileContentData object 
			FileContentData fileContentData = new FileContentData();

			XmlDocument contentDoc = new XmlDocument();
			// With no resolver, LoadXml does not fetch external DTDs or entities that the document
			// refers to.
			contentDoc.XmlResolver = null;
			contentDoc.LoadXml(text);

			// file content xml='<CHAOS_SPHERE_FILE VERSION="0.0.7" PLATFORM="AA" BASE_URL="//{hostname}" STORE_URL="?" CRC="aaa">'
			XmlNode contentRootNode = contentDoc.SelectSingleNode("CHAOS_SPHERE_FILE");

			// file content xml
			if (contentRootNode.Attributes["VERSION"] != null) {
				// Each root attribute is optional; an absent one leaves the empty default in
				// FileContentData. If the root element is not CHAOS_SPHERE_FILE, contentRootNode
				// is null and this first attribute access throws.
				fileContentData.setFileVersion( contentRootNode.Attributes["VERSION"].Value);
			}			
			if (contentRootNode.Attributes["PLATFORM"] != null) {
				fileContentData.setPlatform( contentRootNode.Attributes["PLATFORM"].Value);
			}			
			if (contentRootNode.Attributes["BASE_URL"] != null) {
				fileContentData.setBaseUrl( contentRootNode.Attributes["BASE_URL"].Value);
			}			
			if (contentRootNode.Attributes["STORE_URL"] != null) {
				fileContentData.setStoreUrl( contentRootNode.Attributes["STORE_URL"].Value);
			}
			if (contentRootNode.Attributes["CRC"] != null) {
				fileContentData.setCrc( contentRootNode.Attributes["CRC"].Value);
			}
			
			// child nodes of the root: NAME, HASH, CRC, SIZE attributes per file
			List<FileContent> fileContentList	= new List<FileContent>();
			// Each child element becomes one entry, attributes or not; an entry with missing
			// attributes keeps its empty or 0 defaults.
			foreach (XmlNode contentChildNode in contentRootNode.ChildNodes) {
				// Whitespace, text and comment nodes between entries are skipped here.
				if (contentChildNode.NodeType != XmlNodeType.Element) {
					continue;
				}
				FileContent fileContent = new FileContent();
				if(contentChildNode.Attributes["NAME"] != null)  {
					fileContent.setName( contentChildNode.Attributes["NAME"].Value );
				}
				if (contentChildNode.Attributes["HASH"] != null) {
					fileContent.setHash( contentChildNode.Attributes["HASH"].Value );
				}
				if (contentChildNode.Attributes["CRC"] != null) {
					fileContent.setCrc( contentChildNode.Attributes["CRC"].Value );
				}
				if (contentChildNode.Attributes["SIZE"] != null) {
					// SIZE must be a base-10 integer in long range: "1024" gives 1024, a
					// non-numeric or empty value throws FormatException, and an out-of-range one
					// throws OverflowException.
					fileContent.setSize( System.Convert.ToInt64( contentChildNode.Attributes["SIZE"].Value ) );
				}
				fileContentList.Add(fileContent);
			}
			// Replaces the default empty list, so entries appear in document order.
			fileContentData.setfileContentList(fileContentList);

			return fileContentData;
		}

		public void setOnUpdateFileContentRs(OnUpdateFileContentRs onUpdateFileContentRs) {
			this.onUpdateFileContentRs = onUpdateFileContentRs;
		}

		/// <summary>
		/// Unlike onGetVersionInfo, the text is handed over unparsed: the callback's data is the
		/// downloaded body as a string, or null on error.
		/// </summary>
		internal void onUpdateFileContent(WWW www) {
			if (!string.IsNullOrEmpty(www.error)) {
				writeDebugLog("FileContentSystemListener.onUpdateFileContent error=" + www.error);
				if(onUpdateFileContentRs != null) {
					onUpdateFileContentRs(false, www.error, null);
				}
			} else {
				writeDebugLog("FileContentSystemListener.onUpdateFileContent text=" + www.text);

				if(onUpdateFileContentRs != null) {
					onUpdateFileContentRs(true, string.Empty, www.text);
				}
			}
		}

	}

}
