/*
 * Keep-alive handler whose one method builds an empty SFSObject and, in debug mode, prints a line
 * to the Unity console through Debug.Log.
 */
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using com.pelroFen.chaosSphere.client.utility;
using UnityEngine;

namespace com.pelroFen.chaosSphere.client.messageHandler.keepAliveMessageSystemHandler
{
	public class KeepAliveMessageSystemHandler : BaseSystemHandler
	{
		public KeepAliveMessageSystemHandler()
		{
		}

		public void sendKeepAliveMessage()
		{
			SFSObject messageParams;

			messageParams = SFSObject.NewInstance();

			if (isDebugMode() == true)
			{
				Debug.Log("keepAliveMessageSystemHandler [sendKeepAliveMessage send keepAliveMessage message]");
			}
		}
	}
}
