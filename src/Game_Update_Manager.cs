using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.fileContentSystem;

/// <summary>
/// First scene: asks the content host for the file list of this platform, downloads each file
/// whose hash changed since the last run (kept in PlayerPrefs under the file's name without
/// folder and extension, e.g. "Load_Resource_Item", its hash under that name + "_HASH"), then starts
/// Game_System_Manager.Create_Resource. The content host is the PlayerPrefs setting
/// "UPDATEFILE_HOST", NetworkConstant's host when unset. CLIENT mode plays offline and skips the
/// download. The manifest counts as the first file on the progress bar.
/// </summary>
public class Game_Update_Manager : MonoBehaviour {

	public const string HOST_KEY = "UPDATEFILE_HOST";
	public string platform = "android";

	private FileContentSystem_Service fileContent_service;
	private Game_System_Manager gameSystemManager;
	private FileContentData fileContentData;

	private bool isLoadComplete = false;
	private bool isLoadingFile = false;
	private int loadedFileAmount = 0;
	private int loadAllFileAmount = 1;
	private bool isFileReceived;
	private bool isFileResult;
	private string fileData;

	void Start () {
		gameSystemManager = GameObject.Find("Game_System_Manager").GetComponent<Game_System_Manager>();
		StartCoroutine(CheckContent());
	}

	public string Get_Host () {
		string host = PlayerPrefs.GetString(HOST_KEY);
		return host == string.Empty ? NetworkConstant.UPDATEFILE_HOST_MAINPATH : host;
	}

	private IEnumerator CheckContent () {
		if (PlayerPrefs.GetString("GAME_MODE") == "SERVER") {
			fileContent_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<FileContentSystem_Service>();
			fileContent_service.gameUpdateManager = this;
			yield return new WaitUntil(() => fileContent_service.isReady);
			fileContent_service.GetFileContentInfo(Get_Host(), platform);
			yield return new WaitUntil(() => fileContentData != null);
			yield return StartCoroutine(DownloadFiles());
		}
		else {
			loadedFileAmount = 1;
			isLoadComplete = true;
			isLoadingFile = true;
			yield return null;
			isLoadingFile = false;
		}
		StartCoroutine(gameSystemManager.Create_Resource());
	}

	public void GetFileList_Result (FileContentData newFileContentData) {
		fileContentData = newFileContentData;
	}

	private IEnumerator DownloadFiles () {
		List<FileContent> updateList = new List<FileContent>();
		foreach (FileContent file in fileContentData.getFileContentList()) {
			if (PlayerPrefs.GetString(Get_KeyName(file.getName()) + "_HASH") != file.getHash() || file.getHash() == string.Empty) {
				updateList.Add(file);
			}
		}
		loadAllFileAmount = updateList.Count + 1;
		loadedFileAmount = 1;
		isLoadComplete = true;
		isLoadingFile = true;

		// The service drops what it downloads, so the file text is taken from the listener here.
		FileContentSystemListener listener = (FileContentSystemListener)NetworkManager.getSingleton().getSystemListener(SystemListenerType.FILE_CONTENT_SYSTEM_LISTENER);
		listener.setOnUpdateFileContentRs(OnUpdateFileContentResult);
		foreach (FileContent file in updateList) {
			isFileReceived = false;
			fileContent_service.UpdateFileContent(file.getName(), Get_Host());
			yield return new WaitUntil(() => isFileReceived);
			if (isFileResult) {
				PlayerPrefs.SetString(Get_KeyName(file.getName()), fileData);
				PlayerPrefs.SetString(Get_KeyName(file.getName()) + "_HASH", file.getHash());
			}
			else {
				Debug.LogWarning("Cannot update " + file.getName() + ": " + fileData);
			}
			loadedFileAmount++;
		}
		PlayerPrefs.SetString("FILE_VERSION", fileContentData.getFileVersion());
		yield return null;
		isLoadingFile = false;
	}

	private void OnUpdateFileContentResult (bool result, string description, string data) {
		isFileResult = result;
		fileData = result ? data : description;
		isFileReceived = true;
	}

	private string Get_KeyName (string fileName) {
		string name = fileName.Substring(fileName.LastIndexOf('/') + 1);
		return name.Contains(".") ? name.Substring(0, name.LastIndexOf('.')) : name;
	}

	public bool IsLoadComplete () {
		return isLoadComplete;
	}

	public bool IsLoadingFile () {
		return isLoadingFile;
	}

	public float Get_LoadAllFileAmount () {
		return loadAllFileAmount;
	}

	public int Get_LoadedFileAmount () {
		return loadedFileAmount;
	}
}
