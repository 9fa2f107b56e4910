/*
 * Wraps OneSignal push notifications in a lazily created singleton. The first getSingleton call
 * runs the constructor. It sets in-focus notifications to display as notifications, starts
 * OneSignal with the opened-notification handler, and asks for the device ids. getOneSignalId
 * returns an empty string until onIdsAvailable has stored the user id.
 */
using UnityEngine;

namespace com.pelroFen.chaosSphere.client.notification
{
	public class NotificationManager 
	{
		private static NotificationManager notificationManager = null;
		private static OneSignal.NotificationOpened notificationOpenedHandler;
		
		string oneSignalId = System.String.Empty;
	
		public NotificationManager() 
		{
			OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
			OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
						.HandleNotificationOpened(HandleNotificationOpened)
					 	.EndInit();

			OneSignal.IdsAvailable(onIdsAvailable);
		}

		/// <summary>
		/// The instance is created on the first call and reused after that. Nothing here guards
		/// against two threads creating it at once.
		/// </summary>
		public static NotificationManager getSingleton() 
		{
			if (notificationManager == null)
			{
				notificationManager = new NotificationManager();
			}
			return notificationManager;
		}
		
		public string getOneSignalId()
		{
			return oneSignalId;
		}
		
		/// <summary>
		/// Keeps only the user id and ignores the push token.
		/// </summary>
		void onIdsAvailable(string userID, string pushToken) 
		{
			oneSignalId = userID;
			Debug.Log("NetworkManager.onIdsAvailable oneSignalId=" + oneSignalId);
		}
		
		static void HandleNotificationOpened(OSNotificationOpenedResult result) 
		{
			Debug.Log("NetworkManager.HandleNotificationOpened result=" + result);
		}
	}
}
