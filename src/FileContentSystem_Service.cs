/*
 * Requests version information and single file contents from a host through the file content
 * handler, and passes a successful version reply to Game_Update_Manager. initialize registers both
 * reply methods and then sets isReady, which callers can check before calling GetFileContentInfo
 * or UpdateFileContent.
 */
using System;
using UnityEngine;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler.fileContentSystem;
using com.pelroFen.chaosSphere.client.messageHandler;

public class FileContentSystem_Service : MonoBehaviour
{
	NetworkManager nwMgr;
	FileContentSystemHandler fcsh;
	FileContentSystemListener fcsl;
    PopupPanel_Setting Popup_Setting;

    public Game_Update_Manager gameUpdateManager;

	/// <summary>
	/// Stays false until initialize has registered the reply methods.
	/// </summary>
	public bool isReady = false;

	// Use this for initialization
	void Start ()
	{
		initialize ();
	}

	public void initialize()
	{
		nwMgr = NetworkManager.getSingleton();
		fcsh = (FileContentSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.FILE_CONTENT_SYSTEM_HANDLER);
		fcsl = (FileContentSystemListener)nwMgr.getSystemListener(SystemListenerType.FILE_CONTENT_SYSTEM_LISTENER);

		fcsl.setOnGetVersionInfoRs (onGetFileInfoResult);
		fcsl.setOnUpdateFileContentRs (onUpdateFileContentResult);

		isReady = true;
	}

    private void Loading(int value)
    {
        GameSceneUtility.CallLoading(value == 1, true);
    }

    public void GetFileContentInfo(string host ,string platform)
	{
		Debug.Log(host);
		// The reply comes back through onGetFileInfoResult.
		fcsh.getVersionInfo(this, host, platform);
	}

	public void UpdateFileContent (string filename ,string host)
	{
		fcsh.updateFileContent(this, host, filename);
	}

	private void onGetFileInfoResult(bool result ,string description, FileContentData fileContentData)
	{
		addLog ("FileContentSystemTester.onGetFileInfoResult result=" + result );
		string contentStr = string.Empty;
		
		if (result){ 
			contentStr = fileContentData.toString();
			// Only a successful reply reaches the update manager; a failure is only logged with
			// its description.
			gameUpdateManager.GetFileList_Result(fileContentData);
		}
		else{
			contentStr += description;
		}
		addLog(contentStr);
	}

	private void onUpdateFileContentResult(bool result, string description, string data)
	{
		addLog ("FileContentSystemTester.onUpdateFileContentResult result=" + result );
		string contentStr = string.Empty;
		
		if (result){ 
            // The content or the error text is collected but only the result flag is logged.
            contentStr += data;
		}
		else{
			contentStr += description;
		}
	}

	private void addLog(String log)
	{
		Debug.Log (log);
	}
}
