/*
 * Bridges to an Android Java notification plugin through Unity's AndroidJavaClass. Each method
 * looks up the current activity from UnityPlayer, gets the plugin singleton through its static
 * instance method, sets its context, and then makes one call. The constructor schedules the given
 * strings, while getSend and currentMessage return the plugin's answers. Both reference fields are
 * overwritten on every call.
 */
using UnityEngine;

public class PushNotification
{
    public string[] strings;
    AndroidJavaObject playerActivityContext = null;
    AndroidJavaObject notificationObject = null;

	// Init
	public PushNotification(string[] notstrings, int timeIntervalSeconds)
	{
		// Off Android the constructor does nothing, leaving both references null.
		if( Application.platform != RuntimePlatform.Android )
        {
			return;
        }
		using(var tmpAndroidplayerObj = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            playerActivityContext = tmpAndroidplayerObj.GetStatic<AndroidJavaObject>("currentActivity");
        }
		using(var tmpAndroidObj = new AndroidJavaClass("com.prilavo.pushnotifications.PushNotifications"))
		{
	        if(tmpAndroidObj != null)
	        {
	            notificationObject = tmpAndroidObj.CallStatic<AndroidJavaObject>("instance");
	            notificationObject.Call("setContext", playerActivityContext);
	            // The strings and the interval in seconds go straight to the plugin's
	            // SendNotification.
	            notificationObject.Call("SendNotification", notstrings, timeIntervalSeconds);
	        }
		}
	}

    public bool getSend()
	{
		bool sended = false;
		using(AndroidJavaClass tmpAndroidplayerObj = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            playerActivityContext = tmpAndroidplayerObj.GetStatic<AndroidJavaObject>("currentActivity");
        }
		using(AndroidJavaClass tmpAndroidObj = new AndroidJavaClass("com.prilavo.pushnotifications.PushNotifications"))
		{
	        if(tmpAndroidObj != null)
	        {
	            notificationObject = tmpAndroidObj.CallStatic<AndroidJavaObject>("instance");
	            notificationObject.Call("setContext", playerActivityContext);
	            // Returns the boolean the plugin reports.
	            sended = notificationObject.Call<bool>("getSend");
	        }
		}
		return sended;
	}
	
	public string currentMessage()
	{
		string message = string.Empty;
		using(AndroidJavaClass tmpAndroidplayerObj = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            playerActivityContext = tmpAndroidplayerObj.GetStatic<AndroidJavaObject>("currentActivity");
        }
		using(AndroidJavaClass tmpAndroidObj = new AndroidJavaClass("com.prilavo.pushnotifications.PushNotifications"))
		{
	        if(tmpAndroidObj != null)
	        {
	            notificationObject = tmpAndroidObj.CallStatic<AndroidJavaObject>("instance");
	            notificationObject.Call("setContext", playerActivityContext);
	            // The message text comes from the plugin's currentMessage.
	            message = notificationObject.Call<string>("currentMessage");
	        }
		}
		return message;
	}
}
