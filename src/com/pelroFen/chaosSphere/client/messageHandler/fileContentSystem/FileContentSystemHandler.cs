using System;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.client.utility;

using Sfs2X.Entities.Data;

using UnityEngine;

namespace com.pelroFen.chaosSphere.client.messageHandler.fileContentSystem {
	/// <summary>
	/// Downloads the content manifest and content files over HTTP with Unity WWW coroutines, not
	/// through SmartFox, and passes the results to FileContentSystemListener.
	/// </summary>
	public class FileContentSystemHandler: BaseSystemHandler {
		private FileContentSystemListener fileContentListener;
		
		/// <summary>
		/// root path of fileContent(version.xml)
		/// </summary>
		private string fileContentPath = "/chaossphere/data/";


		public FileContentSystemHandler(){}

		public override void initialize(Sfs2X.SmartFox smartFox) {
			base.initialize(smartFox);
			// The listener is looked up here, so initialize must run before any download starts or
			// the coroutines fail when they hand over their results.
			fileContentListener = (FileContentSystemListener)NetworkManager.getSingleton().getSystemListener(SystemListenerType.FILE_CONTENT_SYSTEM_LISTENER);
		}

		
		/// <summary>
		/// get contents infomation version.xml from server.
		/// </summary>
		/// <param name='scene'>
		/// Scene.
		/// </param>
		/// <param name='hostName'>
		/// http://hostname/#{fileContentPath}/platform.xml
		/// </param>
		/// <param name='platform'>
		/// platform of request of contents version.
		/// </param>
		public void getVersionInfo(MonoBehaviour scene, string hostName, string platform) {
			// Appends ".xml" when it is missing, so "ios" and "ios.xml" request the same file.
			if(!platform.Contains(".xml")) {
				platform += ".xml";
			}
			// The coroutine runs on the given scene, so if that MonoBehaviour is destroyed or
			// disabled before the download ends, the listener is never called.
			scene.StartCoroutine(getVersionInfoWww(hostName + fileContentPath + platform));
		}

		/// <summary>
		/// get contents infomation version.xml from server.  www base
		/// </summary>
		/// <param name='url'>
		/// http://hostname/#{fileContentPath}/platform.xml
		/// </param>
		private IEnumerator getVersionInfoWww (string url) {
			writeDebugLog("FileContentSystemHandler.getVersionInfoWww url=" + url);
			WWW www = new WWW(url);
			yield return www;
			fileContentListener.onGetVersionInfo(www);
		} 

		/// <summary>
		/// Updates the file content.
		/// </summary>
		/// <param name='scene'>
		/// Scene script 
		/// </param>
		/// <param name='hostName'>
		/// host name
		/// </param>
		/// <param name='fileName'>
		/// file name. include dir path.
		/// </param>
		public void updateFileContent(MonoBehaviour scene, string hostName, string fileName) {
			// fileName may include subfolders; it is appended as is under fileContentPath with no
			// ".xml" added.
			scene.StartCoroutine(updateFileContentWww(hostName + fileContentPath + fileName));
		}
				
		private IEnumerator updateFileContentWww (string url) {
			writeDebugLog("FileContentSystemHandler.updateFileContentWww url=" + url);

			// update get
			WWW www = new WWW(url);
			yield return www;
			fileContentListener.onUpdateFileContent(www);
		}
	} //end class
}
